/*
 * Runs the cutscene for a newly gained weapon or ability and picks one of four scripted sequences
 * by scene number 2 to 5. The constructor finds the scene's sprites and text by name, hides them,
 * builds a Player and a Fairy, and prepares the heading and body text for that scene. On each
 * Update call, BeginningOfScene first slides the weapon image in and shows the text. A demo loop
 * then drives the player through Controls' automatic-press flags and rewinds SceneTime so each
 * round repeats. A first skip press fast-forwards, and a later one closes the screen: everything
 * is hidden, the map is shown and Update returns 1.
 */
using Assets.Scripts.Bosses;
using System.Collections.Generic;

namespace Assets.Scripts.TheaterScreens
{
	public class YouGotNewWeapon : TheaterScreen
	{
		
		tk2dSpriteAnimator _weaponImage = null;
		tk2dSpriteAnimator _button1 = null;
		tk2dSprite _theaterBars;
		tk2dTextMesh _textGotWeapon;
		Player _player = null;
		Fairy _fairyInGame = null;
		tk2dSpriteAnimator _map;
        int _scene;
        /// <summary>
        /// True until the first demo round ends. While it is true, a round runs at once instead of
        /// waiting for SceneTime to pass 7, or 9.2 in scene 2.
        /// </summary>
        bool _firstTimeShoot = true;
		bool _startedPlayingMusic = false;
        List<Shot> _shotList = null;
		/// <summary>
		/// Step counter for the scripted demos. Scene 4 uses its value mod 4 to alternate shot
		/// behaviour between rounds, and scene 5 walks it from 0 to 9 through a jump sequence.
		/// </summary>
		int _sceneState = 0;
		/// <summary>
		/// Slide speed of the weapon image in units per second. BeginningOfScene resets its sign
		/// and size per scene and decays it on each call.
		/// </summary>
		float _velocityX = 400f;
		GameStaticScenes _gameStaticScenes = null;


		/// <summary>
		/// Seconds the body text has been running, fed to Helpers.WriteLetters. The skip logic also
		/// reads it, may set it to 5, and closes the screen only once it passes 5.5.
		/// </summary>
		float _textTime = 0;
		/// <summary>
		/// _originalText is the body passed to WriteLetters. _initialText is the heading already on
		/// screen when the text step starts, and it is passed in as well.
		/// </summary>
		string _originalText;
		string _initialText;
		/// <summary>
		/// Passed by ref so that WriteLetters can carry a character count from one call to the
		/// next.
		/// </summary>
		int _lastNumberOfCharacters = 0;
		bool _activatedButton = false;
		/// <summary>
		/// Read once here. It picks the text padding in scene 2 and, for every scene, the button
		/// icon and its position.
		/// </summary>
		Controls.ControllerType _controllerType;
                
                

