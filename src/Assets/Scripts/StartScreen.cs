/*
 * Runs the title screen: an intro animation, a blinking prompt, a main menu, a save-slot selector
 * with copy and delete modes, and a two-choice confirmation box. The constructor looks up the
 * scene objects by name, clones the slot-detail sprites and builds the menus. The owner then calls
 * Update once per frame and acts on the integer it returns. Each frame Update gives input to
 * exactly one layer, in the order confirmation box, slot selector, main menu, intro. The nested
 * ProfileSelectorMenu draws the details of whichever slot the cursor is on. Timers and open-state
 * flags carry the state from one frame to the next.
 */
using Assets.Scripts.TheaterScreens;
using System;
using System.Collections.Generic;
using UnityEngine;
using tk2dRuntime;

namespace Assets.Scripts
{
/// <summary>
/// A plain class that derives from nothing, so it does no work until its owner constructs it and
/// calls Update every frame.
/// </summary>
public class StartScreen
{
    private tk2dSpriteAnimator _mainMenuPotionCursor;
    private tk2dSpriteAnimator _startAnimation;
    private tk2dSpriteAnimator _mainMenuWindow;

    /// <summary>
    /// Window and cursor of the slot selector, plus the sprites that show a slot's progress; the
    /// progress sprites are clones of one template animator, see CreateElementProfileSelector.
    /// </summary>
    private tk2dSpriteAnimator _profileSelectorWindow;
    private tk2dSpriteAnimator _profilePotionCursor;
    private tk2dSpriteAnimator _copy;
    private tk2dSpriteAnimator _coreA;
    private tk2dSpriteAnimator _coreB;
    private tk2dSpriteAnimator _coreC;
    private tk2dSpriteAnimator _coreD;
    private tk2dSpriteAnimator _delete;
    private tk2dSpriteAnimator _fay;
    private tk2dSpriteAnimator _gems;
    private tk2dSpriteAnimator _emptyHearts;
    private tk2dSpriteAnimator _lastHeart;
    private tk2dSpriteAnimator _potionMaster;
    private tk2dSpriteAnimator _heart1;
    private tk2dSpriteAnimator _heart2;
    private tk2dSpriteAnimator _heart3;
    private tk2dSpriteAnimator _heart4;
    private tk2dSpriteAnimator _heart5;
    private tk2dSpriteAnimator _heart6;

    /// <summary>
    /// Progress sprites in creation order. DrawImages picks each sprite's visibility by its index
    /// in this list, so the order of the CreateElementProfileSelector calls in the constructor
    /// decides which rule each sprite gets.
    /// </summary>
    private List<tk2dSpriteAnimator> _animatorsInProfileSelector = new List<tk2dSpriteAnimator>();
    private tk2dTextMesh _livesText;
    private tk2dTextMesh _continuesUsedText;
    private tk2dTextMesh _obtainedCoresText;
    private tk2dTextMesh _secretItemsText;
    private tk2dTextMesh _secretCharactersText;
    private tk2dTextMesh _playTimeText;
    private tk2dTextMesh _scoreText;
    private tk2dTextMesh _enemiesDefeatedText;
    private tk2dTextMesh _cristalsObtainedText;
    private tk2dTextMesh _stageText;
    private tk2dTextMesh _profileSelectText;
    private tk2dTextMesh _copyOrDeleteText;
    private tk2dTextMesh _emptyFileText;
    /// <summary>
    /// Slot detail texts in creation order. WriteText fills each one by its index (0 lives through
    /// 9 stage), so the constructor's call order sets which text goes where.
    /// </summary>
    private List<tk2dTextMesh> _textsInProfileSelector = new List<tk2dTextMesh>();
    private tk2dSpriteAnimator _confirmMenuWindow;
    private tk2dSpriteAnimator _confirmPotionCursor;
    private tk2dTextMesh _confirmationTextMesh;

    /// <summary>
    /// Either flag opens the confirmation box. The first is set when an empty slot is picked after
    /// the game was finished; the second is set for a delete, or for a copy onto an occupied slot.
    /// </summary>
    private bool _confirmMenuOpenedForStartNewGame;
    private bool _confirmMenuOpened;
    /// <summary>
    /// Cursor step passed to the slot selector's OptionsMenu.
    /// </summary>
    private float _distanceSelectorX = 24f;
    private float _potOriginalYForConfirmMenu;
    /// <summary>
    /// Slot waiting on the confirmation box: the target of a new game, a copy or a delete.
    /// </summary>
    private int _actualSelectedProfile;
    private float _leftSelectorPositionX;
    private float _rightSelectorPositionX;
    private bool _profileSelectorOpened;
    /// <summary>
    /// Set when Start New Game opens the slot selector; ValidProfileSelected ignores slot picks
    /// until then.
    /// </summary>
    private bool _storyModeSelected;
    /// <summary>
    /// Left at 0 here, so the main menu's y argument works out to 32 for the five-entry menu and 16
    /// for the three-entry one.
    /// </summary>
    private float _originalPositionY;
    /// <summary>
    /// Input gap timer. It grows every frame, is handed by ref to the active OptionsMenu, and is
    /// zeroed here after intro presses; a press counts only once the timer is past WAIT_TIME.
    /// </summary>
    private float _deltaTime;
    /// <summary>
    /// Idle timer. It is zeroed on every frame that any menu is open and after intro presses, so it
    /// only climbs while the intro sits untouched; past 30 seconds Update returns 3.
    /// </summary>
    private float _goddesIntroDeltaTime;
    public const float WAIT_TIME = 0.2f;
    private bool _saveGameFound;
    /// <summary>
    /// Set when the intro clip ends (completion callback) or is skipped. It gates the blinking
    /// prompt and decides which button SkipIntroIfAcceptPressed listens for.
    /// </summary>
    private bool _animationFinished;
    private tk2dTextMesh _newGamePlusText;
    private tk2dTextMesh _arrowText;
    private tk2dTextMesh _pauseText;
    private tk2dTextMesh _pushStart;
    private tk2dTextMesh _menuText3;
    private tk2dTextMesh _menuText5;
    private OptionsScreen.OptionsMenu _mainMenu;
    private OptionsScreen.OptionsMenu _confirmationMenu;
    /// <summary>
    /// Clip names: the intro clip plays once, then the completion callback switches to the looping
    /// clip.
    /// </summary>
    private string noLoopAnimation = "IntroAnim";
    private string loopAnimation = "IntroAnim NEW (loop section en 63)";
    /// <summary>
    /// True when the game counts as finished; together with _saveGameFound it selects the
    /// five-entry menu and the new-game-plus prompt.
    /// </summary>
    private bool _gameFinished;
    /// <summary>
    /// Blink timer for the push-start prompt, see ManageText.
    /// </summary>
    private float _stateTimeAnimations;

    private ProfileSelectorMenu _profileSelectorMenu;
    private OptionsScreen.OptionsMenu _internMenuProfileSelector;
    private bool _menuOpened;
	private GameStaticScenes _gameStaticScenes;

