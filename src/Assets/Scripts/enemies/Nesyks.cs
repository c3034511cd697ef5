/*
 * Nesyks is a flying enemy. It bobs on a sine wave while pacing, chases the player when CRPWithMe
 * reports them, lines up vertically, dashes sideways, attacks, laughs while backing off, then
 * flies back to its spawn point. UpdateEnemy sets velocities and moves EnemyState around that
 * cycle. Block breaks in when a shot hits its front. RenderEnemyByType picks clips and installs
 * AnimationCompleted callbacks that set _animationFinished, and UpdateEnemy reads that flag to
 * leave PreparingAttack, Attacking and Block, so the two methods must both run each frame for
 * those states to end. A second sprite clone, _effect, is shown only while attacking.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;

namespace Assets.Scripts.enemies
{
    /// <summary>
    /// Enemy Nesyks
    /// </summary>
    public class Nesyks : Enemy
    {
        /// <summary>
        /// Effect
        /// </summary>
        private tk2dSpriteAnimator _effect;

        /// <summary>
        /// Animation finished
        /// </summary>
        private bool _animationFinished = true;

        /// <summary>
        /// Attack to the right
        /// </summary>
        private bool _attackToTheRight;

        /// <summary>
        /// Sine time
        /// </summary>
        private float _sineTime;

        /// <summary>
        /// Already sound
        /// </summary>
        private bool _alreadySound;

        /// <summary>
        /// Initial position X
        /// </summary>
        private float _initialPositionX;

        /// <summary>
        /// Initial position Y
        /// </summary>
        private float _initialPositionY;

        /// <summary>
        /// Initial facing right
        /// </summary>
        private bool _initialFacesRight;

        /// <summary>
        /// Blocking B
        /// </summary>
        private bool _blockingB;

        /// <summary>
        /// The shadow effect
        /// </summary>
        private readonly Effects.ShadowEffect _shadowEffect;

        /// <summary>
        /// Initializes a new instance of the <see cref="Nesyks"/> class
        /// </summary>
        public Nesyks(float startX, float startY, bool facesRight, bool gravity)
        {
            // The scene object named "Nesyks" serves as a template; its animator is used to size
            // the spawn offset and is then cloned below.
            var template = UnityEngine.GameObject.Find("Nesyks");
            Animator = template.GetComponent<tk2dSpriteAnimator>();
            // Spawns above POS_LOWER_WORLD + 16 are raised by half the sprite height; lower ones
            // are moved down 30. Both move X by half the width minus 8, e.g. a 40-wide sprite
            // shifts X by 12.
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                startX += Animator.Sprite.GetBounds().size.x / 2 - 8;
                startY += Animator.Sprite.GetBounds().size.y / 2;
            }
            else
            {
                startX += Animator.Sprite.GetBounds().size.x / 2 - 8;
                startY -= 30;
            }
            // The template reference is replaced by the clone, which keeps the template's z and
            // rotation.
            Animator = UnityEngine.Object.Instantiate(Animator, new UnityEngine.Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            Animator.gameObject.SetActive(true);
            Animator.Play("Flying");
            // _effect is a second clone of the same animator, kept inactive; RenderEnemyByType
            // shows it only in the Attacking state.
            _effect = UnityEngine.Object.Instantiate(Animator, new UnityEngine.Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            _effect.gameObject.SetActive(false);
            PositionX = startX;
            PositionY = startY;
            // The spawn point is kept so JumpingBack has a target to return to.
            _initialPositionX = startX;
            _initialPositionY = startY;
            // The hitbox is the bounds of the "Flying" frame just played, trimmed by 5 in width
            // and 3 in height.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y - 3;
            FacesRight = facesRight;
            // The original facing is restored when JumpingBack reaches the spawn point.
            _initialFacesRight = facesRight;
            UseNotCenteredShot = true;
            // The trail follows Animator; UpdateEnemy advances it every call, and it is hidden by
            // DeleteAllEffects or when the dying clip completes.
            _shadowEffect = new Effects.ShadowEffect(Animator, 0.1f, 6, 0.5f, true);
        }

        /// <summary>
        /// Hides the enemies
        /// </summary>
        protected override void HideAllElements()
        {
            // Only the main sprite is deactivated here; _effect is hidden each frame by
            // RenderEnemyByType and the trail by DeleteAllEffects.
            Animator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Delete all the effects
        /// </summary>
        public override void DeleteAllEffects()
        {
            if (_shadowEffect != null)
            {
                _shadowEffect.HideAll();
            }
        }

        /// <summary>
        /// Updates the object
        /// </summary>
        public override int UpdateEnemy(float deltaTime, Player player)
        {
            // These two calls come before the early return, so the trail keeps updating even while
            // the enemy is dying, unable to move or being invoked.
            MarkToBeDeleted();
            _shadowEffect.Update(deltaTime, Animator);
            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }
            // ratsMade stays 0 in this method, so every path returns 0.
            var ratsMade = 0;
            // Invincibility started in damageDependingOnShot is cleared once InvincibilityTime
            // passes 1.8.
            if (InvincibilityTime > 1.8)
            {
                Invincible = false;
            }
            if (EnemyState == State.Standing)
            {
                // Standing: GetSineMovement gives the vertical bob and advances _sineTime by
                // reference. When _sineTime lands between 2 and 2.1, the enemy turns and the sine
                // restarts from 0.
                VelocityY = GetSineMovement(deltaTime, 60, 3, ref _sineTime);
                if (_sineTime < 2.1f && _sineTime > 2)
                {
                    if (FacesRight)
                    {
                        FacesRight = false;
                        VelocityX = -50;
                    }
                    else
                    {
                        FacesRight = true;
                        VelocityX = 50;
                    }
                    _sineTime = 0;
                }
                // X speed is set again from the final facing, so the patrol always moves at 50 in
                // the direction faced, including on the turning frame.
                if (FacesRight)
                {
                    VelocityX = 50;
                }
                else
                {
                    VelocityX = -50;
                }
                // With range arguments 100, 100 the enemy starts chasing; StateTime restarts for
                // the new state.
                if (CRPWithMe(player, 100, 100, true))
                {
                    EnemyState = State.Walking;
                    StateTime = 0;
                    _animationFinished = false;
                }
            }
            else if (EnemyState == State.JumpingBack)
            {
                // JumpingBack: a sine term is added to the current VelocityY before
                // MoveTowardsAndStopStrict heads for the saved spawn point.
                VelocityY += GetSineMovement(deltaTime, 30, 3, ref _sineTime);
                MoveTowardsAndStopStrict(_initialPositionX, _initialPositionY, false, 100, Align.center, 5);
                // Facing follows horizontal motion; a zero X velocity counts as facing right.
                if (VelocityX >= 0)
                {
                    FacesRight = true;
                }
                else
                {
                    FacesRight = false;
                }
                // Both velocities at zero is taken as arrival, which resets the sine and facing so
                // Standing patrols as it did at spawn.
                if (VelocityX == 0 && VelocityY == 0)
                {
                    EnemyState = State.Standing;
                    StateTime = 0;
                    _animationFinished = false;
                    _sineTime = 0;
                    FacesRight = _initialFacesRight;
                }
                // The re-engage range here is 50, 50, half of Standing's. It is checked after the
                // arrival test, so if both hold on one frame, Walking wins.
                if (CRPWithMe(player, 50, 50, true))
                {
                    EnemyState = State.Walking;
                    StateTime = 0;
                    _animationFinished = false;
                }
            }
            else if (EnemyState == State.Walking)
            {
                // Walking: the enemy faces the player, and the move target is its own X with the
                // player's Y, so it only moves vertically to line up.
                if (IamToTheRightSideOf(player))
                {
                    FacesRight = false;
                }
                else
                {
                    FacesRight = true;
                }
                MoveTowardsAndStopStrict(PositionX, player.PositionY, false, 200, Align.center, 10);
                // Once stopped, the dash direction is fixed from the player's side at this moment
                // and kept in _attackToTheRight for the whole PreparingAttack phase.
                if (VelocityX == 0 && VelocityY == 0)
                {
                    EnemyState = State.PreparingAttack;
                    StateTime = 0;
                    _animationFinished = false;
                    if (IamToTheRightSideOf(player))
                    {
                        _attackToTheRight = false;
                    }
                    else
                    {
                        _attackToTheRight = true;
                    }
                }
            }
            else if (EnemyState == State.PreparingAttack)
            {
                // PreparingAttack: a sideways dash, right at JUMP_VELOCITY and left at -300;
                // VelocityY is not set here and keeps the zero Walking stopped at.
                if (_attackToTheRight)
                {
                    VelocityX = JUMP_VELOCITY;
                    FacesRight = true;
                }
                else
                {
                    VelocityX = -300;
                    FacesRight = false;
                }
                // The state ends only when the "AttackPrep" completion callback has fired and more
                // than 0.5 seconds have passed.
                if (_animationFinished && StateTime > 0.5f)
                {
                    EnemyState = State.Attacking;
                    StateTime = 0;
                    _animationFinished = false;
                    SoundAssets.SoundAssets.PlaySound("monkBall");
                }
            }
            else if (EnemyState == State.Attacking)
            {
                // Attacking: the enemy holds still while "Attack" and _effect play; the completion
                // callback ends the state.
                VelocityX = 0;
                VelocityY = 0;
                if (_animationFinished)
                {
                    EnemyState = State.Laughing;
                    StateTime = 0;
                    _animationFinished = false;
                    // The enemy turns toward the player, so the Laughing branch backs it away from
                    // them.
                    if (IamToTheRightSideOf(player))
                    {
                        FacesRight = false;
                    }
                    else
                    {
                        FacesRight = true;
                    }
                }
            }
            else if (EnemyState == State.Block)
            {
                // Block: the enemy holds still until the BlockingA or BlockingB clip completes,
                // then returns to Standing without resetting _sineTime.
                VelocityX = 0;
                VelocityY = 0;
                if (_animationFinished)
                {
                    _animationFinished = false;
                    StateTime = 0;
                    EnemyState = State.Standing;
                }
            }
            else if (EnemyState == State.Laughing)
            {
                // _alreadySound limits the laugh sound to once per Laughing phase; it is cleared
                // on exit so the next phase plays it again.
                if (!_alreadySound)
                {
                    _alreadySound = true;
                    SoundAssets.SoundAssets.PlaySound("laughNesyks");
                }
                if (FacesRight)
                {
                    // Backs away from the player it faces, growing with time: facing right, 1 second in gives -50.
                    VelocityX = -50 * StateTime;
                }
                else
                {
                    // Facing left, 1 second in gives +50.
                    VelocityX = 50 * StateTime;
                }
                // After 1.8 seconds the back-off speed has reached about 90 (50 × 1.8) before the
                // enemy switches to flying home.
                if (StateTime > 1.8f)
                {
                    _alreadySound = false;
                    EnemyState = State.JumpingBack;
                    StateTime = 0;
                    _animationFinished = false;
                }
            }
            return ratsMade;
        }

        /// <summary>
        /// Applies gravity to the objects by type
        /// </summary>
        protected override void ApplyGravityByType(float deltaTime)
        {
        }

        /// <summary>
        /// Being pro-type of hit object
        /// </summary>
        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            // The condition is true when the shot is on the side the enemy faces, matching how
            // Walking uses IamToTheRightSideOf to face the player.
            if ((IamToTheRightSideOf(shot) && !FacesRight) || // shot is to the right and it's not facing right
                    (!IamToTheRightSideOf(shot) && FacesRight)) // shot is to the left and facing right
            {
                // FairyDash and LightningPotion go through the block, and so do shots that have
                // already collided. A blocked shot is marked collided without damage, so it is
                // used up, and _blockingB flips so blocks alternate between the two clips.
                if (shot.ShotType != Shot.Type.FairyDash && shot.ShotType != Shot.Type.LightningPotion && !shot.Collided) 
                {
                    EnemyState = State.Block;
                    StateTime = 0;
                    _animationFinished = false;
                    shot.Collided = true;
                    shot.InflictedDamage = false;
                    SoundAssets.SoundAssets.PlaySound("stompShort");
                    _blockingB = !_blockingB;
                    return;
                }
            }
            // Damage applies to shots that have not yet collided, and to LightningPotion even if
            // it has.
            if (!shot.Collided || shot.ShotType == Shot.Type.LightningPotion)
            {
                // When HitsToDie is 1 or less, none of these branches run.
                if (HitsToDie > 1)
                {
                    // This is the killing hit when HitsTaken has reached HitsToDie - 1, e.g. 4 of
                    // 5. While invincible, the enemy cannot die here.
                    if (HitsTaken >= HitsToDie - 1 && !Invincible)
                    {
                        Die(bossActive, true);
                        shot.Collided = true;
                        shot.CollisionHappenedHere = true;
                    }
                    else if (!Invincible && EnemyState != State.BeingInvoked)
                    {
                        // damageDependingOnShot returns true on every path, so a normal hit always
                        // uses up the shot.
                        shot.Collided = damageDependingOnShot(shot, bossActive);
                        shot.CollisionHappenedHere = true;
                    }
                    else if (EnemyState != State.BeingInvoked)
                    {
                        // While invincible and not being invoked, the shot is absorbed without
                        // damage.
                        shot.Collided = true;
                    }
                }
                if (shot.Collided)
                {
                    // InflictedDamage becomes true for any shot left collided, including one
                    // absorbed while invincible.
                    shot.InflictedDamage = true;
                }
            }
        }

        /// <summary>
        /// Damage dependnging on shot
        /// </summary>
        private bool damageDependingOnShot(Shot shot, bool bossActive)
        {
            // FairyDash and IceArrow count as two hits. With HitsToDie 5, HitsTaken 3 meets 3 >= 3
            // and the enemy dies; HitsTaken 2 rises to 4. The caller has already ruled out
            // HitsTaken >= HitsToDie - 1, so a single hit can at most reach that value, and the
            // next hit kills.
            if (shot.ShotType == Shot.Type.FairyDash || shot.ShotType == Shot.Type.IceArrow)
            {
                if (HitsTaken >= HitsToDie - 2)
                {
                    Die(bossActive, true);
                    return true;
                }
                HitsTaken++;
                HitsTaken++;
                Invincible = true;
                InvincibilityTime = 0;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                return true;
            }
            // Each non-lethal hit restarts the invincibility window that UpdateEnemy clears after
            // 1.8.
            HitsTaken++;
            Invincible = true;
            InvincibilityTime = 0;
            SoundAssets.SoundAssets.PlaySound("bossHurt");
            return true;
        }

        /// <summary>
        /// Detect collision by type 
        /// </summary>
        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            // All four flags are false, so no wall collision is ever reported for this enemy.
            return new bool[4];
        }

        /// <summary>
        /// Objects by type
        /// </summary>
        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            // Touching the player costs them 1 unless the enemy is dying or frozen. An Invisible
            // type hurts only while dying or attacking, and a Shadow type does not hurt while
            // being invoked.
            if (!Dying)
            {
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox()) && EnemyState != State.Frozen)
                {
                    if (CharacterType != Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking)
                    {
                        if (EnemyState != State.BeingInvoked || CharacterType != Type.Shadow)
                        {
                            player.BeingHit(1, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders the enemy by typoe
        /// </summary>
        protected override void RenderEnemyByType()
        {
            // _effect is kept at the main sprite's position, 0.01 lower on z and mirrored with it.
            // It is hidden every frame, and only the Attacking case shows it again.
            _effect.transform.position = new UnityEngine.Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.01f);
            _effect.Sprite.FlipX = Animator.Sprite.FlipX;
            _effect.gameObject.SetActive(false);
            switch (EnemyState)
            {
                case State.Standing:
                    // The clip follows vertical speed with a dead zone of ±20, e.g. VelocityY 25
                    // plays "FlyingUp". Up and down swap when NormalGravity is false.
                    if ((VelocityY > 20 && NormalGravity) || (VelocityY < -20 && !NormalGravity))
                    {
                        Animator.Play("FlyingUp");
                    }
                    else if ((VelocityY < -20 && NormalGravity) || (VelocityY > 20 && !NormalGravity))
                    {
                        Animator.Play("FlyingDown");
                    }
                    else
                    {
                        Animator.Play("FlyingFront");
                    }
                    break;
                case State.JumpingBack:
                    if ((VelocityY > 20 && NormalGravity) || (VelocityY < -20 && !NormalGravity))
                    {
                        Animator.Play("FlyingUp");
                    }
                    else if ((VelocityY < -20 && NormalGravity) || (VelocityY > 20 && !NormalGravity))
                    {
                        Animator.Play("FlyingDown");
                    }
                    else
                    {
                        Animator.Play("FlyingFront");
                    }
                    break;
                case State.Walking:
                    Animator.Play("Chasing");
                    break;
                // Rendering ends the invocation: after one "Attack" request, the enemy becomes
                // Standing and BeingInvoked is cleared, so UpdateEnemy stops returning early.
                case State.BeingInvoked:
                    Animator.Play("Attack");
                    EnemyState = State.Standing;
                    BeingInvoked = false;
                    break;
                case State.PreparingAttack:
                    // The clip and callback are requested only while _animationFinished is false;
                    // after the callback sets it, they are not requested again in this state.
                    if (!_animationFinished)
                    {
                        Animator.Play("AttackPrep");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                    }
                    break;
                case State.Laughing:
                    // Laughing ends on StateTime in UpdateEnemy, so the flag set by this callback
                    // does not end the state.
                    Animator.Play("Laughing");
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        _animationFinished = true;
                    };
                    break;
                case State.Attacking:
                    if (!_animationFinished)
                    {
                        Animator.Play("Attack");
                        Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                        // The effect clip starts together with the attack, and the effect stays
                        // visible for the whole Attacking state.
                        _effect.Play("AttackEffect");
                    }
                    _effect.gameObject.SetActive(true);
                    break;
                case State.Block:
                    // _blockingB, flipped on every block, picks the clip.
                    if (_blockingB)
                    {
                        Animator.Play("BlockingB");
                    }
                    else
                    {
                        Animator.Play("BlockingA");
                    }
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        _animationFinished = true;
                    };
                    break;
                case State.Hurting:
                    // When "Dying" completes, the state becomes Nothing and the trail is hidden.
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