		/// <summary>
		/// Each named scene object is looked up and hidden at once, so nothing shows until
		/// BeginningOfScene turns it on.
		/// </summary>
		public YouGotNewWeapon(int scene) : base(scene)
		{
            _gameStaticScenes = GameStaticScenes.Instance;
			_scene = scene;
			// assign variables
			var potion = UnityEngine.GameObject.Find ("PotionMaster");
			var newPotion = potion.GetComponent<tk2dSpriteAnimator> ();
			var weapon = UnityEngine.GameObject.Find ("WeaponImage");
			_weaponImage = weapon.GetComponent<tk2dSpriteAnimator> ();
			_weaponImage.gameObject.SetActive (false);
			var theaterBars = UnityEngine.GameObject.Find ("TheaterBars");
			_theaterBars = theaterBars.GetComponent<tk2dSprite> ();
			_theaterBars.gameObject.SetActive (false);
			var weaponText = UnityEngine.GameObject.Find ("WeaponGotText");
			_textGotWeapon = weaponText.GetComponent<tk2dTextMesh> ();
			_textGotWeapon.gameObject.SetActive (false);
			var button = UnityEngine.GameObject.Find ("Button1");
			_button1 = button.GetComponent<tk2dSpriteAnimator> ();
			_button1.gameObject.SetActive (false);
			
			// The player is built on the PotionMaster animator, placed by Start, and hidden until
			// the last window of BeginningOfScene. The fairy starts 10 units right of and 10 above
			// it.
			_player = new Player (newPotion, 3, 5);
			_player.Start(20f, -20f);
			_player.Animator.gameObject.SetActive (false);

			_fairyInGame = new Fairy(_player.PositionX + 10f, _player.PositionY + 10f);
			_fairyInGame.Animator.gameObject.SetActive (false);

			var map = UnityEngine.GameObject.Find ("Map");
			_map = map.GetComponent<tk2dSpriteAnimator> ();
			_map.gameObject.SetActive (false);

			_controllerType = Controls.GetControllerType ();


			// For each scene, the weapon image is moved 400 units off its place so the slide in
			// BeginningOfScene can bring it back. It goes left for scene 2 and right for the
			// others. The scene also sets the image animation, the heading and the body. Scenes 3
			// to 5 additionally create a shot list and set the player's attack state.
			if (_scene == 2) {
				_weaponImage.transform.position = new UnityEngine.Vector3 (_weaponImage.transform.position.x - 400f, _weaponImage.transform.position.y, _weaponImage.transform.position.z);
				_weaponImage.Play ("Fay");

				// The body padding is five spaces for the pc controller type and three for the
				// others.
				string tab = string.Empty;
				if (_controllerType == Controls.ControllerType.pc) {
					tab = "     ";
				} else {
					tab = "   ";
				}				
                _originalText = tab + _gameStaticScenes.searchKey("YOU_GOT_FAY_02") + _doubleReturn + 
                    _singleReturn + _gameStaticScenes.searchKey("YOU_GOT_FAY_03") + _doubleReturn + _gameStaticScenes.searchKey("YOU_GOT_FAY_04");
                // The heading is shown now and also kept in _initialText so WriteLetters keeps it
                // ahead of the body.
                _textGotWeapon.text = _gameStaticScenes.searchKey("YOU_GOT_FAY_01") + _tripleReturn;
                _initialText = _gameStaticScenes.searchKey("YOU_GOT_FAY_01") + _tripleReturn;
			} else if (_scene == 3) {
				_weaponImage.transform.position = new UnityEngine.Vector3 (_weaponImage.transform.position.x + 400f, _weaponImage.transform.position.y, _weaponImage.transform.position.z);
				_weaponImage.Play ("PMB");
                _originalText = _doubleReturn + _gameStaticScenes.searchKey("YOU_GOT_LIGHTNING_POTION_03") + _doubleReturn +
                    _gameStaticScenes.searchKey("YOU_GOT_LIGHTNING_POTION_04");
                _initialText = _gameStaticScenes.searchKey("YOU_GOT_LIGHTNING_POTION_01") + _doubleReturn +
                    _gameStaticScenes.searchKey("YOU_GOT_LIGHTNING_POTION_02") + _tripleReturn;
                _textGotWeapon.text = _gameStaticScenes.searchKey("YOU_GOT_LIGHTNING_POTION_01") + _doubleReturn +
                    _gameStaticScenes.searchKey("YOU_GOT_LIGHTNING_POTION_02") + _tripleReturn;
				_shotList = new List<Shot> ();
				_player.AttackState = Player.AttackStates.Lightning;
			} else if (_scene == 4) {
				_weaponImage.transform.position = new UnityEngine.Vector3 (_weaponImage.transform.position.x + 400f, _weaponImage.transform.position.y, _weaponImage.transform.position.z);
				_weaponImage.Play ("PMC");
                _originalText = _doubleReturn + _gameStaticScenes.searchKey("YOU_GOT_FIREICE_POTION_03") + _doubleReturn +
                    _gameStaticScenes.searchKey("YOU_GOT_FIREICE_POTION_04");
                _textGotWeapon.text = _gameStaticScenes.searchKey("YOU_GOT_FIREICE_POTION_01") + _doubleReturn +
                    _gameStaticScenes.searchKey("YOU_GOT_FIREICE_POTION_02") + _tripleReturn;
                _initialText = _gameStaticScenes.searchKey("YOU_GOT_FIREICE_POTION_01") + _doubleReturn +
                    _gameStaticScenes.searchKey("YOU_GOT_FIREICE_POTION_02") + _tripleReturn;
				_shotList = new List<Shot> ();
				_player.AttackState = Player.AttackStates.IceFire;
			} else if (_scene == 5) {
				_weaponImage.transform.position = new UnityEngine.Vector3 (_weaponImage.transform.position.x + 400f, _weaponImage.transform.position.y, _weaponImage.transform.position.z);
				_weaponImage.Play ("PMD");
                _originalText = "   " + _gameStaticScenes.searchKey("YOU_GOT_DEMONESS_POTION_03") + _tripleReturn +
                    "   " + _gameStaticScenes.searchKey("YOU_GOT_DEMONESS_POTION_04") + _singleReturn + 
                    "   " + _gameStaticScenes.searchKey("YOU_GOT_DEMONESS_POTION_05");
                _textGotWeapon.text = _gameStaticScenes.searchKey("YOU_GOT_DEMONESS_POTION_01") + _doubleReturn +
                    _gameStaticScenes.searchKey("YOU_GOT_DEMONESS_POTION_02") + _tripleReturn;
                _initialText = _gameStaticScenes.searchKey("YOU_GOT_DEMONESS_POTION_01") + _doubleReturn +
                    _gameStaticScenes.searchKey("YOU_GOT_DEMONESS_POTION_02") + _tripleReturn;
				_shotList = new List<Shot> ();
				_player.AttackState = Player.AttackStates.Dash;
			}
		}

