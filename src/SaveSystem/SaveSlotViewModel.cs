using System.Collections.Generic;
using System.IO;
using Medicine;
using UnityEngine;
using UnityEngine.UI;

namespace BigOS.SaveSystem
{
    /// <summary>
    /// Class <c>SaveSlotViewModel</c> shows the save slot list, one SaveSlot copy per slot, and the popup that deletes a slot.
    /// </summary>
    [Register.Single]
    public class SaveSlotViewModel : MonoBehaviour
    {
        [SerializeField] private UIAnimator animator;
        [SerializeField] private GameObject saveSlotPrefab;
        [SerializeField] private Transform slotsParent;
        [SerializeField] private int slotCount = 3;
        [SerializeField] private UIAnimator popupAnimator;
        [SerializeField] private Text popupText;

        /// <summary>
        /// Field <c>selectedSlot</c> is the slot that the delete popup is about.
        /// </summary>
        public int selectedSlot;

        private readonly List<GameObject> slots = new List<GameObject>();

        [Inject.Single]
        SaveSystemCore saveSystemCore => Medicine.RuntimeHelpers.Singleton<SaveSystemCore>.GetInstance();

        [Inject.Single]
        BigOSMenusManager menusManager => Medicine.RuntimeHelpers.Singleton<BigOSMenusManager>.GetInstance();

        public void SetAnimator(bool active)
        {
            animator.SetEnabled(active);
            if (active)
            {
                LayOutSlots();
            }
        }

        /// <summary>
        /// Replaces the listed slots with one fresh copy of the prefab per slot, numbered from 1.
        /// </summary>
        private void LayOutSlots()
        {
            slots.ForEach(Destroy);
            slots.Clear();
            for (var slot = 1; slot <= slotCount; slot++)
            {
                var slotObject = Instantiate(saveSlotPrefab, slotsParent);
                slotObject.name = "SaveSlot_" + slot;
                slotObject.SetActive(true);
                slotObject.GetComponent<SaveSlot>().Initialize(slot);
                slots.Add(slotObject);
            }
        }

        /// <summary>
        /// The slot number and its save time, or that it is empty. No preview image is saved, so the sprite is null.
        /// </summary>
        public string GetSlotText(int slot, out bool exists, out Sprite sprite)
        {
            sprite = null;
            exists = saveSystemCore.SlotExists(slot);
            return "Slot " + slot + ": " + (exists ? File.GetLastWriteTime(saveSystemCore.SlotPath(slot)).ToString("yyyy-MM-dd HH:mm") : "empty");
        }

        public void SelectSlot(int slot)
        {
            saveSystemCore.LoadSlot(slot);
            menusManager.StartGameAfterSelectingSaveSlot();
        }

        public void PopupSetActive(bool active)
        {
            popupAnimator.SetEnabled(active);
        }

        public void PopupRefresh()
        {
            popupText.text = "Delete slot " + selectedSlot + "?";
        }

        /// <summary>
        /// Deletes the slot the popup names, closes the popup and lays the list out again.
        /// </summary>
        public void ConfirmDelete()
        {
            saveSystemCore.DeleteSlot(selectedSlot);
            PopupSetActive(false);
            LayOutSlots();
        }
    }
}
