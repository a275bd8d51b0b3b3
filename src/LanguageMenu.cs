/*
 * Builds and controls the language selection panel. Start hides the prefab template, clones it
 * once per available language under menuParent, and shows the current language's name. FlagButton
 * calls SelectLanguage to update that label and play an effect. BigOSMenusManager opens and closes
 * the panel through SetAnimator, which moves the panel and its cover together.
 */
using System;
using BigOS.Localization;
using BigOS.SaveSystem;
using Medicine;
using UnityEngine;
using UnityEngine.UI;

namespace BigOS
{
[DefaultExecutionOrder(-1)]
[Register.Single]
public class LanguageMenu : MonoBehaviour
{
    [SerializeField] GameObject menuParent;

    [SerializeField] GameObject flagButtonPrefab;
    [SerializeField] Image[] flagImages;

    [SerializeField] Text seletedLanguageText;
    [SerializeField] private ParticleSystem swapButtonEffect;
    public UIAnimator animator;
    public UIAnimator coverAnimator;

    [Inject.Single]
    [SerializeField] private LocalizationCore localizationCore => Medicine.RuntimeHelpers.Singleton<LocalizationCore>.GetInstance();
    
    [Inject.Single]
    LocalizationReporterHolder _localizationReporterHolder => Medicine.RuntimeHelpers.Singleton<LocalizationReporterHolder>.GetInstance();
    void Start()
    {
        // The template is deactivated so it stays hidden, while each clone is activated after its
        // Init.
        flagButtonPrefab.SetActive(false);
        GenerateLanguageFlagButtons();
        Init(false);
    }

    public void Init(bool getLangFromSteam)
    { 
        if (getLangFromSteam)
        {
            _localizationReporterHolder.SwitchLanguageInAllUI();
        }
        seletedLanguageText.text = localizationCore.GiveMeLanguageNameInTheNameOfTheLanguage(localizationCore.SelectedLanguage);
    }

    public void GenerateLanguageFlagButtons()
    {
        var iter = 0;
        foreach (var language in localizationCore.availableLanguages.availableLanguages )
        {
            var flagButtonInstance =Instantiate(flagButtonPrefab, menuParent.transform);
            flagButtonInstance.name = "LanguageButton_"+ language.name;
            // The FlagButton must sit on the first child of the prefab root. The loop index
            // becomes the language index passed to Init.
            FlagButton flagButtonInstanceFlagButton = flagButtonInstance.transform.GetChild(0).GetComponent<FlagButton>();

            flagButtonInstanceFlagButton.Init(iter);
            flagButtonInstance.SetActive(true);
            iter++;
        }
        // The height allows 130 per button plus one extra row. For example, 5 languages give
        // (5+1)*130 = 780.
        menuParent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, (iter+1)*130);
    }

    public void SelectLanguage(string language)
    {
        seletedLanguageText.text = language;
        if (swapButtonEffect != null)
        {
            swapButtonEffect.Play();
        }
    }

    public void SetAnimator(bool active)
    {
        
        Debug.Log("Language Menu Enabled: "+ active.ToString());
        animator.SetEnabled(active);
        coverAnimator.SetEnabled(active);
    }
}
}
