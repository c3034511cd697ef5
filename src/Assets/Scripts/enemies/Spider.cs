/*
 * A ground enemy that patrols back and forth around its spawn point and lunges at a player
 * standing close in front of it. In climbing mode it instead bobs up and down on a thread until
 * the player, or any shot, touches that thread, and then it turns into the walking spider.
 * UpdateEnemy only sets velocities and EnemyState, choosing by CharacterType. RenderEnemyByType
 * then plays the animation that matches the state and, while climbing, clips the thread sprite to
 * the current drop. NormalGravity decides which side of the anchor height _initialY the climbing
 * range lies on. _diffInitialPos and _goesDown carry the patrol and climb direction from one
 * update to the next.
 */
using UnityEngine;
using Assets.Scripts.SoundAssets;
using System.Collections.Generic;

namespace Assets.Scripts.enemies
{
    public class Spider : Enemy
    {
        private const float ATTACK_SPIDER = 100;        //If the player is at this distance the spider attacks
        private const float DISTANCE_ATTACK_SPIDER = 100;   //This indicates to where the spider will attack
        private tk2dSpriteAnimator _auxAnimator;

        private bool _goesDown = true;    //When climbing, if true the spider will go down; if false be will go up

        private bool _animationFinished = false;

        private tk2dClippedSprite _thread;

		/// <summary>
		/// Counts update calls rather than distance: it changes by 1 per walking update and by 2
		/// per running update. At ±100 the spider turns around, so its patrol covers 200 counts
		/// around the point where it started.
		/// </summary>
		private float _diffInitialPos = 0f;		//The difference between the spider's initial position and its position while walking

		private float _attackHereX;				//The position were the spider is going to attack
        /// <summary>
        /// Anchor height for climbing: the spider's spawn Y after centring, which the climb range,
        /// the web rectangle and the thread clip are all measured from.
        /// </summary>
        private float _initialY;

        public Spider(float startX, float startY, bool facesRight, bool gravity)
        {
            GameObject template = GameObject.Find("Spider");
            Animator = template.GetComponent<tk2dSpriteAnimator>();

            // Spawns more than 16 units above POS_LOWER_WORLD use normal gravity, and anything
            // lower uses inverted gravity. Both branches shift the start by half the sprite
            // bounds.
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                startX += Animator.Sprite.GetBounds().size.x / 2 ;
                startY += Animator.Sprite.GetBounds().size.y / 2;
                NormalGravity = true;
            }
            else
            {
                startX += Animator.Sprite.GetBounds().size.x / 2;
                startY += Animator.Sprite.GetBounds().size.y / 2;
                NormalGravity = false;

            }

            // The scene's "Spider" and "SpiderThread" objects are only templates; each spider gets
            // its own instantiated animator and thread.
            Animator = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            Animator.gameObject.SetActive(true);
            Animator.Play("Walking");

            template = GameObject.Find("SpiderThread");

            _thread = template.GetComponent<tk2dClippedSprite>();
            _thread = Object.Instantiate(_thread, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            var rect = _thread.ClipRect;
            // The clip rect's y is set to 0 here; CalculateAndShowThread overwrites it before the
            // thread is first shown.
            rect.y = 0;
            _thread.ClipRect = rect;

            _thread.gameObject.SetActive(false); 

            // The thread sits 16 units below the centre under normal gravity and 20 units above it
            // under inverted gravity. It is placed 0.01 further along z than the spider.
            if (NormalGravity)
            {
                _thread.transform.position = (new Vector3(startX, startY-25 + 9, Animator.transform.position.z + 0.01f));
            }
            else
            {
                _thread.transform.position = (new Vector3(startX, startY + 25 - 5, Animator.transform.position.z + 0.01f));
            }
                

            PositionX = startX;
            PositionY = startY;
            _initialY = startY;
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x-5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = facesRight;

        }

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive(false);
            _thread.gameObject.SetActive(false);
        }

        //When the spider is climbing this returns the web where the player has to stand to break it
        public Rect GetSpiderWebRect()
        {
            // A 1-unit-wide strip running from the spider to its anchor. For example, with
            // _initialY 200 and PositionY 170 under normal gravity, the rect starts at y 170 with
            // height 30.
            Rect webRect;

            if (NormalGravity)
            {
                webRect = new Rect(PositionX, PositionY, 1, _initialY - PositionY);
            }
            else
            {
                webRect = new Rect(PositionX, _initialY, 1, PositionY - _initialY);
            }
            
            return webRect;
        }