        /// <summary>
        /// Called once per frame with elapsed seconds. It returns 1 only on the frame the screen
        /// closes, otherwise 0. SceneTime is read and rewound here but never advanced.
        /// </summary>
        public override int Update(float deltaTime)
        {
			int retu = 0;

			// Starts looped music once. The volume is half of the music and global settings read
			// as percentages: for example, 80 and 50 give 0.5 × 0.8 × 0.5 = 0.2.
			if (!_startedPlayingMusic) {
				SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip6;
				SoundAssets.SoundAssets.audioSource.volume = 0.5f*(SaveLoad.savedSettings.musicVolume * 0.01f) * (SaveLoad.savedSettings.globalVolume * 0.01f);
				SoundAssets.SoundAssets.audioSource.loop = true;
				SoundAssets.SoundAssets.audioSource.Play ();
				_startedPlayingMusic = true;
			}            

			// skipTime is where a first skip press sends SceneTime. That is the start of
			// BeginningOfScene's last window: 4.35, or 5.5 in scene 2. skipTime2 is the upper
			// bound for a second press that fast-forwards the text.
			float skipTime = 4.35f;
			float skipTime2 = 9f;
			if (_scene == 2) {
				skipTime = 5.5f;
			}
			
            if (_scene == 2)
            {
                float beginningTime = 6.5f;
                // A SceneTime of exactly 6.5 matches neither branch, so that frame does nothing.
                // The same holds for 4.5 in the other scenes.
                if (SceneTime < beginningTime)
                {
                    BeginningOfScene(deltaTime);
                }                
                else if (SceneTime > beginningTime)
                {
					_textTime += deltaTime;
					_textGotWeapon.text = Helpers.WriteLetters (_textTime, _originalText, 5f, "faySpeaks", ref _lastNumberOfCharacters, _initialText);

					// The prompt icon is placed and played again on every frame of the demo.
					_button1.transform.position = new UnityEngine.Vector3 (-139f, 5f, _button1.transform.position.z);
					if (_controllerType == Controls.ControllerType.pc) {
						_button1.Play ("IconXboxB");
					} else if (_controllerType == Controls.ControllerType.ps) {
						_button1.Play ("IconPs4Circle");
					} else {
						_button1.transform.position = new UnityEngine.Vector3 (-130f, 4f, _button1.transform.position.z);
						_button1.Play ("IconAttackKey");
					}

					_button1.gameObject.SetActive (true);
										

                    // In a demo round, the fire flag stays set until the fairy's ChargeShot
                    // reaches 3.2. The flag is then cleared and SceneTime goes back to 6.5, so the
                    // next round starts 2.7 seconds later, when SceneTime passes 9.2.
                    if (SceneTime > beginningTime + 2.7f || _firstTimeShoot)
                    {
						if (_fairyInGame.ChargeShot < 3.2f) {
							Controls._isFirePressedAutomatically = true;
						} else {
							Controls._isFirePressedAutomatically = false;
							SceneTime = beginningTime;
							_firstTimeShoot = false;
						}
                    } 
					
					// Grounded is forced on every frame. A new empty list is passed each time, so
					// scene 2 keeps no shots between frames.
					_player.Grounded = true;
					if (!Controls.IsSkipButtonPressed ()) {
						_player.UpdatePlayer(deltaTime, new List<Shot> (), _fairyInGame);
					}
					// UPDATES FAIRY POS, ALSO SETS EXPRESSION AND CHECKS INPUT
					_fairyInGame.UpdateFairy(deltaTime, _player, null);
                }
            }
            else if (_scene == 3)
            {
                if (SceneTime < 4.5f)
                {
                    BeginningOfScene(deltaTime);
                }                
                else if (SceneTime > 4.5f)
                {
					_textTime += deltaTime;					
					_textGotWeapon.text = Helpers.WriteLetters (_textTime, _originalText, 5f, "faySpeaks", ref _lastNumberOfCharacters, _initialText);

					if (_controllerType == Controls.ControllerType.pc) {
						_button1.transform.position = new UnityEngine.Vector3 (-116f, -11f, _button1.transform.position.z);
						_button1.Play ("IconXboxLBRB");
					} else if (_controllerType == Controls.ControllerType.ps) {
						_button1.transform.position = new UnityEngine.Vector3 (-118f, -11f, _button1.transform.position.z);
						_button1.Play ("IconPs4L1R1");
					} else {
						_button1.transform.position = new UnityEngine.Vector3 (-110f, -12f, _button1.transform.position.z);
						_button1.Play ("IconSwitchLR");
					}
					_button1.gameObject.SetActive (true);

					// Same round pattern as scene 2, but a round ends once Controls.IsFirePressed
					// reports true. SceneTime then rewinds to 4.5, and the next round begins when
					// it passes 7.
					if (SceneTime > 7 || _firstTimeShoot)
                    {
						if (!Controls.IsFirePressed ()) {
							Controls._isFirePressedAutomatically = true;
						} else {
							Controls._isFirePressedAutomatically = false;
							SceneTime = 4.5f;
							_firstTimeShoot = false;
						}
                    } 					
					
					_player.Grounded = true;
					if (!Controls.IsSkipButtonPressed ()) {
						_player.UpdatePlayer (deltaTime, _shotList, _fairyInGame);
					}

					// UPDATES FAIRY POS, ALSO SETS EXPRESSION AND CHECKS INPUT
					_fairyInGame.UpdateFairy(deltaTime, _player, null);

					// CheckCollisions is cleared on every shot before ShotListUpdate, including
					// any shots the player update just added.
					_shotList.ForEach (x => {
						x.CheckCollisions = false;
					});
					ShotListUpdate (_shotList, deltaTime);
                }
            }
            else if (_scene == 4)
            {
                if (SceneTime < 4.5f)
                {
                    BeginningOfScene(deltaTime);
                }                
                else if (SceneTime > 4.5f)
                {
					_textTime += deltaTime;
					_textGotWeapon.text = Helpers.WriteLetters (_textTime, _originalText, 5f, "faySpeaks", ref _lastNumberOfCharacters, _initialText);

					if (_controllerType == Controls.ControllerType.pc) {
						_button1.transform.position = new UnityEngine.Vector3 (-116f, -11f, _button1.transform.position.z);
						_button1.Play ("IconXboxLBRB");
					} else if (_controllerType == Controls.ControllerType.ps) {
						_button1.transform.position = new UnityEngine.Vector3 (-118f, -11f, _button1.transform.position.z);
						_button1.Play ("IconPs4L1R1");
					} else {
						_button1.transform.position = new UnityEngine.Vector3 (-110f, -12f, _button1.transform.position.z);
						_button1.Play ("IconSwitchLR");
					}
					_button1.gameObject.SetActive (true);

					if (SceneTime > 7 || _firstTimeShoot) {
						if (!Controls.IsFirePressed ()) {
							Controls._isFirePressedAutomatically = true;
						} else {
							Controls._isFirePressedAutomatically = false;
							SceneTime = 4.5f;
							_firstTimeShoot = false;
						}
					} else if (SceneTime > 4.9f && !_firstTimeShoot) {
						if (_sceneState % 4 == 0 || _sceneState % 4 == 1) {
							if (_sceneState % 2 == 0) {
								if (SceneTime < 5.5f) {
									_shotList.ForEach (x => {
										x.VelocityY = Shot.SHOT_VELOCITY_REBOUND;
										x.ShotState = Shot.State.NormalIce;
									});
									_sceneState++;
								}
							} else if (_sceneState % 2 == 1) {
								if (SceneTime > 5.5f) {
									_shotList.ForEach (x => {
										x.Collided = true;
									});
									_sceneState++;
								}
							}
						} else if (_sceneState % 2 == 0) {
							if (SceneTime < 5.5f) {
								_shotList.ForEach (x => {
									x.Collided = true;
								});
								_sceneState++;
							}
						} else if (_sceneState % 2 == 1) {
							if (SceneTime > 5.5f) {
								_sceneState++;
							}
						}
					}
					

					_player.Grounded = true;					
					if (!Controls.IsSkipButtonPressed ()) {
						_player.UpdatePlayer (deltaTime, _shotList, _fairyInGame);
					}

					// UPDATES FAIRY POS, ALSO SETS EXPRESSION AND CHECKS INPUT
					_fairyInGame.UpdateFairy(deltaTime, _player, null);
					
					_shotList.ForEach (x => {
						x.CheckCollisions = false;
					});
					ShotListUpdate (_shotList, deltaTime);
                }
            }
            else if (_scene == 5)
            {
                if (SceneTime < 4.5f)
                {
					BeginningOfScene(deltaTime);
                }                
                else if (SceneTime > 4.5f)
                {
					_textTime += deltaTime;
					_textGotWeapon.text = Helpers.WriteLetters (_textTime, _originalText, 5f, "faySpeaks", ref _lastNumberOfCharacters, _initialText);

					if (_controllerType == Controls.ControllerType.pc) {
						_button1.transform.position = new UnityEngine.Vector3 (-156f, -26f, _button1.transform.position.z);
						_button1.Play ("IconXboxBlood");
					} else if (_controllerType == Controls.ControllerType.ps) {
						_button1.transform.position = new UnityEngine.Vector3 (-158f, -26f, _button1.transform.position.z);
						_button1.Play ("IconPs4Blood");
					} else {
						_button1.transform.position = new UnityEngine.Vector3 (-174f, -27f, _button1.transform.position.z);
						_button1.Play ("IconsPCBlood");
					}
					_button1.gameObject.SetActive (true);
					
					// Scene 5's moves run one step per qualifying frame, and only while SceneTime
					// is past 7 or during the first round. The order is: fire, jump, double jump,
					// land, down plus jump, jump, double jump, down with jump, land. After step 8,
					// _sceneState is 9, no step matches, and the scripted moves stop.
					if (SceneTime > 7 || _firstTimeShoot)
                    {
						if (_sceneState == 0) {
							_player.Grounded = true;
							if (!Controls.IsFirePressed ()) {
								Controls._isFirePressedAutomatically = true;
							} else {
								Controls._isFirePressedAutomatically = false;
								SceneTime = 4.5f;
								_firstTimeShoot = false;
								_sceneState++;
							}
						} else if (_sceneState == 1) {
							_player.ApplyGravityForPlayer = true;
							_player.StayUpPlayer = true;
							if (!Controls.IsJumpPressed ()) {
								Controls._isJumpPressedAutomatically = true;
							} else {
								Controls._isJumpPressedAutomatically = false;
								// Setting 6.8 lets the next step, DoubleJump, run 0.2 seconds
								// later, once SceneTime passes 7.
								SceneTime = 6.8f;
								_firstTimeShoot = false;
								_sceneState++;
							}
						} else if (_sceneState == 2) {
							_player.DoubleJump ();
							_sceneState++;							
						} else if (_sceneState == 3) {
							// Waits until the player is at y ≤ 0 and moving down faster than 10.
							// It then lands the player by hand and rewinds SceneTime to 5, so step
							// 4 starts once SceneTime passes 7 again.
							if (_player.PositionY <= 0 && _player.VelocityY < -10) {
								_player.ApplyGravityForPlayer = false;
								_player.StayUpPlayer = true;
								_player.Grounded = true;
								_player.PlayerState = Player.PlayerStates.Standing;
								_player.VelocityY = 0;
								SceneTime = 5f;
								_sceneState++;
								Controls._isJumpPressedAutomatically = false;
								_player.HaveWeapon = 3;
							}
						} else if (_sceneState == 4) {
							// Down is held first. Once down reads as pressed, the jump flag is set
							// as well, and when both read as pressed, both flags are cleared.
							if (!Controls.IsDownPressed ()) {
								Controls._isDownPressedAutomatically = true;
							} else if (!Controls.IsJumpPressed ()) {
								Controls._isJumpPressedAutomatically = true;
							} else {
								Controls._isDownPressedAutomatically = false;
								Controls._isJumpPressedAutomatically = false;
								SceneTime = 4.5f;
								_firstTimeShoot = false;
								_sceneState++;
							}
						} else if (_sceneState == 5) {
							_player.ApplyGravityForPlayer = true;
							_player.StayUpPlayer = true;
							if (!Controls.IsJumpPressed ()) {
								Controls._isJumpPressedAutomatically = true;
							} else {
								Controls._isJumpPressedAutomatically = false;
								SceneTime = 6.8f;
								_firstTimeShoot = false;
								_sceneState++;
							}
						} else if (_sceneState == 6) {
							_player.DoubleJump ();
							_sceneState++;							
						} else if (_sceneState == 7) {
							// Down and jump are set together, but only the down press is checked
							// before both flags are cleared.
							if (!Controls.IsDownPressed ()) {
								Controls._isDownPressedAutomatically = true;
								Controls._isJumpPressedAutomatically = true;
							} else {
								Controls._isDownPressedAutomatically = false;
								Controls._isJumpPressedAutomatically = false;
								SceneTime = 6.8f;
								_firstTimeShoot = false;
								_sceneState++;
							}
						} else if (_sceneState == 8) {
							if (_player.PositionY <= 0 && _player.VelocityY < -10) {
								_player.ApplyGravityForPlayer = false;
								_player.StayUpPlayer = true;
								_player.Grounded = true;
								_player.PlayerState = Player.PlayerStates.Standing;
								_player.VelocityY = 0;
								SceneTime = 5f;
								_sceneState++;
								Controls._isJumpPressedAutomatically = false;
								_player.HaveWeapon = 3;
							}
						} 
                    }
					if (!Controls.IsSkipButtonPressed ()) {
						_player.UpdatePlayer (deltaTime, _shotList, _fairyInGame);
					}

					// UPDATES FAIRY POS, ALSO SETS EXPRESSION AND CHECKS INPUT
					_fairyInGame.UpdateFairy(deltaTime, _player, null);

					_shotList.ForEach (x => {
						x.CheckCollisions = false;
					});
					ShotListUpdate (_shotList, deltaTime);
                }
            }
            else
            {
                // An unknown scene number only advances the text timer, so the skip logic can
                // still close the screen.
                _textTime += deltaTime;
            }

			// A skip press before skipTime moves SceneTime to skipTime. A later press sets
			// _textTime to 5 if SceneTime is at least 0.2 past skipTime and below 9, and the text
			// has run under 5 seconds. For example, in scene 3 a press at SceneTime 2 gives 4.35.
			// A press at SceneTime 5 with _textTime 0.3 then gives _textTime 5.
			if (SceneTime < skipTime && Controls.IsSkipButtonPressed ()) {
				SceneTime = skipTime;
			} else if (SceneTime > skipTime + 0.2f && SceneTime < skipTime2 && _textTime < 5 && Controls.IsSkipButtonPressed()) {
				_textTime = 5;
			}

			// Closing needs _textTime above 5.5 and a skip press, so after the fast-forward it
			// takes another 0.5 seconds and a further press. The three automatic-press flags are
			// cleared here so they don't stay set after this screen ends.
			if (_textTime > 5.5f && Controls.IsSkipButtonPressed()) {
				_weaponImage.gameObject.SetActive (false);
				_theaterBars.gameObject.SetActive (false);
				_textGotWeapon.gameObject.SetActive (false);
				_player.HideGlitter ();
				_player.Animator.gameObject.SetActive (false);
				_fairyInGame.Animator.gameObject.SetActive (false);
				_fairyInGame.Effect.gameObject.SetActive (false);
				_fairyInGame.Effect.gameObject.SetActive (false);
				_fairyInGame.PixelEffect.HideAll ();
				_button1.gameObject.SetActive (false);
				Controls._isFirePressedAutomatically = false;
				Controls._isDownPressedAutomatically = false;
				Controls._isJumpPressedAutomatically = false;
				SoundAssets.SoundAssets.StopSoundFairy ("charge");
				SoundAssets.SoundAssets.StopSounds ();
                if (_shotList != null)
                {
					_shotList.ForEach (s => {
						s.Animator.gameObject.SetActive (false);
					});
                }
				_map.gameObject.SetActive (true);
				retu = 1;
			}

			return retu;
        }

