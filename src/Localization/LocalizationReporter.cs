using System.Collections.Generic;
using Medicine;
using UnityEngine;
using UnityEngine.UI;

namespace BigOS.Localization
{
    /// <summary>
    /// Class <c>LocalizationReporter</c> shows, on its Text, the entry of the selected language.
    /// </summary>
    public class LocalizationReporter : MonoBehaviour
    {
        /// <summary>
        /// Field <c>entries</c> holds the text in each language, by language index.
        /// </summary>
        public List<string> entries;

        [Inject.Single]
        LocalizationCore localizationCore => Medicine.RuntimeHelpers.Singleton<LocalizationCore>.GetInstance();

        void Start()
        {
            SwitchLanguage();
        }

        public void SwitchLanguage()
        {
            GetComponent<Text>().text = entries[localizationCore.SelectedLanguage];
        }
    }
}
