using System.IO;
using Medicine;
using UnityEngine;

namespace BigOS.SaveSystem
{
    /// <summary>
    /// Class <c>SaveSystemCore</c> keeps one save file per slot in Application.persistentDataPath and the slot of the current game.
    /// </summary>
    [Register.Single]
    public class SaveSystemCore : MonoBehaviour
    {
        /// <summary>
        /// Field <c>LANGUAGE_KEY</c> is the PlayerPrefs key of the chosen language.
        /// </summary>
        public const string LANGUAGE_KEY = "Language";

        public int currentSlot;

        private void Awake()
        {
            // A language chosen in an earlier run means the forced language menu is not shown again.
            if (PlayerPrefs.HasKey(LANGUAGE_KEY))
            {
                PersistenceManager.SetBool("LanguageSelected", true);
            }
        }

        public string SlotPath(int slot) => Path.Combine(Application.persistentDataPath, "slot" + slot + ".save");

        public bool SlotExists(int slot) => File.Exists(SlotPath(slot));

        public void SaveSlot()
        {
            PersistenceManager.Save(SlotPath(currentSlot));
        }

        /// <summary>
        /// Makes the slot current and loads its values; LanguageSelected belongs to the player, not the slot, and is kept.
        /// </summary>
        public void LoadSlot(int slot)
        {
            var languageSelected = PersistenceManager.GetBool("LanguageSelected");
            currentSlot = slot;
            PersistenceManager.Load(SlotPath(slot));
            PersistenceManager.SetBool("LanguageSelected", languageSelected);
        }

        public void DeleteSlot(int slot)
        {
            File.Delete(SlotPath(slot));
        }
    }
}