		/// <summary>
		/// Updates each shot against no enemies, bosses or stage objects. Shots flagged ToBeDeleted
		/// are collected first and removed from _shotList after the loop, because removing items
		/// from a List during foreach throws.
		/// </summary>
		void ShotListUpdate(List<Shot> shotList, float deltaTime) {
			List<Shot> shotsToDelete = new List<Shot> ();

			foreach (var tempShot in shotList) {
				tempShot.BeginUpdate (deltaTime);
				tempShot.Update (deltaTime, new List<Enemy>(), shotList, new List<Boss>(), new List<StageObject>(), _player, false);

				// can it be deleted?
				if (tempShot.ToBeDeleted) {
					shotsToDelete.Add (tempShot);
				}
			}

			for (int i = 0; i < shotsToDelete.Count; i++) {
				Shot tempShot = shotsToDelete [i];
				_shotList.Remove (tempShot);
				// Each removed shot is hidden, and its animator and effects are deleted before the
				// reference is dropped.
				tempShot.Animator.gameObject.SetActive (false);
				tempShot.DeleteAnimator ();
				tempShot.DeleteEffects ();
				tempShot.Animator = null;
				tempShot = null;
			}
			shotsToDelete.Clear ();
		}

		/// <summary>
		/// Plays the intro by SceneTime windows. Before timeToComeIn it sets the slide speed and
		/// shows the image and bars. Until timeToStay the image slides, and until timeToStart the
		/// text is shown. Between timeToComeIn2 and timeToStay2 the player and fairy replace the
		/// image. Scene 2 uses 1, 3, 4, 5.5 and 6 seconds, and the others use 0.02, 2.02, 3, 4.35
		/// and 4.5. The gap from timeToStart to timeToComeIn2 does nothing.
		/// </summary>
		private void BeginningOfScene(float deltaTime)
		{
			float timeToComeIn = 0f;
			float timeToStay = 0f;
			float timeToStart = 0f;
			float timeToComeIn2 = 0f;
			float timeToStay2 = 0f;
			if (_scene == 2) {
				timeToComeIn = 1f;
				timeToStay = 3f;
				timeToStart = 4f;
				timeToComeIn2 = 5.5f;
				timeToStay2 = 6f;
			} else {
				timeToComeIn = 0.02f; // make it quick-ish
				timeToStay = 2.02f;

				timeToStart = 3f;
				timeToComeIn2 = 4.35f;
				timeToStay2 = 4.5f;
			}

            // The speed is reset on every call in this window. Scene 2's image starts 400 units
            // left and moves right, while the others start 400 units right and move left.
            if (SceneTime < timeToComeIn)
            {
				if (_scene == 2) {
					_velocityX = 250f;
				} else {
					_velocityX = -254f;
				}
				_weaponImage.gameObject.SetActive(true);
                _theaterBars.gameObject.SetActive(true);
            }
            else if (SceneTime > timeToComeIn && SceneTime < timeToStay)
            {
				// The speed is multiplied by the factor on every call, so the decay follows the
				// number of frames, not elapsed time. The stronger 0.990 factor in the last 0.5
				// seconds slows the image faster. For example, 250 × 0.997 gives 249.25 after one
				// call.
				if (_scene == 2) {
					float _multiplier;
					if (SceneTime < timeToStay - 0.5f) {
						_multiplier = 0.997f;
					} else {
						_multiplier = 0.990f;
					}
					_velocityX *= _multiplier;
					MoveToThisVelocity (deltaTime, ref _weaponImage, _velocityX, 0f);
				} else {
					float _multiplier;
					if (SceneTime < timeToStay - 0.5f) {
						_multiplier = 0.9978f;
					} else {
						_multiplier = 0.990f;
					}
					_velocityX *= _multiplier;
					MoveToThisVelocity (deltaTime, ref _weaponImage, _velocityX, 0f);
				}
            }
            else if (SceneTime > timeToStay && SceneTime < timeToStart)
            {
                _textGotWeapon.gameObject.SetActive(true);
            }
			else if (SceneTime > timeToComeIn2 && SceneTime < timeToStay2)
			{
				_textGotWeapon.gameObject.SetActive (true);
				_weaponImage.gameObject.SetActive (false);
				// The player and fairy are shown, and the player gets collision checks and gravity
				// off and potions silenced. It is then updated once with a fixed 0.01 step and
				// null lists.
				_player.Animator.gameObject.SetActive (true);
				_fairyInGame.Animator.gameObject.SetActive (true);
				_fairyInGame.UpdateFairy (deltaTime, _player, null);
				_player.CheckCollisions = false;
				_player.ApplyGravityForPlayer = false;
				_player.PotionsSilenced = true;
				_player.UpdatePlayer (0.01f, null, null);
			}
        }
    }
}