    public enum DirectionOfMenu 
    {
        horizontal = 1,
        vertical = 2
    }
    /// <summary>
    /// Main menu results. The same numbers are the codes Update returns: 1 start new game, 2
    /// continue, 3 idle timeout, 4 new game plus, and 5 to 8 passed straight through from the main
    /// menu.
    /// </summary>
    private enum SelectedOption
    {
        nothing,
        startNewGame,
        continueGame,
        seeGoddessIntro,
        startNewGamePlus,
        options,
        exitGame,
        bossRush,
        challengerMode
    }

    /// <summary>
    /// Every GameObject.Find here must hit an active object of that name, because Find returns null
    /// otherwise and the GetComponent call on the next line throws. Each element is hidden at once
    /// and shown later by its menu. The z values layer the parts: prompt -8, main window and pause
    /// text -8.1, menu texts -8.2, main cursor -8.3, slot selector -8.9 to -9.1, confirmation parts
    /// -9.65 to -9.67.
    /// </summary>
    public StartScreen(bool saveGameFound)
    {
		_gameStaticScenes = GameStaticScenes.Instance;

        GameObject mainMenuPotionZObj = GameObject.Find("PotionIcon");
        _mainMenuPotionCursor = mainMenuPotionZObj.GetComponent<tk2dSpriteAnimator>();
        _mainMenuPotionCursor.transform.position = new Vector3(_mainMenuPotionCursor.transform.position.x, _mainMenuPotionCursor.transform.position.y, -8.3f);
        _mainMenuPotionCursor.gameObject.SetActive(false);
        _mainMenuPotionCursor.Play();

        GameObject startAnimationz = GameObject.Find("StartAnimation");
        _startAnimation = startAnimationz.GetComponent<tk2dSpriteAnimator>();
        _startAnimation.Play(this.noLoopAnimation);
        // When the one-shot intro ends, mark it finished and switch to the loop;
        // SkipIntroIfAcceptPressed does the same by hand when the player skips.
        _startAnimation.AnimationCompleted = new System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip>((x, y) =>
        {
            _animationFinished = true;
            _startAnimation.Play(this.loopAnimation);
        });

        GameObject mainMenuZ = GameObject.Find("Menu");
        _mainMenuWindow = mainMenuZ.GetComponent<tk2dSpriteAnimator>();
        _mainMenuWindow.transform.position = new Vector3(_mainMenuWindow.transform.position.x, _mainMenuWindow.transform.position.y, -8.1f);
        _mainMenuWindow.gameObject.SetActive(false);
        _mainMenuWindow.Play();

        GameObject pushStartZ = GameObject.Find("PushStart");
        _pushStart = pushStartZ.GetComponent<tk2dTextMesh>();
        _pushStart.transform.position = new Vector3(_pushStart.transform.position.x, _pushStart.transform.position.y, -8f);
        _pushStart.gameObject.SetActive(false);
		// Localized text looked up by key; ChangeMainMenuTexts repeats this lookup so the prompt
		// can be refreshed later.
		_pushStart.text = _gameStaticScenes.searchKey("MAIN_MENU_00");


        GameObject pauseTextZ = GameObject.Find("PauseText");
        _pauseText = pauseTextZ.GetComponent<tk2dTextMesh>();
        _pauseText.transform.position = new Vector3(_pauseText.transform.position.x, _pauseText.transform.position.y, -8.1f);
        _pauseText.gameObject.SetActive(false);
		

        pushStartZ = GameObject.Find("MenuText3");
        _menuText3 = pushStartZ.GetComponent<tk2dTextMesh>();
        _menuText3.transform.position = new Vector3(_menuText3.transform.position.x, _menuText3.transform.position.y, -8.2f);
        _menuText3.gameObject.SetActive(false);
		

        pushStartZ = GameObject.Find("MenuText5");
        _menuText5 = pushStartZ.GetComponent<tk2dTextMesh>();
        _menuText5.transform.position = new Vector3(_menuText5.transform.position.x, _menuText5.transform.position.y, -8.2f);
        _menuText5.gameObject.SetActive(false);

        // confirmation menu
        pushStartZ = GameObject.Find("ConfirmationText");
        _confirmationTextMesh = pushStartZ.GetComponent<tk2dTextMesh>();
        // The confirmation text, window and cursor are all raised by the same 2 units, so they
        // keep their layout relative to one another.
        _confirmationTextMesh.transform.position = new Vector3(_confirmationTextMesh.transform.position.x, _confirmationTextMesh.transform.position.y + 2f, -9.67f);
        _confirmationTextMesh.gameObject.SetActive(false);


        // emptyFile confirmation menu
        pushStartZ = GameObject.Find("EmptyFileText");
        _emptyFileText = pushStartZ.GetComponent<tk2dTextMesh>();
        _emptyFileText.transform.position = new Vector3(_emptyFileText.transform.position.x, _emptyFileText.transform.position.y, -9.65f);
        _emptyFileText.gameObject.SetActive(false);




        GameObject confirmMenuZ = GameObject.Find("ConfirmMenu");
        _confirmMenuWindow = confirmMenuZ.GetComponent<tk2dSpriteAnimator>();
        _confirmMenuWindow.transform.position = new Vector3(_confirmMenuWindow.transform.position.x, _confirmMenuWindow.transform.position.y + 2f, -9.66f);
        _confirmMenuWindow.gameObject.SetActive(false);
        _confirmMenuWindow.Play();

        GameObject confirmPotionZ = GameObject.Find("ConfirmPotion");
        _confirmPotionCursor = confirmPotionZ.GetComponent<tk2dSpriteAnimator>();
        _confirmPotionCursor.transform.position = new Vector3(_confirmPotionCursor.transform.position.x, _confirmPotionCursor.transform.position.y + 2f, -9.67f);
        _confirmPotionCursor.gameObject.SetActive(false);
        _confirmPotionCursor.Play();
        _potOriginalYForConfirmMenu = 0;

        // Each call adds its text to _textsInProfileSelector, and this order becomes the index
        // that WriteText switches on.
        CreateTextProfileSelector(_livesText, "LivesText");
        CreateTextProfileSelector(_continuesUsedText, "ContinuesUsedText");
        CreateTextProfileSelector(_obtainedCoresText, "ObtainedCoresText");
        CreateTextProfileSelector(_secretItemsText, "SecretItemsText");
        CreateTextProfileSelector(_secretCharactersText, "SecretCharactersText");
        CreateTextProfileSelector(_playTimeText, "PlayTimeText");
        CreateTextProfileSelector(_scoreText, "ScoreText");
        CreateTextProfileSelector(_enemiesDefeatedText, "EnemiesDefeatedText");
        CreateTextProfileSelector(_cristalsObtainedText, "CristalsObtainedText");
        CreateTextProfileSelector(_stageText, "StageText");
		
        // With false the mesh is returned instead of listed. These texts stay out of the per-slot
        // detail list and ProfileSelectorMenu handles them directly.
        _profileSelectText = CreateTextProfileSelector(_profileSelectText, "ProfileSelectText", false);
		_profileSelectText.text = "- " + _gameStaticScenes.searchKey("SLOT_SELECT_01") + " -";

		_copyOrDeleteText = CreateTextProfileSelector(_copyOrDeleteText, "CopyOrDeleteText", false);



        // Order matters: CoreA to CoreD become indexes 0 to 3, Fay 4, Gems 5, EmptyHearts 6,
        // LastHeart 7, PotionMaster 8 and the hearts 9 to 14, and DrawImages picks each sprite's
        // rule by that index.
        CreateElementProfileSelector(ref _coreA, "CoreA");
        CreateElementProfileSelector(ref _coreB, "CoreB");
        CreateElementProfileSelector(ref _coreC, "CoreC");
        CreateElementProfileSelector(ref _coreD, "CoreD");
        CreateElementProfileSelector(ref _fay, "Fay");
        CreateElementProfileSelector(ref _gems, "Gems");
        CreateElementProfileSelector(ref _emptyHearts, "EmptyHearts");
        CreateElementProfileSelector(ref _lastHeart, "LastHeart");
        CreateElementProfileSelector(ref _potionMaster, "PotionMaster");
        // All six hearts play the same clip; only the positions set below tell them apart.
        CreateElementProfileSelector(ref _heart1, "Heart");
        CreateElementProfileSelector(ref _heart2, "Heart");
        CreateElementProfileSelector(ref _heart3, "Heart");
        CreateElementProfileSelector(ref _heart4, "Heart");
        CreateElementProfileSelector(ref _heart5, "Heart");
        CreateElementProfileSelector(ref _heart6, "Heart");


        // Kept out of the list. Copy and delete are toggled by ProfileSelectorMenu.Visible, and
        // the window and cursor go to the selector's OptionsMenu.
        CreateElementProfileSelector(ref _copy, "Copy", false);
        CreateElementProfileSelector(ref _delete, "Delete", false);
        CreateElementProfileSelector(ref _profileSelectorWindow, "ProfileMenu", false);
        CreateElementProfileSelector(ref _profilePotionCursor, "Selector", false);

        _profileSelectorWindow.transform.position = new Vector3(_profileSelectorWindow.transform.position.x, _profileSelectorWindow.transform.position.y, -8.9f);
        _profilePotionCursor.transform.position = new Vector3(_profilePotionCursor.transform.position.x, _profilePotionCursor.transform.position.y, -9.1f);


        // Hearts 2 to 6 line up to the right of heart 1 in 8-unit steps: +8, +16, +24, +32, +40.
        _heart2.transform.position = new Vector3(_heart1.transform.position.x + 8f, _heart1.transform.position.y, -9f);
        _heart3.transform.position = new Vector3(_heart1.transform.position.x + 16f, _heart1.transform.position.y, -9f);
        _heart4.transform.position = new Vector3(_heart1.transform.position.x + 24f, _heart1.transform.position.y, -9f);
        _heart5.transform.position = new Vector3(_heart1.transform.position.x + 32f, _heart1.transform.position.y, -9f);
        _heart6.transform.position = new Vector3(_heart1.transform.position.x + 40f, _heart1.transform.position.y, -9f);

        // Needs the windows, cursors, texts and both lists already set up, so it comes last.
        CreateMenusDependingOnOptions(saveGameFound);
        // Starts the title music; UpdateMusic later hands over to the second source.
        SoundAssets.SoundAssets.audioSource.Play();
    }

