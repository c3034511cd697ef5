/*
 * Runs a flying skull that trails orange pixel particles. It homes in on a point 20 above the
 * player, or 20 below when near the bottom of the world, and dies on its first contact with a
 * visible player after hurting them. ApplyGravityByType applies no gravity; it only sets
 * NormalGravity from the height, which UpdateEnemy uses to pick the target offset and the particle
 * direction. RenderEnemyByType plays the spawn clip and switches to Walking only when that clip
 * completes, while the BeingInvoked flag is cleared at once.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;
using UnityEngine;
using static Assets.Scripts.Effects;
using Random = UnityEngine.Random;

namespace Assets.Scripts.enemies
{
    public class FireHead : Enemy
    {
       private float _diffInitialPos;
        private const float ATTACK_DISTANCE_SHADOW = 60;
        private const float ATTACK_SHADOW = 100;
       private float _attackHereX;
       private bool _animationFinished;
        private PixelsEffect _pixelEffect;
        
        public FireHead(float startX, float startY, bool facesRight, bool gravity)
        {
            var originalAnimator = GameObject.Find ("FireSkull");
            Animator = originalAnimator.GetComponent<tk2dSpriteAnimator> ();
            
            // Both cases move right by half the template sprite's width. Above POS_LOWER_WORLD +
            // 16 the spawn also moves up by half the sprite's height; below it, it moves 2 down.
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                startX = startX + Animator.Sprite.GetBounds ().size.x / 2;
                startY = startY + Animator.Sprite.GetBounds ().size.y / 2;
                
            }
            else
            {
                startX = startX + Animator.Sprite.GetBounds ().size.x / 2;
                startY = startY - 2;
            }

            Animator = MonoBehaviour.Instantiate (Animator, new Vector3(startX, startY, Animator.transform.position.z), 
                                                  Animator.transform.rotation);
            Animator.gameObject.SetActive (true);
            Animator.Play("Standing");


           PositionX = startX;
           PositionY = startY;
           Width = Animator.Sprite.CurrentSprite.GetBounds ().size.x - 5;
           // Height is 16 more than the sprite, and FixHeightAfterCollision uses half of it to
           // keep the centre clear of the tile.
           Height = Animator.Sprite.CurrentSprite.GetBounds ().size.y + 16;
          FacesRight = facesRight;

            // The particle effect is built on the cloned animator, not the found template.
            _pixelEffect = new PixelsEffect("WhiteBloodSmall", Animator, 5, 40, 0.97f, 6, 40, 0.98f, 6, 2.2f, true, true, true);
            _pixelEffect.PixelColor = NESColors.DarkOrange2;
        }

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive (false);
        }
        
        public override void FixHeightAfterCollision (int tileCollisionY)
        {
            // Moving up, the centre is placed half a height below the bottom of the hit tile row,
            // plus 1. Taking TILE_SIZE as 16 and Height as 32, row 10 gives 160 - 16 + 1 = 145;
            // both gravity branches add the same 1.
            if (VelocityY > 0)
            {
                PositionY = tileCollisionY * MainGameScript2.TILE_SIZE - Height / 2;

                if (NormalGravity == false)
                    PositionY++; 
                else
                    PositionY++;
            }
            else if (VelocityY < 0)
            {
                // Moving down, the centre rests half a height above the top of the row, less 1:
                // with the same numbers, 160 + 16 + 16 - 1 = 191.
                PositionY = tileCollisionY * MainGameScript2.TILE_SIZE + MainGameScript2.TILE_SIZE + Height / 2 - 1;
            }
        }
        
        public override int UpdateEnemy (float deltaTime, Player player)
        {
            MarkToBeDeleted ();

            // DYING?
            if (Dying || !CanMove || BeingInvoked)
            {	
                VelocityX = 0;
                VelocityY = 0;
                // Particles are hidden while the skull is dying or held, and they are not updated.
                _pixelEffect.HideAll();
                return 0;
            }

            _pixelEffect.Update(deltaTime, PositionX, PositionY);

            // NormalGravity, set by ApplyGravityByType, selects both the target side of the player
            // and whether the particles drift up.
            if (NormalGravity)
            {
                _pixelEffect.GoUp = true;
                Fly(player.PositionX, player.PositionY + 20);
            }
            else 
            {
                _pixelEffect.GoUp = false;
                Fly(player.PositionX, player.PositionY - 20);    
            }
            

            return 0;
        }

        protected override void BeingHitProType (Shot shot, bool bossActive)
        {
            // Only a skull with HitsToDie of 1 reacts to shots. Otherwise, or while invincible or
            // being invoked, the shot is left untouched.
            if (HitsToDie == 1 && !Invincible && EnemyState != State.BeingInvoked)
            {
                Die(bossActive, true);
                shot.Collided = true;
                shot.InflictedDamage = true;
                shot.CollisionHappenedHere = true;
            }
        }
        
        protected override void ApplyGravityByType (float deltaTime)
        {
            // No gravity is applied; the flag only records whether the skull is below
            // POS_LOWER_WORLD + 16. A skull crossing that line therefore switches target side on
            // its next update.
            if (PositionY < MainGameScript2.POS_LOWER_WORLD + 16)
            {
                NormalGravity = false;
            }
            else
            {
                NormalGravity = true;
            }
        }

        protected override bool[] DetectCollisionByType (float deltaTime)
        {						
            return Collisions.CheckCollisionWallsGeneral (deltaTime, this);
        }
        
        protected override void EnemyVSPlayerByType (Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (!Dying & player.GetRectForGettingHit().Overlaps (GetVsPlayerHitBox ()) && EnemyState != State.Frozen) 
            {
                if (CharacterType == Character.Type.Invisible && EnemyState != State.Die && EnemyState != State.Attacking)
                {
                    //dont touch the player
                }
                else if(EnemyState == State.BeingInvoked)
                {
                    // Contact while being invoked works as in the normal case except for
                    // Shadow-type characters. In both cases an invisible player is ignored, and a
                    // hit calls BeingHit with 1, sets ElementalDamage to 2 and destroys the skull
                    // through Die(true, true) whatever bossActive is.
                    if (CharacterType != Character.Type.Shadow && !player.Invisible)
                    {
                        player.BeingHit(1, false);
                        player.ElementalDamage = 2;
                        Die(true, true);
                    }
                }
                else if (!player.Invisible)
                {
                    player.BeingHit(1,false);
                    player.ElementalDamage = 2;
                    Die(true, true);
                }
            }
        }

        protected override void RenderEnemyByType()
        {
            switch (EnemyState)
            {
                case State.Walking:
                    // Walking, the state entered after spawning, shows the Standing clip.
                    Animator.Play("Standing");
                    break;
                    
                case State.Hurting:
                    Animator.Play("Dying");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip r) 
                    {
                        EnemyState = State.Nothing;
                    };
                    break;
                    
                case State.BeingInvoked:
                    Animator.Play("Spawning");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip r) 
                    {
                        EnemyState = State.Walking;
                    };
                    // BeingInvoked is cleared before the spawn clip completes, so UpdateEnemy
                    // starts flying at once. EnemyState stays BeingInvoked until the callback sets
                    // Walking, and until then BeingHitProType ignores shots.
                    BeingInvoked = false;
                    break;
            }
        }
    }
}
