/*
 * Implements a flying enemy that clones a scene template sprite, chases the player through the
 * base Fly method and is never pulled by gravity. Each frame UpdateEnemy decides whether the bat
 * may move and steers it. It also sets NormalGravity from the bat's height relative to
 * POS_LOWER_WORLD + 16, so the bat counts as inverted in the lower world. The remaining members
 * override Enemy hooks for tile snapping, hits, player contact and animation.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;
using UnityEngine;

namespace Assets.Scripts.enemies
{
    public class Bat : Enemy
    {
        public Bat(float startX, float startY, bool facesRight, bool gravity)
        {
            // The named object is only a template: its animator supplies the sprite bounds and is
            // cloned below.
            var template = GameObject.Find("Bat");
            Animator = template.GetComponent<tk2dSpriteAnimator>();

            // In the upper world the start point moves by half the sprite's size on both axes.
            // Otherwise x gets the half-width, y drops 2, and new game plus raises y by 10.
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                startX += Animator.Sprite.GetBounds().size.x / 2;
                startY += Animator.Sprite.GetBounds().size.y / 2;
            }
            else
            {
                startX += Animator.Sprite.GetBounds().size.x / 2;
                startY -= 2;
                if (MainGameScript2.newGamePlusActive)
                {
                    startY += 10;
                }
            }


            // From here Animator is the clone, placed at the adjusted point with the template's z
            // and rotation.
            Animator = UnityEngine.Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            Animator.gameObject.SetActive(true);

            Animator.Play("Flying");

            PositionX = startX;
            PositionY = startY;
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y - 7;
            FacesRight = facesRight;
        }

        /// <summary>
        /// Moving up, the center goes half a height below the hit row's lower edge (tileCollisionY
        /// * TILE_SIZE), plus 1. Moving down, it goes half a height above the row's upper edge,
        /// minus 1. Zero vertical velocity leaves the position alone.
        /// </summary>
        public override void FixHeightAfterCollision(int tileCollisionY)
        {
            if (VelocityY > 0)//up
            {
                PositionY = (tileCollisionY) * MainGameScript2.TILE_SIZE - Height / 2;
                if (!NormalGravity)
                {
                    PositionY += 1;
                }
                else
                {
                    PositionY += 1;
                }
            }
            else if (VelocityY < 0)
            {
                PositionY = (tileCollisionY) * MainGameScript2.TILE_SIZE + MainGameScript2.TILE_SIZE + Height / 2-1;
            }
        }

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive(false);
        }

        public override int UpdateEnemy(float deltaTime, Player player)
        {
            MarkToBeDeleted();
            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }
            //Check if should stop being invincible
            if (InvincibilityTime > 1.8f)
            {
                Invincible = false;
            }
            else
            {
                // While InvincibilityTime is 1.8 or less, the bat holds still and skips both
                // chasing and the gravity-region check.
                VelocityY = 0;
                VelocityX = 0;
                return 0;
            }


            if (EnemyState == State.Frozen)
            {
                ControlFrozenState(deltaTime);
            }
            else
            {
                Fly(player.PositionX, player.PositionY);
            }

            // Below POS_LOWER_WORLD + 16 the bat is in the lower world, where gravity counts as
            // inverted.
            if (PositionY < MainGameScript2.POS_LOWER_WORLD + 16)
            {

                NormalGravity = false;
            }
            else
            {

                NormalGravity = true;
            }

            return 0;
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            //Not affected by gravity
        }

        /// <summary>
        /// Only one-hit bats react. Otherwise, or while the bat is invincible or being invoked, the
        /// shot is left untouched.
        /// </summary>
        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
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
            return Collisions.CheckCollisionWallsGeneral(deltaTime, this);
        }

        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (!Dying)
            {
                // An Invisible-type bat only hurts in the Die or Attacking state, and a
                // Shadow-type bat does not hurt while being invoked.
                if ((player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox())) && EnemyState != State.Frozen && (CharacterType != Character.Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking) && !(EnemyState == State.BeingInvoked&&CharacterType==Character.Type.Shadow))
                {

                    player.BeingHit(1, false);
                }

                if (player.GetRect().Overlaps(GetRect()) && EnemyState == State.Frozen)
                {
                    StepOnFrozenEnemies(player);
                }
            }
        }

        protected override void RenderEnemyByType()
        {
            switch (EnemyState)
            {
                case State.Walking:
                    Animator.Play("Flying");
                    break;
                case State.Attacking://Attacking
                    Animator.Play("Flying");
                    break;
                case State.WalkingAway:
                    Animator.Play("Flying");
                    break;
                case State.Frozen:
                    PlayIfLoop("Frozen");
                    break;
                case State.BeingInvoked:
                    Animator.Play("Flying");
                    // Invocation ends on the first render, so UpdateEnemy stops returning early
                    // from then on.
                    EnemyState = State.Walking;
                    BeingInvoked = false;
                    break;
                case State.Hurting:
                    Animator.Play("Dying");



                    Animator.AnimationCompleted = delegate
                            {
                            

                                EnemyState = State.Nothing;
                            };



                    break;

            }
        }

    }
}