    /// <summary>
    /// Set once UpdateMusic has switched to the second audio source, so the switch happens only
    /// once; it is public, so the owner can read or reset it.
    /// </summary>
    public bool AlreadyLooped { get; set; }

    /// <summary>
    /// Finds a text mesh by name, puts it at z -9.1 and hides it. With addToTextList the mesh goes
    /// into _textsInProfileSelector and null is returned; otherwise the mesh is returned for the
    /// caller to store.
    /// </summary>
    private tk2dTextMesh CreateTextProfileSelector(tk2dTextMesh text, string name, bool addToTextList = true)
    {
        GameObject txtObj = GameObject.Find(name);
        text = txtObj.GetComponent<tk2dTextMesh>();
        text.transform.position = new Vector3(text.transform.position.x, text.transform.position.y, -9.1f);
        text.gameObject.SetActive(false);

        if (addToTextList)
        {
            _textsInProfileSelector.Add(text);
            return null;
        }
        return text;
    }

    /// <summary>
    /// Clones the animator on the scene object named Clock at the origin, sets the clone's z to -9
    /// and plays the clip named by name on it, so every slot sprite is a copy of one template that
    /// differs only in its clip. The clone is written back through ref and, with addToList,
    /// appended to _animatorsInProfileSelector.
    /// </summary>
    private void CreateElementProfileSelector(ref tk2dSpriteAnimator animator, string name, bool addToList = true)
    {
        GameObject clockz = GameObject.Find("Clock");
        animator = clockz.GetComponent<tk2dSpriteAnimator>();
        animator = GameObject.Instantiate(animator, new Vector3(0f, 0f, 0f), animator.transform.rotation);
        animator.transform.position = new Vector3(animator.transform.position.x, animator.transform.position.y, -9f);
        animator.Play(name);
        animator.gameObject.SetActive(false);
        if (addToList)
        {
            _animatorsInProfileSelector.Add(animator);
        }
    }

    /// <summary>
    /// Shows or hides the selector window, cursor, copy and delete sprites and most progress
    /// sprites in one go; EmptyHearts and LastHeart are not part of this set.
    /// </summary>
    private void TurnProfileSelector(bool active)
    {
        TurnProfileSelectorElement(ref _copy, active);
        TurnProfileSelectorElement(ref _coreA, active);
        TurnProfileSelectorElement(ref _coreB, active);
        TurnProfileSelectorElement(ref _coreC, active);
        TurnProfileSelectorElement(ref _coreD, active);
        TurnProfileSelectorElement(ref _delete, active);
        TurnProfileSelectorElement(ref _fay, active);
        TurnProfileSelectorElement(ref _gems, active);
        TurnProfileSelectorElement(ref _heart1, active);
        TurnProfileSelectorElement(ref _heart2, active);
        TurnProfileSelectorElement(ref _heart3, active);
        TurnProfileSelectorElement(ref _heart4, active);
        TurnProfileSelectorElement(ref _heart5, active);
        TurnProfileSelectorElement(ref _heart6, active);
        TurnProfileSelectorElement(ref _potionMaster, active);
        TurnProfileSelectorElement(ref _profileSelectorWindow, active);
        TurnProfileSelectorElement(ref _profilePotionCursor, active);
    }

    private void TurnProfileSelectorElement(ref tk2dSpriteAnimator animation, bool active)
    {
        animation.gameObject.SetActive(active);
    }

