/*
 * Checks the rules beneath the demo's features: skill availability, the persistence store's save
 * and load, the tooltip's quadrant choice, UI animator poses, the escape listening switch, and how
 * save slots affect each other. Some tests call static methods directly; others change fields on
 * live scene objects, one of them private through reflection, before driving the scene with typed
 * commands.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using BigOS.Localization.DialogueSystem;
using BigOS.SaveSystem;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace BigOS.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the features rest on.
    /// </summary>
    public class RuleTests : DemoTest
    {
        [Fact]
        public void GetAvailableSkills_PadsTheLevels_OpensSkillsWhoseRequirementsAreAllOwned()
        {
            // One level entry, 1 for skill 0, against four definitions: skill 0 needs nothing, 1
            // needs 0, 2 needs 1, and 3 needs 0 and 2.
            var levels = new PersIntList("SkillLevel");
            levels.value.Add(1);
            var definitions = new[] { new int[0], new[] { 0 }, new[] { 1 }, new[] { 0, 2 } }
                .Select((required, id) => new SkillDefinition { skillID = id, requiredSkills = required.ToList() }).ToList();

            // Skills 0 and 1 have every requirement owned, skill 0 counting even though it is
            // already at level 1; skill 2 needs skill 1, still at 0, and skill 3 needs skill 2.
            // The call also pads the levels with zeros to one per definition.
            Assert.Equal(new[] { 0, 1 }, BigosSkillTreeManager.GetAvailableSkills(null, levels, definitions));
            Assert.Equal(new[] { 1, 0, 0, 0 }, levels.value);
        }

        [Fact]
        public void PersistenceManager_LoadRestoresWhatWasSaved_AMissingFileLeavesNoValue()
        {
            var path = Path.Combine(dataPath, "game.save");
            PersistenceManager.SetBool("flag", true);
            PersistenceManager.SetInt("points", 4);
            PersistenceManager.GetIntList("levels").Add(2);
            // After saving, loading a missing file must reset every kind of value to its default:
            // false, 0 and an empty list. Loading game.save then restores all three.
            PersistenceManager.Save(path);

            PersistenceManager.Load(Path.Combine(dataPath, "missing.save"));
            Assert.False(PersistenceManager.GetBool("flag"));
            Assert.Equal(0, PersistenceManager.GetInt("points"));
            Assert.Empty(PersistenceManager.GetIntList("levels"));

            PersistenceManager.Load(path);
            Assert.True(PersistenceManager.GetBool("flag"));
            Assert.Equal(4, PersistenceManager.GetInt("points"));
            Assert.Equal(new[] { 2 }, PersistenceManager.GetIntList("levels"));
        }

        [Theory]
        [InlineData("1500 700", BigosTooltip.TooltipAlignment.upperRight)]
        [InlineData("100 200", BigosTooltip.TooltipAlignment.lowerLeft)]
        [InlineData("1500 200", BigosTooltip.TooltipAlignment.lowerRight)]
        [InlineData("960 200", BigosTooltip.TooltipAlignment.upperLeft)]
        public void Tooltip_ShowsThePanelOfTheMousesQuadrant_TheCentreLineFallsToUpperLeft(string mouse, BigosTooltip.TooltipAlignment expected)
        {
            // The mouse's screen quadrant picks the panel; x 960, on the centre line, falls to
            // upper left even at a low y.
            Type("mouse " + mouse, "tooltip Hi 0.1");
            var tooltip = Object.FindObjectOfType<BigosTooltip>();
            Assert.Equal(expected, tooltip.currentAlignment);
            // The alignment's enum value doubles as the panel index, and exactly that one panel is
            // active.
            Assert.Equal(new[] { tooltip.alignedPanels[(int)expected] }, tooltip.alignedPanels.Where(panel => panel.activeSelf));
        }

        [Theory]
        [InlineData(UIAnimator.AnimationType.scale, 0f, 0f, 0f, 1f)]
        [InlineData(UIAnimator.AnimationType.alpha, 0f, 0f, 1f, 0f)]
        [InlineData(UIAnimator.AnimationType.transitionFromDown, 0f, -1000f, 1f, 0f)]
        public void UIAnimator_EntersToRest_ExitsToItsTypesPose_ThenAutoDisables(UIAnimator.AnimationType type, float x, float y, float scale, float alpha)
        {
            // Setting both enter and exit type makes the exit pose follow the data row: scale
            // shrinks to 0, alpha fades to 0, and transitionFromDown ends at y -1000 with alpha 0
            // too.
            var settings = Animator("Settings");
            settings.type = type;
            settings.exitType = type;
            // The language panel comes first in this fresh folder, so Back is clicked before
            // reaching Settings.
            Type("wait 0.5", "click LanguagePanel/Back", "wait 1", "click StartMenu/Settings", "wait 1");
            AssertPose(settings, 0f, 0f, 1f, 1f);
            Assert.True(settings.gameObject.activeSelf);

            Type("click Settings/Back", "wait 1");
            AssertPose(settings, x, y, scale, alpha);
            Assert.False(settings.gameObject.activeSelf);
        }

        static void AssertPose(UIAnimator animator, float x, float y, float scale, float alpha)
        {
            // A missing CanvasGroup counts as alpha 1, and each value is compared within 0.01.
            Assert.Equal(new[] { x, y, scale, alpha },
                new[] { animator.transform.localPosition.x, animator.transform.localPosition.y, animator.transform.localScale.x, animator.GetComponent<CanvasGroup>()?.alpha ?? 1f },
                (expected, actual) => System.Math.Abs(expected - actual) < 0.01f);
        }

        [Fact]
        public void Escape_DoesNothingWhileListeningIsOff()
        {
            StartGame();
            // Clears the manager's private ESCKeyListening flag by reflection, so this string must
            // match the field name or GetField returns null.
            typeof(BigOSMenusManager).GetField("ESCKeyListening", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Menus, false);
            Type("key esc", "wait 1");
            Assert.False(Shown("InGameMenu"));
            Assert.Equal(BigOSMenusManager.MenusState.Disabled, Menus.menusState);
        }

        [Fact]
        public void LoadingAnEmptySlot_KeepsTheLanguageSelected_SoTheTitleShowsTheStartMenu()
        {
            // Playing an empty slot after a first launch and then quitting must still show the
            // start menu, so the language choice has to survive loading that slot.
            Type("wait 0.5", "click LanguagePanel/Back", "wait 1", "click StartMenu/Start", "wait 1", "click SaveSlot_1", "wait 1",
                "key esc", "wait 1", "click QuitToTitle", "wait 0.5");
            Assert.True(Shown("StartMenu"));
            Assert.False(Shown("LanguagePanel"));
        }

        [Fact]
        public void DeletingASlot_LeavesTheOtherSlots()
        {
            // Slots 1 and 2 are each played and saved by quitting to title; deleting slot 2 must
            // leave slot 1's label and file in place.
            StartGame();
            Type("key esc", "wait 1", "click QuitToTitle", "wait 0.5", "click StartMenu/Start", "wait 1", "click SaveSlot_2", "wait 1",
                "key esc", "wait 1", "click QuitToTitle", "wait 0.5", "click StartMenu/Start", "wait 1",
                "click SaveSlot_2/Delete", "wait 1", "click Yes", "wait 1");
            Assert.Equal("Slot 2: empty", TextOf("SaveSlot_2/SlotText"));
            Assert.StartsWith("Slot 1: 20", TextOf("SaveSlot_1/SlotText"));
            Assert.True(File.Exists(Path.Combine(dataPath, "slot1.save")));
        }
    }
}