        public override int UpdateEnemy(float deltaTime, Player player)
        {
            MarkToBeDeleted();

            // Walking and lunging run only for the plain Spider type; ClimbingSpider only climbs,
            // and every path returns 0.
            if (this.CharacterType == Character.Type.Spider)
            {

                if (Dying || !CanMove || BeingInvoked)
                {
                    VelocityX = 0;
                    VelocityY = 0;
                    return 0;
                }
                else
                {
                    // While InvincibilityTime is 1.8 or less the spider is held still; once it
                    // passes 1.8 the Invincible flag clears and movement resumes.
                    if (InvincibilityTime > 1.8f)
                    {
                        Invincible = false;
                    }
                    else
                    {
                        VelocityY = 0;
                        VelocityX = 0;
                        return 0;
                    }

                    if (EnemyState == State.Frozen)
                    {
                        VelocityY = 0;
                        VelocityX = 0;
                        return 0;
                    }
                    else if (EnemyState == State.Walking)
                    {
                        if (!FacesRight)
                        {
							_diffInitialPos --;
                            VelocityX = -50;

							if (-100f >= _diffInitialPos)
                            {
                                FacesRight = true;
                                StateTime = 0;
                            }

							// Attacks only when the player is ahead on the facing side, less than
							// DISTANCE_ATTACK_SPIDER (100) away horizontally and within 50
							// vertically. StateTime must also exceed 0.2, so a spider that has
							// just turned cannot lunge at once.
							if ((PositionX - player.PositionX) < DISTANCE_ATTACK_SPIDER && (PositionX - player.PositionX) > 0 && System.Math.Abs(PositionY - player.PositionY) < 50 && (StateTime > 0.2f))
                            {
                                EnemyState = State.Running;
                                StateTime = 0;
                                SoundAssets.SoundAssets.PlaySound("spider");
                            }
                        }
                        else if (FacesRight)
                        {
							_diffInitialPos ++;
							VelocityX = 50;

							if (_diffInitialPos >= 100f)
                            {
                                FacesRight = false;
                                StateTime = 0;
                            }

							if ((player.PositionX - PositionX) < DISTANCE_ATTACK_SPIDER && (player.PositionX - PositionX) > 0 && System.Math.Abs(PositionY - player.PositionY) < 50 && (StateTime > 0.2f))
                            {
                                EnemyState = State.Running;
                                StateTime = 0;
                                SoundAssets.SoundAssets.PlaySound("spider");
                            }
                        }
                    }
                    else if(EnemyState == State.Running)
                    {
						// The target is re-read every update, so the lunge follows the player and
						// ends as soon as the spider reaches or passes the player's current X.
						_attackHereX = player.PositionX;
						
						if (!FacesRight)
						{
							_diffInitialPos -= 2f;
							VelocityX = -100f;

							if (PositionX <= _attackHereX)
							{
								EnemyState = State.Walking;
								StateTime = 0;
							}
						}
						else
						{
							_diffInitialPos += 2f;
							VelocityX = 100f;

							if (PositionX >= _attackHereX)
							{
								EnemyState = State.Walking;
								StateTime = 0;
							}
						}

						if (StateTime > 1)
						{
                            // After one second the lunge slows by |1.5 - StateTime|. At StateTime
                            // 1.2 the speed is 100 × 0.3 = 30; at 1.495 it is 0.5, which is below
                            // 1, so the spider returns to walking.
                            VelocityX *=  System.Math.Abs(1.5f-StateTime);
                            if (System.Math.Abs(VelocityX) < 1)
                            {
                                EnemyState = State.Walking;
                                StateTime = 0;

                            }

                        }
                    }
                }
            }
            else if (this.CharacterType == Character.Type.ClimbingSpider)
            {
                Climb(player);
            }

            return 0;
        }

        /// <summary>
        /// Climbing range under normal gravity is from _initialY down to _initialY - 50; under
        /// inverted gravity it is from _initialY up to _initialY + 50. Movement is at 50 units per
        /// second, and direction flips at each end.
        /// </summary>
        private void Climb(Player player)
        {
            if (!Dying)
            {
                EnemyState = State.Climbing;
                LookAtCharacter(player);

                if (NormalGravity)
                {
                    // A spider more than 10 above its anchor is snapped back to 10 below it, so it
                    // cannot climb off the top of its thread.
                    if (PositionY > _initialY + 10)
                    {
                        PositionY = _initialY - 10;
                    }

                    if (_goesDown)
                    {
                        if (PositionY > _initialY - 50)
                        {
                            VelocityY = -50;
                        }
                        else
                        {
                            _goesDown = false;
                        }
                    }
                    else
                    {
                        if (PositionY < _initialY)
                        {
                            VelocityY = 50;
                        }
                        else
                        {
                            _goesDown = true;
                        }
                    }
                }
                else
                {
                    // Mirror of the normal-gravity snap: more than 10 below the anchor snaps to 10
                    // above it.
                    if (PositionY < _initialY - 10)
                    {
                        PositionY = _initialY + 10;
                    }

                    if (_goesDown)
                    {
                        if (PositionY > _initialY )
                        {
                            VelocityY = -50;
                        }
                        else
                        {
                            _goesDown = false;
                        }
                    }
                    else
                    {
                        if (PositionY < _initialY + 50)
                        {
                            VelocityY = 50;
                        }
                        else
                        {
                            _goesDown = true;
                        }
                    }
                }
            }
            else
            {
                VelocityX = 0;
                VelocityY = 0;
            }
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            ApplyGravity(deltaTime);
        }

        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            // Dies only to its first damaging hit (HitsToDie == 1), and not while invincible or
            // being invoked. In any other case the shot is left untouched.
            if (HitsToDie == 1 && !Invincible && EnemyState != State.BeingInvoked)
            {
                Die(bossActive, true);
                shot.Collided = true;
                shot.InflictedDamage = true;
                shot.CollisionHappenedHere = true;
            }
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            //This one is a special call because walls are different. So we use a special method of checking collisions.
            bool[] collisions = Collisions.CheckCollisionWallsGeneral(deltaTime, this);