    /// <summary>
    /// Reads the completion state, then builds the three OptionsMenu objects. A save plus a
    /// finished game gives the window clip Menu5 with five entries; otherwise Menu3 with three
    /// entries. The entry count argument matches the number of texts. The slot selector menu has 12
    /// positions, and ProcessProfile treats 1 to 9 as slots, 11 as copy and 12 as delete.
    /// </summary>
    private void CreateMenusDependingOnOptions(bool saveGameFound)
    {
        // Either the static counter on MainGameScript2 or the saved settings can mark the game as
        // finished.
        if (MainGameScript2._finishTheGame > 0 || SaveLoad.savedSettings.gameCompleted > 0)
        {
            _gameFinished = true;
        }

        _saveGameFound = saveGameFound;
        if (_saveGameFound && _gameFinished)
        {
            _mainMenuWindow.Play("Menu5");
            string[] openingMenuValues = new string[5]
                            {
                            _gameStaticScenes.searchKey("MAIN_MENU_01B"),
                            _gameStaticScenes.searchKey("MAIN_MENU_02"),
                            _gameStaticScenes.searchKey("MAIN_MENU_03"),
                            _gameStaticScenes.searchKey("MAIN_MENU_04"),
                            _gameStaticScenes.searchKey("MAIN_MENU_05")
                            };
            _mainMenu = new OptionsScreen.OptionsMenu(_mainMenuWindow, _mainMenuPotionCursor, _menuText5, null, openingMenuValues,
                                                      5, 1, 16f, 0f, _originalPositionY + 32f, 2);
        }
        else
        {
            _mainMenuWindow.Play("Menu3");
            string[] openingMenuValues = new string[3]
                            {
                            _gameStaticScenes.searchKey("MAIN_MENU_01"), 
                            _gameStaticScenes.searchKey("MAIN_MENU_04"), 
                            _gameStaticScenes.searchKey("MAIN_MENU_05")
                            };
           
			_mainMenu = new OptionsScreen.OptionsMenu(_mainMenuWindow, _mainMenuPotionCursor, _menuText3, null, openingMenuValues,
                                                      3, 1, 16f, 0f, _originalPositionY + 16f, 2);
        }

        _internMenuProfileSelector = new OptionsScreen.OptionsMenu(_profileSelectorWindow, _profilePotionCursor, null, null, null, 12, 1,
                                                         _distanceSelectorX, 0f, 0f, 1, new List<int> { 10 });
        _profileSelectorMenu = new ProfileSelectorMenu(_animatorsInProfileSelector, _internMenuProfileSelector, _copy, _delete,
                                                        _emptyFileText, _profileSelectText, _copyOrDeleteText, _textsInProfileSelector);

        // The first string is the box title and the other two are its options; ProcessProfile and
        // ValidProfileSelected replace these texts before each use.
        string[] confirmationMenu = new string[3]
        {
            "OVERRIDE FILE?", "     YES", "     NO" 
        };
        _confirmationMenu = new OptionsScreen.OptionsMenu(_confirmMenuWindow, _confirmPotionCursor, _confirmationTextMesh, null, confirmationMenu,
                                                    2, 2, 16f, 0f, 0f, 2);
    }

	/// <summary>
	/// Rebuilds the main menu labels with the same keys and the same branch as
	/// CreateMenusDependingOnOptions, then refreshes the prompt, so the two methods must be kept in
	/// step.
	/// </summary>
	public void ChangeMainMenuTexts()
	{
		if (_saveGameFound && _gameFinished)
		{
			string[] openingMenuValues = new string[5]
							{
							_gameStaticScenes.searchKey("MAIN_MENU_01B"),
							_gameStaticScenes.searchKey("MAIN_MENU_02"),
							_gameStaticScenes.searchKey("MAIN_MENU_03"),
							_gameStaticScenes.searchKey("MAIN_MENU_04"),
							_gameStaticScenes.searchKey("MAIN_MENU_05")
							};
			_mainMenu.ChangeTextOfMenu(null, openingMenuValues);
		}
		else
		{
            string[] openingMenuValues = new string[3]
                            {
                            _gameStaticScenes.searchKey("MAIN_MENU_01"), 
                            _gameStaticScenes.searchKey("MAIN_MENU_04"), 
                            _gameStaticScenes.searchKey("MAIN_MENU_05")
                            };
			_mainMenu.ChangeTextOfMenu(null, openingMenuValues);
		}
		
		_pushStart.text = _gameStaticScenes.searchKey("MAIN_MENU_00");
	}

    /// <summary>
    /// Called once per frame. It advances both timers, blinks the prompt once the intro is over,
    /// checks the music handover, then gives input to exactly one layer. It returns 0 while nothing
    /// is decided; see SelectedOption for what the other codes mean. Example: with every menu
    /// closed and no input for just over 30 seconds, the last step overrides the result with 3.
    /// </summary>
    public int Update()
    {
        int resultOfControl = 0;
        float delta = Time.deltaTime;
        _deltaTime += delta;
        _goddesIntroDeltaTime += delta;

        if (_animationFinished)
        {
            _pauseText.gameObject.SetActive(true);
            ManageText(delta);
        }

        UpdateMusic();

        // Checked first because the box opens on top of the slot selector, whose open flag is
        // still set.
        if (_confirmMenuOpenedForStartNewGame || _confirmMenuOpened)
        {
            _goddesIntroDeltaTime = 0f;
            _confirmationMenu.Visible = true;
            int selectedIndex = _confirmationMenu.ManageOptionSelection(ref _deltaTime);
            resultOfControl = ProcessConfirmation(selectedIndex);
        }
        else if (_profileSelectorOpened)
        {
            _goddesIntroDeltaTime = 0f;
            ManageProfileSelectorView();
            int profileSelected = _profileSelectorMenu.Menu.ManageOptionSelection(ref _deltaTime);
            resultOfControl = ProcessProfile(profileSelected);
        }
        else if(_menuOpened)
        {
            _goddesIntroDeltaTime = 0f;
            ManageMenuView();
            int optionSelected = _mainMenu.ManageOptionSelection(ref _deltaTime);
            // The main menu's 1-based position is first mapped to a SelectedOption code;
            // ProcessSelection then turns Start New Game into opening the slot selector.
            int retVal = ManageSelectedOptionMainMenu(optionSelected);
            resultOfControl = ProcessSelection(retVal);
        }
        else
        {
            SkipIntroIfAcceptPressed();
        }

        // Reachable only while the intro is untouched, because every other branch zeroes this
        // timer on the same frame.
        if (_goddesIntroDeltaTime > 30f)
        {
            resultOfControl = 3;
        }

        return resultOfControl;
    }

    /// <summary>
    /// Hands the title music from the first audio source to the second once the first is within
    /// 0.05 seconds of its clip's end. Example: a 40-second clip switches when time reaches 39.95.
    /// AlreadyLooped stops the switch from firing again.
    /// </summary>
    private void UpdateMusic()
    {
        if (SoundAssets.SoundAssets.audioSource.isPlaying && SoundAssets.SoundAssets.audioSource.time >= SoundAssets.SoundAssets.audioSource.clip.length - 0.05f && !AlreadyLooped)
        {
            SoundAssets.SoundAssets.audioSource.Stop();
            SoundAssets.SoundAssets.audioSource2.Play();
            AlreadyLooped = true;
        }
    }

