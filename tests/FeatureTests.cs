/*
 * Plays the demo scene end to end, one fact per feature, by typing command strings through Type
 * and then checking which animated panels are shown, what labels read, and the menu manager's
 * state fields. Each test starts from the fresh launch the base constructor performs in a new
 * temporary data folder. Tests that need a returning player call LaunchWithLanguageChosen or
 * StartGame first, and some call Launch again mid-test to check what was kept on disk. The "wait"
 * commands between clicks let delays and panel animations run, so each assertion reads the state
 * reached after them.
 */
using System.IO;
using System.Linq;
using BigOS.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace BigOS.Tests
{
    /// <summary>
    /// One test per feature of the demo.
    /// </summary>
    public class FeatureTests : DemoTest
    {
        [Fact]
        public void StartUp_ShowsStartMenuAfterDelayWithCoverAndColourScheme_HudHidden()
        {
            // With a language already chosen the language panel is skipped. At 0.3 seconds the
            // start menu is not up yet while the HUD still is; by 0.5 seconds the start menu has
            // replaced it.
            LaunchWithLanguageChosen();
            Type("wait 0.3");
            Assert.False(Shown("StartMenu"));
            Assert.True(Shown("HudPanel"));
            Type("wait 0.2");
            Assert.True(Shown("StartMenu"));
            Assert.True(Shown("BackCover"));
            Assert.False(Shown("LanguagePanel"));
            Assert.False(Shown("HudPanel"));
            // Keys join object name and graphic type, so an Image on BackgroundImage becomes
            // "BackgroundImage" plus "Image". Passing true includes inactive children, and
            // ToDictionary throws if two graphics under Settings share both name and type.
            var settings = Animator("Settings").GetComponentsInChildren<Graphic>(true).ToDictionary(graphic => graphic.gameObject.name + graphic.GetType().Name);
            // The Settings graphics carry one scheme: a white background, one accent for fill and
            // back, one dark tone shared by handle and caption text, and another for the volume
            // image.
            Assert.Equal(Color.white, settings["BackgroundImage"].color);
            Assert.Equal(new Color(0.9f, 0.8f, 0.5f), settings["FillImage"].color);
            Assert.Equal(new Color(0.9f, 0.8f, 0.5f), settings["BackImage"].color);
            Assert.Equal(new Color(0.1f, 0.1f, 0.2f), settings["HandleImage"].color);
            Assert.Equal(new Color(0.1f, 0.1f, 0.2f), settings["CaptionText"].color);
            Assert.Equal(new Color(0.2f, 0.2f, 0.3f), settings["VolumeImage"].color);
        }

        [Fact]
        public void StartUp_FirstLaunch_ShowsLanguageMenuInstead()
        {
            // No language is stored yet in this fresh folder, so after 0.5 seconds the language
            // panel appears in place of the start menu. Leaving it with Back brings the start menu
            // up.
            Type("wait 0.5");
            Assert.True(Shown("LanguagePanel"));
            Assert.True(Shown("BackCover"));
            Assert.False(Shown("StartMenu"));
            Type("click LanguagePanel/Back", "wait 1");
            Assert.True(Shown("StartMenu"));
            Assert.False(Shown("LanguagePanel"));
        }

        [Fact]
        public void StartGame_SlotListAndBack_ThenSelectingASlotStartsTheGame()
        {
            LaunchWithLanguageChosen();
            Type("wait 0.5", "click StartMenu/Start", "wait 1");
            Assert.True(Shown("SaveSlotsPanel"));
            // The label reads empty because the temporary folder holds no saves yet.
            Assert.Equal("Slot 3: empty", TextOf("SaveSlot_3/SlotText"));
            Type("click SaveSlotsPanel/Back", "wait 1");
            Assert.True(Shown("StartMenu"));
            Assert.False(Shown("SaveSlotsPanel"));
            // Choosing slot 1 closes the menus and puts the UI in its in-game state, with the HUD
            // shown and the cover gone.
            Type("click StartMenu/Start", "wait 1", "click SaveSlot_1", "wait 1");
            Assert.Equal(BigOSMenusManager.MenusState.Disabled, Menus.menusState);
            Assert.Equal(BigOSMenusManager.UIState.IngameMenu, Menus.uiState);
            Assert.False(Shown("SaveSlotsPanel"));
            Assert.False(Shown("BackCover"));
            Assert.True(Shown("HudPanel"));
        }

        [Fact]
        public void Settings_BackReturnsToTheMenuItWasOpenedFrom()
        {
            LaunchWithLanguageChosen();
            Type("wait 0.5", "click StartMenu/Settings", "wait 1");
            Assert.True(Shown("Settings"));
            Assert.False(Shown("StartMenu"));
            Type("click Settings/Back", "wait 1");
            Assert.True(Shown("StartMenu"));
            Assert.False(Shown("Settings"));

            // StartGame launches again, so this half opens Settings from the in-game menu, and
            // Back must return there rather than to the start menu.
            StartGame();
            Type("key esc", "wait 1", "click InGameMenu/Settings", "wait 1");
            Assert.True(Shown("Settings"));
            Assert.False(Shown("InGameMenu"));
            Type("click Settings/Back", "wait 1");
            Assert.True(Shown("InGameMenu"));
            Assert.False(Shown("StartMenu"));
        }

        [Fact]
        public void Language_ChoiceSwitchesEveryTextAndSurvivesARestart()
        {
            Type("wait 0.5");
            // Each language button shows its language's own name, so the expected list differs
            // from the English object names.
            Assert.Equal(new[] { "English", "Polski", "Deutsch" },
                new[] { "English", "Polish", "German" }.Select(language => TextOf("LanguageButton_" + language + "/Flag/Name")));
            // Choosing German relabels the panel at once, and the start menu's Start button then
            // reads in German too.
            Type("click LanguageButton_German", "wait 0.5");
            Assert.Equal("Deutsch", TextOf("LanguagePanel/SelectedLanguage"));
            Assert.Equal("Zurück", TextOf("LanguagePanel/Back/Label"));
            Type("click LanguagePanel/Back", "wait 1");
            Assert.Equal("Spielen", TextOf("StartMenu/Start/Label"));

            // Launch reloads the scene over the same data folder, so the stored choice both skips
            // the language panel and keeps the German labels.
            Launch();
            Type("wait 0.5");
            Assert.True(Shown("StartMenu"));
            Assert.False(Shown("LanguagePanel"));
            Assert.Equal("Spielen", TextOf("StartMenu/Start/Label"));
        }

        [Fact]
        public void Escape_OpensAndClosesTheInGameMenu_NothingOnTheStartMenu()
        {
            LaunchWithLanguageChosen();
            // Escape on the title screen leaves the start menu up and does not open the in-game
            // menu.
            Type("wait 0.5", "key esc", "wait 1");
            Assert.True(Shown("StartMenu"));
            Assert.False(Shown("InGameMenu"));

            StartGame();
            Type("key esc", "wait 1");
            Assert.True(Shown("InGameMenu"));
            // Each Escape toggles the in-game menu and moves the manager's menus state between
            // Enabled and Disabled.
            Assert.Equal(BigOSMenusManager.MenusState.Enabled, Menus.menusState);
            Type("key esc", "wait 1");
            Assert.False(Shown("InGameMenu"));
            Assert.Equal(BigOSMenusManager.MenusState.Disabled, Menus.menusState);

            // From Settings or the Language panel opened in-game, Escape closes that submenu
            // instead of stepping back to the in-game menu; for the language panel the cover goes
            // away as well.
            Type("key esc", "wait 1", "click InGameMenu/Settings", "wait 1", "key esc", "wait 1");
            Assert.False(Shown("Settings"));
            Type("key esc", "wait 1", "click InGameMenu/Language", "wait 1", "key esc", "wait 1");
            Assert.False(Shown("LanguagePanel"));
            Assert.False(Shown("BackCover"));
        }

        [Fact]
        public void QuitToTitle_SavesTheSlotAndReloads_TheSlotLoadsItsProgress_QuitEnds()
        {
            StartGame();
            // The points command grants 3 ability points before quitting to title, which writes
            // slot 1; the later Launch shows the 3 points come back from the save file.
            Type("points 3", "key esc", "wait 1", "click QuitToTitle", "wait 0.5");
            Assert.True(Shown("StartMenu"));
            Assert.Equal(BigOSMenusManager.UIState.StartMenu, Menus.uiState);

            Launch();
            Type("wait 0.5", "click StartMenu/Start", "wait 1");
            // Only the start of the label is compared, so whatever follows "Slot 1: 20" does not
            // matter.
            Assert.StartsWith("Slot 1: 20", TextOf("SaveSlot_1/SlotText"));
            Type("click SaveSlot_1", "wait 1");
            Assert.Equal(3, Object.FindObjectOfType<BigosSkillTreeManager>().AbilityPoints.value);

            Type("key esc", "wait 1", "click QuitToTitle", "wait 1");
            // Commands.Run must return false for the Quit click, unlike the clicks before it that
            // go through Type.
            Assert.False(Commands.Run("click StartMenu/Quit"));
        }

        [Fact]
        public void DeleteSave_PopupNamesTheSlot_CancelKeepsIt_ConfirmDeletesIt()
        {
            StartGame();
            // A slot's Delete button opens a popup naming the slot. No keeps slot1.save in the
            // data folder; Yes removes the file, relabels the slot empty, and leaves no active
            // Delete button for GameObject.Find to return.
            Type("key esc", "wait 1", "click QuitToTitle", "wait 0.5", "click StartMenu/Start", "wait 1", "click SaveSlot_1/Delete", "wait 1");
            Assert.True(Shown("DeletePopup"));
            Assert.Equal("Delete slot 1?", TextOf("DeletePopup/Question"));
            Type("click No", "wait 1");
            Assert.False(Shown("DeletePopup"));
            Assert.True(File.Exists(Path.Combine(dataPath, "slot1.save")));
            Type("click SaveSlot_1/Delete", "wait 1", "click Yes", "wait 1");
            Assert.False(Shown("DeletePopup"));
            Assert.False(File.Exists(Path.Combine(dataPath, "slot1.save")));
            Assert.Equal("Slot 1: empty", TextOf("SaveSlot_1/SlotText"));
            Assert.Null(GameObject.Find("SaveSlot_1/Delete"));
        }

        [Fact]
        public void SkillTree_HoldingAnAvailableSkillWithPointsRaisesIt_LockedOrNoPointsDoesNothing()
        {
            StartGame();
            Type("key esc", "wait 1", "click Skills", "wait 1");
            // Passing false skips inactive objects, and the assertions compare sequences, so they
            // rely on the order these skills come back in.
            var skills = Object.FindObjectsOfType<BigosSkillTreeInteractable>(false);
            Assert.Equal(new[] { "SkillInteractable_0_Moc", "SkillInteractable_1_Tarcza", "SkillInteractable_2_Miecz", "SkillInteractable_3_Smok" },
                skills.Select(skill => skill.gameObject.name));
            // Only the first skill starts available, the other three are disabled, and no active
            // Dummy_0 object exists.
            Assert.Equal(new[] { "normal", "Disabled", "Disabled", "Disabled" }, skills.Select(skill => skill.reflexiveButton.state.ToString()));
            Assert.Null(GameObject.Find("Dummy_0"));
            var tree = Object.FindObjectOfType<BigosSkillTreeManager>();

            // Holding for 1.1 seconds with zero points changes no level, and the points prompt
            // stays hidden.
            Type("hold SkillInteractable_0_Moc 1.1");
            Assert.Equal(0, tree.SkillLevel.value[0]);
            Assert.False(Shown("PointsPrompt"));

            // With one point the prompt appears. Holding the disabled fourth skill still raises
            // nothing; holding the first raises it to 1, spends the point, marks it owned, and
            // turns the second and third skills normal while the fourth stays disabled.
            Type("points 1", "wait 0.1");
            Assert.True(Shown("PointsPrompt"));
            Type("hold SkillInteractable_3_Smok 1.1");
            Assert.Equal(new[] { 0, 0, 0, 0 }, tree.SkillLevel.value);
            Type("hold SkillInteractable_0_Moc 1.1", "wait 0.1");
            Assert.Equal(new[] { 1, 0, 0, 0 }, tree.SkillLevel.value);
            Assert.Equal(0, tree.AbilityPoints.value);
            Assert.Equal(new[] { "owned", "normal", "normal", "Disabled" }, skills.Select(skill => skill.reflexiveButton.state.ToString()));
            // The prompt shows the points left, here 0.
            Assert.Equal("0", TextOf("PointsPrompt/Points"));
        }

        [Fact]
        public void UIAnimators_EnterAndExitPoses_AutoDisable_PauseCounting_HubDrivesItsChildren()
        {
            StartGame();
            var startMenu = Animator("StartMenu");
            // Once a game starts the start menu sits at its exit pose, x 1000, and is deactivated.
            Assert.Equal(1000f, startMenu.transform.localPosition.x);
            Assert.False(startMenu.gameObject.activeSelf);

            // Opening the in-game menu brings it to x 0 and pauseInt to 1; closing sends it to x
            // -1000 and pauseInt back to 0.
            Type("key esc", "wait 1");
            Assert.Equal(0f, Animator("InGameMenu").transform.localPosition.x);
            Assert.Equal(1, Menus.pauseInt);
            Type("key esc", "wait 1");
            Assert.Equal(-1000f, Animator("InGameMenu").transform.localPosition.x);
            Assert.Equal(0, Menus.pauseInt);

            // The hub command switches the HUD group: off moves the HUD panel to y -1000 and hides
            // it, on returns it to y 0.
            Type("hub HUD off", "wait 1");
            Assert.False(Shown("HudPanel"));
            Assert.Equal(-1000f, Animator("HudPanel").transform.localPosition.y);
            Type("hub HUD on", "wait 1");
            Assert.True(Shown("HudPanel"));
            Assert.Equal(0f, Animator("HudPanel").transform.localPosition.y);
        }

        [Fact]
        public void ReflexiveButtons_HoverScalesAndColoursByState()
        {
            StartGame();
            Type("key esc", "wait 1", "click Skills", "wait 1");
            var available = GameObject.Find("SkillInteractable_0_Moc");
            var locked = GameObject.Find("SkillInteractable_1_Tarcza");
            // Scales are compared to two decimal places.
            Assert.Equal(1f, available.transform.localScale.x, 2);
            Assert.Equal(Color.white, available.GetComponent<Image>().color);

            // Hovering grows an available skill to 1.2 and tints it gold, while a disabled skill
            // keeps scale 1 and turns gray.
            Type("enter SkillInteractable_0_Moc", "enter SkillInteractable_1_Tarcza", "wait 1");
            Assert.Equal(1.2f, available.transform.localScale.x, 2);
            AssertColor(new Color(1f, 0.9f, 0.3f), available.GetComponent<Image>().color);
            Assert.Equal(1f, locked.transform.localScale.x, 2);
            AssertColor(Color.gray, locked.GetComponent<Image>().color);

            // Once owned, a hovered skill tints light green; leaving restores scale 1 and a darker
            // green.
            Type("points 1", "hold SkillInteractable_0_Moc 1.1", "enter SkillInteractable_0_Moc", "wait 1");
            AssertColor(new Color(0.5f, 1f, 0.5f), available.GetComponent<Image>().color);
            Type("exit SkillInteractable_0_Moc", "wait 1");
            Assert.Equal(1f, available.transform.localScale.x, 2);
            AssertColor(new Color(0.3f, 0.8f, 0.3f), available.GetComponent<Image>().color);
        }

        /// <summary>
        /// Compares only red, green and blue, each within 0.01, so alpha and rounding in blended
        /// colours cannot fail the check.
        /// </summary>
        static void AssertColor(Color expected, Color actual)
        {
            Assert.Equal(new[] { expected.r, expected.g, expected.b }, new[] { actual.r, actual.g, actual.b }, (a, b) => System.Math.Abs(a - b) < 0.01f);
        }

        [Fact]
        public void Tooltip_FadesInOnTheMouseQuadrantsPanel_StaysWhileResubmitted_ThenFadesOut()
        {
            // The state is read straight after each command: the first submission leaves the
            // tooltip fading in, and resubmitting the same text makes it visible at alpha 1.
            var tooltip = Object.FindObjectOfType<BigosTooltip>();
            Type("wait 0.5", "mouse 100 700", "tooltip Hello there 0.25");
            Assert.Equal(BigosTooltip.StateOfTooltip.fadingIn, tooltip._stateOfTooltip);
            Type("tooltip Hello there 1");
            Assert.Equal(BigosTooltip.StateOfTooltip.visible, tooltip._stateOfTooltip);
            Assert.Equal(1f, tooltip.GetComponent<CanvasGroup>().alpha);
            // A mouse at 100, 700 selects the upper-left panel, and it is the only active one.
            Assert.Equal(new[] { "UpperLeft" }, tooltip.alignedPanels.Where(panel => panel.activeSelf).Select(panel => panel.name));
            Assert.Equal("Hello there", TextOf("UpperLeft/Text"));
            // With no further submission, one second later the tooltip is invisible at alpha 0.
            Type("wait 1");
            Assert.Equal(BigosTooltip.StateOfTooltip.invisible, tooltip._stateOfTooltip);
            Assert.Equal(0f, tooltip.GetComponent<CanvasGroup>().alpha);

            // With the one-way type and only the upper-left panel left, the mouse at 1500, 200
            // still uses that sole panel, which takes the new text.
            tooltip.tooltipType = BigosTooltip.TooltipType.oneWaytooltip;
            tooltip.alignedPanels = new[] { tooltip.alignedPanels[0] };
            Type("mouse 1500 200", "tooltip One way 0.25");
            Assert.Equal(BigosTooltip.StateOfTooltip.fadingIn, tooltip._stateOfTooltip);
            Assert.True(tooltip.alignedPanels[0].activeSelf);
            Assert.Equal("One way", TextOf("UpperLeft/Text"));
        }
    }
}
