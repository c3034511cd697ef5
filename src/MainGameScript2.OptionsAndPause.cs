/*
 * Handles each action code that an options submenu reports. The audio, video, controls,
 * key-rebinding, interface and brightness handlers read the selected menu's DigitalSliders by
 * index, write the matching field of _settings, persist it with SaveLoad.SaveSettings and apply it
 * to Unity, Rewired or on-screen objects. Close actions send the options screen back to its parent
 * menu through ChangeSelectedMenu. The same part also holds per-frame gameplay helpers: fairy shot
 * hand-off, three cheat checks, the boss rush camera reveal, idle auto-scroll on stage 9 and the
 * pause toggle. ManagePause and ChangingPause share latches (_enterKeyPressed, _escapeKeyPressed,
 * _pauseTime, _pauseChanged) so one press flips pause once, and the static PauseMusic/ResumeMusic
 * pair share sound1WasPlaying and sound2WasPlaying so only sources that were playing get
 * restarted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.SoundAssets;
using Assets.Scripts.TheaterScreens;
using Rewired;
using UnityEngine;
using Action = Assets.Scripts.OptionsScreen.Action;
using OptionShown = Assets.Scripts.OptionsScreen.OptionShown;

public partial class MainGameScript2 : MonoBehaviour
{
    /// <summary>
    /// Dispatches audio submenu actions. Slider indices are fixed: 0 global volume, 1 music volume,
    /// 2 sound volume, 3 music type, 4 sound test entry. The volume and music type handlers copy
    /// ActualValue into _settings and save it at once, so every slider step is persisted.
    /// </summary>
    private void ManageAudioOptions(int returnAction)
    {
        // volver
        switch (returnAction)
        {
            // Leaving the audio menu also stops any sound test preview, so it does not keep
            // playing under the global menu.
            case (int) (Assets.Scripts.OptionsScreen.Action.Close):
                _optionsScreen.ChangeSelectedMenu(OptionShown.Global);
                OptionsScreen.PlaySoundOptions("exitOptions");
                if (SoundAssets.audioSourceSoundTest != null && SoundAssets.audioSourceSoundTest.isPlaying)
                {
                    SoundAssets.audioSourceSoundTest.Stop();
                }
                break;

            case (int) (Assets.Scripts.OptionsScreen.Action.GlobalMusicChanged):
                _settings.globalVolume = _optionsScreen.SelectedMenu.DigitalSliders[0].ActualValue;
                SaveLoad.SaveSettings(_settings);
                // ChangeMusicVolume runs after SaveSettings and reads SaveLoad.savedSettings, not
                // _settings, to rebuild the volume of the music sources.
                ChangeMusicVolume();
                break;

            case (int)(Assets.Scripts.OptionsScreen.Action.MusicMusicChanged):
                _settings.musicVolume = _optionsScreen.SelectedMenu.DigitalSliders[1].ActualValue;
                SaveLoad.SaveSettings(_settings);
                ChangeMusicVolume();
                break;

            // Sound volume is only stored here; no live audio source is adjusted.
            case (int)(Assets.Scripts.OptionsScreen.Action.SoundMusicChanged):
                _settings.soundVolume = _optionsScreen.SelectedMenu.DigitalSliders[2].ActualValue;
                SaveLoad.SaveSettings(_settings);
                break;

            case (int)(Assets.Scripts.OptionsScreen.Action.MusicTypeChanged):
                _settings.musicType = _optionsScreen.SelectedMenu.DigitalSliders[3].ActualValue;
                if (SoundAssets.audioSourceSoundTest != null && SoundAssets.audioSourceSoundTest.isPlaying)
                {
                    SoundAssets.audioSourceSoundTest.Stop();
                }
                // The preview is stopped first, then music and sounds are reloaded for the current
                // level index so the new music type takes effect, and the setting is saved
                // afterwards.
                SoundAssets.LoadMusicAndSound(gameObject, Application.loadedLevel);
                SaveLoad.SaveSettings(_settings);
                break;

            case (int)(Assets.Scripts.OptionsScreen.Action.SoundTestChanged):
                // Something plays only when the slider's SliderAction is SoundTestPlay; other
                // changes to the sound test slider do nothing.
                if (_optionsScreen.SelectedMenu.SliderAction == (int) Assets.Scripts.OptionsScreen.Action.SoundTestPlay)
                {
                    // Entries below OptionsScreen.numberOfMusics are music tracks, loaded from the
                    // "Music/" resource folder by looking up the slider's cleaned text in
                    // soundTestDictionary. Higher entries are sound effects, played by key from
                    // the same dictionary.
                    if (_optionsScreen.SelectedMenu.DigitalSliders[4].ActualValue < OptionsScreen.numberOfMusics)
                    {
                        SoundAssets.audioSourceSoundTest.clip =
                            SoundAssets.LoadMusicFromResources("Music/" +
                                                               SoundAssets.soundTestDictionary[
                                                                   _optionsScreen.SelectedMenu.DigitalSliders[4]
                                                                       .GetTextClean()]);
                        // Same formula as ChangeMusicVolume: 0.5 × music% × global%. With music 80
                        // and global 50 the preview plays at 0.5 × 0.8 × 0.5 = 0.2.
                        SoundAssets.audioSourceSoundTest.volume = 0.5f *
                                                                  ((float) SaveLoad.savedSettings.musicVolume*0.01f)* ((float) SaveLoad.savedSettings.globalVolume*0.01f);
                        SoundAssets.audioSourceSoundTest.Play();
                    }
                    else
                    {
                        // Before a sound effect, both the music preview and audioSourceSounds are
                        // stopped so only the chosen effect is heard.
                        if (SoundAssets.audioSourceSoundTest != null && SoundAssets.audioSourceSoundTest.isPlaying)
                        {
                            SoundAssets.audioSourceSoundTest.Stop();
                        }
                        SoundAssets.audioSourceSounds.Stop();
                        SoundAssets.PlaySound(
                            SoundAssets.soundTestDictionary[
                                _optionsScreen.SelectedMenu.DigitalSliders[4].GetTextClean()]);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Dispatches video submenu actions. Slider 0 is full screen, 1 resolution, 3 CRT filter and 4
    /// vertical sync. The Brightness action opens a submenu instead of changing a value.
    /// </summary>
    private void ManageVideoOptions(int returnAction)
    {
        // volver
        switch (returnAction)
        {
            case (int) (Assets.Scripts.OptionsScreen.Action.Close):
                _optionsScreen.ChangeSelectedMenu(OptionShown.Global);
                OptionsScreen.PlaySoundOptions("exitOptions");
                break;

            case (int) (Assets.Scripts.OptionsScreen.Action.FullScreenChanged):
                // The stored flag is the inverse of the screen state: slider value 0 means full
                // screen and is saved as _settings.fullScreen = 0. Any other value means windowed
                // and is saved as 1.
                if (_optionsScreen.SelectedMenu.DigitalSliders[0].ActualValue == 0)
                {
                    Screen.fullScreen = true;
                    _settings.fullScreen = 0;
                }
                else
                {
                    Screen.fullScreen = false;
                    _settings.fullScreen = 1;
                }
                SaveLoad.SaveSettings(_settings);
                break;
            case (int) (Assets.Scripts.OptionsScreen.Action.ResolutionChanged):
                // Resolution takes its full-screen flag from the saved setting (0 = full screen),
                // not from Screen.fullScreen. Slider 0 gives 432×240 and 1 gives 1280×720. Any
                // other value falls through to 1920×1080 and is stored as 2.
                if (_optionsScreen.SelectedMenu.DigitalSliders[1].ActualValue == 0)
                {
                    Screen.SetResolution(432, 240, _settings.fullScreen == 0 ? true : false);
                    _settings.resolution = 0;
                }
                else if (_optionsScreen.SelectedMenu.DigitalSliders[1].ActualValue == 1)
                {
                    Screen.SetResolution(1280, 720, _settings.fullScreen == 0 ? true : false);
                    _settings.resolution = 1;
                }
                else
                {
                    Screen.SetResolution(1920, 1080, _settings.fullScreen == 0 ? true : false);
                    _settings.resolution = 2;
                }
                SaveLoad.SaveSettings(_settings);
                break;
            // Opens the brightness submenu and saves nothing; ManageBrightnessOptions handles its
            // values.
            case (int) (Assets.Scripts.OptionsScreen.Action.Brightness):
                _optionsScreen.ChangeSelectedMenu(OptionShown.Brightness);
                OptionsScreen.PlaySoundOptions("acceptOption");
                break;
            case (int) (Assets.Scripts.OptionsScreen.Action.FilterChanged):
                // Value 0 turns the CRT effect off and any other value turns it on; the setting is
                // stored as 0 or 1.
                if (_optionsScreen.SelectedMenu.DigitalSliders[3].ActualValue == 0)
                {
                    DeactivateCRT();
                    _settings.filter = 0;
                }
                else
                {
                    ActivateCRT();
                    _settings.filter = 1;
                }
                SaveLoad.SaveSettings(_settings);
                break;
            case (int) (Assets.Scripts.OptionsScreen.Action.VerticalSyncChanged):
                // The setting maps directly onto QualitySettings.vSyncCount: 0 disables vertical
                // sync, and 1 waits for every vertical blank.
                if (_optionsScreen.SelectedMenu.DigitalSliders[4].ActualValue == 0)
                {
                    _settings.verticalSync = 0;
                    QualitySettings.vSyncCount = 0;
                }
                else
                {
                    _settings.verticalSync = 1;
                    QualitySettings.vSyncCount = 1;
                }
                SaveLoad.SaveSettings(_settings);
                break;
        }
    }

    /// <summary>
    /// Enables the CRT component before switching bleeding on; DeactivateCRT undoes the two steps
    /// in reverse order.
    /// </summary>
    private void ActivateCRT()
    {
        _crtEffect.enabled = true;
        _crtEffect.bleedOn = true;
    }

    private void DeactivateCRT()
    {
        _crtEffect.bleedOn = false;
        _crtEffect.enabled = false;
    }

    /// <summary>
    /// Dispatches controls submenu actions. Slider 0 toggles Y-axis inversion, and
    /// ControlsConfigOptions starts the key rebinding sequence that ManageControlsConfigOptions
    /// then runs.
    /// </summary>
    private void ManageControlsOptions(int returnAction)
    {
        // volver
        switch (returnAction)
        {
            case (int) (Assets.Scripts.OptionsScreen.Action.Close):
                _optionsScreen.ChangeSelectedMenu(OptionShown.Global);
                OptionsScreen.PlaySoundOptions("exitOptions");
                break;
            case (int) (Assets.Scripts.OptionsScreen.Action.InvertYChanged):
                _settings.invertYAxis = _optionsScreen.SelectedMenu.DigitalSliders[0].ActualValue;

                SaveLoad.SaveSettings(_settings);
                break;
            case (int) (Assets.Scripts.OptionsScreen.Action.ControlsConfigOptions):
                // Resets the rebinding state. _keyList collects the keyboard keys already assigned
                // in this pass, and _configControlsInt is the Rewired action id being configured,
                // starting at 0. The first prompt shows action 0's negative descriptive name.
                _keyList = new List<int>();
                _configControlsInt = 0;
                _optionsScreen.ControlsConfigSettings.ChangeTextOfMenu(null,
                    new string[]
                    {
                        string.Format(_gameStaticScenes.searchKey("CONTROLS_CONFIG_OPTIONS_02") + "{0}",
                            Rewired.ReInput.mapping.GetAction(0).negativeDescriptiveName)
                    });
                // Keeps the current keyboard map in _savedMap before anything is rebound.
                _savedMap = Controls._player.controllers.maps.GetMap(ControllerType.Keyboard, 0, 0);
                _optionsScreen.ChangeSelectedMenu(OptionShown.ControlsConfig);
                OptionsScreen.PlaySoundOptions("acceptOption");
                break;
        }
    }

    /// <summary>
    /// Runs the rebinding sequence, one key per call for any action other than Close or None. Each
    /// accepted key is written into the keyboard map fetched with ids 0, 0 for action
    /// _configControlsInt. An action with more than one element map (a positive and a negative
    /// pole) takes two keys before the id advances. The sequence ends once the id reaches
    /// map.buttonMapCount - 3, and only then is the key list written to _settings.
    /// </summary>
    private void ManageControlsConfigOptions(int returnAction)
    {
        // salir sin guardar
        if (returnAction == (int) (Assets.Scripts.OptionsScreen.Action.Close))
        {
            // Close calls LoadControllerMap and goes back to the controls menu.
            // _settings.controllerMap is left unchanged, because it is written only when a
            // sequence completes.
            LoadControllerMap();
            _optionsScreen.ChangeSelectedMenu(OptionShown.Controls);
            OptionsScreen.PlaySoundOptions("exitOptions");
        }
            // action
        else if (returnAction != (int) (Assets.Scripts.OptionsScreen.Action.Close) &&
                 returnAction != (int) (Assets.Scripts.OptionsScreen.Action.None))
        {
            // Reads the first key currently pressed on the keyboard. A key already used in this
            // pass is rejected with the wrong-option sound and not recorded, so each action gets a
            // distinct key.
            ControllerPollingInfo kCode = Rewired.ReInput.controllers.Keyboard.PollForFirstKey();
            if (_keyList.Contains((int) kCode.keyboardKey))
            {
                OptionsScreen.PlaySoundOptions("wrongOption");
                return;
            }
            _keyList.Add((int) kCode.keyboardKey);
            var map = Controls._player.controllers.maps.GetMap(ControllerType.Keyboard, 0, 0);
            var elementMapsWithAction = map.GetElementMapsWithAction(_configControlsInt);
            var elementMap = elementMapsWithAction[0];
            // For an action with two element maps, _hasPositiveAndNegative tracks which half is
            // being set. For example, if action 0 has two maps, the first key goes to map [0] and
            // sets the flag, and the second key goes to map [1] and clears it.
            if (elementMapsWithAction.Length > 1)
            {
                if (_hasPositiveAndNegative)
                {
                    elementMap = elementMapsWithAction[1];
                    _hasPositiveAndNegative = false;
                }
                else
                {
                    _hasPositiveAndNegative = true;
                }
            }
            // The new assignment keeps the axis range, axis contribution and element map id of the
            // map being replaced, so only the physical key changes.
            var kAssig = new ElementAssignment(ControllerType.Keyboard, kCode.elementType, kCode.elementIdentifierId, elementMap.axisRange,
        kCode.keyboardKey, ModifierKeyFlags.None, _configControlsInt, elementMap.axisContribution, false, elementMap.id);
            bool conflictFound = map.ReplaceOrCreateElementMap(kAssig);

            OptionsScreen.PlaySoundOptions("acceptOption");

            // The action id advances only after the second key of a two-pole action, or after the
            // single key of a one-map action.
            if (!_hasPositiveAndNegative)
            {
                _configControlsInt++;
            }
            // While actions remain, the prompt for the next key is built. For a two-pole action it
            // shows the positive or negative descriptive name, matching the pole of the element
            // map that the next key will replace.
            if (_configControlsInt < map.buttonMapCount-3)
            {
                elementMapsWithAction = map.GetElementMapsWithAction(_configControlsInt);
                elementMap = elementMapsWithAction[0];
                string description = string.Format(_gameStaticScenes.searchKey("CONTROLS_CONFIG_OPTIONS_02") + "{0}",
                                     Rewired.ReInput.mapping.GetAction(_configControlsInt).descriptiveName);
                if (elementMapsWithAction.Length > 1)
                {
                    if (_hasPositiveAndNegative)
                    {
                        elementMap = elementMapsWithAction[1];
                    }
                    description = string.Format(_gameStaticScenes.searchKey("CONTROLS_CONFIG_OPTIONS_02") + "{0}",
                                      ((elementMap.axisContribution == Pole.Positive) ? 
                                      Rewired.ReInput.mapping.GetAction(_configControlsInt).positiveDescriptiveName : 
                                      Rewired.ReInput.mapping.GetAction(_configControlsInt).negativeDescriptiveName));
                }
                _optionsScreen.ControlsConfigSettings.ChangeTextOfMenu(null,
                    new[]
                    {
                        description
                    });
            }
            else
            {
                // The finished map becomes the new _savedMap, and the captured key codes are
                // stored in _settings before saving and returning to the controls menu.
                _savedMap = map;
                SaveControllerMap(_savedMap, _keyList);
                SaveLoad.SaveSettings(_settings);
                _optionsScreen.ChangeSelectedMenu(OptionShown.Controls);
            }
        }
    }

    private void SaveControllerMap(ControllerMap map, List<int> keyList)
    {
        // Key codes are stored in the order they were assigned, one per accepted key press of the
        // sequence.
        _settings.controllerMap = keyList.ToArray();
    }

    /// <summary>
    /// Dispatches interface submenu actions: slider 0 is the speedrun timer, 1 the completionist
    /// window, and 2 auto-pause on focus loss. Each value is saved before it is applied.
    /// </summary>
    private void ManageProInterfaceOptions(int returnAction)
    {
        // volver
        switch (returnAction)
        {
            case (int) (Assets.Scripts.OptionsScreen.Action.Close):
                _optionsScreen.ChangeSelectedMenu(OptionShown.Global);
                OptionsScreen.PlaySoundOptions("exitOptions");
                break;

            case (int) (Assets.Scripts.OptionsScreen.Action.SpeedRunTimerChanged):
                _settings.speedRunTimer = _optionsScreen.SelectedMenu.DigitalSliders[0].ActualValue;
                SaveLoad.SaveSettings(_settings);
                // Only value 1 shows the timer; any other value hides it.
                if (_settings.speedRunTimer == 1)
                {
                    ActivateSpeedRunTimer(true);
                }
                else
                {
                    ActivateSpeedRunTimer(false);
                }
                break;

            case (int) (Assets.Scripts.OptionsScreen.Action.CompletionistChanged):
                _settings.completionist = _optionsScreen.SelectedMenu.DigitalSliders[1].ActualValue;
                SaveLoad.SaveSettings(_settings);
                if (_settings.completionist == 1)
                {
                    ActivateCompletionistWindow(true);
                }
                else
                {
                    ActivateCompletionistWindow(false);
                }
                break;

            case (int) (Assets.Scripts.OptionsScreen.Action.NoFocusAutoPauseChanged):
                _settings.noFocusAutoPause = _optionsScreen.SelectedMenu.DigitalSliders[2].ActualValue;
                // The value is also copied into _noFocusAutoPause, so that field matches the saved
                // setting without rereading _settings.
                _noFocusAutoPause = _settings.noFocusAutoPause;
                SaveLoad.SaveSettings(_settings);
                break;
        }
    }

    /// <summary>
    /// Shows or hides the completionist panel and its texts. Hiding leaves the text contents as
    /// they were; showing refreshes all nine texts.
    /// </summary>
    private void ActivateCompletionistWindow(bool activate)
    {
        _completionist.gameObject.SetActive(activate);
        _completionistTexts.gameObject.SetActive(activate);
        if (activate)
        {
            // In boss rush or challenge mode every counter text is blanked, so the panel shows no
            // totals.
            if (bossRushActive || challengeModeActive)
            {
                _totalEnemiesText.text = string.Empty;
                _totalNPCSText.text = string.Empty;
                _totalItemsText.text = string.Empty;
                _totalGemsText.text = string.Empty;
                _continuedText.text = string.Empty;
                _stageEnemiesText.text = string.Empty;
                _stageNPCSText.text = string.Empty;
                _stageItemsText.text = string.Empty;
                _stageGemsText.text = string.Empty;
            }
            else
            {
                _totalEnemiesText.text = ScoreScreen.GetEnemiesKilledAndTotal(enemiesKilled);
                // In new game plus the NPC counters show a fixed "0/0" instead of a count based on
                // NPCObtained.
                if (!newGamePlusActive)
                {
                    _totalNPCSText.text = ScoreScreen.GetNPCSAndTotal(NPCObtained);
                }
                else
                {
                    _totalNPCSText.text = "0/0";
                }
                _totalItemsText.text = ScoreScreen.GetItemsAndTotal();
                _totalGemsText.text = ScoreScreen.GetCristalsObtainedAndTotal(cristalsObtained);
                _continuedText.text = continuesUsed.ToString();
                _stageEnemiesText.text = ScoreScreen.GetEnemiesPerStage();
                if (!newGamePlusActive)
                {
                    _stageNPCSText.text = ScoreScreen.GetNPCSPerStage(NPCObtained);
                }
                else
                {
                    _stageNPCSText.text = "0/0";
                }
                _stageItemsText.text = ScoreScreen.GetItemsPerStage();
                _stageGemsText.text = ScoreScreen.GetGemsPerStage();
            }
        }
    }

    /// <summary>
    /// Toggles the timer object and its text together.
    /// </summary>
    private void ActivateSpeedRunTimer(bool activate)
    {
        _speedrunTimer.gameObject.SetActive(activate);
        _speedrunTimeText.gameObject.SetActive(activate);
    }

    /// <summary>
    /// Close from brightness returns to the video menu, not the global one. Slider 0 is stored in
    /// _settings.brightness and is only saved here.
    /// </summary>
    private void ManageBrightnessOptions(int returnAction)
    {
        // volver
        switch (returnAction)
        {
            case (int) (Assets.Scripts.OptionsScreen.Action.Close):
                _optionsScreen.ChangeSelectedMenu(OptionShown.Video);
                OptionsScreen.PlaySoundOptions("exitOptions");
                break;
            case (int) (Assets.Scripts.OptionsScreen.Action.BrightnessChanged):
                _settings.brightness = _optionsScreen.SelectedMenu.DigitalSliders[0].ActualValue;
                SaveLoad.SaveSettings(_settings);
                break;
        }
    }

    /// <summary>
    /// Sets music volume = 0.5 × (musicVolume / 100) × (globalVolume / 100), using
    /// SaveLoad.savedSettings, on each music source. For example, music 100 and global 100 give
    /// 0.5, so full sliders reach half volume. audioSource2 and the sound test source are skipped
    /// when they are null.
    /// </summary>
    private void ChangeMusicVolume()
    {
        SoundAssets.audioSource.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
        if (SoundAssets.audioSource2 != null)
        {
            SoundAssets.audioSource2.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
        }
        if (SoundAssets.audioSourceSoundTest != null)
        {
            SoundAssets.audioSourceSoundTest.volume = 0.5f * ((float)SaveLoad.savedSettings.musicVolume * 0.01f) * ((float)SaveLoad.savedSettings.globalVolume * 0.01f);
        }
    }

    /// <summary>
    /// Hands fairy shots to _shotList and drops a fairy marked for deletion. _fairy must be
    /// non-null on entry. After deletion it is null, so the caller has to check it before the next
    /// call.
    /// </summary>
    private void ManageFairyShotAndDelete()
    {
        if ((_fairy.Dashing && _fairy.FairyShot != null) || _fairy.SuperDashing)
        {
            // A super dash creates a new shot centred on the camera at z = -9 and clears
            // SuperDashing, so one shot is created per super dash.
            if (_fairy.SuperDashing)
            {
                var superdashShot = new Shot(_fairy.Animator, true, true, actualCameraX, actualCameraY);
                superdashShot.Animator.transform.position = new Vector3(actualCameraX, actualCameraY, -9);
                superdashShot.Animator.gameObject.SetActive(true);
                superdashShot.ShotType = Shot.Type.FairySuperDash;
                superdashShot.UseNotCenteredShot = false;
                superdashShot.TypeOfDashPublic = Shot.TypeOfDash.Fairy;
                superdashShot.FairyIndex = _fairy.FairyDashNumber;
                _fairy.SuperDashing = false;
                _shotList.Add(superdashShot);
            }
            else
            {
               // During a normal dash, the fairy's existing shot object is added to the list.
               _shotList.Add(_fairy.FairyShot);
           }
        }
        // Deletion is checked after the shot hand-off, so a shot from the same call is still added
        // before _fairy is cleared.
        if (_fairy.ToBeDeleted)
        {
            _fairy.Animator = Helpers.HideAnimatorUsingZ(_fairy.Animator);
            _fairy = null;
        }
    }

    private void ManageCheatCodes(float deltaTime)
    {
        ActivateGoddess(deltaTime);
        ActivateKonamiCode();
        ActivateMadGearCode();
    }

    /// <summary>
    /// Matches a typed sequence of the letters Q W E R T A S D F U I O P against madGearCode. The
    /// letter comes from the first character of Input.inputString. 'c' marks "no input this call"
    /// and is not among the watched keys.
    /// </summary>
    private void ActivateMadGearCode()
    {
        char pushedArrow = 'c';
        // madGearPushed acts as a latch: a character is read only on the first call after all
        // watched keys were released, so a held key counts once.
        if (!madGearPushed)
        {
            if (Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.R) || Input.GetKey(KeyCode.T) || 
                           Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.F) ||
                           Input.GetKey(KeyCode.U) || Input.GetKey(KeyCode.I) || Input.GetKey(KeyCode.O) || Input.GetKey(KeyCode.P))
            {
                pushedArrow = Input.inputString.ToCharArray().FirstOrDefault();
            }
            madGearPushed = true;
        }
        if (!Input.GetKey(KeyCode.Q) && !Input.GetKey(KeyCode.W) && !Input.GetKey(KeyCode.E) && !Input.GetKey(KeyCode.R) && !Input.GetKey(KeyCode.T) &&
                           !Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.S) && !Input.GetKey(KeyCode.D) && !Input.GetKey(KeyCode.F) &&
                           !Input.GetKey(KeyCode.U) && !Input.GetKey(KeyCode.I) && !Input.GetKey(KeyCode.O) && !Input.GetKey(KeyCode.P))
        {
            madGearPushed = false;
        }
        // A match advances madGearIndex, and a mismatch resets it to 0 without rechecking that
        // character against the first element. If inputString is empty, FirstOrDefault yields
        // '\0', which also counts as a mismatch.
        if (pushedArrow != 'c')
        {
            if (madGearCode[madGearIndex] == pushedArrow)
            {
                madGearIndex++;
                // Completing the sequence turns on the debug flags, restarts the index and plays
                // the "1up" sound.
                if (madGearIndex >= madGearCode.Length)
                {
                    _debugMode = true;
                    _debugModeComplete = true;
                    debugModeActivatedWithCheats = true;
                    madGearIndex = 0;
                    SoundAssets.PlaySound("1up");
                }
            }
            else
            {
                madGearIndex = 0;
            }
        }
    }

    /// <summary>
    /// Uses the same latch-and-index scheme as ActivateMadGearCode, but reads the directional and
    /// action controls and maps them to 'd', 'u', 'l', 'r', 'b' (fire) and 'a' (jump). When several
    /// are held, they are checked in that priority order.
    /// </summary>
    private void ActivateKonamiCode()
    {
        char pushedArrow = 'c';
        if (!konamiPushed)
        {
            if (Controls.IsDownPressed())
            {
                pushedArrow = 'd';
            }
            else if (Controls.IsUpPressed())
            {
                pushedArrow = 'u';
            }
            else if (Controls.IsLeftPressed())
            {
                pushedArrow = 'l';
            }
            else if (Controls.IsRightPressed())
            {
                pushedArrow = 'r';
            }
            else if (Controls.IsFirePressed())
            {
                pushedArrow = 'b';
            }
            else if (Controls.IsJumpPressed())
            {
                pushedArrow = 'a';
            }
            konamiPushed = true;
        }
        if (!Controls.IsDownPressed() && !Controls.IsUpPressed() && !Controls.IsLeftPressed() && !Controls.IsRightPressed() && !Controls.IsJumpPressed() && !Controls.IsFirePressed())
        {
            konamiPushed = false;
        }
        // Example: if konamiIndex is 3 and the next new press matches, the index becomes 4; any
        // other press sends it back to 0.
        if (pushedArrow != 'c')
        {
            if (konamiCode[konamiIndex] == pushedArrow)
            {
                konamiIndex++;
                // On completion the fairy cheat flag is written straight into
                // SaveLoad.savedSettings and saved, instead of into _settings.
                if (konamiIndex >= konamiCode.Length)
                {
                    SaveLoad.savedSettings.fairyCheatCodeActive = true;
                    SaveLoad.SaveSettings(SaveLoad.savedSettings);
                    konamiIndex = 0;
                    SoundAssets.PlaySound("acceptOption");
                }
            }
            else
            {
                konamiIndex = 0;
            }
        }
    }

    /// <summary>
    /// Works only on stages 1 and 7. Crouching while facing right inside the box 8840 &lt; X &lt;
    /// 8890, 2715 &lt; Y &lt; 2725 accumulates time, and after 1.5 seconds a reward spawns at
    /// (8884, 2793). Leaving the box, changing state or turning left resets the timer.
    /// </summary>
    private void ActivateGoddess(float deltaTime)
    {
        if (_stageNumber == 1 || _stageNumber == 7)
        {
            if (_player.PlayerState == Assets.Scripts.Player.PlayerStates.Crouch && _player.PositionX > 8840 && _player.PositionX < 8890 && _player.PositionY > 2715 && _player.PositionY < 2725 && _player.FacesRight)
            {
                _goddessTime += deltaTime;
                if (_goddessTime >= 1.5f)
                {
                    // Each reward has its own flag, so it spawns once: a chicken on stage 1 and an
                    // extra life on stage 7. The timer keeps counting after the reward, but the
                    // flags block further spawns.
                    if (_stageNumber == 1 && !_goddessChicken)
                    {
                        TileMapLoader.AddChickenToSpawns(new Vector2(8884, 2793), StageObject.ObjectType.item_chicken, true, true, _objectList);
                        _goddessChicken = true;
                        SoundAssets.PlaySound("gainLifePlayer");
                    }
                    else if (_stageNumber == 7 && !_goddess1up)
                    {
                        _objectList.Add(new StageObject(new Vector2(8884, 2793), StageObject.ObjectType.extra_life));
                        _goddess1up = true;
                        SoundAssets.PlaySound("gainLifePlayer");
                    }
                }
            }
            else
            {
                _goddessTime = 0;
            }
        }
    }

    /// <summary>
    /// In boss rush, non-boss enemies are removed on every call while no boss is active. A black
    /// screen is kept over the camera until a short delay has passed.
    /// </summary>
    private void ManageBossRush(float deltaTime)
    {
        if (bossRushActive)
        {
            if (_enemyList != null && _enemyList.Count > 0 && !_bossActive)
            {
                KillAllEnemies();
            }
            if (!_bossRushCamActive)
            {
                _blackScreenSprite.transform.position = new Vector3(actualCameraX, actualCameraY, -9.0f);
                _bossRushCamTimer += deltaTime;
                // The delay is 0.3 s on stage 3, 1.0 s on stage 4 and 0 elsewhere. On other stages
                // the cover is therefore removed on the first call where the accumulated deltaTime
                // is above zero. Setting _bossRushCamActive then stops this block from running
                // again.
                float timeToDisapear = 0.0f;
                if (_stageNumber == 3)
                {
                    timeToDisapear = 0.3f;
                }
                else if (_stageNumber == 4)
                {
                    timeToDisapear = 1.0f;
                }
                if (_bossRushCamTimer > timeToDisapear)
                {
                    _blackScreenCamera.gameObject.SetActive(false);
                    _blackScreenSprite.gameObject.SetActive(false);
                    _bossRushCamActive = true;
                }
            }
        }
    }

    /// <summary>
    /// Runs only on stage 9. It loads the credit texts once, then counts time without button input.
    /// After more than 3 seconds idle, Controls._isLeftPressedAutomatically is set; any directional
    /// or normal button clears both the timer and the flag, and ChangingPause does the same.
    /// </summary>
    private void ManageStageCredits(float dt)
    {
        if (_stageNumber == 9)
        {
            if (!_loadedCreditsTexts)
            {
                _loadedCreditsTexts = true;

                LoadCreditsTexts();
            }
            _noPushedButtonsTime += dt;
            if (Controls.IsDirOrNormButtonPressed())
            {
                _noPushedButtonsTime = 0;
                Controls._isLeftPressedAutomatically = false;
            }            
            if (_noPushedButtonsTime > 3f)
            {
                Controls._isLeftPressedAutomatically = true;
            }        
        }
    }

    /// <summary>
    /// Fills the credit text meshes from localisation keys CREDITS_01 to CREDITS_09. Objects
    /// PruebaText01 to PruebaText06 are looked up without a null check, so they must exist in the
    /// stage. Objects 07 to 09 are optional and skipped when absent.
    /// </summary>
    private void LoadCreditsTexts()
    {
        var textSettings = GameObject.Find("PruebaText01");
        _creditText1 = textSettings.GetComponent<tk2dTextMesh>();
        _creditText1.text = _gameStaticScenes.searchKey("CREDITS_01");
        textSettings = GameObject.Find("PruebaText02");
        _creditText2 = textSettings.GetComponent<tk2dTextMesh>();
        _creditText2.text = _gameStaticScenes.searchKey("CREDITS_02");
        textSettings = GameObject.Find("PruebaText03");
        _creditText3 = textSettings.GetComponent<tk2dTextMesh>();
        _creditText3.text = _gameStaticScenes.searchKey("CREDITS_03");
        textSettings = GameObject.Find("PruebaText04");
        _creditText4 = textSettings.GetComponent<tk2dTextMesh>();
        _creditText4.text = _gameStaticScenes.searchKey("CREDITS_04");
        textSettings = GameObject.Find("PruebaText05");
        _creditText5 = textSettings.GetComponent<tk2dTextMesh>();
        _creditText5.text = _gameStaticScenes.searchKey("CREDITS_05");
        textSettings = GameObject.Find("PruebaText06");
        _creditText6 = textSettings.GetComponent<tk2dTextMesh>();
        _creditText6.text = _gameStaticScenes.searchKey("CREDITS_06");
        textSettings = GameObject.Find("PruebaText07");
        if (textSettings != null)
        {
            _creditText7 = textSettings.GetComponent<tk2dTextMesh>();
            _creditText7.text = _gameStaticScenes.searchKey("CREDITS_07");
        }
        textSettings = GameObject.Find("PruebaText08");
        if (textSettings != null)
        {
            _creditText8 = textSettings.GetComponent<tk2dTextMesh>();
            _creditText8.text = _gameStaticScenes.searchKey("CREDITS_08");
        }
        textSettings = GameObject.Find("PruebaText09");
        if (textSettings != null)
        {
            _creditText9 = textSettings.GetComponent<tk2dTextMesh>();
            _creditText9.text = _gameStaticScenes.searchKey("CREDITS_09");
        }
    }

    /// <summary>
    /// Toggles pause and builds or tears down the pause screen. A toggle happens when UpdatePause
    /// returns 1, when Enter is pressed since its last release while not paused, when Escape is
    /// pressed since its last release, or when Fire is held while paused. In every case more than
    /// 0.2 s must have passed since the previous toggle.
    /// </summary>
    private void ManagePause()
    {
        // menu options
        int selectedOption = 0;

        // Because of the sanity number, the first 9 calls return early: call 1 gives 1 < 10 and
        // returns, while call 10 goes on.
        _numbersOfUpdates++;
        if (_numbersOfUpdates > 10000)
        {
            // We want it to keep checking, but don't want the number to
            // keep increasing indefinitley, so we'll automatically trigger
            // an event to set the number back. We need to the number to
            // be at least 10 after this, because 10 is the 'sanity number'.
            _numbersOfUpdates = 10;
        }
        else if (_numbersOfUpdates < 10)
        {
            return;
        }

        // control the "time" from change to unpause and pause prevent
        // exiting the pause in the same time that change the option
        _pauseTime = _pauseTime + Time.deltaTime;

        // control the selection in pause and also check if you exit
        // from pause
        selectedOption = UpdatePause();

        if (selectedOption == 1 || (Controls.IsEnterPressed() && !_enterKeyPressed && !_pause) || (Controls.IsEscapePressed() && !_escapeKeyPressed) || (_pause && Controls.IsFirePressed()))
        {
            if (_pauseTime > 0.2f)
            {
                ChangingPause();
           }
        }
        // The latches clear only once the key is released, so holding Enter or Escape cannot
        // toggle pause again on later calls.
        if (!Controls.IsEnterPressed())
        {
            _enterKeyPressed = false;
        }
        if (!Controls.IsEscapePressed())
        {
            _escapeKeyPressed = false;
        }

        // if the state of the pause has changed manage it changing the
        // pause screen and the animations.
        if (_pauseChanged)
        {
            // When pausing, music is paused, all tk2d animators are frozen, and the pause sprite,
            // menu texts and potion are placed relative to the game camera. The completionist
            // panel follows the saved setting.
            if (_pause)
            {
                // pausar sonido, pausar movimiento de objetos
                PauseMusic(_alreadyLooped, _bossActive);

                // pausar el movimiento de todas las animaciones
                tk2dSpriteAnimator.g_Paused = true;
               
                _pauseSprite.transform.position = new Vector3(_gameCam.transform.position.x, _gameCam.transform.position.y,
                                                      _pauseSprite.transform.position.z);
                _pauseSprite.gameObject.SetActive(true);

                int i = 0;
                for (i = 0; i < _textPause.Length; i++)
                {
                    // Texts are stacked 16 units apart, starting 28 above and 40 left of the
                    // camera centre, slightly in front of the pause sprite. Text 0 sits at y + 28
                    // and text 2 at y - 4.
                    _textPause[i].transform.position = new Vector3(_gameCam.transform.position.x - 40,
                                                               _gameCam.transform.position.y + 28 - 16*i,
                                                               _pauseSprite.transform.position.z - 0.1f);
                    _textPause[i].gameObject.SetActive(true);
                }

                _potionPause.transform.position = new Vector3(_gameCam.transform.position.x,
                    _gameCam.transform.position.y - 8, _pauseSprite.transform.position.z - 0.1f);
                _potionPause.gameObject.SetActive(true);
                _potionPause.Play();
                _potInitY = _potionPause.transform.position.y;

                if (_settings.completionist == 1)
                {
                    ActivateCompletionistWindow(true);
                }
                else
                {
                    ActivateCompletionistWindow(false);
                }
            }
            else
            {
                // activar sonido

                ResumeMusic(_alreadyLooped, _bossActive);

                // volver a activar el update de las animaciones
                tk2dSpriteAnimator.g_Paused = false;
                _pauseSprite.gameObject.SetActive(false);
                _potionPause.gameObject.SetActive(false);

                for (int i = 0; i < _textPause.Length; i++)
                {
                    _textPause[i].gameObject.SetActive(false);
                }    
                ActivateCompletionistWindow(false);
            }
            // Clearing the flag makes this setup run once per toggle instead of on every call.
            _pauseChanged = false;
        }
    }

    /// <summary>
    /// Flips the pause state and arms the latches that ManagePause checks. Both key latches are set
    /// and _pauseTime restarts, so the same press cannot flip it back. It also cancels the stage 9
    /// idle auto-left.
    /// </summary>
    private void ChangingPause()
    {
        _enterKeyPressed = true;
        _escapeKeyPressed = true;
        _pauseTime = 0f;

        // was paused -> now un-paused; or was un-paused -> now paused
        _pause = !_pause;
        _pauseChanged = true;
        _noPushedButtonsTime = 0;
        Controls._isLeftPressedAutomatically = false;
        if (_pause)
        {
            PlaySoundOptions("goToOptions");
        }
        else
        {
            PlaySoundOptions("exitOptions");
        }
        // if the fire key is pressed do the trigger of weapon desactivate
        // so you have to push the key again
        if (Controls.IsFirePressed()) {
            _player.FireKeyPushed = true;
        }
    }

    /// <summary>
    /// Pauses the music sources and records in static flags whether each one was playing, for
    /// ResumeMusic to use. audioSource2 is considered only when alreadyLooped is true; during a
    /// boss its playing state is recorded but it keeps playing.
    /// </summary>
    public static void PauseMusic(bool alreadyLooped, bool bossActive)
    {
        if (SoundAssets.audioSource != null)
        {
            if (SoundAssets.audioSource.isPlaying)
            {
                sound1WasPlaying = true;
            }
            else
            {
                sound1WasPlaying = false;
            }
            SoundAssets.audioSource.Pause();
        }
        if (SoundAssets.audioSource2 != null && alreadyLooped)
        {
            if (SoundAssets.audioSource2.isPlaying)
            {
                sound2WasPlaying = true;
            }
            else
            {
                sound2WasPlaying = false;
            }
            if (!bossActive)
            {
                SoundAssets.audioSource2.Pause();
            }
        }
    }

    /// <summary>
    /// Restarts only the sources that PauseMusic recorded as playing, with the same alreadyLooped
    /// condition for audioSource2. Without an earlier PauseMusic call, it uses whatever the static
    /// flags last held.
    /// </summary>
    public static void ResumeMusic(bool alreadyLooped, bool bossActive)
    {
        if (SoundAssets.audioSource != null && sound1WasPlaying)
        {
            SoundAssets.audioSource.Play();
        }
        if (SoundAssets.audioSource2 != null && alreadyLooped && sound2WasPlaying)
        {
            SoundAssets.audioSource2.Play();
        }
    }

}