    /// <summary>
    /// Acts on the confirmation box in one of three modes set by the selector's copy and delete
    /// flags. With neither set, it confirms a new game on _actualSelectedProfile: option 1 returns
    /// 1, option 2 returns 4, and both overwrite the slot. In copy mode option 1 copies the chosen
    /// source into the target; in delete mode it clears the target. In copy or delete mode option
    /// 2, and in any mode -1, close the box with no change. Every handled choice puts the box
    /// cursor back on option 2.
    /// </summary>
    private int ProcessConfirmation(int selectedIndex)
    {
        int result = 0;
        if (!_profileSelectorMenu.CopyActivated && !_profileSelectorMenu.DeleteActivated)
        {
            //OVERRIDE FILE
            if (selectedIndex == 1)
            {
                OverrideSelectedProfile(_actualSelectedProfile);
                result = 1;
                _confirmationMenu.SetSelectorIndexPosition(2);
                OptionsScreen.PlaySoundOptions("acceptOption");
            }
            else if (selectedIndex == 2)
            {
                OverrideSelectedProfile(_actualSelectedProfile);
                result = 4;
                _confirmationMenu.SetSelectorIndexPosition(2);
                OptionsScreen.PlaySoundOptions("acceptOption");
            }
            else if (selectedIndex == -1)
            {
                _confirmMenuOpenedForStartNewGame = false;
                _confirmMenuOpened = false;
                _confirmationMenu.SetSelectorIndexPosition(2);
                OptionsScreen.PlaySoundOptions("exitOptions");
            }
        }
        else if (_profileSelectorMenu.CopyActivated)
        {
            if (selectedIndex == 1)
            {
                // Wraps the source slot's save in a new SaveGame and writes it to the target slot.
                SaveLoad.Save(new SaveGame(SaveLoad.savedGames[_profileSelectorMenu.SelectedFileToCopyOrDelete]), _actualSelectedProfile);
                _confirmMenuOpenedForStartNewGame = false;
                _confirmMenuOpened = false;
                // Clearing these flags through their setters also hides the copy/delete text and
                // resets the chosen source to -1.
                _profileSelectorMenu.DeleteActivated = false;
                _profileSelectorMenu.CopyActivated = false;
                _confirmationMenu.SetSelectorIndexPosition(2);
                OptionsScreen.PlaySoundOptions("acceptOption");
            }
            else if (selectedIndex == 2 || selectedIndex == -1)
            {
                _confirmMenuOpenedForStartNewGame = false;
                _confirmMenuOpened = false;
                _confirmationMenu.SetSelectorIndexPosition(2);
                OptionsScreen.PlaySoundOptions("exitOptions");
            }
        }
        else if (_profileSelectorMenu.DeleteActivated)
        {
            if (selectedIndex == 1)
            {
                // Deleting writes null into the slot.
                SaveLoad.Save(null, _actualSelectedProfile);
                _confirmMenuOpenedForStartNewGame = false;
                _confirmMenuOpened = false;
                _profileSelectorMenu.DeleteActivated = false;
                _profileSelectorMenu.CopyActivated = false;
                _confirmationMenu.SetSelectorIndexPosition(2);
                OptionsScreen.PlaySoundOptions("acceptOption");
            }
            else if (selectedIndex == 2 || selectedIndex == -1)
            {
                _confirmMenuOpenedForStartNewGame = false;
                _confirmMenuOpened = false;
                _confirmationMenu.SetSelectorIndexPosition(2);
                OptionsScreen.PlaySoundOptions("exitOptions");
            }
        }
        return result;
    }

    private void SeeConfirmMenu(bool active)
    {
        _confirmMenuWindow.gameObject.SetActive(active);
        _confirmPotionCursor.gameObject.SetActive(active);
    }

    /// <summary>
    /// Splits the selector result. 1 to 9 are slots, handled as play, copy or delete depending on
    /// the active mode. -1 first leaves copy or delete mode and only then leaves the selector. 11
    /// and 12 enter copy or delete mode. 0 and any other value do nothing. It returns the code from
    /// ValidProfileSelected, else 0.
    /// </summary>
    private int ProcessProfile(int profileSelected) 
    {
        int result = 0;

        // Selected profile
        if (profileSelected > 0 && profileSelected < 10 && !_profileSelectorMenu.CopyActivated && !_profileSelectorMenu.DeleteActivated)
        {
            result = ValidProfileSelected(profileSelected, result);
        }
        //Copy a profile
        else if (profileSelected > 0 && profileSelected < 10 && _profileSelectorMenu.CopyActivated)
        {
            CopyProfileSelected(profileSelected);
        }
        //Delete a profile
        else if (profileSelected > 0 && profileSelected < 10 && _profileSelectorMenu.DeleteActivated)
        {
            // A slot can be deleted only if it is within savedGames, holds a save, and no copy
            // source is chosen.
            if (SaveLoad.savedGames.Length > profileSelected && SaveLoad.savedGames[profileSelected] != null && _profileSelectorMenu.SelectedFileToCopyOrDelete == -1)
            {
                _actualSelectedProfile = profileSelected;
                _confirmMenuOpened = true;
                OptionsScreen.PlaySoundOptions("acceptOption");
            }
            else
            {
                OptionsScreen.PlaySoundOptions("wrongOption");
            }
        }
        // Exit
        else if (profileSelected == -1)
        {
            if (_profileSelectorMenu.DeleteActivated || _profileSelectorMenu.CopyActivated)
            {
                _profileSelectorMenu.DeleteActivated = false;
                _profileSelectorMenu.CopyActivated = false;
                OptionsScreen.PlaySoundOptions("exitOptions");
            }
            else
            {
                OptionsScreen.PlaySoundOptions("exitOptions");
                _profileSelectorOpened = false;
                _menuOpened = true;
            }

        }
        else if (profileSelected == 11)
        {
            _profileSelectorMenu.DeleteActivated = false;
            _profileSelectorMenu.ActivateCopy();
            // The box gets copy labels now so it reads right if an overwrite prompt follows; the
            // box cursor goes to x 0 for these labels, while the new-game prompt puts it at -18.
            _confirmationMenu.ChangeTextOfMenu(null, new string[] { _gameStaticScenes.searchKey("SLOT_SELECT_05"), "     " + _gameStaticScenes.searchKey("SLOT_SELECT_10"), "     " + _gameStaticScenes.searchKey("SLOT_SELECT_11") });
            _confirmPotionCursor.transform.position = new Vector3(0, 0, _confirmPotionCursor.transform.position.z);
            OptionsScreen.PlaySoundOptions("acceptOption");
        }
        else if (profileSelected == 12)
        {
            _profileSelectorMenu.CopyActivated = false;
            _profileSelectorMenu.ActivateDelete();
            _confirmationMenu.ChangeTextOfMenu(null, new string[] { _gameStaticScenes.searchKey("SLOT_SELECT_08"), "     " + _gameStaticScenes.searchKey("SLOT_SELECT_10"), "     " + _gameStaticScenes.searchKey("SLOT_SELECT_11") });
            _confirmPotionCursor.transform.position = new Vector3(0, 0, _confirmPotionCursor.transform.position.z);
            OptionsScreen.PlaySoundOptions("acceptOption");
        }
        return result;
    }

