/*
 * Plays a character that hides in a chest until the player comes close, then follows the player
 * for a few seconds and afterwards patrols a stretch of ground, sneezing at random. _state selects
 * the phase and NPCState selects the action within it. Phase 2 is a short standing-up lead-in that
 * always hands over to the sneeze in phase 3. Clip completion arrives through the callback set in
 * RenderNPCByType, which also maps NPCState to a clip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;

namespace Assets.Scripts.NPC
{
	public class Kawet : NPC
	{
		private const float WALKING_SPEED = 30F;
		private const float RUNNING_SPEED = 130F;
		/// <summary>
		/// These are horizontal distances to the player: within TOUCH_DISTANCE_X Kawet stops,
		/// within WALK_DISTANCE it walks, and beyond RUN_DISTANCE it runs.
		/// </summary>
		private const float TOUCH_DISTANCE_X = 5F;
		private const float TOUCH_DISTANCE_Y = 20F;
		private const float WALK_DISTANCE = 30F;
		private const float RUN_DISTANCE = 100F;

		private int _state = 0;
		private bool _animationFinished = false;

		private tk2dSpriteAnimator _chest;
		private System.Random random = new System.Random ();
		private bool _walkingRight = false;
		/// <summary>
		/// Left end of the patrol; the right end is 270 units further right.
		/// </summary>
		private float _originalX = 0F;
		private bool _soundedAlready = false;


		public Kawet () : base()
		{
			GameObject _kawet = GameObject.Find ("Kawet");
			Animator = _kawet.GetComponent<tk2dSpriteAnimator> ();
			Animator.gameObject.SetActive (true);
			Animator.Play("Chest");
			NPCState = State.Chest;
			PositionX = Animator.transform.position.x;
			PositionY = Animator.transform.position.y;
			_originalX = PositionX;

			// Clone that shows the opened chest; it stays hidden until the player triggers the
			// reveal.
			_chest = GameObject.Instantiate (Animator, new Vector3 (Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + 0.01F), Animator.transform.rotation);
			_chest.Play ("Chest Opened");
			_chest.gameObject.SetActive (false);
		}


		public override int UpdateNPC (float deltaTime, Player player, List<Shot> shotList)
		{
			if (_state == 0) {
				if (NPCState == State.Chest) {
					// A 20 by 40 range test opens the chest, plays the hit sound and records the
					// encounter in NPCObtained.
					if (CRPWithMe (player, 20F, 40F, true)) {
						NPCState = State.Surprise;
						StateTime = 0;
						_animationFinished = false;
						SoundAssets.SoundAssets.PlaySound ("bastonazo");
						_chest.gameObject.SetActive (true);
						MainGameScript2.NPCObtained[4] = true;
					}
				}
				else if (NPCState == State.Surprise) {
					if (_animationFinished) {
						NPCState = State.Standing;
						StateTime = 0;
						_animationFinished = false;
						_state = 1;
					}
				}
			}
			else if (_state == 1) {
				if (player.PositionX < PositionX) {
					FacesRight = false;
				} else {
					FacesRight = true;
				}

				// Between WALK_DISTANCE and RUN_DISTANCE nothing changes, so Kawet keeps its
				// previous state and velocity. For example, if it was running and the distance
				// drops to 60, it keeps running at 130.
				if (Math.Abs (player.PositionX - PositionX) < TOUCH_DISTANCE_X) {
					VelocityX = 0F;
					NPCState = State.Standing;
				} else if (Math.Abs (player.PositionX - PositionX) < WALK_DISTANCE) {
					NPCState = State.Walking;
					if (FacesRight) {
						VelocityX = WALKING_SPEED;
					} else {
						VelocityX = -WALKING_SPEED;
					}
				} else if (Math.Abs (player.PositionX - PositionX) > RUN_DISTANCE) {
					NPCState = State.Running;
					if (FacesRight) {
						VelocityX = RUNNING_SPEED;
					} else {
						VelocityX = -RUNNING_SPEED;
					}
				} 

				// The follow changes above do not reset StateTime, so following lasts just over 4
				// s from the end of the surprise.
				if (StateTime > 4F) {
					_state = 2;
					NPCState = State.StandingUp;
					_animationFinished = false;
					StateTime = 0F;
				}
			}
			else if (_state == 2) {
				if (NPCState == State.StandingUp) {
					VelocityX = 0F;
					if (StateTime > 0.5F) {
						NPCState = State.Sneezing;
						StateTime = 0F;
						_animationFinished = false;
						_state = 3;
					}
				}
			}
			else if (_state == 3) {
				if (NPCState == State.Sneezing) {
					VelocityX = 0F;
					// The sneeze sound plays once, a little after the clip starts; _soundedAlready
					// is cleared when the sneeze ends.
					if (StateTime > 0.05F && !_soundedAlready) {
						SoundAssets.SoundAssets.PlaySound ("atchisKawet");
						_soundedAlready = true;
					}
					if (_animationFinished) {
						NPCState = State.Standing;
						StateTime = 0;
						_animationFinished = false;
						_soundedAlready = false;
					}
				} 
				else if (NPCState == State.Standing) {
					VelocityX = 0F;
					if (StateTime > 3F) {
						NPCState = State.Walking;
						StateTime = 0F;
					}
				} 
				else if (NPCState == State.Walking) {
					// Walking
					if ((PositionX < _originalX && !_walkingRight) || (PositionX > (_originalX+270F) && _walkingRight)) {
						_walkingRight = !_walkingRight;
					}

					if (_walkingRight) {
						VelocityX = WALKING_SPEED;
						FacesRight = true;
					} else {
						VelocityX = -WALKING_SPEED;
						FacesRight = false;
					}

					if (StateTime > 2F) {
						// Each 2 s walk ends in a pause, and the next walk heads the other way.
						_walkingRight = !_walkingRight;
						StateTime = 0;
						_animationFinished = false;
						NPCState = State.Standing;
					}
				}
				// Each call in phase 3 has a 0.1% chance of starting another sneeze; at 60 calls a
				// second that averages about one sneeze every 17 s.
				if (random.NextDouble() * 10000 < 10) {
					_state = 2;
					NPCState = State.StandingUp;
					_animationFinished = false;
					StateTime = 0F;
				}
			}
			return 0;
		}




		protected override void ApplyGravityByType (float deltaTime)
		{
			
		}

		protected override bool[] DetectCollisionByType (float deltaTime)
		{
			return new bool[4];
		}

		protected override void RenderNPCByType () {
			Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
				_animationFinished = true;
			};
			switch (NPCState) {
			case State.Chest: 
				Animator.Play ("Chest");
				break;
			case State.Surprise: 
				Animator.Play ("Chest Surprise");
				break;
			case State.Standing:
				Animator.Play ("StandingA");
				break;
			case State.StandingUp:
				Animator.Play ("StandingB");
				break;
			case State.Running:
				Animator.Play ("Running");
				break;
			case State.Walking:
				Animator.Play ("Walking");
				break;
			case State.Sneezing:
				Animator.Play ("Sneezing");
				break;
			}
		}
	}
}
