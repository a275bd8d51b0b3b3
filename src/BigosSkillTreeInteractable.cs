/*
 * Drives one skill-tree button that levels a skill up when held. The pointer handlers only set the
 * pressed and inside-area flags. Each frame, `Update` fills a hold timer while the button is held
 * over a skill that is available and affordable, and drains it otherwise. When the timer is full,
 * one ability point is spent on the skill, the manager's prompts and availability are refreshed,
 * and further level-ups are blocked until the pointer leaves.
 */
using BigOS.Localization.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BigOS
{
    public class BigosSkillTreeInteractable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] protected Image wheelAnimationImage;
        [SerializeField] protected Image iconImage;

        public int _skillId;

        [SerializeField]
        protected BigosSkillTreeManager _skillTreeManager;

        [SerializeField]
        protected bool isPressed = false;

        [SerializeField]
        protected bool isInArea;

        [SerializeField]
        protected SkillDefinition _skillDefinition;

        [SerializeField]
        protected DTSGraph skills;

        [SerializeField] private Image pressBar;

        [SerializeField] private float timerToLevelUp;

        [SerializeField] private AudioSource increaseAbilityAudioSource;

        public ReflexiveButton reflexiveButton;

        private bool temporarilyLocked;

        /// <summary>
        /// Called by the manager right after instantiating the button; it wires the shared manager
        /// and graph and empties the progress bar. The hold timer keeps its current value.
        /// </summary>
        public virtual void InitButton(int skillId, Sprite icon, BigosSkillTreeManager skillTreeManager, DTSGraph skills, SkillDefinition skillDefinition)
        {
            _skillId = skillId;
            iconImage.sprite = icon;
            _skillTreeManager = skillTreeManager;
            _skillDefinition = skillDefinition;
            this.skills = skills;
            pressBar.fillAmount = 0;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isInArea = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isInArea = false;
            // Leaving the button is the only thing that clears the lock set after a level-up, so
            // the pointer must exit and come back before another point can be spent.
            temporarilyLocked = false;
        }

        public void UnlockIsBeingPressed()
        {
        }

        private void Update()
        {
            if (!temporarilyLocked && isPressed && isInArea)
            {
                // The timer grows by one per second, so a one-second hold fills it from zero. When
                // the skill is unavailable or no points remain, it drains instead.
                if (_skillTreeManager.IsSkillAvailable(_skillId) && _skillTreeManager.AbilityPoints.value > 0)
                    timerToLevelUp += Time.deltaTime;
                else
                    timerToLevelUp -= Time.deltaTime * 3f;
            }
            else
            {
                // Draining runs three times faster than filling, so a full bar empties in about a
                // third of a second after release.
                timerToLevelUp -= Time.deltaTime * 3f;
            }

            // Clamping makes the value exactly 1 once it passes the top, which is what lets the
            // exact equality check below fire.
            timerToLevelUp = Mathf.Clamp01(timerToLevelUp);
            pressBar.fillAmount = timerToLevelUp;
            if (timerToLevelUp == 1)
            {
                timerToLevelUp = 0;
                _skillTreeManager.AbilityPoints.value--;
                // The skill id is used directly as the index into the saved level list.
                _skillTreeManager.SkillLevel.value[_skillId]++;

                // Set before the refreshes, so a held button cannot chain a second level-up on the
                // next frame.
                temporarilyLocked = true;
                _skillTreeManager.RefreshSkillPointsPrompt();
                _skillTreeManager.FigureOutWhatSkillsAvailableToLevelUp();

                if (increaseAbilityAudioSource)
                {
                    increaseAbilityAudioSource.Play();
                }
            }
        }
    }
}