    /// <summary>
    /// Copy takes two picks. With no source chosen, a non-empty slot becomes the source and its
    /// number goes into the prompt. With a source chosen, an empty slot receives the copy at once,
    /// while an occupied slot opens the confirmation box and ProcessConfirmation does the copy. An
    /// empty slot picked without a source plays the error sound. Example: pick 2 (has a save), then
    /// pick 5 (empty); slot 5 gets a copy of slot 2 and copy mode ends.
    /// </summary>
    private void CopyProfileSelected(int profileSelected)
    {
        if (SaveLoad.savedGames.Length > profileSelected && SaveLoad.savedGames[profileSelected] != null && _profileSelectorMenu.SelectedFileToCopyOrDelete == -1)
        {
            _profileSelectorMenu.SelectedFileToCopyOrDelete = profileSelected;
			// The slot number is the format argument for the localized pattern, padded with
			// leading spaces like the other prompt lines.
			_profileSelectorMenu.ChangeCopyOrDeleteText(true, string.Format ("            " + _gameStaticScenes.searchKey("SLOT_SELECT_04"), profileSelected));
            OptionsScreen.PlaySoundOptions("acceptOption");
        }
        else if (SaveLoad.savedGames.Length > profileSelected && SaveLoad.savedGames[profileSelected] == null && _profileSelectorMenu.SelectedFileToCopyOrDelete != -1)
        {
            SaveLoad.Save(new SaveGame(SaveLoad.savedGames[_profileSelectorMenu.SelectedFileToCopyOrDelete]), profileSelected);
            OptionsScreen.PlaySoundOptions("acceptOption");
            _profileSelectorMenu.DeleteActivated = false;
            _profileSelectorMenu.CopyActivated = false;
        }
        else if (SaveLoad.savedGames.Length > profileSelected && SaveLoad.savedGames[profileSelected] != null && _profileSelectorMenu.SelectedFileToCopyOrDelete != -1)
        {
            _actualSelectedProfile = profileSelected;
            _confirmMenuOpened = true;
            OptionsScreen.PlaySoundOptions("acceptOption");
        }
        else if (SaveLoad.savedGames[profileSelected] == null)
        {
            OptionsScreen.PlaySoundOptions("wrongOption");
        }
    }

    /// <summary>
    /// Handles a slot pick in play mode and does nothing unless Start New Game opened the selector.
    /// If the game was never finished, an empty slot starts a new game at once and returns 1;
    /// otherwise it opens the box to choose between new game and new game plus. An occupied slot is
    /// copied into slot 0 and selected, returning 2. In all other cases retVal passes through
    /// unchanged.
    /// </summary>
    private int ValidProfileSelected(int profileSelected, int retVal)
    {
        if (_storyModeSelected)
        {
            if (profileSelected < SaveLoad.savedGames.Length && SaveLoad.savedGames[profileSelected] == null)
            {
                if (!_gameFinished)
                {
                    CreateSaveForNewGameAndSelectSlot(profileSelected);
                    retVal = 1;
                }
                else
                {
                    // The second option repeats the first option's label with a + appended;
                    // ProcessConfirmation maps the two choices to results 1 and 4.
                    _confirmationMenu.ChangeTextOfMenu(null, new string[] { " " + _gameStaticScenes.searchKey("SLOT_SELECT_12"), "   " + _gameStaticScenes.searchKey("SLOT_SELECT_13"), "   " + _gameStaticScenes.searchKey("SLOT_SELECT_13") + "+" });
                    _confirmPotionCursor.transform.position = new Vector3(-18f, 0f, _confirmPotionCursor.transform.position.z);
                    _confirmMenuOpenedForStartNewGame = true;
                    _actualSelectedProfile = profileSelected;
                }

            }
            else if (profileSelected < SaveLoad.savedGames.Length && SaveLoad.savedGames[profileSelected] != null)
            {
                // Slot 0 holds the working copy used for play; the numbered slot stays as it was,
                // and selectedSlot records where the copy came from.
                SaveLoad.savedGames[0] = new SaveGame(SaveLoad.savedGames[profileSelected]);
                SaveLoad.selectedSlot = profileSelected;
                retVal = 2;
                OptionsScreen.PlaySoundOptions("acceptOption");
            }
            else
            {
                OptionsScreen.PlaySoundOptions("wrongOption");
            }
            OptionsScreen.PlaySoundOptions("acceptOption");
        }
        return retVal;
    }

    /// <summary>
    /// Creates the new save and plays the accept sound; used when the box approves a new game.
    /// </summary>
    private void OverrideSelectedProfile(int profileSelected)
    {
        CreateSaveForNewGameAndSelectSlot(profileSelected);
        OptionsScreen.PlaySoundOptions("acceptOption");
    }

    /// <summary>
    /// Puts a fresh SaveGame(true) into the slot, copies it into working slot 0 and selects the
    /// slot, in the same way as the continue path in ValidProfileSelected.
    /// </summary>
    private static void CreateSaveForNewGameAndSelectSlot(int profileSelected)
    {
        SaveLoad.savedGames[profileSelected] = new SaveGame(true);
        SaveLoad.savedGames[0] = new SaveGame(SaveLoad.savedGames[profileSelected]);
        SaveLoad.selectedSlot = profileSelected;
    }

    /// <summary>
    /// Start New Game (1) is consumed here: it switches to the slot selector in play mode and
    /// returns 0, so the caller stays on this screen. Every other code goes back out unchanged.
    /// Example: Options in the three-entry menu arrives as 5 and is returned as 5.
    /// </summary>
    private int ProcessSelection(int retVal)
    {
        if (retVal == 1)//START NEW GAME
        {
            _storyModeSelected = true;
            _profileSelectorOpened = true;
            retVal = 0;
        }
        return retVal;
    }

    /// <summary>
    /// Each frame it shows the selector, hides the confirmation box, then redraws the details for
    /// the slot under the cursor.
    /// </summary>
    private void ManageProfileSelectorView() 
    {
        _profileSelectorMenu.Visible = true;
        _confirmationMenu.Visible = false;
        _profileSelectorMenu.ManageView();
    }

    /// <summary>
    /// Works in two stages. Before the intro clip ends, the skip button jumps straight to the loop;
    /// afterwards, the accept button opens the main menu. Both need more than WAIT_TIME since the
    /// last reset and both zero the timers, so a press held after skipping cannot open the menu
    /// within the next 0.2 seconds.
    /// </summary>
    private void SkipIntroIfAcceptPressed()
    {
        if (Controls.IsSkipButtonPressed() && _deltaTime > WAIT_TIME && !_animationFinished)
        {
            _startAnimation.Play(this.loopAnimation);
            _animationFinished = true;
            _deltaTime = 0f;
            _goddesIntroDeltaTime = 0f;
        }
        else if (Controls.IsAcceptButtonPressed() && _deltaTime > WAIT_TIME && _animationFinished)
        {
            _goddesIntroDeltaTime = 0f;
            _deltaTime = 0f;
            OptionsScreen.PlaySoundOptions("acceptOption");
            _menuOpened = true;
        }
    }

    /// <summary>
    /// Hides the slot selector, whose Visible setter also turns off all its sprites, hides the
    /// confirmation box and shows the main menu.
    /// </summary>
    private void ManageMenuView() 
    {
        _profileSelectorMenu.Visible = false;
        _confirmationMenu.Visible = false;
        _mainMenu.Visible = true;
    }

