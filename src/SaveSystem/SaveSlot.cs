/*
 * Shows one save slot in a save/load menu and forwards its actions to the shared
 * `SaveSlotViewModel` singleton. `Initialize` asks the view model for the slot's label, whether it
 * exists and its thumbnail, and then lays out the row. `Select` and `DeletePopup` pass the slot
 * number back to the view model.
 */
using UnityEngine;
using UnityEngine.UI;
using Medicine;

namespace BigOS.SaveSystem
{
    public class SaveSlot : MonoBehaviour
    {
        [SerializeField]
        private int slotNumber;

        [SerializeField]
        private bool thisSlotExists;

        [SerializeField]
        private Text textOfThisSaveSlot;

        [SerializeField]
        private RectTransform mainRectTransform;

        [SerializeField]
        private GameObject deleteButton;

        [SerializeField]
        private Image saveImage;

        [Inject.Single] SaveSlotViewModel saveSlotViewModel => Medicine.RuntimeHelpers.Singleton<SaveSlotViewModel>.GetInstance();

        public void Initialize(int slotNumber)
        {
            // Resets the position under the parent.
            gameObject.transform.localPosition = Vector3.zero;
            this.slotNumber = slotNumber;

            Sprite slotImage;

            // The view model supplies the label text and, through out parameters, whether the slot
            // exists and its thumbnail.
            textOfThisSaveSlot.text = saveSlotViewModel.GetSlotText(slotNumber, out thisSlotExists, out slotImage);

            if (slotImage != null)
            {
                saveImage.sprite = slotImage;
            }
            else
            {
                saveImage.gameObject.SetActive(false);
            }

            if (!thisSlotExists)
            {
                // An empty slot stretches its main rect to the top-right of its anchors and hides
                // the delete button and thumbnail.
                mainRectTransform.anchorMax = new Vector2(1f, 1f);
                deleteButton.SetActive(false);
                saveImage.gameObject.SetActive(false);
            }
        }

        public void Select()
        {
            saveSlotViewModel.SelectSlot(slotNumber);
        }

        public void DeletePopup()
        {
            saveSlotViewModel.PopupSetActive(true);
            // The slot is recorded as selected before `PopupRefresh`, so the refreshed popup works
            // on this slot.
            saveSlotViewModel.selectedSlot = slotNumber;
            saveSlotViewModel.PopupRefresh();
        }
    }
}
