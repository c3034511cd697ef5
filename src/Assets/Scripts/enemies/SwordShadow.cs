/*
 * Drives a sword-wielding enemy as a per-frame state machine. UpdateEnemy sets VelocityX and moves
 * between Standing, Walking, WalkingAway, Running and three attack states. RenderEnemyByType plays
 * the clip for the current state and installs completion callbacks that raise _animationFinished,
 * which UpdateEnemy consumes to leave an attack. Before an attack or a run, the current state and
 * StateTime are saved in _lastState and _lastStateTime so they can be restored afterwards. Damage
 * goes through BeingHitProType and damageDependingOnShot, and each damaging hit resets
 * InvincibilityTime, which UpdateEnemy turns into a forced run that ends in Attack B.
 */
namespace Assets.Scripts.enemies
{
    using System.Collections.Generic;
    using static Assets.Scripts.Effects;
    using UnityEngine;

    public class SwordShadow : Enemy
    {
        /// <summary>
        /// StateTime limits: Standing turns into Walking after 1.5, a backward walk stops after 1,
        /// and a forward walk stops after 3.
        /// </summary>
        private float _changeTimeStanding = 1.5f;
        private float _changeTimeWalkingBackwards = 1f;
        private float _changeTimeWalkingForward = 3f;
        /// <summary>
        /// Reach passed to CRPWithMe: 55 starts an attack from Walking or Standing, 55 - 10 = 45
        /// ends a run in Attack B, and 250 lets Standing start a run.
        /// </summary>
        private float _distanceAttackX = 55;
        private float _distanceRunX = 250;
        /// <summary>
        /// Walking and running speeds are stored unsigned, and the sign of VelocityX is chosen from
        /// FacesRight and _forward each time one is used.
        /// </summary>
        private float _movementSpeed = 45;
        private float _movementSpeedRun = 240f;
        /// <summary>
        /// True when the walk heads the way the enemy faces. ChangeFacing flips it together with
        /// FacesRight.
        /// </summary>
        private bool _forward;
        /// <summary>
        /// Saved on entry to an attack or run, and restored when the attack clip completes.
        /// </summary>
        private float _lastStateTime;
        private Enemy.State _lastState;
        /// <summary>
        /// Raised by the AnimationCompleted callbacks installed in RenderEnemyByType and cleared by
        /// UpdateEnemy when it acts on it.
        /// </summary>
        private bool _animationFinished = false;
        private ShadowEffect _shadowEffect;

        public SwordShadow(float startX, float startY, bool facesRight, bool gravity)
        {
            var swordShadow = GameObject.Find("SwordShadow");

            Animator = swordShadow.GetComponent<tk2dSpriteAnimator>();

            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                startX += (Animator.Sprite.GetBounds().size.x / 2) - 8;
                startY += (Animator.Sprite.GetBounds().size.y / 2);
            }
            else
            {
                startX += (Animator.Sprite.GetBounds().size.x / 2) - 8;
                startY -= 30;
            }

            // Instantiate clones the template, so later Play calls and callback assignments affect
            // only this enemy's animator. The position is the template-relative offset computed
            // above: half the sprite width minus 8 on X, and either half the height up or 30 down
            // depending on POS_LOWER_WORLD + 16.
            Animator = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);

            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");

            PositionX = startX;
            PositionY = startY;

            // The hit box comes from the current sprite after starting the Standing clip, trimmed
            // by 5 in width and 3 in height.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y - 3;

            FacesRight = facesRight;

            UseNotCenteredShot = true;