    /// <summary>
    /// Blinks the push-start prompt while no menu is open: it shows while the timer is under 0.5
    /// seconds, hides from 0.5 to 1, then the timer restarts. Example at 60 frames per second:
    /// about 30 frames on, then 30 off. A frame that lands exactly on 0.5, or reaches 1, only
    /// resets the timer and leaves the prompt as it was.
    /// </summary>
    private void ManageText(float deltaTime)
    {
       
        _stateTimeAnimations += deltaTime;

        if (_menuOpened)
        {
            _pushStart.gameObject.SetActive(false);
        }
        else
        {
            if (_stateTimeAnimations < 0.5)
            {
                _pushStart.gameObject.SetActive(true);
            }
            else if (_stateTimeAnimations > 0.5f && _stateTimeAnimations < 1f)
            {
                _pushStart.gameObject.SetActive(false);
            }
            else
            {
                _stateTimeAnimations = 0;
            }
        }
    }

    /// <summary>
    /// Maps the main menu's 1-based cursor position to a SelectedOption code, using the layout
    /// chosen in CreateMenusDependingOnOptions. -1 closes the menu and returns to the blinking
    /// prompt; 0 means nothing was chosen. Example: position 2 gives bossRush (7) in the five-entry
    /// menu but options (5) in the three-entry one.
    /// </summary>
    private int ManageSelectedOptionMainMenu(int selectedIndex)
    {
        int retVal = (int)SelectedOption.nothing;
        if (selectedIndex == -1)
        {
            _menuOpened = false;
            _mainMenu.Visible = false;
            OptionsScreen.PlaySoundOptions("exitOptions");
        }
        else
        {
            if (selectedIndex == (int)SelectedOption.nothing)
            {
                return retVal;
            }

            if (_saveGameFound && _gameFinished)
            {
                switch (selectedIndex)
                {
                    case 1:
                        retVal = (int)SelectedOption.startNewGame;
                        break;
                    case 2:
                        retVal = (int)SelectedOption.bossRush;
                        break;
                    case 3:
                        retVal = (int)SelectedOption.challengerMode;
                        break;
                    case 4:
                        retVal = (int)SelectedOption.options;
                        break;
                    case 5:
                        retVal = (int)SelectedOption.exitGame;
                        break;

                    default:
                        break;
                }

                OptionsScreen.PlaySoundOptions("acceptOption");
            }
            else
            {
                switch (selectedIndex)
                {
                    case 1:
                        retVal = (int)SelectedOption.startNewGame;
                        break;
                    case 2:
                        retVal = (int)SelectedOption.options;
                        break;
                    case 3:
                        retVal = (int)SelectedOption.exitGame;
                        break;
                }

                OptionsScreen.PlaySoundOptions("acceptOption");
            }
        }
        return retVal;
    }

    /// <summary>
    /// Draws and tracks the slot selector: which slot's details are shown, whether copy or delete
    /// mode is on, and which slot is the copy source. StartScreen reads and writes its mode flags
    /// and drives it through Visible, ManageView and Menu.
    /// </summary>
    public class ProfileSelectorMenu {
        private bool _visible;
        private List<tk2dSpriteAnimator> _animators = new List<tk2dSpriteAnimator>();
        private OptionsScreen.OptionsMenu _menu;
        private tk2dSpriteAnimator _copy;
        private tk2dSpriteAnimator _delete;
        private tk2dTextMesh _emptyFileText;
        private tk2dTextMesh _profileSelectorText;
        private tk2dTextMesh _copyOrDeleteText;
        private List<tk2dTextMesh> _textList = new List<tk2dTextMesh>();
        /// <summary>
        /// Copy source slot, or -1 when none is chosen; clearing either mode flag resets it.
        /// </summary>
        private int _selectedFileToCopyOrDeleted = -1;
        private bool _copyActivated;
        private bool _deleteActivated;
		private GameStaticScenes _gameStaticScenes;
        public ProfileSelectorMenu(List<tk2dSpriteAnimator> animators, OptionsScreen.OptionsMenu menu, 
                                   tk2dSpriteAnimator copy, tk2dSpriteAnimator delete, tk2dTextMesh emptyFileText,
                                   tk2dTextMesh profileSelectorText, tk2dTextMesh copyOrDeleteText, List<tk2dTextMesh> textsList)
        {
            _animators = animators;
            _menu = menu;
            _copy = copy;
            _delete = delete;
            _emptyFileText = emptyFileText;
            _textList = textsList;
            _profileSelectorText = profileSelectorText;
            _copyOrDeleteText = copyOrDeleteText;
			_gameStaticScenes = GameStaticScenes.Instance;
        }

        public int SelectedFileToCopyOrDelete
        {
            get { return _selectedFileToCopyOrDeleted; }
            set { _selectedFileToCopyOrDeleted = value; }
        }
        
