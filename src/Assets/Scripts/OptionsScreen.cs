/*
 * Builds and runs the in-game option menus: general, audio, video, controls, pro interface,
 * brightness and key configuration. Each menu is one text mesh with a cursor sprite that moves
 * over its rows. The selected row is never stored as a number; OptionsMenu reads it back from the
 * cursor's world position, using the row-1 coordinate and the row spacing. Rows that carry a value
 * own a DigitalSlider, whose text is appended to the row's label. The caller runs Update each
 * frame, which adds to a shared timer that spaces out key presses and returns the accepted row (-1
 * for cancel, 0 for nothing); ChangeSelectedMenu switches the current menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.SoundAssets;
using Rewired;

namespace Assets.Scripts
{
    /// <summary>
    /// Owns the seven menus and the enum that picks the current one. Six of the menus share one
    /// background box and one cursor sprite; the brightness menu uses a second box and a cloned
    /// cursor.
    /// </summary>
    public class OptionsScreen
    {
        // This constant is to add some waiting time between pushing the key and doing the action
        public const float WAIT_TIME = 0.2f;

        // ************************************************************************************************************//
        // ************************************* ATTRIBUTES ***********************************************************//
        // ************************************************************************************************************//

        private tk2dSpriteAnimator _optionsMenuBox;
        /// <summary>
        /// Cursor sprite used as the selector by those same six menus; ManageOptionsVisibility
        /// moves its parent transform to the camera.
        /// </summary>
        private tk2dSpriteAnimator _optionsPotionCursor;
        /// <summary>
        /// Clone of the cursor used only by the brightness menu, placed at (-46, -23) before its
        /// starting Y is recorded.
        /// </summary>
        private tk2dSpriteAnimator _optionsPotionCursorCrows;
        /// <summary>
        /// Second background, used only by the brightness menu and deactivated right after that
        /// menu is built.
        /// </summary>
        private tk2dSpriteAnimator _optionsCrowsBox;
        

        /// <summary>
        /// Text mesh found in the scene and used by the general menu; the other six meshes are
        /// clones of it under the same parent.
        /// </summary>
        private tk2dTextMesh _optionsTextMesh1;
        private tk2dTextMesh _optionsTextMesh2;
        private tk2dTextMesh _optionsTextMesh3;
        private tk2dTextMesh _optionsTextMesh4;
        private tk2dTextMesh _optionsTextMesh5;
        private tk2dTextMesh _optionsTextMesh6;
        private tk2dTextMesh _optionsTextMesh7;

        // 'Global' refers to Options menu in English (...), previously known as 'General'. We reused the name to avoid conflicts
        private OptionsMenu _globalSettings;
        /// <summary>
        /// Each menu below holds its own text, row layout and sliders; they differ in the window,
        /// cursor and direction they were built with.
        /// </summary>
        private OptionsMenu _audioSettings;
        private OptionsMenu _videoSettings;
        private OptionsMenu _controlsSettings;
        private OptionsMenu _proInterfaceSettings;
        private OptionsMenu _brightnessSettings;
        private OptionsMenu _controlsConfigSettings;

        /// <summary>
        /// Y of the shared cursor at construction, which is also the row-1 Y of the menus that use
        /// it; ChangeSelectedMenu adds the camera Y and a row offset to it.
        /// </summary>
        private float _originalPositionPotionY;
        /// <summary>
        /// Row-1 Y of the cloned brightness cursor, read after the clone has been moved.
        /// </summary>
        private float _originalPositionPotionYCrows;        

        /// <summary>
        /// Timer shared by all menus and passed by reference to ManageOptionSelection. That method
        /// resets it after each handled press, and a press acts only once the timer exceeds
        /// WAIT_TIME.
        /// </summary>
        private float _settingsTime;

        /// <summary>
        /// Menu that SelectedMenu returns; starts at Global and changes only through
        /// ChangeSelectedMenu.
        /// </summary>
        private OptionShown _selectedMenuEnum;
        /// <summary>
        /// Shared instance whose searchKey supplies the label text for every menu.
        /// </summary>
        private GameStaticScenes _gameStaticScenes;


        // Class to manage the digital sliders
        public class DigitalSlider
        {
            /// <summary>
            /// An integer value bounded by two limits and stepped by _increment. A step is taken
            /// whenever the value is strictly inside a limit, so the value stays in range only if
            /// the start and the limits lie on the same step grid: starting at 95 with limits 0 and
            /// 100 and a step of 10, MoveRight gives 105.
            /// </summary>
            private int _lowerLimit;            // values of the sliders
            private int _upperLimit;
            private int _increment;
            private int _actualValue;
            private int _startValue;
            private string _addText;            // text to add (%)
            private int _sliderType;            // type of slider: 0 - normal - it doesn't iterates; 1 - it iterates through its values; 2 - it iterates through its string value
            /// <summary>
            /// When set, maps each reachable value to its display text. Every value the slider can
            /// reach must be a key, because GetText looks it up directly.
            /// </summary>
            private Dictionary<int, string> _stringDictionary;

            /// <summary>
            /// Numeric slider: the value is shown followed by addText, so 50 with "%" shows as "
            /// &lt; 50% &gt;".
            /// </summary>
            public DigitalSlider(int lowerLimit, int upperLimit, int increment, int startValue, string addText, int sliderType = 0)
            {
                _lowerLimit = lowerLimit;
                _upperLimit = upperLimit;
                _increment = increment;
                _actualValue = startValue;
                _startValue = startValue;
                _addText = addText;

                _sliderType = sliderType;
            }

            /// <summary>
            /// Slider that shows text from stringDictionary instead of the number; addText is left
            /// empty.
            /// </summary>
            public DigitalSlider(int lowerLimit, int upperLimit, int increment, int startValue, Dictionary<int, string> stringDictionary, int sliderType = 0)
            {
                _lowerLimit = lowerLimit;
                _upperLimit = upperLimit;
                _increment = increment;
                _actualValue = startValue;
                _startValue = startValue;
                _addText = string.Empty;

                _stringDictionary = stringDictionary;

                _sliderType = sliderType;
            }

            public int ActualValue
            {
                get { return _actualValue; }
            }

            public int SliderType
            {
                get { return _sliderType; }
            }        

            /// <summary>
            /// Steps down by the increment while above the lower limit. At the limit, a type 1 or 2
            /// slider wraps to the upper limit, and a type 0 slider stays put and plays no sound.
            /// An on/off slider at 0 goes to 1.
            /// </summary>
            internal void MoveLeft()
            {
                if (_actualValue > _lowerLimit)
                {
                    _actualValue -= _increment;
                    PlaySoundOptions("selectOption");
                }
                else if (_sliderType >= 1)  // circular slider - music and language
                {
                    _actualValue = _upperLimit;
                    PlaySoundOptions("selectOption");
                }
            }

            /// <summary>
            /// Mirror of MoveLeft: a type 1 on/off slider at 1 wraps to 0, while a type 0 volume
            /// slider at 100 stays at 100 and plays nothing.
            /// </summary>
            internal void MoveRight()
            {
                if (_actualValue < _upperLimit)
                {
                    _actualValue += _increment;
                    PlaySoundOptions("selectOption");
                }
                else if (_sliderType >= 1)  // circular slider - music and language
                {
                    _actualValue = _lowerLimit;
                    PlaySoundOptions("selectOption");
                }
            }

            /// <summary>
            /// Text appended to a menu row: the value in angle brackets with a leading space, so it
            /// sits after the label.
            /// </summary>
            internal string GetText()
            {
                // If the dictionary of strings exists, it takes the string from the dictionary, otherwise creates the string with the number and the string extra
                if (_stringDictionary != null)
                    return string.Format(" < {0} >", _stringDictionary[_actualValue]);
                else
                    return string.Format(" < {0}{1} >", _actualValue.ToString(), _addText);
            }

            /// <summary>
            /// Same value as GetText but bare, with no brackets, space or addText. A value of 50
            /// gives "50"; a dictionary slider gives its mapped text.
            /// </summary>
            internal string GetTextClean()
            {                
                if (_stringDictionary != null)
                    return string.Format("{0}", _stringDictionary[_actualValue]);
                else
                    return string.Format("{0}", _actualValue.ToString());
            }
        }

        /// <summary>
        /// Class to manage the OptionMenus: there is one instance per option type.
        /// </summary>
        public class OptionsMenu
        {
            /// <summary>
            /// Mirrors the active state last applied to the window, selector and text. It starts
            /// false, so setting Visible to false on a new menu changes nothing in the scene.
            /// </summary>
            private bool _visible;

            private tk2dSpriteAnimator _window;
            private tk2dSpriteAnimator _selector;

            /// <summary>
            /// Row count; together with _distance it fixes the last-row coordinate and the size of
            /// the wrap jump.
            /// </summary>
            private int _numberOfOptions;

            private float _distance;                    // distance between options
            /// <summary>
            /// Number of line breaks written after each row, truncated toward zero: a spacing of 24
            /// gives 3.
            /// </summary>
            private int _distanceIn8Quanta;             // number of jumps in 8-scale

            private float _distanceTitleToText;         // distance between title and text
            private int _distanceTitleToTextIn8Quanta;  // number of jumps in 8-scale from title to text

            private tk2dTextMesh _textMesh;            
            /// <summary>
            /// World coordinate of row 1 on the moving axis, without any camera offset.
            /// </summary>
            private float _originalExtremePosition1;
            /// <summary>
            /// Coordinate of the last row: in a vertical menu of 5 rows spaced 24 apart, it is 96
            /// below row 1.
            /// </summary>
            private float _originalExtremePosition2;

            /// <summary>
            /// Optional row indexes that ChangeSelectedOption steps over with a double move; every
            /// menu built here passes null.
            /// </summary>
            private List<int> _jumpThisPositions;
            
            /// <summary>
            /// Cursor coordinate on the moving axis. ManageOptionSelection reads it from the
            /// selector at the start of each call and writes it back at the end.
            /// </summary>
            private float _actualPosition;
            private int _directionOfMovement;           // It can be 1 (movement on x axis, left and right), 2 (movement on y axis, up and down) or 3 (waiting for a key)
            
            // Title and options
            private string _title;
            private string[] _options;

            /// <summary>
            /// Lays out one menu: works out the row-1 and last-row coordinates, writes the text,
            /// records where the text, selector and window start for ChangePosition, and moves the
            /// selector to initialPositionIndex. A vertical menu counts rows downward, so row 3 of
            /// a menu with row 1 at Y 40 and spacing 24 sits at Y -8.
            /// </summary>
            public OptionsMenu(tk2dSpriteAnimator window, tk2dSpriteAnimator selector, tk2dTextMesh textMesh, string title, string[] options, int numberOfOptions, int initialPositionIndex, float distance,
                    float distanceTitleToText, float extremePosition1, int directionOfMovement, List<int> jumpThisPositions = null)
            {
                _window = window;
                _selector = selector;
                _numberOfOptions = numberOfOptions;
                _distance = distance;
                _distanceIn8Quanta = (int)(distance / 8f);
                _directionOfMovement = directionOfMovement;
                _originalExtremePosition1 = extremePosition1;
                _jumpThisPositions = jumpThisPositions;

                _title = title;
                // A null or empty title leaves the title gap at zero, so no blank lines come
                // before the rows.
                if (!string.IsNullOrEmpty(title))
                {
                    _distanceTitleToText = distanceTitleToText;
                    _distanceTitleToTextIn8Quanta = (int)(distanceTitleToText / 8f);
                }

                // initialPositionIndex goes from 1 to numberOfOtions, with a maximum and minimum according to the position
                if (directionOfMovement == 2)
                    _actualPosition = _originalExtremePosition1 - ((initialPositionIndex - 1) * distance);
                else
                    _actualPosition = _originalExtremePosition1 + ((initialPositionIndex - 1) * distance);
                    

                if (directionOfMovement == 2)
                    _originalExtremePosition2 = _originalExtremePosition1 - (_distance * (_numberOfOptions - 1));
                else
                    _originalExtremePosition2 = _originalExtremePosition1 + (_distance * (_numberOfOptions - 1));

                // Texts
                if (textMesh != null)
                {
                    // Here it puts the current value of each digital slider as a string in the options' string
                    ChangeTextOfMenu(textMesh, options);
                    // Recorded after the text is written, as the base that ChangePosition offsets
                    // from.
                    origPosText = textMesh.transform.position;
                }

                // Selector
                origPosSelector = selector.transform.position;

                // Window
                origPosWindow = window.transform.position;

                // The screen's CreateSlidersFor methods attach sliders afterwards and redraw the
                // text with their values; until then the rows show only labels.
                DigitalSliders = null;

                // The selector is fixed on the correspondent axis, x or y
                if (directionOfMovement == 1)
                    _selector.transform.position = new Vector3(_actualPosition, _selector.transform.position.y, _selector.transform.position.z);
                else
                    _selector.transform.position = new Vector3(_selector.transform.position.x, _actualPosition, _selector.transform.position.z);

                // The working extremes start without a camera offset. TurnVisibilityOn later
                // shifts them by the camera Y so that the index math matches the cursor's world
                // position.
                NewExtremePosition1 = _originalExtremePosition1;
                NewExtremePosition2 = _originalExtremePosition2;
            }

            /// <summary>
            /// Row-1 coordinate in world space, used by every index and wrap calculation.
            /// </summary>
            public float NewExtremePosition1 { get; set; }
            public float NewExtremePosition2 { get; set; }

            /// <summary>
            /// Indexed by row minus one; a null entry means that row shows no value and acts as a
            /// plain option.
            /// </summary>
            public DigitalSlider[] DigitalSliders { get; set; }    // There's one digital slider for each option
            /// <summary>
            /// Slider gesture seen on the last accept: 1 for left, 2 for right or for an accept
            /// that advanced a type 1 slider, 3 for an accept on a type 2 slider. Any other accept
            /// leaves the old value, so read this only right after a non-zero return.
            /// </summary>
            public int SliderAction { get; set; }

            /// <summary>
            /// Replaces the title and rebuilds the text. The title is stored even when options is
            /// null, though nothing is redrawn in that case.
            /// </summary>
            public void ChangeTextOfMenu(tk2dTextMesh textMesh, string title, string[] options)
            {    
                _title = title;
                ChangeTextOfMenu(textMesh, options);
            }

            /// <summary>
            /// Rebuilds the whole text: the title, one line break per 8 units of title gap, then
            /// each label with its slider text followed by one line break per 8 units of row
            /// spacing. A null textMesh keeps the mesh already held; a null options array leaves
            /// everything as it was.
            /// </summary>
            public void ChangeTextOfMenu(tk2dTextMesh textMesh, string[] options)
            {
                if (textMesh != null)
                    _textMesh = textMesh;

                if (options != null)
                {
                    _options = options;

                    // The text is cleared first because every later step appends to it.
                    _textMesh.text = string.Empty;

                    // Title
                    if (_title != null)
                    {
                        _textMesh.text = _title;
                        for (int i = 0; i < _distanceTitleToTextIn8Quanta; i++)
                            _textMesh.text = _textMesh.text + "\n";
                    }

                    // Text
                    for (int i = 0; i < _options.Length; i++)
                    {
                        // First it checks is there are DigitalSliders non-nullable for this slider
                        bool isDigitalSlider = DigitalSliders != null && DigitalSliders[i] != null;
                        _textMesh.text = _textMesh.text + string.Format("{0}{1}", _options[i], isDigitalSlider ? DigitalSliders[i].GetText() : string.Empty);
                        for (int j = 0; j < _distanceIn8Quanta; j++)
                            _textMesh.text = _textMesh.text + "\n";
                    }
                }
            }

            /// <summary>
            /// Redraws from the stored title and labels after a slider value changes; it does
            /// nothing until labels have been set.
            /// </summary>
            public void UpdateTextOfMenu()
            {
                if (_options != null)
                {
                    _textMesh.text = string.Empty;
                    // Title
                    if (_title != null)
                    {
                        _textMesh.text = _title;
                        for (int i = 0; i < _distanceTitleToTextIn8Quanta; i++)
                            _textMesh.text = _textMesh.text + "\n";
                    }

                    // Text
                    for (int i = 0; i < _options.Length; i++)
                    {
                        // The slider is looked up with the label's index, so DigitalSliders needs
                        // at least as many entries as there are labels.
                        bool isDigitalSlider = (DigitalSliders != null) && (DigitalSliders[i] != null);
                        _textMesh.text = _textMesh.text + string.Format("{0}{1}", _options[i], isDigitalSlider ? DigitalSliders[i].GetText() : string.Empty);
                        for (int j = 0; j < _distanceIn8Quanta; j++)
                            _textMesh.text = _textMesh.text + "\n";
                    }
                }
            }

            /// <summary>
            /// Returns the cursor coordinate one row toward row 1 (goForward) or toward the last
            /// row, wrapping at both ends. In a vertical menu of 5 rows spaced 24 apart with row 1
            /// at Y 40, going forward from 40 gives 40 - 96 = -56, the last row, and going back
            /// from -56 gives 40. A horizontal menu negates the step, so forward still means toward
            /// row 1, which has the smaller X.
            /// </summary>
            public float ChangeSelectedOption(float actualPosition, bool goForward)
            {
                float distance = _distance;
                int forwardValue = 1;

                if (_directionOfMovement == 1)
                {
                    distance = -_distance;
                    forwardValue = -1;
                }

                // Special cases when it reaches maximum or minimum
                int index = GetActualIndex();
                // The wrap happens only when the coordinate equals the extreme exactly.
                if (goForward && actualPosition == NewExtremePosition1)
                    actualPosition = actualPosition - (distance * (_numberOfOptions - 1));
                else if (goForward)
                {
                    // If the neighbouring row index is in the jump list, one press moves two rows.
                    if (_jumpThisPositions != null && _jumpThisPositions.Contains(index + forwardValue))
                        actualPosition = actualPosition + (2f * distance);
                    else
                        actualPosition = actualPosition + (distance);
                }
                else if (!goForward && actualPosition == NewExtremePosition2)
                    actualPosition = actualPosition + (distance * (_numberOfOptions - 1));
                else if (!goForward)
                {
                    if (_jumpThisPositions != null && _jumpThisPositions.Contains(index - forwardValue))
                        actualPosition = actualPosition - (2f * distance);
                    else
                        actualPosition = actualPosition - (distance);
                }

                // The selection sound plays on every move, including a wrap.
                PlaySoundOptions("selectOption");

                return actualPosition;
            }

            /// <summary>
            /// Reads one frame of input for this menu and returns -1 for cancel, 0 for nothing, or
            /// the 1-based row accepted; in key-waiting mode it returns the pressed key code
            /// instead. A press is handled only once stateTime exceeds WAIT_TIME, and each handled
            /// press resets it to 0, so a held key repeats every 0.2 seconds. With no key held, the
            /// timer is set to 0.3, which is above WAIT_TIME, so the next press acts at once. A
            /// hidden menu returns 0 and touches nothing.
            /// </summary>
            public int ManageOptionSelection(ref float stateTime)
            {
                int valueToReturn = 0;

                if (Visible)
                {
                    _actualPosition = GetActualPositionOfSelector();
                    DigitalSlider ds = null;
                    // Slider of the row under the cursor, or null for a plain row.
                    if (DigitalSliders != null)
                        ds = DigitalSliders[GetActualIndex() - 1];

                    // For the ControlsConfig menu that only waits for a key to be pressed
                    if (_directionOfMovement == 3 && stateTime > WAIT_TIME)
                    {
                        // If it isn't the escape key
                        if (Controls.IsEscapePressed() == false)
                        {
                            // A key other than Escape is returned to the caller as the new
                            // binding. Escape, whether reported here or through IsEscapePressed,
                            // cancels with -1, and no key keeps waiting with 0.
                            int keyPressed = Controls.IsKeyPressed();
                            if (keyPressed != -1 && keyPressed != (int)KeyCode.Escape)
                            {
                                stateTime = 0;
                                return keyPressed;
                            }
                            else if (keyPressed == (int)KeyCode.Escape)
                            {
                                stateTime = 0f;
                                return -1;
                            }
                            else
                                return 0;
                        }
                        else
                        {
                            stateTime = 0f;
                            return -1;
                        }
                    }

                    // The ControlsConfig menu does nothing else until the wait time has elapsed
                    if (_directionOfMovement == 3)
                        return 0;

                    // If the user wants to interact with the buttons, it accepts the option and outputs the option number that has been selected
                    if ((Controls.IsAcceptButtonPressed() ||
                         (((_directionOfMovement == 2) && ds != null) && (Controls.IsRightPressed() || Controls.IsLeftPressed())))
                        && stateTime > WAIT_TIME)
                    {
                        // The accepted row is worked out before the slider moves, so the caller
                        // gets the row even when the press only changed a value. In a vertical
                        // menu, left or right on a slider row counts as an accept.
                        valueToReturn = AcceptOption(_actualPosition);
                        
                        if (ds != null)
                        {
                            if (Controls.IsLeftPressed())
                            {
                                SliderAction = 1;
                                ds.MoveLeft();
                            }
                            else if ((Controls.IsRightPressed()) || (Controls.IsAcceptButtonPressed() && ds.SliderType == 1))
                            {
                                SliderAction = 2;
                                ds.MoveRight();
                            } else if (Controls.IsAcceptButtonPressed() && ds.SliderType == 2) {
                                // A type 2 slider does not move on accept; SliderAction 3 tells
                                // the caller to act on its current value, as SoundTestPlay does.
                                SliderAction = 3;
                            }
                            // The text is redrawn so the new value shows at once.
                            UpdateTextOfMenu();
                        }
                        stateTime = 0f;
                    }
                    // If the down arrow is pressed, the selected option goes down (in a circular way)
                    else if (((Controls.IsDownPressed() && _directionOfMovement == 2) || (Controls.IsRightPressed() && _directionOfMovement == 1))
                             && stateTime > WAIT_TIME && _numberOfOptions > 1)
                    {
                        // Down in a vertical menu, or right in a horizontal one, moves away from
                        // row 1; a menu with one row ignores it.
                        _actualPosition = ChangeSelectedOption(_actualPosition, false);
                        stateTime = 0f;
                    }
                    // if the up arrow is pressed, the selected option goes up (in a circular way)
                    else if (((Controls.IsUpPressed() && _directionOfMovement == 2) || (Controls.IsLeftPressed() && _directionOfMovement == 1))
                             && stateTime > WAIT_TIME && _numberOfOptions > 1)
                    {
                        _actualPosition = ChangeSelectedOption(_actualPosition, true);
                        stateTime = 0f;
                    }
                    // If the escape key is pressed to exit the menu
                    else if (Controls.IsCancelButtonPressed() && stateTime > WAIT_TIME)
                    {
                        // Cancel needs the same wait as the other keys.
                        valueToReturn = -1;
                        stateTime = 0f;
                    }
                    else if (!Controls.IsUpPressed() && !Controls.IsDownPressed() &&
                             !Controls.IsLeftPressed() && !Controls.IsRightPressed() &&
                             !Controls.IsAcceptButtonPressed() && !Controls.IsCancelButtonPressed())
                    {
                        // Avoid to repeat selecting option after releasing the button when the wait time is elapsed
                        stateTime = 0.3f;
                    }            
                    
                    // It sets the new possition
                    SetActualPositionOfSelector(_actualPosition);
                }

                return valueToReturn;
            }

            /// <summary>
            /// Moves the selector along the menu's axis only and keeps its other coordinates; a
            /// key-waiting menu moves on Y like a vertical one.
            /// </summary>
            public void SetActualPositionOfSelector(float actualPosition)
            {
                if (_directionOfMovement == 1)
                    _selector.transform.position = new Vector3(actualPosition, _selector.transform.position.y, _selector.transform.position.z);
                else
                    _selector.transform.position = new Vector3(_selector.transform.position.x, actualPosition, _selector.transform.position.z);
            }
            
            /// <summary>
            /// Puts the cursor on a 1-based row, measured from the camera-shifted row-1 coordinate:
            /// row 2 of a vertical menu with spacing 24 sits 24 below NewExtremePosition1.
            /// </summary>
            public void SetSelectorIndexPosition(int selectorIndex)
            {
                float position = 0;
                if (_directionOfMovement == 2)
                    position = NewExtremePosition1 - ((selectorIndex - 1) * _distance);
                else
                    position = NewExtremePosition1 + ((selectorIndex - 1) * _distance);

                SetActualPositionOfSelector(position);
            }

            /// <summary>
            /// Reads the selector's X for a horizontal menu and its Y otherwise; this coordinate is
            /// the only record of which row is selected.
            /// </summary>
            private float GetActualPositionOfSelector()
            {
                float actualPosition = 0f;

                if (_directionOfMovement == 1)
                    actualPosition = _selector.transform.position.x;
                else
                    actualPosition = _selector.transform.position.y;

                return actualPosition;
            }

            /// <summary>
            /// Turns a coordinate into its 1-based row: with row 1 at Y 40 and spacing 24, Y -8
            /// gives (-8 - 40) / -24 + 1 = 3. The cast truncates toward zero, so a coordinate
            /// between two rows maps to the one on the row-1 side.
            /// </summary>
            private int AcceptOption(float actualPosition)
            {
                float distance = _distance;

                if (_directionOfMovement == 2)
                    distance = -_distance;

                int optionIndex = (int)((actualPosition - NewExtremePosition1) / distance) + 1;

                return optionIndex;//Number of the option that has been accepted
            }            

            /// <summary>
            /// Same calculation as AcceptOption, applied to where the selector is now.
            /// </summary>
            public int GetActualIndex()
            {
                float distance = _distance;

                if (_directionOfMovement == 2)
                    distance = -_distance;

                int optionIndex = (int)((GetActualPositionOfSelector() - NewExtremePosition1) / distance) + 1;

                return optionIndex;//Number of the option where the selector is
            }

            /// <summary>
            /// Positions recorded by the constructor, used as the base for ChangePosition offsets.
            /// </summary>
            private UnityEngine.Vector3 origPosText = Vector3.zero;
            private UnityEngine.Vector3 origPosWindow = Vector3.zero;
            private UnityEngine.Vector3 origPosSelector = Vector3.zero;

            /// <summary>
            /// Row-1 coordinate without camera offset; TurnVisibilityOn adds the camera Y to it.
            /// </summary>
            public float GetOriginalExtremePosition1()
            {
                return _originalExtremePosition1;
            }

            public float GetOriginalExtremePosition2()
            {
                return _originalExtremePosition2;
            }

            /// <summary>
            /// Only a real change touches the scene. Showing activates the text mesh, window and
            /// selector; hiding deactivates them, including a window or selector that another menu
            /// shares.
            /// </summary>
            public bool Visible
            {
                get
                {
                    return _visible;
                }
                set
                {
                    if (value != _visible)
                    {
                        _visible = value;
                        if (_textMesh != null)
                            _textMesh.gameObject.SetActive(_visible);
                        _window.gameObject.SetActive(_visible);
                        _selector.gameObject.SetActive(_visible);
                    }
                }
            }

            /// <summary>
            /// Offsets the text, window and selector from the positions recorded at construction,
            /// so repeated calls do not add up. The selector goes back to its recorded spot, not to
            /// the current row.
            /// </summary>
            public void ChangePosition(float posX, float posY)
            {
                if (_textMesh != null)
                    _textMesh.transform.position = new Vector3(origPosText.x + posX, origPosText.y + posY, origPosText.z);
                _window.transform.position = new Vector3(origPosWindow.x + posX, origPosWindow.y + posY, origPosWindow.z);
                _selector.transform.position = new Vector3(origPosSelector.x + posX, origPosSelector.y + posY, origPosSelector.z);
            }
        }

        /// <summary>
        /// Counts used to build the sound test list: codes M00 to M25 take keys 0 to 25, then S00
        /// to S99 follow from key 26.
        /// </summary>
        public static int numberOfMusics = 26;
        public static int numberOfSounds = 100;        

        /// <summary>
        /// Finds the scene objects by name, clones the text mesh once per submenu, and builds all
        /// seven menus with their sliders from the saved settings. The scene must contain objects
        /// named OptionsMenu, OptionsCrows, OptionsTextMesh and OptionsPotion with the expected
        /// components. Each menu is built before its CreateSlidersFor call, because that call
        /// attaches sliders to the menu and redraws its text.
        /// </summary>
        public OptionsScreen(SaveSettings settings)
        {
            _gameStaticScenes = GameStaticScenes.Instance;

            GameObject gameObject = GameObject.Find("OptionsMenu"); // It is called 'menu' within Unity but it is the background image
            _optionsMenuBox = gameObject.GetComponent<tk2dSpriteAnimator>();
            gameObject = GameObject.Find("OptionsCrows");
            _optionsCrowsBox = gameObject.GetComponent<tk2dSpriteAnimator>();

            gameObject = GameObject.Find("OptionsTextMesh");            
            _optionsTextMesh1 = gameObject.GetComponent<tk2dTextMesh>();

            // ************************ STRINGS ***********************

            // AUDIO
            _optionsTextMesh2 = UnityEngine.Object.Instantiate<tk2dTextMesh>(_optionsTextMesh1);
            // Each clone shares the original's parent and starts hidden; only its menu's Visible
            // property shows it.
            _optionsTextMesh2.transform.parent = _optionsTextMesh1.transform.parent;
            _optionsTextMesh2.gameObject.SetActive(false);
            // VIDEO
            _optionsTextMesh3 = UnityEngine.Object.Instantiate<tk2dTextMesh>(_optionsTextMesh1);
            _optionsTextMesh3.transform.parent = _optionsTextMesh1.transform.parent;
            _optionsTextMesh3.gameObject.SetActive(false);
            // CONTROLS
            _optionsTextMesh4 = UnityEngine.Object.Instantiate<tk2dTextMesh>(_optionsTextMesh1);
            _optionsTextMesh4.transform.parent = _optionsTextMesh1.transform.parent;
            _optionsTextMesh4.gameObject.SetActive(false);
            // PRO-INTERFACE
            _optionsTextMesh5 = UnityEngine.Object.Instantiate<tk2dTextMesh>(_optionsTextMesh1);
            _optionsTextMesh5.transform.parent = _optionsTextMesh1.transform.parent;
            _optionsTextMesh5.gameObject.SetActive(false);
            // BRIGHTNESS
            _optionsTextMesh6 = UnityEngine.Object.Instantiate<tk2dTextMesh>(_optionsTextMesh1);
            _optionsTextMesh6.transform.parent = _optionsTextMesh1.transform.parent;
            _optionsTextMesh6.gameObject.SetActive(false);
            // CONTROLS-CONFIG
            _optionsTextMesh7 = UnityEngine.Object.Instantiate<tk2dTextMesh>(_optionsTextMesh1);
            _optionsTextMesh7.transform.parent = _optionsTextMesh1.transform.parent;
            _optionsTextMesh7.gameObject.SetActive(false);

            // Potion
            gameObject = GameObject.Find("OptionsPotion");
            _optionsPotionCursor = gameObject.GetComponent<tk2dSpriteAnimator>();
            _optionsPotionCursorCrows = UnityEngine.Object.Instantiate<tk2dSpriteAnimator>(_optionsPotionCursor);
            _optionsPotionCursorCrows.gameObject.SetActive(false);
            // The clone is positioned before it is reparented, and its Y is read back below as the
            // brightness row-1 Y.
            _optionsPotionCursorCrows.transform.position = new Vector3(-46f, -23f, 0f);
            _optionsPotionCursorCrows.transform.parent = _optionsTextMesh1.transform.parent;


            // Read after the clone is placed, so both values are the row-1 Y of their cursors.
            _originalPositionPotionY = _optionsPotionCursor.transform.position.y;
            _originalPositionPotionYCrows = _optionsPotionCursorCrows.transform.position.y;


            // ************************************* ONE OPTIONS MENU FOR EACH TYPE ******************************************************//
            _selectedMenuEnum = OptionShown.Global;

            string title;
            string[] options;

            // GLOBAL/GENERAL/OPTIONS
            title = "        " + _gameStaticScenes.searchKey("GENERAL_OPTIONS_01");
            options = new string[] { _gameStaticScenes.searchKey("GENERAL_OPTIONS_02"), _gameStaticScenes.searchKey("GENERAL_OPTIONS_03"), 
                                    _gameStaticScenes.searchKey("GENERAL_OPTIONS_04"), _gameStaticScenes.searchKey("GENERAL_OPTIONS_05"), 
                                    _gameStaticScenes.searchKey("GENERAL_OPTIONS_06") };            

            // Arguments: 5 rows, start on row 1, rows 24 apart, title 32 above the first row, row
            // 1 at the cursor's current Y, vertical movement, no rows skipped.
            _globalSettings = new OptionsMenu(_optionsMenuBox, _optionsPotionCursor, _optionsTextMesh1, title, options, 5, 1, 24f, 32f, _originalPositionPotionY, 2, null);
            // IMPORTANT: The sliders must be always created in the same order as they appear in the menu
            CreateSlidersForGlobal(settings);

            // AUDIO
            title = "        " + _gameStaticScenes.searchKey("AUDIO_OPTIONS_01");
            options = new string[] { _gameStaticScenes.searchKey("AUDIO_OPTIONS_02"), _gameStaticScenes.searchKey("AUDIO_OPTIONS_03"), 
                                    _gameStaticScenes.searchKey("AUDIO_OPTIONS_04"), _gameStaticScenes.searchKey("AUDIO_OPTIONS_05"), 
                                    _gameStaticScenes.searchKey("AUDIO_OPTIONS_06") };
            _audioSettings = new OptionsMenu(_optionsMenuBox, _optionsPotionCursor, _optionsTextMesh2, title, options, 5, 1, 24f, 32f, _originalPositionPotionY, 2, null);
            CreateSlidersForAudio(settings);
            
            // VIDEO
            title = "        " + _gameStaticScenes.searchKey("VIDEO_OPTIONS_01");
            options = new string[] { _gameStaticScenes.searchKey("VIDEO_OPTIONS_02"), _gameStaticScenes.searchKey("VIDEO_OPTIONS_03"), 
                                    _gameStaticScenes.searchKey("VIDEO_OPTIONS_04"), _gameStaticScenes.searchKey("VIDEO_OPTIONS_05"), 
                                    _gameStaticScenes.searchKey("VIDEO_OPTIONS_06") };
            _videoSettings = new OptionsMenu(_optionsMenuBox, _optionsPotionCursor, _optionsTextMesh3, title, options, 5, 1, 24f, 32f, _originalPositionPotionY, 2, null);
            CreateSlidersForVideo(settings);

            // CONTROLS
            title = "        " + _gameStaticScenes.searchKey("CONTROLS_OPTIONS_01");

            options = new string[] { _gameStaticScenes.searchKey("CONTROLS_OPTIONS_02"), _gameStaticScenes.searchKey("CONTROLS_OPTIONS_03") };

            // Two rows; CreateSlidersForControls gives the second no slider.
            _controlsSettings = new OptionsMenu(_optionsMenuBox, _optionsPotionCursor, _optionsTextMesh4, title, options, 2, 1, 24f, 32f, _originalPositionPotionY, 2, null); 
            CreateSlidersForControls(settings);

            // PRO-INTERFACE
            title = "      " + _gameStaticScenes.searchKey("PROINTERFACE_OPTIONS_01");
            options = new string[] { _gameStaticScenes.searchKey("PROINTERFACE_OPTIONS_02"), _gameStaticScenes.searchKey("PROINTERFACE_OPTIONS_03"),
                                                 _gameStaticScenes.searchKey("PROINTERFACE_OPTIONS_04") };

            _proInterfaceSettings = new OptionsMenu(_optionsMenuBox, _optionsPotionCursor, _optionsTextMesh5, title, options, 3, 1, 24f, 32f, _originalPositionPotionY, 2, null); 
            CreateSlidersForProInterface(settings);

            // BRIGHTNESS
            title = _gameStaticScenes.searchKey("BRIGHTNESS_OPTIONS_01");
            // Leading spaces indent the single row inside the text mesh.
            options = new string[] { "          " + _gameStaticScenes.searchKey("BRIGHTNESS_OPTIONS_02") };

            // The text mesh is moved before the menu is built, so the constructor records this
            // spot as its base.
            _optionsTextMesh6.transform.position = new Vector3(-156f, -40f, _optionsTextMesh6.transform.position.z);
            // Uses the second box and the cloned cursor, with row 1 at the clone's Y; with a
            // single row, the cursor never moves.
            _brightnessSettings = new OptionsMenu(_optionsCrowsBox, _optionsPotionCursorCrows, _optionsTextMesh6, title, options, 1, 1, 24f, 32f, _originalPositionPotionYCrows, 2, null); 
            // IMPORTANT: The box and the potion cursor must be changed, because this menu is special
            _optionsCrowsBox.gameObject.SetActive(false);
            CreateSlidersForBrightness(settings);

            // CONTROLS-CONFIG
            title = "      " + _gameStaticScenes.searchKey("CONTROLS_CONFIG_OPTIONS_01");
            // The text and the position of the elements in this menu is changing all time. It only shows the texts of the values of this menu that have been configured until the moment, so they will change.
            options = new string[] { string.Format(_gameStaticScenes.searchKey("CONTROLS_CONFIG_OPTIONS_02") + "{0}", ReInput.mapping.GetAction(0).negativeDescriptiveName) };
            // Direction 3 makes this menu wait for a key instead of moving a cursor.
            _controlsConfigSettings = new OptionsMenu(_optionsMenuBox, _optionsPotionCursor, _optionsTextMesh7, title, options, 1, 1, 24f, 32f, _originalPositionPotionY, 3, null);
            CreateSlidersForControlsConfig(settings);
        }

        /// <summary>
        /// When true, Update shows the current menu, hides the others and moves the cursor's parent
        /// to the camera every frame.
        /// </summary>
        public bool ShowOptions { get; set; }

        /// <summary>
        /// This method is necessary to call after changing the language
        /// </summary>
        public void ChangeAllTexts()
        {
            // Each option includes the title to calculate correctly the length
            _globalSettings.ChangeTextOfMenu(null, "        " + _gameStaticScenes.searchKey("GENERAL_OPTIONS_01"), 
                                            new string[] { _gameStaticScenes.searchKey("GENERAL_OPTIONS_02"), _gameStaticScenes.searchKey("GENERAL_OPTIONS_03"), 
                                    _gameStaticScenes.searchKey("GENERAL_OPTIONS_04"), _gameStaticScenes.searchKey("GENERAL_OPTIONS_05"), 
                                    _gameStaticScenes.searchKey("GENERAL_OPTIONS_06") });
            _audioSettings.ChangeTextOfMenu(null, "        " + _gameStaticScenes.searchKey("AUDIO_OPTIONS_01"),
                                            new string[] { _gameStaticScenes.searchKey("AUDIO_OPTIONS_02"), _gameStaticScenes.searchKey("AUDIO_OPTIONS_03"), 
                                    _gameStaticScenes.searchKey("AUDIO_OPTIONS_04"), _gameStaticScenes.searchKey("AUDIO_OPTIONS_05"), 
                                    _gameStaticScenes.searchKey("AUDIO_OPTIONS_06") });
            _videoSettings.ChangeTextOfMenu(null, "        " + _gameStaticScenes.searchKey("VIDEO_OPTIONS_01"),
                                            new string[] { _gameStaticScenes.searchKey("VIDEO_OPTIONS_02"), _gameStaticScenes.searchKey("VIDEO_OPTIONS_03"), 
                                    _gameStaticScenes.searchKey("VIDEO_OPTIONS_04"), _gameStaticScenes.searchKey("VIDEO_OPTIONS_05"), 
                                    _gameStaticScenes.searchKey("VIDEO_OPTIONS_06") });
            _controlsSettings.ChangeTextOfMenu(null, "        " + _gameStaticScenes.searchKey("CONTROLS_OPTIONS_01"),
                                            new string[] { _gameStaticScenes.searchKey("CONTROLS_OPTIONS_02"), _gameStaticScenes.searchKey("CONTROLS_OPTIONS_03") }); 
            _proInterfaceSettings.ChangeTextOfMenu(null, "      " + _gameStaticScenes.searchKey("PROINTERFACE_OPTIONS_01"), 
                                            new string[] { _gameStaticScenes.searchKey("PROINTERFACE_OPTIONS_02"), _gameStaticScenes.searchKey("PROINTERFACE_OPTIONS_03"), 
                                                 _gameStaticScenes.searchKey("PROINTERFACE_OPTIONS_04") });
            _brightnessSettings.ChangeTextOfMenu(null, _gameStaticScenes.searchKey("BRIGHTNESS_OPTIONS_01"), 
                                            new string[] { "          " + _gameStaticScenes.searchKey("BRIGHTNESS_OPTIONS_02") }); 
            // The key configuration row reads the current negative descriptive name of Rewired
            // action 0 each time this runs.
            _controlsConfigSettings.ChangeTextOfMenu(null, "      " + _gameStaticScenes.searchKey("CONTROLS_CONFIG_OPTIONS_01"),
                                            new string[] { string.Format(_gameStaticScenes.searchKey("CONTROLS_CONFIG_OPTIONS_02") + "{0}", ReInput.mapping.GetAction(0).negativeDescriptiveName) }); 
        }                

        /// <summary>
        /// Gives the key configuration menu a one-entry slider array whose entry is null, so its
        /// row shows only its label, then redraws the text.
        /// </summary>
        private void CreateSlidersForControlsConfig(SaveSettings settings)
        {
            // Dictionary will be created here. Not in SaveSettings because it depends on the language
            Dictionary<int, string> allKeyboardStrings = new Dictionary<int, string>();
            allKeyboardStrings.Add(0, "Up");
            allKeyboardStrings.Add(1, "Down");
            allKeyboardStrings.Add(2, "Right");
            allKeyboardStrings.Add(3, "Left");
            allKeyboardStrings.Add(4, "Fire");
            allKeyboardStrings.Add(5, "Jump");
            allKeyboardStrings.Add(6, "Change Weapon Left");
            allKeyboardStrings.Add(7, "Change Weapon Right");
            allKeyboardStrings.Add(8, "Pause");
            allKeyboardStrings.Add(9, "Escape");

            _controlsConfigSettings.DigitalSliders = new DigitalSlider[1];
            _controlsConfigSettings.UpdateTextOfMenu();
        }

        /// <summary>
        /// One numeric slider from -100 to 100 in steps of 10, shown with a percent sign, that
        /// stops at both ends.
        /// </summary>
        private void CreateSlidersForBrightness(SaveSettings settings)
        {
            // Digital sliders
            _brightnessSettings.DigitalSliders = new DigitalSlider[]
            {
                new DigitalSlider(-100, 100, 10, settings.brightness, "%")
            };

            _brightnessSettings.UpdateTextOfMenu();
        }

        /// <summary>
        /// Three wrapping on/off sliders, one per row, starting from the saved timer, completionist
        /// and auto-pause values.
        /// </summary>
        private void CreateSlidersForProInterface(SaveSettings settings)
        {
            // These dictionaries will be created here. Not in SaveSettings because they depend on the language
            // Strings may be changed if selected for traslation from the list of string
            Dictionary<int, string> timerStrings = new Dictionary<int, string>();
            timerStrings.Add((int)BinaryOption.Off, "Off");
            timerStrings.Add((int)BinaryOption.On, "On");
            Dictionary<int, string> completionistStrings = new Dictionary<int, string>();
            completionistStrings.Add((int)BinaryOption.Off, "Off");
            completionistStrings.Add((int)BinaryOption.On, "On");
            Dictionary<int, string> noFocusAutoPauseStrings = new Dictionary<int, string>();
            noFocusAutoPauseStrings.Add((int)BinaryOption.Off, "Off");
            noFocusAutoPauseStrings.Add((int)BinaryOption.On, "On");

            // Digital sliders
            _proInterfaceSettings.DigitalSliders = new DigitalSlider[]
            {
                new DigitalSlider((int)BinaryOption.Off, (int)BinaryOption.On, 
                                           (int)BinaryOption.On, settings.speedRunTimer, timerStrings, 1),
                new DigitalSlider((int)BinaryOption.Off, (int)BinaryOption.On, 
                                           (int)BinaryOption.On, settings.completionist, completionistStrings, 1),
                new DigitalSlider((int)BinaryOption.Off, (int)BinaryOption.On, 
                                           (int)BinaryOption.On, settings.noFocusAutoPause, noFocusAutoPauseStrings, 1)
            };

            _proInterfaceSettings.UpdateTextOfMenu();
        }

        /// <summary>
        /// Row 1 gets a wrapping on/off slider; the null entry leaves row 2 as a plain option.
        /// </summary>
        private void CreateSlidersForControls(SaveSettings settings)
        {
            // These dictionaries will be created here. Not in SaveSettings because they depend on the language here
            // Strings may be changed if selected for traslation from the list of string
            Dictionary<int, string> invertYAxisStrings = new Dictionary<int, string>();
            invertYAxisStrings.Add((int)BinaryOption.Off, "Off");
            invertYAxisStrings.Add((int)BinaryOption.On, "On");
            
            // Digital sliders
            _controlsSettings.DigitalSliders = new DigitalSlider[]
            {
                new DigitalSlider((int)BinaryOption.Off, (int)BinaryOption.On, 
                                           (int)BinaryOption.On, settings.invertYAxis, invertYAxisStrings, 1),
                null
            };

            _controlsSettings.UpdateTextOfMenu();
        }

        /// <summary>
        /// Five entries for five rows, with row 3 plain. Resolution is a type 0 slider over 0 to 2,
        /// so it stops at both ends instead of wrapping; the other three wrap.
        /// </summary>
        private void CreateSlidersForVideo(SaveSettings settings)
        {
            // These dictionaries will be created here. Not in SaveSettings because they depend on the language here
            // Strings may be changed if selected for traslation from the list of string
            Dictionary<int, string> fullscreenStrings = new Dictionary<int, string>();
            // Fullscreen uses an inverted encoding: the slider starts at Off (0) when the screen
            // is fullscreen, and 0 is shown as "On".
            fullscreenStrings.Add((int)BinaryOption.Off, "On");
            fullscreenStrings.Add((int)BinaryOption.On, "Off");
            Dictionary<int, string> resolutionStrings = new Dictionary<int, string>();
            resolutionStrings.Add((int)Resolution.R432_240, "432x240");
            resolutionStrings.Add((int)Resolution.R1280_720, "1280x720");
            resolutionStrings.Add((int)Resolution.R1920_1080, "1920x1080");
            Dictionary<int, string> filterStrings = new Dictionary<int, string>();
            filterStrings.Add((int)BinaryOption.Off, "Off");
            filterStrings.Add((int)BinaryOption.On, "On");
            Dictionary<int, string> verticalSyncStrings = new Dictionary<int, string>();
            verticalSyncStrings.Add((int)BinaryOption.Off, "Off");
            verticalSyncStrings.Add((int)BinaryOption.On, "On");

            // Digital sliders
            _videoSettings.DigitalSliders = new DigitalSlider[]
            {
                new DigitalSlider((int)BinaryOption.Off, (int)BinaryOption.On, 
                                           (int)BinaryOption.On, Screen.fullScreen? (int)BinaryOption.Off : (int)BinaryOption.On, fullscreenStrings, 1),

                new DigitalSlider((int)Resolution.R432_240, (int)Resolution.R1920_1080, 
                                           1, settings.resolution, 
                                           resolutionStrings, 0),
                null,
                new DigitalSlider((int)BinaryOption.Off, (int)BinaryOption.On, 
                                           (int)BinaryOption.On, settings.filter, filterStrings, 1), 
                new DigitalSlider((int)BinaryOption.Off, (int)BinaryOption.On, 
                                           (int)BinaryOption.On, settings.verticalSync, verticalSyncStrings, 1)
            };

            _videoSettings.UpdateTextOfMenu();
        }

        /// <summary>
        /// Three volume sliders from 0 to 100 in steps of 10, a wrapping music type switch, and a
        /// sound test slider over every music and sound code that starts at 0.
        /// </summary>
        private void CreateSlidersForAudio(SaveSettings settings)
        {
            // These dictionaries will be created here. Not in SaveSettings because they depend on the language here
            // Strings may be changed if selected for traslation from the list of string
            Dictionary<int, string> musicTypeStrings = new Dictionary<int, string>();
            musicTypeStrings.Add((int)BinaryOption.Off, "Original");
            musicTypeStrings.Add((int)BinaryOption.On, "Super");
            Dictionary<int, string> strings = new Dictionary<int, string>();
            // Musics
            for (int i = 0; i < numberOfMusics; i++)
            {
                // Keys below 10 get a leading zero: 3 becomes M03 and 12 becomes M12.
                if (i < 10)                
                    strings.Add(i, string.Format("M0{0}", i));
                else
                    strings.Add(i, string.Format("M{0}", i));
            }
            
            // Sounds
            for (int i = numberOfMusics; i < (numberOfMusics + numberOfSounds); i++)
            {
                // Sound codes restart at 0 after the music keys: key 30 becomes S04 and key 40
                // becomes S14.
                if (i < (numberOfMusics + 10))                
                    strings.Add(i, string.Format("S0{0}", i - numberOfMusics));
                else
                    strings.Add(i, string.Format("S{0}", i - numberOfMusics));
            }
                
            // Digital sliders
            _audioSettings.DigitalSliders = new DigitalSlider[]
            {
                new DigitalSlider(0, 100, 10, settings.globalVolume, "%"),
                new DigitalSlider(0, 100, 10, settings.musicVolume, "%"),
                new DigitalSlider(0, 100, 10, settings.soundVolume, "%"),
                new DigitalSlider((int)BinaryOption.Off, (int)BinaryOption.On, 
                                           (int)BinaryOption.On, settings.musicType, musicTypeStrings, 1),
                new DigitalSlider(0, strings.Count - 1, 1, 0, strings, 2)
            };

            _audioSettings.UpdateTextOfMenu();
        }

        /// <summary>
        /// Only row 5 has a slider, the language list, which wraps from the last language back to
        /// the first and the other way.
        /// </summary>
        private void CreateSlidersForGlobal(SaveSettings settings)
        {
            // These dictionaries will be created here. Not in SaveSettings because they depend on the language here
            // Strings may be changed if selected for traslation from the list of string
            Dictionary<int, string> languageStrings = new Dictionary<int, string>();
            languageStrings.Add((int)Language.English, "English");
            languageStrings.Add((int)Language.Spanish, "Español");
            languageStrings.Add((int)Language.Italian, "Italiano");
            languageStrings.Add((int)Language.French, "Français");
            languageStrings.Add((int)Language.German, "Deutsch");
            languageStrings.Add((int)Language.Soviet, "Russian");
            languageStrings.Add((int)Language.Polish, "Polish");

            // Digital sliders

            _globalSettings.DigitalSliders = new DigitalSlider[]
            {
                null,
                null,
                null,
                null,
                // Minimum language value here must be 0.
                new DigitalSlider((int)Language.English, (int)Language.Polish, 
                                           1, settings.language, languageStrings, 2)
            };

            _globalSettings.UpdateTextOfMenu();
        }        

        // IMPORTANT: The update method returns an int corresponding to the number of the selected option: useful to take independent actions
        public int Update(float deltaTime)
        {
            // Time builds up even while nothing is pressed; ManageOptionSelection decides when to
            // reset it.
            _settingsTime += deltaTime;

            if (ShowOptions)
                ManageOptionsVisibility();
            // Runs every frame whether or not ShowOptions is set; a hidden menu just returns 0.
            var option = SelectedMenu.ManageOptionSelection(ref _settingsTime);

            return option;
        }

        /// <summary>
        /// Follows the camera and shows only the selected menu. All menus are hidden first because
        /// several share one window and cursor: hiding after showing would switch off the shared
        /// objects the shown menu needs.
        /// </summary>
        private void ManageOptionsVisibility()
        {
            // The cursor's parent goes to the camera's X and Y at a fixed Z.
            _optionsPotionCursor.transform.parent.position = new Vector3(MainGameScript2.actualCameraX, MainGameScript2.actualCameraY, -8.6f);

            // All off
            _globalSettings.Visible = false;
            _audioSettings.Visible = false;
            _videoSettings.Visible = false;
            _controlsSettings.Visible = false;
            _proInterfaceSettings.Visible = false;
            _brightnessSettings.Visible = false;
            _controlsConfigSettings.Visible = false;

            // One on
            TurnVisibilityOn(SelectedMenu);
        }

        /// <summary>
        /// Switches the current menu and puts the cursor on a row of the new one, measured down
        /// from row 1. Leaving a submenu lands on the parent row that opened it; entering a submenu
        /// lands on row 1. The offset depends on the menu being left, and the target is checked
        /// only for Video and Controls: leaving Controls for Global gives -48 (row 3), and leaving
        /// ProInterface gives -72 (row 4). The new menu's extremes are updated only the next time
        /// visibility is applied.
        /// </summary>
        public void ChangeSelectedMenu(OptionShown newSelection)
        {
            float diffY = 0;

            // When going back to the parent menu, the selector is placed on the option that opened the submenu

            if (_selectedMenuEnum == OptionShown.Audio)
                diffY = 0;
            else if (_selectedMenuEnum == OptionShown.Video && newSelection == OptionShown.Global)
                diffY = -24f;
            else if (_selectedMenuEnum == OptionShown.Video && newSelection == OptionShown.Brightness)
                diffY = 0;
            else if (_selectedMenuEnum == OptionShown.Controls && newSelection == OptionShown.Global)
                diffY = -48f;
            else if (_selectedMenuEnum == OptionShown.Controls && newSelection == OptionShown.ControlsConfig)
                diffY = 0;
            else if (_selectedMenuEnum == OptionShown.ProInterface)
                diffY = -72f;
            else if (_selectedMenuEnum == OptionShown.Brightness)
                diffY = -48f;
            else if (_selectedMenuEnum == OptionShown.ControlsConfig)
                diffY = -24f;

            _selectedMenuEnum = newSelection;

            // Set the new position of the selector (as the menu has moved)
            if (_selectedMenuEnum != OptionShown.Brightness)
                SelectedMenu.SetActualPositionOfSelector(_originalPositionPotionY + MainGameScript2.actualCameraY + diffY);
            else
                SelectedMenu.SetActualPositionOfSelector(_originalPositionPotionYCrows + MainGameScript2.actualCameraY + diffY);
        }

        // This method shows the desired option menu on the concrete place of the camera
        public static void TurnVisibilityOn(OptionsMenu settings)
        {
            // Shows the menu and shifts both working extremes by the camera Y, because the cursor
            // is placed in camera-relative world space: with row 1 originally at 40 and the camera
            // at Y 200, row 1 is taken to be at 240.
            settings.Visible = true;
            settings.NewExtremePosition1 = settings.GetOriginalExtremePosition1() + MainGameScript2.actualCameraY;
            settings.NewExtremePosition2 = settings.GetOriginalExtremePosition2() + MainGameScript2.actualCameraY;
        }
        
        // GLOBAL/GENERAL: In fact stays the same for compatibility reasons
        public OptionsMenu GlobalSettings { get { return _globalSettings; } set { _globalSettings = value; } }
        public OptionsMenu ControlsConfigSettings { get { return _controlsConfigSettings; } set { _controlsConfigSettings = value; } }

        // This method returns the current OptionsMenu depending on the value of the variable '_selectedMenuEnum';
        public OptionsMenu SelectedMenu
        {
            // Maps the enum to its menu; any value not listed falls back to the general menu.
            get
            {
                switch (SelectedMenuEnum)
                {
                    case OptionShown.Audio:
                        return _audioSettings;
                    case OptionShown.Video:
                        return _videoSettings;
                    case OptionShown.Controls:
                        return _controlsSettings;
                    case OptionShown.ProInterface:
                        return _proInterfaceSettings;
                    case OptionShown.Brightness:
                        return _brightnessSettings;
                    case OptionShown.ControlsConfig:
                        return _controlsConfigSettings;

                    // GLOBAL/GENERAL: 'Global' value will return this value
                    case OptionShown.Global: 
                    default:
                        return _globalSettings;
                }
            }
        }

        public OptionShown SelectedMenuEnum
        {
            get
            {
                return _selectedMenuEnum;
            }
        }

        /// <summary>
        /// Global is the top level; ChangeSelectedMenu treats Brightness as entered from Video and
        /// ControlsConfig as entered from Controls.
        /// </summary>
        public enum OptionShown
        {
            // 'Global' refers to Options menu in English (...), wich was previously known 'General'. We reused the name to avoid conflicts
            Global, 
            Audio, Video, Controls, ProInterface, Brightness, ControlsConfig
        };

        /// <summary>
        /// What Update returned, read per menu: -1 is cancel, 0 is nothing, and any other value is
        /// the 1-based row of the accepted option, so values repeat from one menu to the next.
        /// SoundTestPlay is the SliderAction an accept on the sound test slider reports.
        /// </summary>
        public enum Action
        {
            Close = -1,
            None = 0,

            // Audio
            GlobalMusicChanged = 1,
            MusicMusicChanged = 2,
            SoundMusicChanged = 3,
            MusicTypeChanged = 4,
            SoundTestChanged = 5,
            SoundTestPlay = 3,

            // Video
            FullScreenChanged = 1,
            ResolutionChanged = 2,
            /// <summary>
            /// Row 3 of the video menu, the row with no slider.
            /// </summary>
            Brightness = 3,
            FilterChanged = 4,
            VerticalSyncChanged = 5,

            // Controls
            InvertYChanged = 1,
            /// <summary>
            /// Row 2 of the controls menu, the row with no slider.
            /// </summary>
            ControlsConfigOptions = 2,

            // Pro interface
            SpeedRunTimerChanged = 1,
            CompletionistChanged = 2,
            NoFocusAutoPauseChanged = 3,

            // Brightness
            BrightnessChanged = 1
        };

        /// <summary>
        /// Values of the on/off sliders, the same numbers the settings file stores.
        /// </summary>
        public enum BinaryOption
        {
            Off = 0,
            On = 1
        };

        /// <summary>
        /// Resolution slider values, as SaveSettings.resolution stores them.
        /// </summary>
        public enum Resolution
        {
            R432_240 = 0,
            R1280_720 = 1,
            R1920_1080 = 2
        };

        /// <summary>
        /// Language slider values, as SaveSettings.language stores them and ChangeLanguage reads
        /// them.
        /// </summary>
        public enum Language
        {
            English = 0,
            Spanish = 1,
            Italian = 2,
            French = 3,
            German = 4,
            Soviet = 5,
            Polish = 6
        };

        /// <summary>
        /// Plays a named sound through the game's sound assets and then calls ResetSoundsPlayed
        /// right away; menus and sliders both use it for their feedback sound.
        /// </summary>
        public static void PlaySoundOptions(string sound)
        {
            SoundAssets.SoundAssets.PlaySound(sound);
            SoundAssets.SoundAssets.ResetSoundsPlayed();            
        }
    } // end of class
} // end of namespace
