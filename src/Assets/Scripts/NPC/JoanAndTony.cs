/*
 * Runs a scene in which Joan and Tony play at a board with two stone bowls and turn on nearby
 * enemies once the player has lingered close to them. Animator is Joan; Tony, the board and the
 * two bowls are clones of it. Until activation, UpdateNPC only counts how long the player has been
 * near. After activation it steps NPCState through the board flip, a fight and the clearing up,
 * then back to taking turns at the board. RenderNPCByType reattaches the completion callbacks,
 * keeps Tony on Joan, and picks clips and visible props from NPCState and the turn flags.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;


namespace Assets.Scripts.NPC
{
	public class JoanAndTony: NPC
	{
		private bool _tonyAnimationFinished = false;
		private bool _animationFinished = false;
		private int _state = 0;
		/// <summary>
		/// False until the player has been near long enough; until then only the proximity timer
		/// runs.
		/// </summary>
		private bool _activate = false;
		private tk2dSpriteAnimator _tony;
		private tk2dSpriteAnimator _goban;
		private tk2dSpriteAnimator _gokeJoan;
		private tk2dSpriteAnimator _gokeTony;
		private bool _tonyPlays = false;
		private bool _joanPlays = false;
		private bool _turnTony = false;
		/// <summary>
		/// Counts time the player spends in range. It is never reset, so the two seconds can be
		/// spread across several visits.
		/// </summary>
		private float _enemyTime = 0;
		/// <summary>
		/// Holds the enemies the fight can kill; the list comes in through EnemyList, and its
		/// setter replaces it wholesale.
		/// </summary>
		private List<Enemy> _enemyList = new List<Enemy>();

		public JoanAndTony () : base ()
		{
			GameObject _joanAndTony = GameObject.Find ("JoanAndTony");
			Animator = _joanAndTony.GetComponent<tk2dSpriteAnimator> ();
			Animator.gameObject.SetActive (true);
			Animator.Play("JoanThinking");
			// Starts as Standing so the render shows both thinking, but the turn-taking in
			// UpdateNPC only runs after activation.
			NPCState = State.Standing;
			PositionX = Animator.transform.position.x;
			PositionY = Animator.transform.position.y;

			// Tony and each prop are clones of Joan's animator, placed at her position and 0.01
			// lower in z.
			_tony =
				GameObject.Instantiate (Animator, new Vector3 (Animator.transform.position.x, 
					Animator.transform.position.y, Animator.transform.position.z-0.01F), Animator.transform.rotation);
			_tony.Play("TonyThinking");
			_tony.gameObject.SetActive (true);

			_goban =
				GameObject.Instantiate (Animator, new Vector3 (Animator.transform.position.x, 
					Animator.transform.position.y, Animator.transform.position.z-0.01F), Animator.transform.rotation);
			_goban.Play("GobanNormal");
			_goban.gameObject.SetActive (true);

			_gokeJoan =
				GameObject.Instantiate (Animator, new Vector3 (Animator.transform.position.x, 
					Animator.transform.position.y, Animator.transform.position.z-0.01F), Animator.transform.rotation);
			_gokeJoan.Play("GokeJoan");
			_gokeJoan.gameObject.SetActive (true);

			_gokeTony =
				GameObject.Instantiate (Animator, new Vector3 (Animator.transform.position.x, 
					Animator.transform.position.y, Animator.transform.position.z-0.01F), Animator.transform.rotation);
			_gokeTony.Play("GokeTony");
			_gokeTony.gameObject.SetActive (true);
		}

		public override int UpdateNPC (float deltaTime, Player player, List<Shot> shotList) {	
			int result = 0;

			if (!_activate) {
				// Uses a range test with a 150 by 100 box. For example, with deltaTime 0.02,
				// activation comes on the 101st in-range call, when the total passes 2.
				if (CRPWithMe(player, 150F, 100F, true)) {
					_enemyTime += deltaTime;
					MainGameScript2.NPCObtained[3] = true;
					if (_enemyTime > 2F) {
						_activate = true;
						NPCState = State.GobanFlying;
						StateTime = 0;
						_animationFinished = false;
						// 5 is returned only on the activating call; every other call returns 0.
						result = 5;
					}
				}
			}
			else {
				if (NPCState == State.GobanFlying) {
					// The board arcs to the right: 0.5 right and 1 up per call for the first 0.3
					// s, then 0.5 right and 1 down until 0.7 s.
					if (StateTime < 0.3F) {
						_goban.transform.position = new Vector3 (_goban.transform.position.x+0.5F, _goban.transform.position.y+1.0F, _goban.transform.position.z);
					}
					else if (StateTime > 0.3F && StateTime < 0.7F) {
						_goban.transform.position = new Vector3 (_goban.transform.position.x+0.5F, _goban.transform.position.y-1.0F, _goban.transform.position.z);
					}
					else {
						NPCState = State.FightingA;
						StateTime = 0;
						_animationFinished = false;
					}
				}
				else if (NPCState == State.FightingA) {
					// The board stays pinned 0.1 above Joan for the whole fight.
					_goban.transform.position = new Vector3 (Animator.transform.position.x, Animator.transform.position.y+0.1F, Animator.transform.position.z);
					// From 0.3 s to 1.5 s, every call kills each listed enemy that is within a 60
					// by 60 range and not already dying.
					if (StateTime > 0.3F) {
						for (int i = 0; i < _enemyList.Count; i++) {
							Enemy enemy = _enemyList [i];
							if (CRPWithMe (enemy, 60F, 60F, true) && !enemy.Dying) {
								enemy.Die (false, true);
							}
						}
					}
					if (StateTime > 1.5F) {
						NPCState = State.PickingUpCrane;
						StateTime = 0;
						_animationFinished = false;
					}
				}
				else if (NPCState == State.PickingUpCrane) {
					// Clearing up ends only once Joan's clip has completed and the range test with
					// a 240 by 200 box and the false flag passes.
					if (_animationFinished && CRPWithMe(player, 240F, 200F, false)) {
						NPCState = State.Standing;
						StateTime = 0;
						_animationFinished = false;
						_tonyAnimationFinished = false;
					}
				}
				else if (NPCState == State.Standing) {
					// While nobody is playing, the turn alternates every 10 s, Joan first and then
					// Tony; a turn ends when that player's clip completes.
					if (!_tonyPlays && !_joanPlays) {
						if (StateTime > 10F && !_turnTony) {
							_joanPlays = true;
							StateTime = 0;
							_turnTony = true;
						}
						else if (StateTime > 10F && _turnTony) {
							_tonyPlays = true;
							StateTime = 0;
							_turnTony = false;
						}
					}
					else if (_joanPlays && _animationFinished) {
						_joanPlays = false;
						_animationFinished = false;
					}
					else if (_tonyPlays && _tonyAnimationFinished) {
						_tonyPlays = false;
						_tonyAnimationFinished = false;
					}
				}
			}
			return result;
		}



		protected override void ApplyGravityByType (float deltaTime)
		{

		}
			
		protected override bool[] DetectCollisionByType (float deltaTime)
		{
			return new bool[4];
		}

		public List<Enemy> EnemyList {
			get {
				return this._enemyList;
			}
			set {
				_enemyList = value;
			}
		}
			
		protected override void RenderNPCByType () {
			// Both callbacks are reattached on every render and are the only source of the two
			// completion flags.
			Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
				_animationFinished = true;
			};
			_tony.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
				_tonyAnimationFinished = true;
			};
			_tony.gameObject.SetActive (true);
			// Tony is moved onto Joan on every render and copies her horizontal flip, so moving
			// Joan moves both of them.
			_tony.transform.position = new Vector3 (Animator.transform.position.x, 
				Animator.transform.position.y, Animator.transform.position.z - 0.01F);
			_tony.Sprite.FlipX = Animator.Sprite.FlipX;
			// All props are made visible here, and then the clearing-up case hides the ones it
			// does not show.
			_gokeJoan.gameObject.SetActive (true);
			_gokeTony.gameObject.SetActive (true);
			_goban.gameObject.SetActive (true);
			switch (NPCState) {
			case State.SummoningStart:
				Animator.Play("JoanSurprised");
				_tony.Play("TonySurprised");
				break;
			case State.GobanFlying:
				Animator.Play("JoanSurprised");
				_tony.Play("TonySurprised");
				_goban.Play("GobanFlipping");
				break;
			case State.FightingA:
				Animator.Play("JoanAttacking");
				_tony.Play("TonySurprised");
				_goban.Play("GobanFlipped");
				break;
			case State.PickingUpCrane:
				// Before Joan's clip completes, the board and bowls are hidden while she sets the
				// board. Afterwards an empty board is shown and both characters pick up stones.
				if (!_animationFinished) {
					_goban.gameObject.SetActive (false);
					_gokeJoan.gameObject.SetActive (false);
					_gokeTony.gameObject.SetActive (false);
					Animator.Play("JoanSettingGoban");
					_tony.Play("TonyPickingUpStones");
				}
				else  {
					_goban.gameObject.SetActive (true);
					_goban.Play("GobanNormalEmpty");
					_gokeJoan.gameObject.SetActive (false);
					_gokeTony.gameObject.SetActive (false);
					Animator.Play("JoanPickingUpStones");
					_tony.Play("TonyPickingUpStones");
				}
				break;
			case State.Standing:
				_goban.Play("GobanNormal");
				if (!_tonyPlays) {
					_tony.Play ("TonyThinking");
				}
				else {
					_tony.Play ("TonyPlaying");
				}
				if (!_joanPlays) {
					Animator.Play ("JoanThinking");
				}
				else {
					Animator.Play ("JoanPlaying");
				}
				break;
			}
		}
	}
}