            _shadowEffect = new ShadowEffect(Animator, 0.1f, 6, 0.5f, true);
        }

	    protected override void HideAllElements()
	    {
	        Animator.gameObject.SetActive(false);
	    }

	    public override void DeleteAllEffects()
	    {
	        if (_shadowEffect != null)
	        {
	            _shadowEffect.HideAll();
	        }
	    }

	    /// <summary>
	    /// Called once per frame. The block at the top handles disabled states and the forced run
	    /// after a hit, then one branch of the state chain sets VelocityX and may change
	    /// EnemyState. Every path returns 0.
	    /// </summary>
	    public override int UpdateEnemy(float deltaTime, Player player)
        {
            MarkToBeDeleted();

            // Update runs before the flag is set back to true. Each call therefore sees the flag
            // left by the previous frame, which is false only if that frame went through the
            // Running branch.
            _shadowEffect.Update(deltaTime, Animator);
            _shadowEffect.StopUpdate = true;

            // The enemy is held still while dying, unable to move or being invoked. BeingInvoked
            // is cleared by RenderEnemyByType.
            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0f;
                VelocityY = 0f;
                return 0;
            }

            var attack = 0;

            // damageDependingOnShot resets InvincibilityTime to 0. Until the time passes 1.8, the
            // enemy is pushed into Running at full speed the way it faces, unless it is already
            // running or in Attack B. This forced switch does not save _lastState.
            if (InvincibilityTime > 1.8f)
            {
                Invincible = false;
            }
            else if (EnemyState != State.Running && EnemyState != State.AttackingB)
            {
                EnemyState = State.Running;

                if (FacesRight)
                {
                    VelocityX = _movementSpeedRun;
                }
                else
                {
                    VelocityX = -_movementSpeedRun;
                }

                StateTime = 0f;
            }

            if (EnemyState == State.Walking || EnemyState == State.WalkingAway)
            {
                // Velocity is positive when FacesRight equals _forward. For example, FacesRight
                // false with _forward false gives +45, a backward walk to the right.
                if ((FacesRight && _forward) || (!FacesRight && !_forward))
                {
                    VelocityX = _movementSpeed;
                }
                else
                {
                    VelocityX = -_movementSpeed;
                }

                // The state is recomputed from the sign chosen above, so Walking and WalkingAway
                // simply mirror _forward.
                if ((VelocityX > 0f && FacesRight) || (VelocityX < 0f && !FacesRight))
                {
                    EnemyState = State.Walking;
                }
                else
                {
                    EnemyState = State.WalkingAway;
                }

                // This runs after the velocity is set. A turn toward the player changes the
                // Walking/WalkingAway label but not the world direction of travel.
                ChangeFacing(player);

                if (CRPWithMe(player, _distanceAttackX, 60f, true))
                {
                    // Saving StateTime lets the walk resume its timer where it stopped once the
                    // attack ends.
                    _lastStateTime = StateTime;
                    _lastState = EnemyState;
                    // A result of 0 from MyRandomMovement(2f) picks Attack A; any other result
                    // picks the A-B combo.
                    var random = MyRandomMovement(2f);
                    if (random == 0)
                    {
                        EnemyState = State.Attacking;
                    }
                    else
                    {
                        EnemyState = State.AttackingComboAB;
                    }
                }
                else if ((StateTime > _changeTimeWalkingForward && _forward) ||
                         (StateTime > _changeTimeWalkingBackwards && !_forward))
                {
                    // Flipping _forward makes the next walk go the other way after the pause in
                    // Standing.
                    _forward = !_forward;
                    _lastState = State.Walking;
                    StateTime = 0f;
                    EnemyState = State.Standing;
                }
            }
            else if (EnemyState == State.Attacking)
            {
                // After a run, the attack slides, with VelocityX multiplied by 0.7 each frame
                // (240, 168, 117.6, ...). Otherwise it attacks in place.
                if (_lastState != State.Running)
                {
                    VelocityX = 0f;
                }
                else
                {
                    VelocityX *= 0.7f;
                }

                // The flag comes from the Attack A completion callback. Restoring _lastState and
                // _lastStateTime returns to the state saved on entry, including its timer.
                if (_animationFinished)
                {
                    _animationFinished = false;

                    EnemyState = _lastState;
                    StateTime = _lastStateTime;
                }
            }
            else if (EnemyState == State.AttackingB)
            {
                // Attack B decays more slowly, by 0.9 a frame (240, 216, 194.4, ...), so a running
                // Attack B carries further.
                if (_lastState != State.Running)
                {
                    VelocityX = 0f;
                }
                else
                {
                    VelocityX *= 0.9f;
                }

                if (_animationFinished)
                {
                    _animationFinished = false;

                    // Marking _lastState as AttackingB stops Standing from starting another run
                    // until Standing has timed out into Walking. StateTime is set to the run's
                    // saved time, so the 1.5 Standing limit counts from there; a run that ended at
                    // 1.02 leaves 0.48 of standing if StateTime keeps rising.
                    _lastState = State.AttackingB;
                    EnemyState = State.Standing;
                    StateTime = _lastStateTime;
                }
            }
            else if (EnemyState == State.AttackingComboAB)
            {
                // Same slide and return rules as Attack A, driven by the combo clip's callback.
                if (_lastState != State.Running)
                {
                    VelocityX = 0f;
                }
                else
                {
                    VelocityX *= 0.7f;
                }

                if (_animationFinished)
                {
                    _animationFinished = false;

                    EnemyState = _lastState;
                    StateTime = _lastStateTime;
                }
            }
            else if (EnemyState == State.Standing)
            {
                // Standing first turns toward the player. The "right side and not FacesRight, or
                // the reverse" tests below hold when the enemy faces the player.
                VelocityX = 0f;
                ChangeFacing(player);

                if (CRPWithMe(player, _distanceAttackX, 60f, true) && ((IamToTheRightSideOf(player) && !FacesRight) || (!IamToTheRightSideOf(player) && FacesRight)))
                {
                    _lastState = EnemyState;
                    _lastStateTime = StateTime;
                    var random = MyRandomMovement(2f);
                    if (random == 0)
                    {
                        EnemyState = State.Attacking;
                    }
                    else
                    {
                        EnemyState = State.AttackingComboAB;
                    }
                }
                else if ((CRPWithMe(player, _distanceRunX, 60f, true)) && _forward && _lastState != State.AttackingB && ((IamToTheRightSideOf(player) && !FacesRight) || (!IamToTheRightSideOf(player) && FacesRight)))
                {
                    // Reaching this point requires the player within 250, _forward true and a
                    // previous state other than Attack B. With _forward true, the velocity below
                    // takes the facing direction.
                    _lastState = EnemyState;
                    _lastStateTime = StateTime;
                    EnemyState = State.Running;
                    StateTime = 0f;

                    if ((FacesRight && _forward) || (!FacesRight && !_forward))
                    {
                        VelocityX = _movementSpeedRun;
                    }
                    else
                    {
                        VelocityX = -_movementSpeedRun;
                    }
                }
                else
                {
                    // Setting _lastState to Standing lifts the block on runs that Attack B left.
                    if (StateTime > _changeTimeStanding)
                    {
                        _lastState = State.Standing;
                        EnemyState = State.Walking;
                        StateTime = 0f;
                    }
                }
            }
            else if (EnemyState == State.Running)
            {
                _shadowEffect.StopUpdate = false;

                // A zero here means VelocityX was cleared after the last frame set run speed. The
                // enemy switches to Standing and reverses _forward, but the rest of this branch
                // still runs: velocity is set back to run speed, and the checks below can still
                // replace Standing with Attack B.
                if (VelocityX == 0f)
                {
                    _lastState = EnemyState;
                    _lastStateTime = StateTime;
                    EnemyState = State.Standing;
                    _forward = !_forward;
                }

                if (FacesRight)
                {
                    VelocityX = _movementSpeedRun;
                }
                else
                {
                    VelocityX = -_movementSpeedRun;
                }

                // Within 45 of the player and facing them, the run ends in Attack B.
                if (CRPWithMe(player, _distanceAttackX - 10, 60f, true) && ((IamToTheRightSideOf(player) && !FacesRight) || (!IamToTheRightSideOf(player) && FacesRight)))
                {
                    _lastState = EnemyState;
                    _lastStateTime = StateTime;
                    EnemyState = State.AttackingB;
                    // The Running clip's callback also raises this flag, so clearing it keeps
                    // Attack B from ending on its first frame.
                    _animationFinished = false;
                }
                else if (StateTime > 1f)
                {
                    // A run that reaches no target still ends in Attack B once StateTime passes 1.
                    _lastState = EnemyState;
                    _lastStateTime = StateTime;
                    EnemyState = State.AttackingB;
                    _animationFinished = false;
                }
            }

            return attack;
        }

        /// <summary>
        /// Turns the enemy when it faces away from the player. _forward flips too, so FacesRight ==
        /// _forward, which decides the sign of walking velocity, keeps its value.
        /// </summary>
        private void ChangeFacing(Player player)
        {
            if ((IamToTheRightSideOf(player) && FacesRight) ||
                (!IamToTheRightSideOf(player) && !FacesRight))
            {
                FacesRight = !FacesRight;
                _forward = !_forward;
            }
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            ApplyGravity(deltaTime);
        }

        /// <summary>
        /// Shots count only when HitsToDie is above 1; otherwise the shot is left as it is. With
        /// HitsToDie 3, hits at HitsTaken 0 and 1 go through damageDependingOnShot, and one at
        /// HitsTaken 2 kills, provided the enemy is not invincible.
        /// </summary>
        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            if (HitsToDie > 1)
            {
                if (HitsTaken >= (HitsToDie - 1) && !Invincible)
                {
                    Die(bossActive, true);
                    shot.Collided = true;
                    shot.CollisionHappenedHere = true;
                }
                else if (!Invincible && EnemyState != State.BeingInvoked)
                {
                    shot.Collided = damageDependingOnShot(shot, bossActive);
                    shot.CollisionHappenedHere = true;
                }
                else
                {
                    // While invincible, the shot is stopped but no hit is counted. During
                    // BeingInvoked, the shot is left untouched.
                    if (EnemyState != State.BeingInvoked)
                    {
                        shot.Collided = true;
                    }
                }

                // Any shot stopped above is marked InflictedDamage, including one absorbed while
                // invincible.
                if (shot.Collided)
                {
                    shot.InflictedDamage = true;
                }
            }
        }

        /// <summary>
        /// FairyDash and IceArrow count as two hits. With HitsToDie 4 and HitsTaken 1, the check 1
        /// &gt;= 2 fails, so HitsTaken becomes 3, and the next shot of any type meets the kill test
        /// in BeingHitProType once invincibility ends. Each non-lethal hit starts invincibility and
        /// zeroes InvincibilityTime, which triggers the forced run in UpdateEnemy. Every path
        /// returns true.
        /// </summary>
        private bool damageDependingOnShot(Shot shot, bool bossActive)
        {
            bool damaged;
            if (shot.ShotType == Shot.Type.FairyDash || shot.ShotType == Shot.Type.IceArrow)
            {
                if (HitsTaken >= HitsToDie - 2)
                {
                    Die(bossActive, true);
                    damaged = true;
                }
                else
                {
                    HitsTaken++;
                    HitsTaken++;
                    Invincible = true;
                    InvincibilityTime = 0;
                    SoundAssets.SoundAssets.PlaySound("bossHurt");
                    damaged = true;
                }
            }
            else
            {
                HitsTaken++;
                Invincible = true;
                InvincibilityTime = 0;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                damaged = true;
            }
            return damaged;
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return Collisions.CheckCollisionWallsGeneral(deltaTime, this);
        }

        /// <summary>
        /// Contact hurts the player for 1 unless the enemy is dying or frozen. An Invisible type
        /// hurts only in Die or Attacking, and a Shadow type does not hurt while BeingInvoked.
        /// </summary>
        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (Dying)
            {
                return;
            }

            if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox()) &&
                EnemyState != State.Frozen)
            {
                if (CharacterType != Character.Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking)
                {
                    if (EnemyState != State.BeingInvoked || CharacterType != Character.Type.Shadow)
                    {
                        player.BeingHit(1, false);
                    }
                }
            }
        }
        
        /// <summary>
        /// The two switches are identical, one for HitsTaken 0 and one for 1. At 2 or more neither
        /// runs, and the animator keeps its current clip. Callbacks are assigned rather than added,
        /// so each replaces the previous one.
        /// </summary>
        protected override void RenderEnemyByType()
        {
            if (HitsTaken == 0)
            {
                switch (EnemyState)
                {
                    case State.Standing:
                        Animator.Play("Standing");
                        break;

                    case State.Walking:
                        Animator.Play("Walking Front");
                        break;

                    case State.WalkingAway:
                        Animator.Play("Walking Back");
                        break;

                    // This is where invocation ends: switching to Walking and clearing
                    // BeingInvoked stops the early return in UpdateEnemy.
                    case State.BeingInvoked:
                        Animator.Play("Standing");
                        EnemyState = State.Walking;
                        BeingInvoked = false;
                        break;

                    case State.Attacking:
                        Animator.Play("Attack A");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                        break;
                    case State.AttackingB:
                        Animator.Play("Attack B");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                        break;

                    case State.AttackingComboAB:
                        Animator.Play("Attack Combo A B Fast");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                        break;

                    case State.Running:
                        Animator.Play("Running");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                        break;

                    // Hurting plays the Dying clip. When it completes, the state becomes Nothing
                    // and the trail is hidden.
                    case State.Hurting:
                        Animator.Play("Dying");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            EnemyState = State.Nothing;
                            _shadowEffect.HideAll();
                        };
                        break;
                }
            }
            else if (HitsTaken == 1)
            {
                switch (EnemyState)
                {
                    case State.Standing:
                        Animator.Play("Standing");
                        break;

                    case State.Walking:
                        Animator.Play("Walking Front");
                        break;

                    case State.WalkingAway:
                        Animator.Play("Walking Back");
                        break;

                    case State.BeingInvoked:
                        Animator.Play("Standing");
                        EnemyState = State.Walking;
                        BeingInvoked = false;
                        break;

                    case State.Attacking:
                        Animator.Play("Attack A");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                        break;
                    case State.AttackingB:
                        Animator.Play("Attack B");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                        break;

                    case State.AttackingComboAB:
                        Animator.Play("Attack Combo A B Fast");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                        break;

                    case State.Running:
                        Animator.Play("Running");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                        break;

                    case State.Hurting:
                        Animator.Play("Dying");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            EnemyState = State.Nothing;
                            _shadowEffect.HideAll();
                        };
                        break;
                }
            }
        }
    }
}
