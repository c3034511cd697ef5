/*
 * Drives a hopping enemy through a per-frame state machine in UpdateEnemy over EnemyState, with
 * _jumps counting landings from its small hops. Once two or more landings are counted, close-range
 * checks can trigger a short hop attack or a vertical jump. After five landings it alternates
 * between a headgrab leap, which latches onto the player's head on contact, and a long forward
 * jumping attack. Animation-completion callbacks set in RenderEnemyByType feed _animationFinished
 * back into UpdateEnemy, so several states wait for a clip to end. While riding the player,
 * gravity is skipped via _applyGravity, and crossing POS_LOWER_WORLD flips its gravity with a
 * push.
 */
using System.Collections.Generic;
using System;

using Assets.Scripts.SoundAssets;
using Rewired;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Assets.Scripts.enemies
{
    public class Jumper : Enemy
    {
        /// <summary>
        /// Counts completed Attacking clips. RenderEnemyByType plays the clip only while this is
        /// below 1, and every entry into Attacking resets it to 0, so each attack shows the clip
        /// once.
        /// </summary>
        private int _attacksMade;
        /// <summary>
        /// Set on every airborne frame of a small hop and consumed on landing, so _jumps rises by
        /// exactly one per landing rather than once per grounded frame.
        /// </summary>
        private bool _increaseJumps;
        /// <summary>
        /// Number of landings from small hops. A value above 1 also works as a one-shot launch
        /// trigger in the Jumping, JumpingAttack, Attacking and HeadgrabJump states. Each of these
        /// applies its vertical velocity and then sets this to 0, so the launch happens only once.
        /// </summary>
        private int _jumps;
        /// <summary>
        /// Toggled at the start of every small hop, so successive hops alternate right and left
        /// around the spawn point.
        /// </summary>
        private bool _moveRight = true;
        /// <summary>
        /// Reset to true at the start of each update. The head-riding states clear it for that
        /// frame so ApplyGravityByType skips gravity and landing logic.
        /// </summary>
        private bool _applyGravity = true;
        /// <summary>
        /// Set by clip-completion callbacks. Falling waits on it before the next hop, and
        /// HeadgrabAttack waits on it before jumping off.
        /// </summary>
        private bool _animationFinished = true;
        /// <summary>
        /// Alternates the five-landing special move: true picks HeadgrabJump, false picks
        /// JumpingAttack, and each choice flips it.
        /// </summary>
        private bool _grabThisTime = true;
        private bool _showEffect;
        /// <summary>
        /// Separate sprite for the headgrab attack effect. It is shown at _effectX/_effectY only
        /// during JumpingBack and hides itself when its clip ends.
        /// </summary>
        private tk2dSpriteAnimator _effect;
        private float _effectX;
        private float _effectY;
        /// <summary>
        /// Time spent landed in Falling while _jumps is 0 or 1. After 2 seconds it forces a
        /// headgrab so the enemy cannot idle forever without counting jumps.
        /// </summary>
        private float _timeStoppedInOneJumpOrLess;

        private Effects.ShadowEffect _shadowEffect;

        public Jumper(float startX, float startY, bool facesRight, bool gravity)
        {
            var template = GameObject.Find("Jumper");
            Animator = template.GetComponent<tk2dSpriteAnimator>();

            //Adapting where it's placed
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16f)
            {
                // X moves by half the sprite width plus 8 when facing right, or minus 8 when
                // facing left. A 40-wide sprite therefore spawns 28 or 12 units to the right. Y is
                // raised by half the height above POS_LOWER_WORLD + 16, otherwise lowered by 2.
                if (facesRight)
                {
                    startX += Animator.Sprite.GetBounds().size.x / 2 + 8f;
                }
                else
                {
                    startX += Animator.Sprite.GetBounds().size.x / 2 - 8f;
                }
                startY += Animator.Sprite.GetBounds().size.y / 2;
            }
            else
            {
                if (facesRight)
                {
                    startX += Animator.Sprite.GetBounds().size.x / 2 + 8f;
                }
                else
                {
                    startX += Animator.Sprite.GetBounds().size.x / 2 - 8f;
                }
                startY -= 2f;
            }

            //Instantiating the prefab of the enemy
            Animator = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            Animator.gameObject.SetActive(true);
            Animator.Play("StandingA");

            // Cloned from the enemy's own instance so it has the same clips, and kept inactive
            // until JumpingBack needs it.
            _effect = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            _effect.gameObject.SetActive(false);


            PositionX = startX;
            PositionY = startY;

            this.Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5f;
            // The hitbox is 5 units narrower and 8 units taller than the sprite frame.
            // DetectCollisionByType removes the extra 8 during small hops.
            this.Height = Animator.Sprite.CurrentSprite.GetBounds().size.y + 8f;
            this.FacesRight = facesRight;

            _shadowEffect = new Effects.ShadowEffect(Animator, 0.05f, 6, 0.1f, true);
        }

        protected override void HideAllElements()
        {
            this.Animator.gameObject.SetActive(false);
            _shadowEffect.HideAll();
        }

        public override void DeleteAllEffects()
        {
            if (_shadowEffect != null)
            {
                _shadowEffect.HideAll();
            }
        }

        /// <summary>
        /// The basic update for the enemy. Everything the boss has and the enemy shouldn't inherit goes here.
        /// </summary>
        public override int UpdateEnemy(float deltaTime, Player player)
        {
            // Runs before any early return, so it is reached on every update.
            MarkToBeDeleted();
            // Cleared again later in the same update by HeadgrabLoop and HeadgrabAttack, so
            // gravity is skipped only on frames spent on the player's head.
            _applyGravity = true;
            _shadowEffect.Update(deltaTime, Animator);
            ///The player shouldn't be able to interact with the boss in any way while transitioning between scenes
            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0.0f;
                VelocityY = 0.0f;

                return 0;
            }

            ControlFrozenState(deltaTime);

            // The invincibility set by damageDependingOnShot lasts until InvincibilityTime passes
            // 1.8.
            if (InvincibilityTime > 1.8f)
            {
                Invincible = false;
            }

            ///The player shouldn't be able to attack the boss while dying - And while he's frozen, he doesn't move at all
            if (EnemyState == State.Frozen)
            {
                VelocityY = 0.0f;
                VelocityX = 0.0f;
                return 0;
            }

            if (EnemyState == State.Falling)
            {
                // The next hop starts only after the landing clip's completion callback sets
                // _animationFinished. The enemy turns toward the player, hops up by 100 against
                // its gravity side, and drifts 20 units per second in the alternating direction.
                if (_animationFinished)
                {
                    _animationFinished = false;
                    EnemyState = State.JumpingSmall;
                    TurnDependingOnPosition(player);
                    if (NormalGravity)
                    {
                        VelocityY = 100.0f;
                    }
                    else
                    {
                        VelocityY = -100.0f;
                    }
                    _moveRight = !_moveRight;
                    if (_moveRight)
                    {
                        VelocityX = 20.0f;
                    }
                    else
                    {
                        VelocityX = -20.0f;
                    }
                }
                //Headgrab will take place whenever this doesn't happen for a certain period of time
                else if(_jumps <= 1)
                {
                    // _jumps is set to 2 so HeadgrabJump's launch branch (_jumps > 1) fires on the
                    // next update.
                    _timeStoppedInOneJumpOrLess += deltaTime;
                    if(_timeStoppedInOneJumpOrLess > 2.0f)
                    {
                        EnemyState = State.HeadgrabJump;
                        _grabThisTime = false;
                        _jumps = 2;
                        _timeStoppedInOneJumpOrLess = 0f;
                    }
                }
                else
                {
                    // The idle timer is reset whenever two or more landings are already counted.
                    _timeStoppedInOneJumpOrLess = 0f;
                }
            }
            //If the Player is near he'll start falling
            //If the player is standing on the platform he'll start jumping
            else if (EnemyState == State.JumpingSmall)
            {
                // This check is made before the landing logic, so while it holds the enemy goes to
                // StandingDanger and this frame's landing is not counted.
                if (CRPWithMe(player, 200f, 200f, false))
                {
                    EnemyState = State.StandingDanger;
                }
                else {
                    if (Grounded)
                    {
                        // On landing, horizontal speed stops and the enemy waits in Falling for
                        // the landing clip. The landing counts toward _jumps only if an airborne
                        // frame came before it.
                        VelocityX = 0.0f;
                        EnemyState = State.Falling;
                        _animationFinished = false;

                        if(_increaseJumps)
                        {
                            _increaseJumps = false;
                            _jumps++;
                        }
                    }
                    else
                    {
                        _increaseJumps = true;
                        if (_moveRight)
                        {
                            VelocityX = 20.0f;
                        }
                        else
                        {
                            VelocityX = -20.0f;
                        }
                    }

                    // The later checks can overwrite the Falling state set just above, in priority
                    // order: close-range attack, vertical jump, then the two five-landing moves.
                    // All of them need at least two counted landings.
                    if (Grounded && CRPWithMe(player, 80f, 40f, true) && _jumps > 1)
                    {
                        _attacksMade = 0;
                        EnemyState = State.Attacking;
                        VelocityX = 0;
                        _timeStoppedInOneJumpOrLess = 0f;
                    }
                    else if(CRPWithMe(player, 20f, 200f, true) && _jumps > 1)
                    {
                        EnemyState = State.Jumping;
                        VelocityX = 0;
                        _timeStoppedInOneJumpOrLess = 0f;
                    }
                    else if(Grounded && _jumps >= 5 && _grabThisTime)
                    {
                        // For example, the fifth landing picks HeadgrabJump. The launch resets
                        // _jumps, so JumpingAttack is picked only after another five landings.
                        EnemyState = State.HeadgrabJump;
                        _grabThisTime = false;
                        _timeStoppedInOneJumpOrLess = 0f;
                    }
                    else if (Grounded && _jumps >= 5 && !_grabThisTime)
                    {
                        EnemyState = State.JumpingAttack;
                        _grabThisTime = true;
                        // StateTime is reset so JumpingAttack's 0.4 s timer starts now.
                        StateTime = 0f;
                        _timeStoppedInOneJumpOrLess = 0f;
                    }
                }
            }
            else if (EnemyState == State.Jumping)
            {
                if (_jumps > 1)
                {
                    // Launches once with JUMP_VELOCITY against the current gravity, then waits for
                    // the landing. The gravity flip in ApplyGravity can also end this state.
                    if (NormalGravity)
                    {
                        VelocityY = JUMP_VELOCITY;
                    }
                    else
                    {
                        VelocityY = -JUMP_VELOCITY;
                    }
                    _jumps = 0;
                }
                else if (Grounded)
                {
                    EnemyState = State.JumpingSmall;
                }
            }
            else if(EnemyState == State.JumpingAttack)
            {
                //The speed of the big jump is defined right here
                if (FacesRight)
                {
                    VelocityX = 160f;
                }
                else
                {
                    VelocityX = -160f;
                }

                // Launches once at 260 from the ground. After 0.4 s it hands over to Attacking
                // while still airborne. _jumps is already 0 by then, so Attacking adds no second
                // hop; it keeps moving forward and returns to JumpingSmall on landing.
                if (Grounded && _jumps > 1)
                {
                    if (NormalGravity)
                    {
                        VelocityY = 260.0f;
                    }
                    else
                    {
                        VelocityY = -260.0f;
                    }
                    _jumps = 0;
                }
                else if(StateTime > 0.4f)
                {
                    EnemyState = State.Attacking;
                    _attacksMade = 0;
                }
            }
            else if (EnemyState == State.Attacking)
            {
                VelocityX = 0;
                // When Attacking is entered from a small hop with more than one landing, it first
                // hops at 160. While airborne it moves forward at 160. On landing it resets the
                // counter and goes back to small hops.
                if (Grounded && _jumps > 1)
                {
                    if (NormalGravity)
                    {
                        VelocityY = 160.0f;
                    }
                    else
                    {
                        VelocityY = -160.0f;
                    }
                    _jumps = 0;
                }
                else if (!Grounded)
                {
                    if (FacesRight)
                    {
                        VelocityX = 160f;
                    }
                    else
                    {
                        VelocityX = -160f;
                    }
                }
                else if (Grounded)
                {
                    VelocityX = 0;
                    EnemyState = State.JumpingSmall;
                    _jumps = 0;
                }
            }
            else if(EnemyState == State.HeadgrabJump)
            {
                // The leap height grows with horizontal distance: 100 units from the player gives
                // a vertical speed of 150 + 140 = 290.
                float _distFromPlayer = System.Math.Abs(PositionX - player.PositionX);

                if (FacesRight)
                {
                    VelocityX = 120f;
                }
                else
                {
                    VelocityX = -120f;
                }

                if (_jumps > 1)
                {
                    _jumps = 0;
                    if (NormalGravity)
                    {
                        VelocityY = 150.0f + _distFromPlayer * 1.4f;
                    }
                    else
                    {
                        VelocityY = -150.0f - _distFromPlayer * 1.4f;
                    }
                }

                // The leap ends only on the ground with near-zero vertical speed. A missed grab
                // lands in StandingDanger.
                if(Grounded && System.Math.Abs(VelocityY) < 20f)
                {
                    EnemyState = State.StandingDanger;
                }
            }
            else if(EnemyState == State.HeadgrabLoop)
            {
                // Entered when EnemyVSPlayerByType grabs the player. The enemy holds the player
                // for up to 4.3 s of GrabbedTime, then switches to HeadgrabAttack. If the grab is
                // released earlier, it drops off instead.
                if(player.Grabbed && player.GrabbedTime < 4.3f)
                {
                    VelocityX = 0f;
                    VelocityY = 0f;
                    // Gravity is copied from the player so PositionInHead places the sprite on the
                    // correct side of the player.
                    NormalGravity = player.NormalGravity;
                    PositionInHead(player);

                    // The player's horizontal speed is zeroed every frame of the hold, so the
                    // player cannot walk while grabbed.
                    player.VelocityX = 0f;
                    _applyGravity = false;
                }
                else if(player.Grabbed && player.GrabbedTime > 4.3f)
                {
                    // _animationFinished is cleared so HeadgrabAttack stays on the head until the
                    // attack clip's callback sets it again.
                    EnemyState = State.HeadgrabAttack;
                    _animationFinished = false;
                }
                else if(!player.Grabbed)
                {
                    EnemyState = State.HeadgrabFalling;
                }
            }
            else if(EnemyState == State.HeadgrabFalling)
            {
                FinishingGrab(player);
            }
            else if(EnemyState == State.HeadgrabAttack)
            {
                if(!_animationFinished)
                {
                    VelocityX = 0f;
                    VelocityY = 0f;
                    PositionInHead(player);

                    player.VelocityX = 0f;
                    _applyGravity = false;
                }
                else if (_animationFinished)
                {
                    // The effect position is taken from the transform, because PositionInHead
                    // moves the transform directly rather than PositionX/PositionY.
                    _showEffect = true;
                    EnemyState = State.JumpingBack;
                    _effectX = this.Animator.transform.position.x;
                    _effectY = this.Animator.transform.position.y;
                }

                // Checked last, so a release overrides the jump-back chosen above and cancels the
                // effect even on the same frame.
                if (!player.Grabbed)
                {
                    _showEffect = false;
                    EnemyState = State.HeadgrabFalling;
                }
            }
            else if(EnemyState == State.JumpingBack)
            {
                FinishingGrab(player);
            }
            //Else the jumper stays still in case there's no player near
            else if (EnemyState == State.Standing || EnemyState == State.Nothing)
            {
                // Wakes only when the player is ahead in the facing direction and less than 166
                // units away horizontally. A player behind it is ignored at any distance.
                if (FacesRight && player.PositionX > PositionX && Math.Abs(player.PositionX - PositionX) < 166f ||
                    !FacesRight && player.PositionX < PositionX && Math.Abs(player.PositionX - PositionX) < 166f)
                {
                    EnemyState = State.JumpingSmall;
                }
                VelocityX = 0;
            }
            else if (EnemyState == State.StandingDanger)
            {
                VelocityX = 0;

                // Unlike Standing, this state turns toward the player first, so the two range
                // checks use the updated facing.
                TurnDependingOnPosition(player);

                if(CRPWithMe(player, 166f, 150f, true))
                {
                    EnemyState = State.JumpingSmall;
                }
                else if(CRPWithMe(player, 230f, 230f, false))
                {
                    EnemyState = State.Standing;
                }
            }

            return 0;
        }

        protected override void ApplyGravity(float deltaTime)
        {
            // Gravity is added to the velocity first. The side check then runs only when the
            // bottom edge has crossed POS_LOWER_WORLD relative to the current gravity.
            AddGravityToVelocity(deltaTime);

            if (PositionY - Height / 2f < MainGameScript2.POS_LOWER_WORLD)
            {
                if (NormalGravity)
                {
                    // Crossing into the lower world flips gravity, applies the player's jump
                    // velocity away from the boundary, and counts as grounded. A vertical jump in
                    // progress is turned back into small hops. The else branch mirrors this for
                    // the upper world.
                    NormalGravity = false;
                    VelocityY = -Player.JUMPVELOCITY;
                    Grounded = true;
                    if (EnemyState == State.Jumping)
                    {
                        EnemyState = State.JumpingSmall;
                    }
                }
            }
            else
            {
                if (!NormalGravity)
                {
                    NormalGravity = true;
                    VelocityY = Player.JUMPVELOCITY;
                    Grounded = true;
                    if (EnemyState == State.Jumping)
                    {
                        EnemyState = State.JumpingSmall;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the enemy opposite its facing at 120. On the ground it clears the counter and goes
        /// to StandingDanger. In the air with zero vertical speed, which is the case right after
        /// riding the head, it gets a 90 push away from its gravity side.
        /// </summary>
        private void FinishingGrab(Player player)
        {
            if (FacesRight)
            {
                VelocityX = -120f;
            }
            else
            {
                VelocityX = 120f;
            }

            if (Grounded)
            {
                _jumps = 0;
                EnemyState = State.StandingDanger;
            }
            else if (!Grounded && VelocityY == 0)
            {
                if (NormalGravity)
                {
                    VelocityY = 90f;
                }
                else
                {
                    VelocityY = -90f;
                }
            }

            // The player is released on every call, including frames still spent in the air.
            player.Grabbed = false;
        }

        /// <summary>
        /// Places the sprite 4 units behind the player's X (on the side opposite the facing) and 10
        /// units over the head on the current gravity side. Only the transform moves; PositionX and
        /// PositionY keep their values.
        /// </summary>
        private void PositionInHead(Player player)
        {
            float newX = 0f;
            float newY = 0f;

            if (FacesRight)
            {
                newX = player.PositionX - 4f;
            }
            else
            {
                newX = player.PositionX + 4f;
            }

            if (NormalGravity)
            {
                newY = player.PositionY + 10f;
            }
            else
            {
                newY = player.PositionY - 10f;
            }

            this.Animator.transform.position = new Vector3(newX, newY, this.Animator.transform.position.z);
        }

        private void TurnDependingOnPosition(Player player)
        {
            // When the X positions are equal, the enemy faces right.
            if(player.PositionX < PositionX)
            {
                FacesRight = false;
            }
            else
            {
                FacesRight = true;
            }
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            // Skipped on frames where a headgrab state cleared _applyGravity, so the enemy does
            // not fall off the head.
            if (_applyGravity)
            {
                ApplyGravity(deltaTime);
            }
        }

        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            // Only enemies that need more than one hit react to shots. For HitsToDie 3, the hit
            // arriving with HitsTaken at 2 kills it. Shots landing while invincible are absorbed
            // without damage, and shots during invocation are ignored.
            if (HitsToDie > 1)
            {
                if (HitsTaken >= HitsToDie - 1 && !Invincible)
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
                else if (EnemyState != State.BeingInvoked)
                {
                    shot.Collided = true;
                }

                // A shot that collided is also flagged as having inflicted damage, including shots
                // absorbed while invincible.
                if (shot.Collided)
                {
                    shot.InflictedDamage = true;
                }
            }
        }

        /// <summary>
        /// Always returns true. FairyDash and IceArrow count as two hits. For example, with
        /// HitsToDie 4 and HitsTaken 1, a dash raises HitsTaken to 3, and the next ordinary hit
        /// then meets the kill check in BeingHitProType. Every non-lethal hit starts a fresh
        /// invincibility window and plays the hurt sound.
        /// </summary>
        private bool damageDependingOnShot(Shot shot, bool bossActive)
        {
            bool ret;

            if ((shot.ShotType == Shot.Type.FairyDash) || (shot.ShotType == Shot.Type.IceArrow))
            {
                // A double hit that would reach or pass the limit kills immediately instead of
                // adding two.
                if (HitsTaken >= HitsToDie - 2)
                {
                    Die(bossActive, true);
                    ret = true;
                }
                else
                {
                    HitsTaken++;
                    HitsTaken++;
                    this.Invincible = true;
                    InvincibilityTime = 0.0f;
                    SoundAssets.SoundAssets.PlaySound("bossHurt");
                    ret = true;
                }
            }
            else
            {
                HitsTaken++;
                this.Invincible = true;
                InvincibilityTime = 0.0f;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                ret = true;
            }

            return ret;
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            float enemyHeight = Height;
            float enemyWidth = Width;
            float enemyVelocityX = VelocityX;

            if (EnemyState == State.JumpingSmall)
            {
                // During small hops the wall check uses a hitbox 8 units shorter, and the height
                // is restored right after so nothing else sees the smaller value.
                Height -= 8f;
            }

            var EnemyCollisions = Collisions.CheckCollisionWallsGeneral(deltaTime, this);

            if (EnemyState == State.JumpingSmall)
            {
                Height = enemyHeight;
            }

            return EnemyCollisions;
        }

        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (!Dying)
            {
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox()) && EnemyState != State.Frozen)
                {
                    if (!(CharacterType == Character.Type.Invisible) || EnemyState == State.Die || EnemyState == State.Attacking)
                    {
                        // Touching the enemy in any headgrab state or during invocation never
                        // hurts. JumpingBack hurts only while the attack effect is shown.
                        if (!(this.EnemyState == State.BeingInvoked || EnemyState == State.HeadgrabJump ||
                            EnemyState == State.HeadgrabLoop || EnemyState == State.HeadgrabAttack ||
                            EnemyState == State.HeadgrabFalling))
                        {
                            if (!(EnemyState == State.JumpingBack && !_showEffect))
                            {
                                player.BeingHit(1, false);
                            }
                        }
                        else if (EnemyState == State.HeadgrabJump && player.LifeCounter.CurrentLifes > 0 &&
                            player.PlayerState != Player.PlayerStates.Waking)
                        {
                            // A grab happens only during the leap, and only if the player still
                            // has lives and is not waking up. It starts the HeadgrabLoop hold.
                            player.Grabbed = true;
                            EnemyState = State.HeadgrabLoop;
                        }
                    }
                }
            }
            else
            {
                // A dying enemy releases any grab on every call, so the player cannot stay held by
                // it.
                player.Grabbed = false;
            }
        }

        protected override void RenderEnemyByType()
        {
            switch (this.EnemyState)
            {
                case State.Standing:
                    Animator.Play("StandingA");
                    Animator.AnimationCompleted=delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;

                case State.StandingDanger:
                    Animator.Play("StandingB");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;

                case State.Hurting:
                    Animator.Play("Dying");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        EnemyState = State.Nothing;
                        _shadowEffect.HideAll();
                    };
                    break;

                case State.Walking:
                    Animator.Play("StandingA");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;

                case State.BeingInvoked:
                    Animator.Play("StandingA");
                    EnemyState = State.Standing;
                    BeingInvoked = false;
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;

                case State.Attacking:
                    // The attack clip plays only until its first completion, so repeated render
                    // calls in Attacking do not restart it.
                    if (_attacksMade < 1)
                    {
                        Animator.Play("Attacking");
                        Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            _attacksMade++;
                        };
                    }
                    break;

                case State.Jumping:
                    Animator.Play("JumpingVert");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;

                case State.JumpingSmall:
                    Animator.Play("Jumping");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;

                case State.Falling:
                    Animator.Play("JumpingStanding");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;

                case State.JumpingAttack:
                    Animator.Play("JumpingFront");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;

                case State.JumpingBack:
                    // The effect sprite is shown at the position recorded when the head attack
                    // ended, mirrored to match the enemy's flip. It deactivates itself and clears
                    // _showEffect when its clip completes.
                    if (_showEffect)
                    {
                        _effect.gameObject.SetActive(true);
                        _effect.transform.position = new Vector3(_effectX, _effectY, Animator.transform.position.z);
                        _effect.Play("HeadgrabAttackEffect");
                        _effect.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            _showEffect = false;
                            _effect.gameObject.SetActive(false);
                        };
                        _effect.Sprite.FlipX = this.Animator.Sprite.FlipX;
                        _effect.Sprite.FlipY = this.Animator.Sprite.FlipY;
                    }
                    
                    Animator.Play("JumpingBack");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };

                    break;
                case State.HeadgrabAttack:
                    Animator.Play("HeadgrabAttack");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                       _animationFinished = true;
                    };
                    break;
                case State.HeadgrabFalling:
                    Animator.Play("HeadgrabFalling");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;
                case State.HeadgrabJump:
                    Animator.Play("HeadgrabJump");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;
                case State.HeadgrabLoop:
                    Animator.Play("HeadgrabLoop");
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        _animationFinished = true;
                    };
                    break;
            }
        }

    }
}