        public void DeactivateCopyAndDelete()
        {
            _copyOrDeleteText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Enters copy mode and shows the copy label in green-yellow; callers clear delete mode
        /// first because both modes share one text mesh.
        /// </summary>
        public void ActivateCopy() 
        {
            _copyActivated = true;
			_copyOrDeleteText.text = "           " + _gameStaticScenes.searchKey("SLOT_SELECT_03");
            _copyOrDeleteText.color = NESColors.GreenYellow2;
            _copyOrDeleteText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Enters delete mode with a red label on the same shared mesh.
        /// </summary>
        public void ActivateDelete()
        {
            _deleteActivated = true;
			_copyOrDeleteText.text = "           " + _gameStaticScenes.searchKey("SLOT_SELECT_07");
            _copyOrDeleteText.color = NESColors.Red1;
            _copyOrDeleteText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Replaces the shared copy/delete text; used to show the chosen copy source.
        /// </summary>
        public void ChangeCopyOrDeleteText(bool showText, string text) 
        {
            _copyOrDeleteText.text = text;
            _copyOrDeleteText.gameObject.SetActive(showText);
        }

        /// <summary>
        /// Redraws for the current cursor index every frame. An index inside savedGames shows that
        /// slot's details, or the empty-slot label if the slot has no save. Index 11 shows the copy
        /// label and index 12 the delete label. Any other index leaves the screen as it was.
        /// </summary>
        public void ManageView()
        {
            int index = _menu.GetActualIndex();
            if (index < SaveLoad.savedGames.Length)
            {
                SaveGame save = SaveLoad.savedGames[index];
                if (save != null)
                {
                    // Every sprite is switched on here, then DrawImages sets each one's final
                    // visibility from the save.
                    for (int i = 0; i < _animators.Count; i++)
                    {
                        _animators[i].gameObject.SetActive(true);
                    }
                    _emptyFileText.gameObject.SetActive(false);
                    _profileSelectorText.gameObject.SetActive(true);
                    _textList.ForEach(t => t.gameObject.SetActive(true));
                    WriteText(save);
                    DrawImages(save);
                }
                else 
                {
                    for (int i = 0; i < _animators.Count; i++)
                    {
                        _animators[i].gameObject.SetActive(false);
                    }
                    _textList.ForEach(t => t.gameObject.SetActive(false));
                    _profileSelectorText.gameObject.SetActive(true);
                    _emptyFileText.gameObject.SetActive(true);
					_emptyFileText.text = "- " + _gameStaticScenes.searchKey("SLOT_SELECT_09") + " -";
                }
            }
            else if (index == 11) 
            {
                for (int i = 0; i < _animators.Count; i++)
                {
                    _animators[i].gameObject.SetActive(false);
                }
                _textList.ForEach(t => t.gameObject.SetActive(false));
                _profileSelectorText.gameObject.SetActive(true);
                _emptyFileText.gameObject.SetActive(true);
				_emptyFileText.text = "   - " + _gameStaticScenes.searchKey("SLOT_SELECT_02") + " -";
            }
            else if (index == 12)
            {
                for (int i = 0; i < _animators.Count; i++)
                {
                    _animators[i].gameObject.SetActive(false);
                }
                _textList.ForEach(t => t.gameObject.SetActive(false));
                _profileSelectorText.gameObject.SetActive(true);
                _emptyFileText.gameObject.SetActive(true);
				_emptyFileText.text = "  - " + _gameStaticScenes.searchKey("SLOT_SELECT_06") + " -";
            }
        }

        /// <summary>
        /// Decides each progress sprite by its list index, following the constructor's creation
        /// order. Cores 0 to 2 need stage above 2, 3 or 4 or new game plus, core 3 only new game
        /// plus, sprite 4 stage above 1. Sprites 5, 6 and 8 always show, sprite 7 follows
        /// heartObtained, and hearts 9 to 14 show up to actualNormalLifes. Example: with
        /// actualNormalLifes 3, hearts 9 (1 &lt;= 3), 10 and 11 show and 12 to 14 hide.
        /// </summary>
        private void DrawImages(SaveGame save) 
        {
            for (int i = 0; i < _animators.Count; i++)
            {
                bool active = false;
                tk2dSpriteAnimator animator = _animators[i];
                switch (i)
                {
                    case 0:
                        active = save.stageNumber > 2 || save.newGamePlusActive;
                        animator.gameObject.SetActive(active);
                        break;
                    case 1:
                        active = save.stageNumber > 3 || save.newGamePlusActive;
                        animator.gameObject.SetActive(active);
                        break;
                    case 2:
                        active = save.stageNumber > 4 || save.newGamePlusActive;
                        animator.gameObject.SetActive(active);
                        break;
                    case 3:
                        active = save.newGamePlusActive;
                        animator.gameObject.SetActive(active);
                        break;
                    case 4:
                        active = save.stageNumber > 1 || save.newGamePlusActive;
                        animator.gameObject.SetActive(active);
                        break;
                    case 5:
                        active = true;
                        animator.gameObject.SetActive(active);
                        break;
                    case 6:
                        active = true;
                        animator.gameObject.SetActive(active);
                        break;
                    case 7:
                        active = save.heartObtained;
                        animator.gameObject.SetActive(active);
                        break;
                    case 8:
                        active = true;
                        animator.gameObject.SetActive(active);
                        break;
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                        active = (i - 8) <= save.actualNormalLifes;
                        animator.gameObject.SetActive(active);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills each detail text by its list index. Items counts three flags out of 3 and goes
        /// blank at 0; NPCs counts the true entries in NPCObtained over its length. Lives shows
        /// actualSuperLifes minus one, so 3 prints LIVES 2, or the infinity sign when infinityLifes
        /// is set. The cores text stays blank until stage 3 or new game plus, matching the core
        /// sprites in DrawImages.
        /// </summary>
        private void WriteText(SaveGame save) 
        {
            int items = 0;
            items = save.bananaObtained ? items + 1 : items;
            items = save.heartObtained ? items + 1 : items;
            items = save.infinityLifes ? items + 1 : items;
            int countNPCs = 0; 
            foreach (bool npc in save.NPCObtained) 
            {
                if (npc) countNPCs++;
            }
            

            for (int i = 0; i < _textList.Count; i++)
            {
                tk2dTextMesh text = _textList[i];
                switch (i)
                {
                    case 0:
                        text.text = "LIVES " + (save.infinityLifes? "∞" : (save.actualSuperLifes-1).ToString());
                        break;
                    case 1:
                        text.text = "CONTINUED " + save.continuesUsed;
                        break;
                    case 2:
                        text.text = (save.stageNumber > 2 || save.newGamePlusActive)? "     CORES" : string.Empty;
                        break;
                    case 3:
						text.text = (items > 0)? "   ITEMS " + items + "/3" : string.Empty;
                        break;
                    case 4:
						text.text = "   NPCS " + countNPCs + "/" + save.NPCObtained.Length;
                        break;
                    case 5:
						text.text = "   TIME\n\n" + ScoreScreen.GetSecondsAndMinutes (save.secondsInGame,  true);
                        break;
                    case 6:
						text.text = "  SCORE\n\n " + ScoreScreen.GetScoreRight(save.score, true);
                        break;
                    case 7:
						text.text = " KILLED ENEMIES\n\n     " + ScoreScreen.GetEnemiesKilledAndTotal(save.enemiesKilled);
                        break;
                    case 8:
						text.text = ScoreScreen.GetCristalsObtainedAndTotal(save.cristalsObtained);
                        break;
                    case 9:
                        text.text = "STAGE " + save.stageNumber + (save.newGamePlusActive? " (+)" : string.Empty);
                        break;
                    case 10:
						text.text = "- " + _gameStaticScenes.searchKey("SLOT_SELECT_01") + " - ";
                        break;
                }
            }
        }

        /// <summary>
        /// Acts only when the value changes, so StartScreen can set it every frame without
        /// repeating the work. Showing turns on every part, including the empty-slot label, and
        /// ManageView then sorts out which parts stay. Hiding also hides the copy/delete text,
        /// while showing leaves that text to ActivateCopy and ActivateDelete.
        /// </summary>
        public bool Visible
        {
            get { return _visible;}
            set
            {
                if (value != _visible)
                {
                    _visible = value;
                    _menu.Visible = _visible;
                    _copy.gameObject.SetActive(_visible);
                    _delete.gameObject.SetActive(_visible);
                    _emptyFileText.gameObject.SetActive(_visible);
                    _profileSelectorText.gameObject.SetActive(_visible);
                    if (!_visible)
                    {
                        _copyOrDeleteText.gameObject.SetActive(_visible);
                    }

                    for (int i = 0; i < _animators.Count; i++)
                    {
                        _animators[i].gameObject.SetActive(_visible);
                    }

                    _textList.ForEach(t => t.gameObject.SetActive(Visible));
                }
            }
        }

        public OptionsScreen.OptionsMenu Menu
        {
            get { return _menu; }
            set { _menu = value; }
        }

        /// <summary>
        /// Setting false also hides the copy/delete text and clears the copy source; setting true
        /// changes only the flag, so ActivateCopy is what enters copy mode with its label.
        /// </summary>
        public bool CopyActivated
        {
            get { return _copyActivated; }
            set 
            { 
                _copyActivated = value;
                
                if (!value)
                {
                    _copyOrDeleteText.gameObject.SetActive(false);
                    _selectedFileToCopyOrDeleted = -1;
                }
            }
        }

        /// <summary>
        /// Same side effects as CopyActivated: clearing the flag hides the shared text and resets
        /// the source to -1.
        /// </summary>
        public bool DeleteActivated
        {
            get { return _deleteActivated; }
            set 
            { 
                _deleteActivated = value;
                
                if (!value)
                {
                    _copyOrDeleteText.gameObject.SetActive(false);
                    _selectedFileToCopyOrDeleted = -1;
                }
            }
        }
    }
}
}
