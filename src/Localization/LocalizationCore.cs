using System;
using System.Collections.Generic;
using BigOS.SaveSystem;
using Medicine;
using UnityEngine;

namespace BigOS.Localization
{
    /// <summary>
    /// Class <c>LocalizationCore</c> knows the available languages and which one is selected.
    /// </summary>
    [Register.Single]
    public class LocalizationCore : MonoBehaviour
    {
        public AvailableLanguages availableLanguages;

        /// <summary>
        /// Field <c>languageNames</c> holds each language's name written in that language, by language index.
        /// </summary>
        [SerializeField] private List<string> languageNames;

        public int SelectedLanguage { get; set; }

        /// <summary>
        /// Field <c>performedAfterLanguageChange</c> runs after the player has chosen a language.
        /// </summary>
        public Action performedAfterLanguageChange;

        private void Awake()
        {
            SelectedLanguage = PlayerPrefs.GetInt(SaveSystemCore.LANGUAGE_KEY, 0);
        }

        public string GiveMeLanguageNameInTheNameOfTheLanguage(int language) => languageNames[language];
    }
}
