/*
 * Represents one language choice in the language menu. Init labels the button with the language's
 * name in that language and hooks its Button click to SelectLanguage. SelectLanguage stores the
 * index, sets it on LocalizationCore, refreshes all localized UI, updates the menu label and runs
 * the optional after-change callback.
 */
using BigOS.Localization;
using BigOS.SaveSystem;
using Medicine;
using UnityEngine;
using UnityEngine.UI;

namespace BigOS
{
public class FlagButton : MonoBehaviour
{

    [SerializeField] Image image;
    [SerializeField] Text languageText;
    [SerializeField] public int heldLanguage;
    [SerializeField] LanguageMenu lenguageMenu;

    [Inject.Single]
    LocalizationCore localizationCore => Medicine.RuntimeHelpers.Singleton<LocalizationCore>.GetInstance();
    
    [Inject.Single]
    LocalizationReporterHolder _localizationReporterHolder => Medicine.RuntimeHelpers.Singleton<LocalizationReporterHolder>.GetInstance();
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Init(int incomingLanguage)
    {
        var Language = localizationCore.availableLanguages.availableLanguages[incomingLanguage];
        languageText.text = localizationCore.GiveMeLanguageNameInTheNameOfTheLanguage(incomingLanguage);
        heldLanguage = incomingLanguage;
        
        // Each call adds another click listener, so Init should run once per button.
        GetComponent<Button>().onClick.AddListener(SelectLanguage);

    }

    public void SelectLanguage()
    { 
        Debug.Log("Selecting language: " + heldLanguage.ToString()+ " text:" + languageText + "gameobject name =" + gameObject.name);
        // The index is stored twice: in PlayerPrefs under SaveSystemCore.LANGUAGE_KEY and in
        // PersistenceManager under Language.
        PlayerPrefs.SetInt(SaveSystemCore.LANGUAGE_KEY, heldLanguage);
        localizationCore.SelectedLanguage = heldLanguage;
        PersistenceManager.SetInt("Language", heldLanguage);
        // LocalizationCore.SelectedLanguage is set before this call, so the UI refresh reads the
        // new language.
        _localizationReporterHolder.SwitchLanguageInAllUI();
        lenguageMenu.SelectLanguage(languageText.text);
        if (localizationCore.performedAfterLanguageChange != null)
        {
            localizationCore.performedAfterLanguageChange();
        }
    }


}
}