            // Wall hits flip the climb direction. In this code collisions[2] forces the spider
            // downward and collisions[3] forces it upward.
            if (EnemyState == State.Climbing && collisions[2])
            {
                _goesDown = true;
            }
            else if (EnemyState == State.Climbing && collisions[3])
            {
                _goesDown = false;
            }

            return collisions;
        }

        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (!Dying)
            {
                // Body contact hurts the player unless the spider is frozen or being invoked. Only
                // when there is no body contact does a climbing spider check its web.
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox()) && EnemyState != State.Frozen)
                {
                    if(EnemyState != State.BeingInvoked)
                    {
                        player.BeingHit(1, false);
                    }
                }
                else if ( EnemyState == State.Climbing)
                {
                    if (player.GetRectForGettingHit().Overlaps(GetSpiderWebRect()))
                    {
                        // Touching the web turns the climbing spider into a walking Spider.
                        // Resetting _diffInitialPos makes it patrol around the spot where it was
                        // knocked down, while _initialY keeps its old value.
                        CharacterType = Character.Type.Spider;
                        EnemyState = State.Walking;
                        _diffInitialPos = 0;
                        BeingInvoked = false;
                    }
                    else
                    {
                        // Any shot overlapping the web has the same effect as the player touching
                        // it. Every shot is checked, so several overlapping shots simply repeat
                        // the same switch.
                        for (int i = 0; i < shotList.Count; i++)
                        {
                            Shot tempShot = shotList[i];

                            if(tempShot.GetRect().Overlaps(GetSpiderWebRect()))
                            {
                                CharacterType = Character.Type.Spider;
                                EnemyState = State.Walking;
                                _diffInitialPos = 0;
                                BeingInvoked = false;
                            }


                        }
                    }

                }
            }
            

        }

        protected override void RenderEnemyByType()
        {
            if (EnemyState == State.Walking)
            {
                Animator.Play("Walking");
                _thread.gameObject.SetActive(false);
            }
            else if (EnemyState == State.Running)
            {
                PlayIfLoop("Attack");

                _thread.gameObject.SetActive(false);

            }
            else if (EnemyState == State.Hurting)
            {
                Animator.Play("Dying");
                _thread.gameObject.SetActive(false);

                // When the dying animation ends, the state moves to Nothing.
                Animator.AnimationCompleted = (x, y) =>
                {
                    EnemyState = State.Nothing;
                };
            }
            else if (EnemyState == State.BeingInvoked)
            {
                Animator.Play("Walking");
                this.EnemyState = State.Walking;
                BeingInvoked = false;
            }
            else if (EnemyState == State.Climbing)
            {
                Animator.Play("Climbing");
                BeingInvoked = false;
                CalculateAndShowThread();
            }
        }

        /// <summary>
        /// Finds how far the spider has moved from its anchor as a fraction of the 50-unit climb
        /// range and writes that to the clip rect's y. Under normal gravity, 0 units below the
        /// anchor gives y = 1, 25 below gives 0.5 and 50 below gives 0. Under inverted gravity, y
        /// runs from -1 at the anchor to 0 at 50 above it.
        /// </summary>
        private void CalculateAndShowThread()
        {
            var rect = _thread.ClipRect;
            float percent;

            if (NormalGravity)
            {
                percent = -(PositionY - _initialY) / 50;
                rect.y = 1-percent;
            }
            else
            {
                percent = (PositionY - _initialY) / 50;
                rect.y = percent-1;
            }

            _thread.ClipRect = rect;

            _thread.gameObject.SetActive(true);
        }
    }
}
