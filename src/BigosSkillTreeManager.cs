/*
 * Builds the skill tree at runtime and tracks saved skill levels and spendable ability points. At
 * start it loads skill definitions from the graph, then replaces each placeholder dummy with a
 * live interactable button in the same spot. `FigureOutWhatSkillsAvailableToLevelUp` recomputes
 * which skills can be bought and updates every button's visual state. Buttons call back into it
 * after each purchase. The points counter and its prompt animator are refreshed every frame from
 * the persistent `AbilityPoints` value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BigOS.Localization.DialogueSystem;
using BigOS.SaveSystem;
using UnityEngine;
using UnityEngine.UI;

namespace BigOS
{
    public partial class BigosSkillTreeManager : MonoBehaviour
    {
        [SerializeField]
        private DTSGraph skillGraph;

        #region SkillTree Injection

        [Header("SkillTree Injection")]
        public GameObject interacatblePrefab;

        public List<SkillTreeDummy> _dummies;
        public List<BigosSkillTreeInteractable> _interactables;
        public GameObject dummyParent;
        /// <summary>
        /// Filled lazily from the graph by `Start` or `GetSkill`, whichever runs first.
        /// </summary>
        private List<SkillDefinition> skillDefinitions; //these are definitions from graphs

        //list above are for setting up the stuff
        [SerializeField] private List<int> availableSkills; //dynamically figured out stuff

        #endregion

        #region Save

        [Header("Save")]
        public PersIntList SkillLevel = new PersIntList("SkillLevel");

        public PersInt AbilityPoints = new PersInt("AbilityPoints");

        #endregion

        #region Animators

        [Header("Animators")]
        [SerializeField] private UIAnimator _panelUIAnimator;

        [SerializeField] private UIAnimator _availableSkillPointsToSpendAnimator;

        #endregion

        #region UI

        [Header("UI")]
        [SerializeField] private Text skillPointsToSpendAmount;

        #endregion

        [SerializeField] private bool debugLog;

        public virtual string ComposeATextForTheInteractableTooltip(int skillId)
        {
            return "ERROR";
        }
        void Start()
        {
            // Loading is skipped when definitions are already present, for example when `GetSkill`
            // ran earlier through `CollectDummies`.
            if(skillDefinitions==null||skillDefinitions.Count == 0)
                skillDefinitions = skillGraph.GetAllNodesOfType<SkillDefinition>();
            InjectInteractablesIntoDummies();
            _availableSkillPointsToSpendAnimator.SetEnabled(false);
            // The prefab is only a template, so it is kept inactive after cloning.
            interacatblePrefab.SetActive(false);
        }

        public SkillDefinition GetSkill(int skillID)
        {
            if(skillDefinitions==null||skillDefinitions.Count == 0)
                skillDefinitions = skillGraph.GetAllNodesOfType<SkillDefinition>();
            var definition = skillDefinitions.FirstOrDefault(p => p.skillID == skillID);
            if (definition == null)
            {
                // Logs and returns null when no definition has the requested id.
                Debug.LogError("Skill ID " + skillID + " not found");
            }
            return definition;
        }

        [ContextMenu("CollectDummies")]
        public void CollectDummies()
        {
            
            _dummies.Clear();
            foreach (var dummyObj in dummyParent.transform)
            {
                var dummy = ((Transform)dummyObj).gameObject.GetComponent<SkillTreeDummy>();
                if (dummy)
                {
                    _dummies.Add(dummy);
                    var image = dummy.GetComponent<Image>();
                    var skill = GetSkill(dummy.skillID);
                    image.sprite = skill.skillIcon;
                }
            }
            
        }

        public void InjectInteractablesIntoDummies()
        {
            foreach (var dummy in _dummies)
            {
                var skillID = dummy.skillID;
                var skillDefinition = GetSkill(skillID);
                //create  interactable
                var interactableGo = Instantiate(interacatblePrefab, dummy.transform);
                interactableGo.name = "SkillInteractable_" + skillID + "_" + skillDefinition.GetSecondEntry();
                interactableGo.SetActive(true);
                var interactable = interactableGo.GetComponent<BigosSkillTreeInteractable>();
                interactable.GetComponent<RectTransform>().localPosition = Vector3.zero;
                // Reparenting to the shared parent keeps the world position, and it moves the
                // button out of the dummy before the dummy is destroyed, so the button is not
                // destroyed with it.
                interactable.transform.SetParent(dummyParent.transform);
                interactable.InitButton(skillID, skillDefinition.skillIcon, this, skillGraph, skillDefinition);
                _interactables.Add(interactable);
                
                Destroy(dummy.gameObject);
            }

            interacatblePrefab.SetActive(false);
        }

        public void FigureOutWhatSkillsAvailableToLevelUp()
        {
            // Recomputed from the graph, the current saved levels and the definitions, then pushed
            // to the buttons.
            availableSkills = GetAvailableSkills(skillGraph, SkillLevel, skillDefinitions);

            RefreshInteractableVisualAvailabilityStatus();
        }

        public virtual void Show()
        {
            if (debugLog) Debug.Log("Showing Skill Tree");
            _panelUIAnimator.SetEnabled(true);
            // Recomputed on each open, so button states reflect the latest levels and graph.
            FigureOutWhatSkillsAvailableToLevelUp();
        }

        public void Hide()
        {
            _panelUIAnimator.SetEnabled(false);
        }

        public bool isCurrentlyDisplayedAndFocused()
        {
            // Reports the panel animator's target state. When the animator handles the change
            // through its end-of-frame coroutine, the target is applied at the end of the frame.
            return _panelUIAnimator.active;
        }

        private void RefreshInteractableVisualAvailabilityStatus()
        {
            var s = "Refreshing Abilities on Skill Tree:\n";

            // Assumes `SkillLevel.value`, `_interactables` and `skillDefinitions` share the same
            // index order, and that the last two have at least as many entries as the level list.
            for (int i = 0; i < SkillLevel.value.Count; i++)
            {
                // Any level above zero counts as owned, whatever availability says. Unowned skills
                // are normal when available and disabled otherwise.
                if (SkillLevel.value[i] > 0)
                {
                    _interactables[i].reflexiveButton.state = ReflexiveButton.ReflexiveButtonState.owned;
                    s += skillDefinitions[i].skillName + " - owned\n";
                }
                else
                {
                    if (availableSkills.Contains(_interactables[i]._skillId))
                    {
                        _interactables[i].reflexiveButton.state = ReflexiveButton.ReflexiveButtonState.normal;
                        s += skillDefinitions[i].skillName + " - available\n";
                    }
                    else
                    {
                        _interactables[i].reflexiveButton.state = ReflexiveButton.ReflexiveButtonState.Disabled;
                        s += skillDefinitions[i].skillName + " - locked\n";
                    }
                }
            }
            if(debugLog)Debug.Log(s);

        }

        public void RefreshSkillPointsPrompt()
        {
            skillPointsToSpendAmount.text = AbilityPoints.value.ToString();
            if (AbilityPoints.value > 0)
            {
                _availableSkillPointsToSpendAnimator.SetEnabled(true);
            }
            else
            {
                _availableSkillPointsToSpendAnimator.SetEnabled(false);
            }
        }

        private void Update()
        {
            // Polled every frame, so changes to `AbilityPoints` from elsewhere show up without an
            // explicit refresh call.
            RefreshSkillPointsPrompt();
        }

        public bool IsSkillAvailable(int skillId)
        {
            if (availableSkills.Contains(skillId))
            {
                return true;
            }

            return false;
        }


        public List<SkillDefinition> GetAllSkillDefinitions()
        {
            // Returns a new list sorted by id and leaves the cached order untouched. This method
            // does not load the definitions itself.
            return skillDefinitions.OrderBy(p => p.skillID).ToList();
        }
    }
}
