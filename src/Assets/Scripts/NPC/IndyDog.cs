/*
 * Stages a scripted scene: a dead owner lies beside a crying dog until a fairy flies in and heals
 * him, and then the owner, the dog and the fairy leave. UpdateNPC drives three separate state
 * machines on each call: the owner through NPCState, the dog through _dogState and the fairy
 * through _fairyState. The owner's transitions are what move the other two forward. Clip
 * completion arrives through callbacks that set _animationFinished and _dogAnimationFinished,
 * which the update code polls and clears at each transition. RenderNPCByType maps the owner's
 * state to a clip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;

namespace Assets.Scripts.NPC
{
	public class IndyDog : NPC
	{
		
		/// <summary>
		/// Set by the owner Animator's completion callback, installed in RenderNPCByType; each
		/// owner transition that waits on a clip clears it first.
		/// </summary>
		private bool _animationFinished = false;
		private int _deadGuyState = 0;
		private tk2dSpriteAnimator _dog;
		/// <summary>
		/// Dog phases: 0 crying, 1 barking at a nearby player, 2 looking, 3 ignoring, 4 escaping
		/// left. Only the owner sequence moves it to 2, 3 and 4.
		/// </summary>
		private int _dogState = 0;
		private bool _dogAnimationFinished = false;
		private tk2dSpriteAnimator _fairy;
		private tk2dSpriteAnimator _effectFairy;
		/// <summary>
		/// Fairy phases: 0 idle where it spawned, 1 descending to the owner and charging, 2
		/// hovering, 3 flying off up and to the right.
		/// </summary>
		private int _fairyState = 0;
		private float _fairyStateTime = 0F;
		/// <summary>
		/// Phase of the fairy's vertical bob; UpdateFairy shows how fast it advances.
		/// </summary>
		private float _sineTime = 0F;

		/// <summary>
		/// With hide true, the fairy, its effect and the dog are created inactive and ToBeDeleted
		/// is set, so only the owner sprite is shown.
		/// </summary>
		public IndyDog (bool hide) : base()
		{
			GameObject _indyDog = GameObject.Find ("IndyDog");
			Animator = _indyDog.GetComponent<tk2dSpriteAnimator> ();
			Animator.gameObject.SetActive (true);
			Animator.Play("Owner Dead");	
			NPCState = State.Dead;
			PositionX = Animator.transform.position.x;
			PositionY = Animator.transform.position.y;

			GameObject _fairyO = GameObject.Find ("Fäy");
			_fairy = _fairyO.GetComponent<tk2dSpriteAnimator>();
			// The fairy is a clone of the scene's fairy sprite, spawned 400 units right of and 400
			// above the owner, offset by 0.01 in z.
			_fairy = GameObject.Instantiate (_fairy, new Vector3 (Animator.transform.position.x+400F, Animator.transform.position.y+400F, Animator.transform.position.z + 0.01F), Animator.transform.rotation);
			_fairy.gameObject.SetActive (!hide);
			_fairy.Play("Standing");

			// The charging effect is a second clone laid over the fairy; it is visible from the
			// start unless hide is true.
			_effectFairy = GameObject.Instantiate (_fairy, new Vector3 (Animator.transform.position.x+400F, Animator.transform.position.y+400F, Animator.transform.position.z + 0.01F), Animator.transform.rotation);
			_effectFairy.gameObject.SetActive (!hide);
			_effectFairy.Play("ChargingEffectAttackC");

			_dog = GameObject.Instantiate (Animator, new Vector3 (Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + 0.01F), Animator.transform.rotation);
			_dog.Play("Dog Crying");
			// Only the dog's own clip completion sets this flag; in the looking and ignoring
			// phases the dog stops calling Play once it is true.
			_dog.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
				_dogAnimationFinished = true;
			};	
			_dog.gameObject.SetActive (!hide);

			ToBeDeleted = hide;
		}

		public override int UpdateNPC (float deltaTime, Player player, List<Shot> shotList) {
			UpdateDeadGuy (player);
			UpdateDog (player);
			UpdateFairy (player, deltaTime);
			return 0;
		}

		private void UpdateDeadGuy (Player player) {			
			if (NPCState == State.Dead) {		
				VelocityX = 0.0F;
				MainGameScript2.NPCObtained[0] = true;
				// At 17 s the fairy starts its descent, and at 23 s healing begins, which gives
				// the fairy six seconds to arrive.
				if (StateTime > 17F)
					_fairyState = 1;
				if (StateTime > 23F) {
					NPCState = State.Recovering;
					StateTime = 0;
					_dogState = 2;
					SoundAssets.SoundAssets.PlaySound("healingLong");
					_dogAnimationFinished = false;
				}
			}
			else if (NPCState == State.Recovering) {
				VelocityX = 0.0F;
				if (_animationFinished) {
					_animationFinished = false;
					NPCState = State.Recovered;
					StateTime = 0;
					SoundAssets.SoundAssets.StopSounds();
				} 
			}
			else if (NPCState == State.Recovered) {
				VelocityX = 0.0F;
				if (StateTime > 2.5F) {
					// Restarting the fairy's clock gives the hover its opening 0.5 s of rightward
					// drift.
					_fairyStateTime = 0F;
					_fairyState = 2;
					NPCState = State.StandingUp;
					StateTime = 0;
				}
			}
			else if (NPCState == State.StandingUp) {
				VelocityX = 0.0F;
				if (_animationFinished) {
					NPCState = State.Smiling;
					StateTime = 0;
					_animationFinished = false;
				} 
			}
			else if (NPCState == State.Smiling) {
				VelocityX = 0.0F;
				if (_animationFinished) {	
					_dogState = 3;
					NPCState = State.ListeningToCat;
					StateTime = 0;
					_animationFinished = false;
					_dogAnimationFinished = false;
				}	
			}
			else if (NPCState == State.ListeningToCat) {
				// The switch in RenderNPCByType has no case for ListeningToCat, so no new owner
				// clip is requested during this state.
				if (StateTime > 2F) { 
					_dogState = 4;
					NPCState = State.Running;
					StateTime = 0;
					_animationFinished = false;
					_fairyState = 3;
				}
			}
			else if (NPCState == State.Running) {
				// Running never ends here; the owner keeps a velocity of -80.
				VelocityX = -80F;
			}
		}

		private void UpdateDog (Player player) {
			if (_dogState == 0) {
				_dog.Play ("Dog Crying");
				VelocityX = 0.0F;
				// Barking starts only when the player passes the range test with a 140 by 100 box
				// and is more than 30 units right of the dog. For example, with the dog at x 100,
				// a player at 131 qualifies and a player at 130 does not.
				if (Collisions.CompareRelativePosition (_dog.transform.position.x, _dog.transform.position.y, player.PositionX, player.PositionY, 140.0F, 100.0F, true))
					if (_dog.transform.position.x+30F < player.PositionX)
						_dogState = 1;
			}
			else if (_dogState == 1) {
				_dog.Play ("Dog Barking");
				// Either the range test with the false flag or the player coming back to within 30
				// units right of the dog returns it to crying.
				if (Collisions.CompareRelativePosition (_dog.transform.position.x, _dog.transform.position.y, player.PositionX, player.PositionY, 140.0F, 100.0F, false)
					|| (_dog.transform.position.x+30F > player.PositionX))	
					_dogState = 0;
			}
			else if (_dogState == 2) {
				if (!_dogAnimationFinished) {
					_dog.Play("Dog Looking");
				}
			}
			else if (_dogState == 3) {
				if (!_dogAnimationFinished) {
					_dog.Play("Dog Ignoring");
				}
			}
			else if (_dogState == 4 && StateTime > 0.5F) {
				_dog.Play("Dog Escaping");
				_dog.transform.position = new Vector3 (_dog.transform.position.x-1.0F, 
					_dog.transform.position.y, _dog.transform.position.z);
			}
		}

		private void UpdateFairy (Player player, float deltaTime) {
			// This advances on every call. Hover and fly-off add another deltaTime/2, so in those
			// phases the bob advances 5/6 of deltaTime per call and one sine cycle takes 1.2 s.
			_sineTime += (deltaTime/3.0F);
			_fairyStateTime += deltaTime;

			if (_fairyState == 0) {

			}
			else if (_fairyState == 1) {
				// The fairy steps 1 unit left and 1 down per call until it is within 10 units
				// horizontally of the owner's PositionX.
				if (Math.Abs (_fairy.transform.position.x - PositionX) > 10.0F) {
					_fairy.transform.position = new Vector3 (_fairy.transform.position.x-1.0F, _fairy.transform.position.y-1.0F, _fairy.transform.position.z);
				}
				else if (NPCState == State.Recovering) {
					_fairy.Play ("ChargingB");
					_effectFairy.transform.position = _fairy.transform.position;
					_effectFairy.gameObject.SetActive(true);
					_effectFairy.Play ("ChargingEffectAttackC");
				}
				else {
					_fairy.Play ("Standing");
					_effectFairy.gameObject.SetActive(false);
				}
			}
			else if (_fairyState == 2) {
				float sine = 0F;
				sine = (float)Math.Sin(Math.PI * 2 * _sineTime); 
				_sineTime += (deltaTime/2.0F);

				// This equals 0.05 times the sine, so each call moves the fairy by at most 0.05
				// units vertically.
				float upY = (20F*sine - 15F*sine)/100F;

				if (_fairyStateTime < 0.5F) {
					_fairy.transform.position = new Vector3 (_fairy.transform.position.x+0.1F, _fairy.transform.position.y+upY, _fairy.transform.position.z);
				} else {
					_fairy.transform.position = new Vector3 (_fairy.transform.position.x, _fairy.transform.position.y+upY, _fairy.transform.position.z);
				}
			}
			else if (_fairyState == 3) {
				float sine = 0F;
				sine = (float)Math.Sin(Math.PI * 2 * _sineTime); 
				_sineTime += (deltaTime/2.0F);

				float upY = (20F*sine - 15F*sine)/100F;

				// Fly-off moves the fairy 1 right and 1 up per call, plus three times the bob,
				// which adds up to 0.15.
				_fairy.transform.position = new Vector3 (_fairy.transform.position.x+1.0F, _fairy.transform.position.y+1F+upY*3.0F, _fairy.transform.position.z);
			}
		}

		protected override void ApplyGravityByType (float deltaTime)
		{
			
		}


		protected override bool[] DetectCollisionByType (float deltaTime)
		{
			// Returns four false flags, so no collisions are reported.
			return new bool[4];
		}

		protected override void RenderNPCByType () {
			// The callback is reassigned on every render and is the only thing that sets
			// _animationFinished.
			Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
				_animationFinished = true;
			};
			switch (NPCState) {
			case State.Dead: Animator.Play ("Owner Dead");
				break;
			case State.Recovering: Animator.Play ("Owner Recovering");
				break;
			case State.Recovered: Animator.Play ("Owner Recovered");
				break;
			case State.StandingUp: Animator.Play ("Owner Standing Up");
				break;
			case State.Smiling: Animator.Play ("Owner Smiling");
				break;
			case State.Running: Animator.Play ("Owner Escaping");
				break;
			}
		}
	}
}
