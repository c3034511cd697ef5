/*
 * Runs a spear-carrying enemy that paces back and forth, turns to face the player and thrusts
 * high, or low when the player crouches. UpdateEnemy drives the state machine and, once the
 * completion delegate from RenderEnemyByType sets _animationFinished, restores the state and timer
 * that the attack interrupted. Hit boxes are not stored: three hidden clones of the animator are
 * moved onto the enemy, play dedicated hitbox clips, and their sprite bounds become rects on each
 * check. HitsTaken counts damage and also picks the normal or W-prefixed clip set, and a fourth
 * clone shows the dropped spear during the death animations.
 */
using System;
using Assets.Scripts;
using static Assets.Scripts.Effects;
using Assets.Scripts.SoundAssets;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Assets.Scripts.enemies
{
    public class SpearShadow : Enemy
    {
        #region builders
        /// <summary>
        /// Shifts the start point by half the sprite width minus 8, and above the floor band also
        /// by half the height; near the floor, y only drops by 2.
        /// </summary>
        public SpearShadow(float startX, float startY, bool facesRight, bool gravity)
        {
            var template = GameObject.Find("SpearShadow");
            Animator = template.GetComponent<tk2dSpriteAnimator>();

            //Moving the SpriteGO so the object pivot is respected by his x, y
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                startX = startX + Animator.Sprite.GetBounds().size.x / 2 - 8;
                startY = startY + Animator.Sprite.GetBounds().size.y / 2;
            }
            else {
                startX = startX + Animator.Sprite.GetBounds().size.x / 2 - 8 ;
                startY = startY - 2;
            }

            tk2dSpriteAnimator clone = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);

            clone.gameObject.SetActive(true);
            clone.Play("Standing");
            Animator = clone;

            // The spear and the three hitbox probes are further copies of the active clone, kept
            // inactive. The probes are only used for their clips and bounds, and _spear is shown
            // during death.
            _spear = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            _spear.gameObject.SetActive(false);

            _boxes = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            _boxes.gameObject.SetActive(false);

            _boxes2 = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            _boxes2.gameObject.SetActive(false);

            _boxes3 = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            _boxes3.gameObject.SetActive(false);

            this.PositionX = startX; this.PositionY = startY;
            // Width is trimmed by 5, but height is padded by 2 relative to the current frame.
            this.Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5; this.Height = Animator.Sprite.CurrentSprite.GetBounds().size.y + 2;
            this.FacesRight = facesRight; this.UseNotCenteredShot = true;

            _shadowEffect = new ShadowEffect(Animator, 0.1f, 6, 0.5f, true);
        }
        #endregion


        #region Missing elements
        /// <summary>
        /// _forward true means walking along the facing direction and false means walking against
        /// it; ChangeFacing flips it together with FacesRight.
        /// </summary>
        private bool _animationFinished = false, _forward = false;
        /// <summary>
        /// _distanceAttackX is the horizontal range passed to CRPWithMe. _lastState and
        /// _lastStateTime hold what an attack interrupted, and _movementSpeed is the walking speed
        /// in both directions.
        /// </summary>
        private float _distanceAttackX = 170, _lastStateTime = 0, _movementSpeed = 30;
        private Enemy.State _lastState;
        private int _movements = 1;
        /// <summary>
        /// _boxes gives the shot-facing body box, _boxes2 the contact body box, _boxes3 the spear
        /// box, and _spear displays the dropped spear.
        /// </summary>
        private tk2dSpriteAnimator _boxes, _boxes2, _boxes3, _spear;
        private ShadowEffect _shadowEffect;

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive(false);
            _spear.gameObject.SetActive(false);
        }

        public override void DeleteAllEffects()
        {
            DeleteThis(_spear.gameObject);
            if (_shadowEffect != null) _shadowEffect.HideAll();
        }

        public override int UpdateEnemy(float deltaTime, Player player)
        {
            MarkToBeDeleted();

            // The trail updates with the StopUpdate value left by the previous frame; the flag is
            // then set to true, and only the attack branches below clear it, so it is false at the
            // next Update only after a frame that ended in an attack state.
            _shadowEffect.Update(deltaTime, Animator);
            _shadowEffect.StopUpdate = true;
            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }
            int weaponNumber = 0;

            // Ends the invincibility that damageDependingOnShot starts once InvincibilityTime
            // passes 1.8.
            if (InvincibilityTime > 1.8) Invincible = false;

            //******************** WALKING & WALKING AWAY **********************
            if (EnemyState == Enemy.State.Walking || EnemyState == Enemy.State.WalkingAway)
            {
                // The sign comes from comparing the two flags: equal values walk right and
                // different values walk left. Example: FacesRight false and _forward false give
                // +30, which is against the facing, so the state becomes WalkingAway.
                if ((FacesRight && _forward) || (!FacesRight && !_forward))
                    VelocityX = _movementSpeed;
                else
                    VelocityX = -_movementSpeed;

                if ((VelocityX > 0 && FacesRight) || (VelocityX < 0 && !FacesRight))
                    EnemyState = Enemy.State.Walking;
                else
                    EnemyState = Enemy.State.WalkingAway;

                // ChangeFacing flips FacesRight and _forward together, so the sign computed above
                // stays the same and only the Walking/WalkingAway label changes on the next frame.
                ChangeFacing(player);

                // State and timer are saved first so the attack can hand back the walk in
                // progress; a crouching or crouch-attacking player draws the low thrust,
                // AttackingB.
                if (CRPWithMe(player, _distanceAttackX, 60, true))
                {
                    _lastStateTime = StateTime;
                    _lastState = EnemyState;

										if (player.PlayerState != Player.PlayerStates.Crouch && player.PlayerState != Player.PlayerStates.AttackingCrouching)
                    {
                        EnemyState = Enemy.State.Attacking;
                        StateTime = 0;
                    }
                    else
                    {
                        EnemyState = Enemy.State.AttackingB;
                        StateTime = 0;
                    }
                }
                else if (StateTime > 1.5f)
                {
                    // After 1.5 without an attack, the next walk is reversed and the enemy pauses
                    // in Standing.
                    _forward =! _forward;
                    StateTime = 0;
                    EnemyState = State.Standing;
                }


            }
                //****************** //Attacking **************************
            else if (EnemyState == Enemy.State.Attacking)
            {
                _shadowEffect.StopUpdate = false;
                VelocityX = 0;

                // Set by the clip-completion callback.
                if (_animationFinished)
                {
                    // Restoring the saved state and time resumes the walk or stand where it was
                    // cut off, including how much of its 1.5 remained.
                    _animationFinished = false;
                    EnemyState = _lastState;
                    StateTime = _lastStateTime;
                }
            }
            //*************** STANDING *******************
            else if (EnemyState == Enemy.State.Standing)
            {
                VelocityX = 0;
                ChangeFacing(player);

                // A Standing attack also needs the enemy to face the player, tested with the same
                // side check that ChangeFacing uses just above.
                if (CRPWithMe(player, _distanceAttackX, 60, true) &&
                    (
                        (IamToTheRightSideOf(player) && !FacesRight) ||
                        (!IamToTheRightSideOf(player) && FacesRight)
                    )
                )
                {
                    _lastState = EnemyState;
                    _lastStateTime = StateTime;
                    if (player.PlayerState != Player.PlayerStates.Crouch && player.PlayerState != Player.PlayerStates.AttackingCrouching)
                    {
                        EnemyState = State.Attacking;
                    }
                    else
                    {
                        EnemyState = Enemy.State.AttackingB;
                    }
                }
                else if (StateTime > 1.5f)
                {
                    // After 1.5 of standing, walking resumes in the direction given by the
                    // _forward value toggled when the last walk ended.
                    EnemyState = State.Walking;
                    StateTime = 0;
                }
            }
                //***************** Attacking B ***************
            else if (EnemyState == Enemy.State.AttackingB)
            {
                
                _shadowEffect.StopUpdate = false;
                VelocityX = 0;
                if (_animationFinished)
                {
                    _animationFinished = false;
                    EnemyState = _lastState;
                    StateTime = _lastStateTime;
                }
            }

            // weaponNumber is never changed, so the method returns 0.
            return weaponNumber;
        }

        /// <summary>
        /// Turns toward the player when facing away. Flipping _forward with FacesRight keeps the
        /// world direction of the current walk unchanged.
        /// </summary>
        private void ChangeFacing(Player player)
        {
            if ((IamToTheRightSideOf(player) && FacesRight) || (!IamToTheRightSideOf(player) && !FacesRight))
            {
                FacesRight = !FacesRight;
                _forward = !_forward;
            }
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            
            this.ApplyGravity(deltaTime);
        }

        /// <summary>
        /// Shots are tested against the padded body box, and are ignored entirely when HitsToDie is
        /// 1 or less. Example with HitsToDie 3 and plain shots: HitsTaken goes 0 to 1, then 1 to 2
        /// once invincibility has ended, and the third hit finds 2 &gt;= 2 and kills.
        /// </summary>
        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            if (shot.GetRect().Overlaps(GetBodyHitBoxForGettingHit()) && HitsToDie > 1)
            {
                if (HitsTaken >= (HitsToDie-1) && !Invincible)
                {
                    Die(bossActive, true); //it says the boss has been killed true or false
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
                    // Shots during invincibility are absorbed without damage, except while
                    // BeingInvoked, when the shot is left alone.
                    if (EnemyState != State.BeingInvoked)
                        shot.Collided = true;
                    //Invincible Mode
                }

                if (shot.Collided)
                {
                    shot.InflictedDamage = true;
                }
            }
        }

        /// <summary>
        /// FairyDash and IceArrow count as two hits, and every path returns true. Example with
        /// HitsToDie 3 and HitsTaken 0: 0 &gt;= 1 fails, so HitsTaken becomes 2; any next hit then
        /// kills through BeingHitProType.
        /// </summary>
        private bool damageDependingOnShot(Shot shot, bool bossActive)
        {

            bool collided;
            if (shot.ShotType == Shot.Type.FairyDash || shot.ShotType == Shot.Type.IceArrow)
            {
                if (HitsTaken >= (HitsToDie - 2))
                {
                    Die(bossActive, true);
                    collided = true;
                }
                else
                {
                    HitsTaken += 2;
                    Invincible = true;
                    InvincibilityTime = 0;
                    SoundAssets.SoundAssets.PlaySound("bossHurt");
                    collided = true;
                }
            }
            else
            {
                HitsTaken += 1;
                Invincible = true;
                InvincibilityTime = 0;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                collided = true;
            }
            return collided;
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return Collisions.CheckCollisionWallsGeneral(deltaTime, this);
        }

        /// <summary>
        /// Builds the rect from the probe's local bounds around PositionX/PositionY, padded by 5 on
        /// each side. Example: bounds centred at x 0 with extents 8 give x = PositionX - 13 and
        /// width 26.
        /// </summary>
        private Rect GetBodyHitBoxForGettingHit()
        {
            //Collision Box Position Changed to Standard SpearShadow to avoid empty collisions
            _boxes.transform.position = new Vector3(Animator.transform.position.x,
               Animator.transform.position.y,
               _boxes.transform.position.z);


            _boxes.Play("Hitbox Body Global");
            FlipSpriteIfNecessary(_boxes.Sprite);

            var bounds = _boxes.Sprite.GetBounds();
            return new Rect
            {
                x = PositionX + bounds.center.x - bounds.extents.x - 5,
                y = PositionY + bounds.center.y - bounds.extents.y - 5,
                width = bounds.size.x + 10,
                height = bounds.size.y + 10
            };
        }
        /// <summary>
        /// Same box without padding, used only for contact damage against the player.
        /// </summary>
        private Rect GetBodyHitBox()
        {
            
            _boxes2.transform.position = new Vector3(Animator.transform.position.x,
                Animator.transform.position.y,
                _boxes2.transform.position.z);

            _boxes2.Play("Hitbox Body Global");
            FlipSpriteIfNecessary(_boxes2.Sprite);

            var bounds = _boxes2.Sprite.GetBounds();
            return new Rect
            {
                x = PositionX + bounds.center.x - bounds.extents.x,
                y = PositionY + bounds.center.y - bounds.extents.y,
                width = bounds.size.x,
                height = bounds.size.y
            };
        }

        private Rect GetSpearHitBox()
        {
            _boxes3.transform.position = new Vector3(
                Animator.transform.position.x,
                Animator.transform.position.y,
                _boxes3.transform.position.z);

            // The attack hitbox clips take over only after 0.1 into an attack. Each clip starts at
            // the main animator's ClipTimeSeconds, so the probe shows the frame matching the drawn
            // pose.
            if (EnemyState == Enemy.State.Attacking && StateTime > 0.1f)
            {   
                    var clip = _boxes3.GetClipByName("Hitbox Spear Attack Up");
                    _boxes3.Play(clip, Animator.ClipTimeSeconds,tk2dAnimatedSprite.DefaultFps);
            }
            else if (EnemyState == Enemy.State.AttackingB && StateTime > 0.1f)
            {
                    var clip = _boxes3.GetClipByName("Hitbox Spear Attack Down");
                    _boxes3.Play(clip,Animator.ClipTimeSeconds,tk2dAnimatedSprite.DefaultFps);
            }
            else
            {
                
            
                var clip = _boxes3.GetClipByName("Hitbox Spear Global");
                _boxes3.Play(clip,Animator.ClipTimeSeconds,tk2dAnimatedSprite.DefaultFps);
            }


            FlipSpriteIfNecessary(_boxes3.Sprite);

            var bounds = _boxes3.Sprite.GetBounds();
            var rect = new Rect
            {
                x = PositionX + bounds.center.x - bounds.extents.x,
                y = PositionY + bounds.center.y - bounds.extents.y,
                width = bounds.size.x,
                height = bounds.size.y
            };
            // A near-empty frame gives a rect under 1.1 wide or high, which is moved to the world
            // origin instead of sitting at the enemy.
            if (rect.width < 1.1f || rect.height < 1.1f)
            {
                rect.x = 0;
                rect.y =0;
            }
            return rect;
        }

        protected override void EnemyVSPlayerByType(Player player, System.Collections.Generic.List<Shot> shotList, System.Collections.Generic.List<Enemy> enemyList)
        {
            if (!Dying)
            {
                // Either the spear or the unpadded body can hurt the player, under the same
                // frozen, Invisible and Shadow rules as the body-only check.
                if (player.GetRectForGettingHit().Overlaps(GetSpearHitBox()) || player.GetRectForGettingHit().Overlaps(GetBodyHitBox()))
                {
                    if (EnemyState != State.Frozen)
                    {
                        //Silhouette no collision
                        if (CharacterType != Character.Type.Invisible || this.EnemyState == State.Die || this.EnemyState == State.Attacking)
                        {
                            //Character Shadow without collision when created
                            if (EnemyState != State.BeingInvoked || CharacterType != Character.Type.Shadow)
                            {
                                player.BeingHit(1, false);
                            }
                        }
                    }
                }
            }
        }



        protected override void RenderEnemyByType()
        {
            // HitsTaken 0 uses the plain clips and 1 uses the W-prefixed set; any other value
            // leaves the animator on whatever it last played.
            if (HitsTaken == 0)
            {

                switch (EnemyState)
                {
                    case State.Standing:
                        Animator.Play("Standing");
                        break;
                    case State.Walking:
                        Animator.Play("Walking");
                        break;
                    case State.WalkingAway:
                        Animator.Play("Walking");
                        break;
                    case State.BeingInvoked:
                        Animator.Play("Standing");
                        // Invocation ends on its first render by switching to Walking and clearing
                        // BeingInvoked.
                        EnemyState = State.Walking;
                        BeingInvoked = false;
                        break;
                    case State.Attacking:
												Animator.Play ("Attack Up");
												Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
													_animationFinished = true;
												};
                        break;
										case State.AttackingB:
												Animator.Play ("Attack Down");
												Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
													_animationFinished = true;
												};
                        break;
                    case State.Die:
                        Animator.Play("Dying B");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
                            EnemyState = State.Nothing;
                            _shadowEffect.HideAll();
                        };
                        // The spear is activated and placed at the enemy on every render of this
                        // state, so it follows PositionX/PositionY until the Dying B clip
                        // completes.
                        _spear.gameObject.SetActive(true);
                        _spear.transform.position = new Vector3(PositionX, PositionY, _spear.transform.position.z);
                        _spear.Play("Dying Spear B");
                        break;
                    case State.Hurting:
                        Animator.Play("Dying A");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
                            EnemyState = State.Die;
                        };
                        _spear.gameObject.SetActive(true);
                        _spear.transform.position = new Vector3(PositionX, PositionY, _spear.transform.position.z);
                        // Early in Hurting, before 0.3, the spear plays its A drop; after that it
                        // plays the B clip, which is also the one used in Die.
                        if (StateTime < 0.3f)
                        {
                            _spear.Play("Dying Spear A");
                        }
                        else
                        {
                            _spear.Play("Dying Spear B");
                        }

                        break;
                }
            }
            else if (HitsTaken == 1)
            {

                switch (EnemyState)
                {
                    case State.Standing:
                        Animator.Play("W Standing");
                        break;
                    case State.Walking:
                        Animator.Play("W Walking");
                        break;
                    case State.WalkingAway:
                        Animator.Play("W Walking");
                        break;
                    case State.BeingInvoked:
                        Animator.Play("W Standing");
                        EnemyState = State.Walking;
                        BeingInvoked = false;
                        break;
                    case State.Attacking:
                        Animator.Play("W Attack Up");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
                            _animationFinished = true;
                        };
                        break;
                    case State.AttackingB:

                        Animator.Play("W Attack Down");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
                            _animationFinished = true;
                        };
                        break;
                    case State.Die:
                        Animator.Play("Dying B");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
                            EnemyState = State.Nothing;
                            _shadowEffect.HideAll();
                        };
                        _spear.gameObject.SetActive(true);
                        _spear.transform.position = new Vector3(PositionX, PositionY, _spear.transform.position.z);
                        _spear.Play("Dying Spear B");
                        break;
                    case State.Hurting:
                        Animator.Play("Dying A");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y) {
                            EnemyState = State.Die;
                        };
                        _spear.gameObject.SetActive(true);
                        _spear.transform.position = new Vector3(PositionX, PositionY, _spear.transform.position.z);
                        if (StateTime < 0.3f)
                        {
                            _spear.Play("Dying Spear A");
                        }
                        else
                        {
                            _spear.Play("Dying Spear B");
                        }

                        break;
                }

            }
        }

        #endregion

    }
}
