using Medicine;
using UnityEngine;

namespace BigOS.Localization
{
    /// <summary>
    /// Class <c>LocalizationReporterHolder</c> tells every localized text in the scene, hidden ones too, that the language changed.
    /// </summary>
    [Register.Single]
    public class LocalizationReporterHolder : MonoBehaviour
    {
        public void SwitchLanguageInAllUI()
        {
            foreach (var reporter in FindObjectsOfType<LocalizationReporter>(true))
            {
                reporter.SwitchLanguage();
            }
        }
    }
}
