/*
 * Builds the demo scene in code: Register passes Build to Host under the scene name, and Build
 * creates the curve config, the system components, the menus manager and a canvas holding the HUD,
 * back cover, skill tree, start and in-game menus, settings, language menu, save slots and
 * tooltip. Small helpers keep the wiring uniform: Make creates a UI object under a parent,
 * Animator sets up a UIAnimator, Label and Button attach texts with one entry per language, and
 * Set writes fields by reflection. Every localized list follows the language order English,
 * Polish, German. The save slot and skill templates are switched off so only the copies that other
 * scripts make appear.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BigOS.Localization;
using BigOS.Localization.DialogueSystem;
using BigOS.SaveSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AnimationType = BigOS.UIAnimator.AnimationType;

namespace BigOS.Example
{
    /// <summary>
    /// The demo scene, built in code as the Unity editor would have saved it: serialized fields set and
    /// buttons wired to the scripts' public methods. Nothing is drawn; missing art is a blank sprite.
    /// </summary>
    public static class DemoScene
    {
        /// <summary>
        /// Program loads the scene by this same name.
        /// </summary>
        public const string Name = "Demo";

        /// <summary>
        /// One sprite is shared as the icon of every skill.
        /// </summary>
        static readonly Sprite blank = new Sprite { name = "Blank" };

        public static void Register()
        {
            Host.Register(Name, Build);
        }

        static void Build()
        {
            // Curves are picked by index: 0 runs straight from 0 to 1, and 1 reaches 0.8 at half
            // time before easing to 1; Animator sets enterCurve to 1, so enter animations use the
            // second.
            new GameObject("EngineConfig").AddComponent<EngineConfig>().curves = new AnimationCurveAsset
            {
                curves = new List<AnimationCurve>
                {
                    new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)),
                    new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.8f), new Keyframe(1f, 1f))
                }
            };

            // Localization, save system, reporter holder and tooltip manager all sit on this one
            // object.
            var systems = new GameObject("Systems");
            var localization = systems.AddComponent<LocalizationCore>();
            // This order fixes the language indices, 0 English, 1 Polish, 2 German;
            // LocalizationReporter reads entries by the selected index, so every entries list
            // needs three items.
            localization.availableLanguages = new AvailableLanguages
            {
                availableLanguages = new[] { "English", "Polish", "German" }.Select(name => new EnumGenParent { name = name }).ToList()
            };
            // The names are each written in their own language, by the same index.
            Set(localization, "languageNames", new List<string> { "English", "Polski", "Deutsch" });
            var saveSystem = systems.AddComponent<SaveSystemCore>();
            systems.AddComponent<LocalizationReporterHolder>();
            systems.AddComponent<BigosTooltipManager>();

            var menus = new GameObject("MenusManager").AddComponent<BigOSMenusManager>();
            menus.startGameAction = () => Debug.Log("The game started.");
            Set(menus, "textColor", new Color(0.1f, 0.1f, 0.2f));
            Set(menus, "mainColor", new Color(0.9f, 0.8f, 0.5f));
            Set(menus, "backColor", new Color(0.2f, 0.2f, 0.3f));
            // The menus manager gets the same SaveSystemCore added above.
            Set(menus, "_saveSystemCore", saveSystem);
            var canvas = Make("Canvas", null);

            var hud = Make("HUD", canvas);
            Set(hud.AddComponent<UIAnimatorHub>(), "active", true);
            var hudPanel = Make("HudPanel", hud);
            // With autoDisable off, the HUD panel's object is not switched off when it is hidden.
            Animator(hudPanel, AnimationType.transitionToDown, false).autoDisableIfInGameMenu = true;
            Label(hudPanel, "Health", "Health 100", "Zdrowie 100", "Gesundheit 100");

            var backCover = Make("BackCover", canvas);
            backCover.AddComponent<Image>();
            // This back cover animator is also handed to the language menu as its cover.
            Set(menus, "backCoverAnimator", Animator(backCover, AnimationType.alpha));

            // The skill tree is built first because the in-game Skills button is wired to its Show
            // method.
            var skillTree = SkillTree(canvas);

            var startMenu = Make("StartMenu", canvas);
            Set(menus, "startMenuAnimator", Animator(startMenu, AnimationType.transitionToLeft));
            Button(startMenu, "Start", menus.StartGameFromStartMenu, "Start", "Graj", "Spielen");
            Button(startMenu, "Settings", menus.GoToSettingsFromStartMenu, "Settings", "Ustawienia", "Einstellungen");
            Button(startMenu, "Language", menus.GoToLanguageMenuFromStartMenu, "Language", "Język", "Sprache");
            Button(startMenu, "Quit", menus.Quit, "Quit", "Wyjdź", "Beenden");

            var inGameMenu = Make("InGameMenu", canvas);
            var inGameAnimator = Animator(inGameMenu, AnimationType.transitionToRight);
            inGameAnimator.activationCausesPause = true;
            Set(menus, "mainMenuAnimator", inGameAnimator);
            Button(inGameMenu, "Resume", menus.GoBackToGameFromMainMenu, "Resume", "Wróć do gry", "Weiter");
            Button(inGameMenu, "Settings", menus.GoToSettingsFromMainMenu, "Settings", "Ustawienia", "Einstellungen");
            Button(inGameMenu, "Language", menus.GoToLanguageMenuFromMainMenu, "Language", "Język", "Sprache");
            Button(inGameMenu, "Skills", skillTree.Show, "Skills", "Umiejętności", "Fähigkeiten");
            Button(inGameMenu, "QuitToTitle", menus.QuitToTitleScreen, "Quit to title", "Menu główne", "Zum Titel");

            var settings = Make("Settings", canvas);
            Set(menus, "settingsAnimator", Animator(settings, AnimationType.scale));
            Make("Background", settings).AddComponent<Image>();
            var volume = Make("Volume", settings);
            volume.AddComponent<Image>();
            Label(volume, "Caption", "Volume", "Głośność", "Lautstärke");
            Make("Fill", volume).AddComponent<Image>();
            Make("Handle", volume).AddComponent<Image>();
            Button(settings, "Back", menus.GoBackFromSettings, "Back", "Wstecz", "Zurück");

            var languageMenuObject = Make("LanguageMenu", canvas);
            var languageMenu = languageMenuObject.AddComponent<LanguageMenu>();
            Set(menus, "languageMenuViewModel", languageMenu);
            var languagePanel = Make("LanguagePanel", languageMenuObject);
            languageMenu.animator = Animator(languagePanel, AnimationType.transitionFromDown);
            languageMenu.coverAnimator = backCover.GetComponent<UIAnimator>();
            Label(languagePanel, "Title", "Language", "Język", "Sprache");
            // Labels given no entries get no reporter and start empty; this text is left to the
            // language menu, which holds it in its field.
            Set(languageMenu, "seletedLanguageText", Label(languagePanel, "SelectedLanguage"));
            Set(languageMenu, "menuParent", Make("FlagButtons", languagePanel));
            // The template's Flag child carries the FlagButton with its name text and menu wired,
            // and the template object is given to the language menu as its prefab.
            var flagTemplate = Make("FlagButtonTemplate", languagePanel);
            var flag = Make("Flag", flagTemplate);
            Set(flag.AddComponent<FlagButton>(), "languageText", Label(flag, "Name"));
            Set(flag.GetComponent<FlagButton>(), "lenguageMenu", languageMenu);
            flag.AddComponent<Image>();
            flag.AddComponent<Button>();
            Set(languageMenu, "flagButtonPrefab", flagTemplate);
            Set(languageMenu, "swapButtonEffect", Make("SwapEffect", languagePanel).AddComponent<ParticleSystem>());
            Button(languagePanel, "Back", menus.GoBackFromLanguageMenu, "Back", "Wstecz", "Zurück");

            var saveSlots = Make("SaveSlots", canvas);
            var viewModel = saveSlots.AddComponent<SaveSlotViewModel>();
            Set(menus, "saveSlotViewModel", viewModel);
            var slotsPanel = Make("SaveSlotsPanel", saveSlots);
            Set(viewModel, "animator", Animator(slotsPanel, AnimationType.transitionToLeft));
            Set(viewModel, "slotsParent", Make("SlotList", slotsPanel).transform);
            // The template is switched off; LayOutSlots makes the copies, switches each on and
            // initializes it with its slot number counted from 1.
            var slotTemplate = Make("SaveSlotTemplate", slotsPanel);
            slotTemplate.SetActive(false);
            var saveSlot = slotTemplate.AddComponent<SaveSlot>();
            slotTemplate.AddComponent<Image>();
            slotTemplate.AddComponent<Button>().onClick.AddListener(saveSlot.Select);
            Set(saveSlot, "mainRectTransform", slotTemplate.GetComponent<RectTransform>());
            Set(saveSlot, "textOfThisSaveSlot", Label(slotTemplate, "SlotText"));
            Set(saveSlot, "saveImage", Make("Preview", slotTemplate).AddComponent<Image>());
            // Button returns the GameObject, which is stored as the slot's delete button.
            Set(saveSlot, "deleteButton", Button(slotTemplate, "Delete", saveSlot.DeletePopup, "Delete", "Usuń", "Löschen"));
            Set(viewModel, "saveSlotPrefab", slotTemplate);
            Button(slotsPanel, "Back", menus.GoBackFromSaveSlotSelectionToStartMenu, "Back", "Wstecz", "Zurück");
            var popup = Make("DeletePopup", saveSlots);
            Set(viewModel, "popupAnimator", Animator(popup, AnimationType.scale));
            Set(viewModel, "popupText", Label(popup, "Question"));
            Button(popup, "Yes", viewModel.ConfirmDelete, "Yes", "Tak", "Ja");
            // A lambda is needed because PopupSetActive takes an argument.
            Button(popup, "No", () => viewModel.PopupSetActive(false), "No", "Nie", "Nein");

            var tooltipObject = Make("Tooltip", canvas);
            // The tooltip starts at alpha 0, so Commands.Visible treats all its texts as unseen
            // until the alpha rises.
            tooltipObject.AddComponent<CanvasGroup>().alpha = 0f;
            var tooltip = tooltipObject.AddComponent<BigosTooltip>();
            tooltip.tooltipType = BigosTooltip.TooltipType.fourWayTooltip;
            // Select keeps order, so textOfTooltips lines up index by index with the four panels:
            // upper left, upper right, lower left, lower right.
            tooltip.alignedPanels = new[] { "UpperLeft", "UpperRight", "LowerLeft", "LowerRight" }.Select(name => Make(name, tooltipObject)).ToArray();
            tooltip.textOfTooltips = tooltip.alignedPanels.Select(panel => Label(panel, "Text")).ToList();
        }

        /// <summary>
        /// Builds the skill tree panel and returns its manager for the in-game Skills button.
        /// </summary>
        static BigosSkillTreeManager SkillTree(GameObject canvas)
        {
            var skillTree = Make("SkillTree", canvas).AddComponent<BigosSkillTreeManager>();
            var panel = Make("SkillTreePanel", skillTree.gameObject);
            Set(skillTree, "_panelUIAnimator", Animator(panel, AnimationType.scale));
            // Power needs nothing, Shield and Sword need Power, and Dragon needs both. With all
            // levels at 0 only Power is available; once Power is above 0, Shield and Sword are
            // too; Dragon becomes available only when both are above 0. Ids run 0 to 3 because
            // GetAvailableSkills uses required ids as indices into the level list.
            Set(skillTree, "skillGraph", new DTSGraph
            {
                nodes = new List<ScriptableObject>
                {
                    Skill(0, "Power", "Moc", "Kraft"),
                    Skill(1, "Shield", "Tarcza", "Schild", 0),
                    Skill(2, "Sword", "Miecz", "Schwert", 0),
                    Skill(3, "Dragon", "Smok", "Drache", 1, 2)
                }
            });
            skillTree.dummyParent = Make("Dummies", panel);
            // One dummy per skill id, 0 to 3, matching the four definitions.
            for (var id = 0; id < 4; id++)
            {
                var dummy = Make("Dummy_" + id, skillTree.dummyParent);
                dummy.AddComponent<SkillTreeDummy>().skillID = id;
                dummy.AddComponent<Image>();
            }

            var template = Make("SkillInteractableTemplate", panel);
            template.SetActive(false);
            var reflexiveButton = template.AddComponent<ReflexiveButton>();
            // The Image added here is the one whose colour Commands.Show prints for each skill.
            reflexiveButton.colorSetups.Add(new ReflexiveButton.ImageColorWorker
            {
                image = template.AddComponent<Image>(),
                normal = Color.white,
                hover = new Color(1f, 0.9f, 0.3f),
                disabled = Color.gray,
                owned = new Color(0.3f, 0.8f, 0.3f),
                ownedHover = new Color(0.5f, 1f, 0.5f),
                transitionSpeed = 10f
            });
            var interactable = template.AddComponent<BigosSkillTreeInteractable>();
            interactable.reflexiveButton = reflexiveButton;
            Set(interactable, "wheelAnimationImage", Make("Wheel", template).AddComponent<Image>());
            Set(interactable, "iconImage", Make("Icon", template).AddComponent<Image>());
            Set(interactable, "pressBar", Make("PressBar", template).AddComponent<Image>());
            Set(interactable, "increaseAbilityAudioSource", template.AddComponent<AudioSource>());
            skillTree.interacatblePrefab = template;

            var prompt = Make("PointsPrompt", panel);
            // The points prompt uses an alpha animator with autoDisable off, so its object stays
            // switched on while hidden.
            Set(skillTree, "_availableSkillPointsToSpendAnimator", Animator(prompt, AnimationType.alpha, false));
            Label(prompt, "Caption", "Points to spend", "Punkty do wydania", "Punkte zu vergeben");
            Set(skillTree, "skillPointsToSpendAmount", Label(prompt, "Points"));
            Button(panel, "Close", skillTree.Hide, "Close", "Zamknij", "Schließen");

            // The editor helper, run once when the scene was saved.
            skillTree.CollectDummies();
            return skillTree;
        }

        /// <summary>
        /// With no required skills the list is empty, and All over an empty list is true, so the
        /// skill is always available.
        /// </summary>
        static SkillDefinition Skill(int id, string english, string polish, string german, params int[] requiredSkills)
        {
            return new SkillDefinition
            {
                name = english,
                skillID = id,
                skillName = english,
                skillIcon = blank,
                requiredSkills = requiredSkills.ToList(),
                entries = new List<string> { english, polish, german }
            };
        }

        /// <summary>
        /// RectTransform is added explicitly so every object is a UI object; a null parent leaves
        /// it at the scene root, as for the Canvas.
        /// </summary>
        static GameObject Make(string name, GameObject parent)
        {
            var gameObject = new GameObject(name);
            gameObject.AddComponent<RectTransform>();
            if (parent != null)
            {
                gameObject.transform.SetParent(parent.transform);
            }
            return gameObject;
        }

        /// <summary>
        /// A UIAnimator hidden at start; with autoDisable its object is switched off whenever it is hidden.
        /// </summary>
        static UIAnimator Animator(GameObject gameObject, AnimationType type, bool autoDisable = true)
        {
            // Only these two types get a CanvasGroup; Commands.Show prints alpha 1 for animators
            // without one.
            if (type == AnimationType.alpha || type == AnimationType.transitionFromDown)
            {
                gameObject.AddComponent<CanvasGroup>();
            }
            var animator = gameObject.AddComponent<UIAnimator>();
            animator.type = type;
            // The exit uses the same type as the enter, and enterCurve 1 picks the second curve of
            // the EngineConfig asset.
            animator.exitType = type;
            animator.enterCurve = 1;
            // One flag sets both the switch-off on hide and the switch-off at start.
            animator.autoDisable = autoDisable;
            animator.autoDisableOnStart = autoDisable;
            return animator;
        }

        /// <summary>
        /// A Text; given one entry per language, it is localized.
        /// </summary>
        static Text Label(GameObject parent, string name, params string[] entries)
        {
            var text = Make(name, parent).AddComponent<Text>();
            // The English entry is shown until a language switch; with no entries there is no
            // reporter and the text stays empty, which Show skips.
            if (entries.Length > 0)
            {
                text.text = entries[0];
                text.gameObject.AddComponent<LocalizationReporter>().entries = entries.ToList();
            }
            return text;
        }

        /// <summary>
        /// The caption entries are passed straight to Label, so a button given none has an empty,
        /// unlocalized label.
        /// </summary>
        static GameObject Button(GameObject parent, string name, UnityAction onClick, params string[] caption)
        {
            var button = Make(name, parent);
            button.AddComponent<Image>();
            button.AddComponent<Button>().onClick.AddListener(onClick);
            Label(button, "Label", caption);
            return button;
        }

        /// <summary>
        /// Sets a serialized field, private ones too, as the editor's inspector does.
        /// </summary>
        static void Set(object target, string field, object value)
        {
            // GetField returns null for a name that does not match, and SetValue then throws, so
            // every field name must be spelled exactly as in the scripts.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
