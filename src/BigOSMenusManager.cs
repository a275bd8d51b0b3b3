/*
 * Drives the menu flow by turning UIAnimator panels on and off: the start menu, the in-game main
 * menu, settings, the language menu, save slot selection and a back cover behind them. Button
 * handlers move between panels and record in uiState which menu to return to, while menusState
 * tracks whether any menu is up. ReturnToStartOrMainMenu reads uiState to pick the panel to
 * reopen, and the ESC key goes through the same path. Animators flagged autoDisableIfInGameMenu
 * are collected on Start, switched off while menus show, and switched on again when play resumes.
 * Start also tints the Text and Image children of every menu with a serialized color scheme.
 */
using System;
using System.Collections;
using System.Linq;
using BigOS.SaveSystem;
using Medicine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BigOS
{
    /// <summary>
    /// Class <c>BigOSMenusManager</c> Responsible for switching between the start menu, the in-game menu, settings, language and save slot selection.
    /// </summary>
    [DefaultExecutionOrder(-1)]
    [Register.Single]
    public class BigOSMenusManager : MonoBehaviour
    {
        /// <summary>
        /// Field <c>ESCKeyListening</c> declares whether the script belonging to UI will respond to the ESC key being pressed.
        /// </summary>
        [SerializeField] private bool ESCKeyListening = true;
        /// <summary>
        /// Field <c>menusState</c> tells whether the menus are currently shown.
        /// </summary>
        public BigOSMenusManager.MenusState menusState;
        /// <summary>
        /// Field <c>uiState</c> tells whether the menus were opened from the start menu or in game.
        /// </summary>
        public BigOSMenusManager.UIState uiState;

        /// <summary>
        /// Each panel is switched through UIAnimator.SetEnabled. The save slot and language panels
        /// are switched through their own SetAnimator methods instead.
        /// </summary>
        [SerializeField] private UIAnimator startMenuAnimator;
        [SerializeField] private UIAnimator mainMenuAnimator;
        [SerializeField] private UIAnimator settingsAnimator;
        [SerializeField] private UIAnimator backCoverAnimator;
        [SerializeField] private SaveSlotViewModel saveSlotViewModel;
        [SerializeField] private SaveSystemCore _saveSystemCore;
        [SerializeField] private LanguageMenu languageMenuViewModel;

        /// <summary>
        /// Must be assigned before StartGameAfterSelectingSaveSlot runs, because that method
        /// invokes it directly.
        /// </summary>
        public UnityEngine.Events.UnityAction startGameAction;
        
        
        /// <summary>
        /// Field <c>disableIfMenuArray</c> holds all animators that need to be disabled while a menu is shown.
        /// </summary>
        [SerializeField] private UIAnimator[] disableIfMenuArray;

        public int pauseInt;
        /// <summary>
        /// Counts seconds spent with menus disabled. Update resets it to zero every frame while
        /// menus are enabled and adds Time.deltaTime otherwise.
        /// </summary>
        public float timeSinceMenusGotDisabled;

        /// <summary>
        /// Method <c>GetMenuState</c> announces what state the menus are in.
        /// </summary>
        public virtual BigOSMenusManager.MenusState GetMenuState() => this.menusState;

        /// <summary>
        /// Method <c>GetUIstate</c> announces what state the UI's are in.
        /// </summary>
        public virtual BigOSMenusManager.UIState GetUIstate() => this.uiState;

        /// <summary>
        /// ShowStartMenu is delayed by 0.4 seconds through Invoke. Because of that, the color pass
        /// and the disableIfMenuArray lookup below run first, and the array is already filled when
        /// ShowStartMenu disables its members.
        /// </summary>
        private void Start()
        {
            Invoke(nameof(ShowStartMenu),0.4f);
            ApplyColorSchemeToParent(mainMenuAnimator.gameObject.transform);
            ApplyColorSchemeToParent(settingsAnimator.gameObject.transform);
            ApplyColorSchemeToParent(saveSlotViewModel.gameObject.transform);
            ApplyColorSchemeToParent(languageMenuViewModel.gameObject.transform);
            // Passing true to FindObjectsOfType includes inactive objects, so animators on hidden
            // panels are collected too. The result replaces whatever was assigned in the
            // inspector.
            disableIfMenuArray = (from p in FindObjectsOfType<UIAnimator>(true)
                where p.autoDisableIfInGameMenu
                select p).ToArray();
                
            // Animators marked autoDisableOnStart are switched off and have their active flag
            // cleared once, at startup.
            var autoDisabledOnStart = (from p in FindObjectsOfType<UIAnimator>(true) where p.autoDisableOnStart select p)
                .ToList();
            foreach (var animator in autoDisabledOnStart) 
            {
                if (animator != null)
                {
                    animator.SetEnabled(false);
                    animator.active = false;
                }
            }
        }

        /// <summary>
        /// Skips entries that compare equal to null, which in Unity includes objects destroyed
        /// since Start.
        /// </summary>
        public void SetEnabledAllMenuPhobicAnimators(bool active)
        {
            foreach (var animator in this.disableIfMenuArray)
            {
                if (animator != null)
                {
                    animator.SetEnabled(active);
                }
            }
        }

        private PersBool islangSelectedPers = new PersBool("LanguageSelected");

        /// <summary>
        /// Method <c>ShowStartMenu</c> enables the start menu, or the language menu if no language has been selected yet.
        /// </summary>
        public virtual void ShowStartMenu()
        {
            SetEnabledAllMenuPhobicAnimators(false);
            // On the first run the language menu is shown instead of the start menu. The flag is
            // then stored as true right away, so the next call takes the start menu branch.
            if (!PersistenceManager.GetBool("LanguageSelected"))
            {
                Debug.Log("Force Language Menu before showing Start Menu");
                menusState = MenusState.Enabled;
                // This sets uiState to StartMenu, so leaving the language menu reopens the start
                // menu.
                GoToLanguageMenuFromStartMenu();
                PersistenceManager.SetBool("LanguageSelected", true);
                Debug.Log("Language Selected State = " + PersistenceManager.GetBool("LanguageSelected"));
            }
            else
            {
                Debug.Log("Show Start Menu");
                startMenuAnimator.SetEnabled(true);
            }
            // The back cover is shown in both branches, and its GameObject is activated as well.
            backCoverAnimator.SetEnabled(true);
            backCoverAnimator.gameObject.SetActive(true);
            backCoverAnimator.SetEnabled(true);
            menusState = BigOSMenusManager.MenusState.Enabled;
        }

        IEnumerator WaitWithSettingLanguageAsTrue()
        {
                PersistenceManager.SetBool("LanguageSelected", true);
                Debug.Log("Language Selected State = " + PersistenceManager.GetBool("LanguageSelected"));
                yield break;
        }

        /// <summary>
        /// Method <c>HideStartMenu</c> Hides the start menu.
        /// </summary>
        public void HideStartMenu()
        {
            Debug.Log("Force Hide Start Menu");
            startMenuAnimator.SetEnabled(false);
        }
        
        
        /// <summary>
        /// Method MonoBehaviour.Update()
        /// </summary>
        public virtual void Update()
        {
            switch (this.menusState)
            {
                case MenusState.Enabled:
                    this.timeSinceMenusGotDisabled = 0.0f;
                    break;
                case MenusState.Disabled:
                    this.timeSinceMenusGotDisabled += Time.deltaTime;
                    break;
            }
            UpdateEscapeMaybe();
        }
        
        /// <summary>
        /// Method <c>UpdateEscapeMaybe</c> checks if the ESC key has been pressed.
        /// </summary>
        public virtual void UpdateEscapeMaybe()
        {
            // Nothing happens unless ESC was pressed this frame and listening is on. Update runs
            // this once per frame.
            if (!Input.GetKeyDown(KeyCode.Escape) || !ESCKeyListening) return;
            // With menus open, ESC closes settings and the language menu and returns to the game,
            // but only when the menus were opened in game. On the start menu, ESC does nothing.
            if (menusState == MenusState.Enabled)
            {
                switch (uiState)
                {
                    case UIState.IngameMenu:
                        settingsAnimator.SetEnabled(false);
                        languageMenuViewModel.SetAnimator(false);
                        GoBackToGameFromMainMenu();                    
                        break;
                    case UIState.StartMenu:
                        break;
                }
            }
            else
            {
                // With menus closed, ESC reopens the menu recorded in uiState. After
                // StartGameAfterSelectingSaveSlot, that is the in-game main menu.
                ReturnToStartOrMainMenu();
            }
        }

        #region button functions
        /// <summary>
        /// Swaps the start menu for the save slot panel. StartGameAfterSelectingSaveSlot or
        /// GoBackFromSaveSlotSelectionToStartMenu leaves it again.
        /// </summary>
        public void StartGameFromStartMenu()
        {
            startMenuAnimator.SetEnabled(false);
            saveSlotViewModel.SetAnimator(true);
        }
        public void GoBackFromSaveSlotSelectionToStartMenu()
        {
            startMenuAnimator.SetEnabled(true);
            saveSlotViewModel.SetAnimator(false);
        }
        /// <summary>
        /// Records StartMenu so that GoBackFromSettings returns to the start menu.
        /// </summary>
        public void GoToSettingsFromStartMenu()
        {
            uiState = UIState.StartMenu;
            settingsAnimator.SetEnabled(true);
            startMenuAnimator.SetEnabled(false);
        }
        
        public void GoToLanguageMenuFromStartMenu()
        {
            uiState = UIState.StartMenu;
            startMenuAnimator.SetEnabled(false);
            languageMenuViewModel.SetAnimator(true);
        }
        /// <summary>
        /// Records IngameMenu so that backing out of settings reopens the in-game main menu.
        /// </summary>
        public void GoToSettingsFromMainMenu()
        {
            uiState = UIState.IngameMenu;
            settingsAnimator.SetEnabled(true);
            mainMenuAnimator.SetEnabled(false);
        }
        public void GoToLanguageMenuFromMainMenu()
        {
            uiState = UIState.IngameMenu;
            languageMenuViewModel.SetAnimator(true);
            mainMenuAnimator.SetEnabled(false);
        }
        /// <summary>
        /// Closing settings and closing the language menu both end in ReturnToStartOrMainMenu. That
        /// method relies on the uiState set when the panel was opened.
        /// </summary>
        public void GoBackFromSettings()
        {
            settingsAnimator.SetEnabled(false);
            ReturnToStartOrMainMenu();
        }
        
        public void GoBackFromLanguageMenu()
        {
            languageMenuViewModel.SetAnimator(false);
            ReturnToStartOrMainMenu();
        }

        /// <summary>
        /// Reopens the menu recorded in uiState, shows the back cover, marks menus as enabled and
        /// disables the menu-phobic animators.
        /// </summary>
        private void ReturnToStartOrMainMenu()
        {
            switch (uiState)
            {
                case UIState.IngameMenu: mainMenuAnimator.SetEnabled(true);
                    break;
                
                case UIState.StartMenu: startMenuAnimator.SetEnabled(true);
                    break;
                
            }
            backCoverAnimator.SetEnabled(true);
            menusState = MenusState.Enabled;
            SetEnabledAllMenuPhobicAnimators(false);
        }
        public void Quit()
        {
            Application.Quit();
        }

        /// <summary>
        /// Saves the current slot first. It then reloads the active scene by name, so Start runs
        /// again and the start menu comes back.
        /// </summary>
        public void QuitToTitleScreen()
        {
            _saveSystemCore.SaveSlot();
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Method <c>GoBackToGameFromMainMenu</c> returns the player to the game from an in-game main menu.
        /// </summary>
        public virtual void GoBackToGameFromMainMenu()
        {
            mainMenuAnimator.SetEnabled(false);
            backCoverAnimator.SetEnabled(false);
            // The Disabled state makes Update start counting timeSinceMenusGotDisabled and makes
            // the next ESC reopen a menu.
            menusState = MenusState.Disabled;
            SetEnabledAllMenuPhobicAnimators(true);
        }

        /// <summary>
        /// Method <c>StartGameAfterSelectingSaveSlot</c> starts the game once a save slot has been selected.
        /// </summary>
        public virtual void StartGameAfterSelectingSaveSlot()
        {
            saveSlotViewModel.SetAnimator(false);
            startMenuAnimator.SetEnabled(false);
            Debug.Log("Start game after selecting save slot");
            // startGameAction runs while the back cover is still shown. The cover is hidden only
            // after it returns.
            startGameAction.Invoke();
            backCoverAnimator.SetEnabled(false);
            // From here on, ESC and the back buttons target the in-game main menu instead of the
            // start menu.
            uiState = UIState.IngameMenu;
            menusState = MenusState.Disabled;
            SetEnabledAllMenuPhobicAnimators(true);
            
        }
        #endregion
        
        /// <summary>
        /// Colors used by ApplyColorSchemeToParent: text and slider handles get textColor, buttons
        /// and slider fills get mainColor, and other images get backColor.
        /// </summary>
        [SerializeField] private Color textColor = Color.black;
        [SerializeField] private Color mainColor = Color.white;
        [SerializeField] private Color hoverColor = Color.white;
        [SerializeField] private Color backColor = Color.gray;
        
        public void ApplyColorSchemeToParent(Transform workTransform)
        {
            // Passing true includes inactive children, so panels that are hidden at startup are
            // tinted too.
            var texts = workTransform.GetComponentsInChildren<Text>(true).ToList();
            
            var images = workTransform.GetComponentsInChildren<Image>(true).ToList();
            foreach (var textSetup in texts)
            {
                textSetup.color = textColor;
            }
            
            foreach (var imageSetup in images)
            {
               
                // Any Image sharing its GameObject with a Button gets mainColor, whatever its
                // name.
                if (imageSetup.gameObject.GetComponent<Button>() != null)
                {
                    imageSetup.color = mainColor;
                }
                else
                {
                    // Non-button images are matched by exact, case-sensitive GameObject name.
                    // Handle and Fill get their own colors, Background keeps its current color,
                    // and every other image falls through to backColor.
                    if (imageSetup.gameObject.name == "Handle")
                    {
                        imageSetup.color = textColor;
                        continue;
                    }
                    
                    if (imageSetup.gameObject.name == "Fill")
                    {
                        imageSetup.color = mainColor;
                        continue;
                    }
                    if (imageSetup.gameObject.name == "Background")
                    {
                        continue;
                    }
                    
                    imageSetup.color = backColor;
                }

            }
        }

        /// <summary>
        /// Enabled while a menu panel is up; Disabled during play.
        /// </summary>
        public enum MenusState
        {
            Enabled,
            Disabled
        }

        /// <summary>
        /// Tells the back buttons and ESC which menu to return to.
        /// </summary>
        public enum UIState
        {
            StartMenu,
            IngameMenu
        }
    }
}
