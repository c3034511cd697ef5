/*
 * Runs a yeti enemy as a per-frame state machine. UpdateEnemy reads the player's position and the
 * current state, sets velocities and picks the next state. RenderEnemyByType plays the matching
 * tk2d animation and installs AnimationCompleted callbacks that set _animationFinished, which
 * UpdateEnemy then consumes to move to the next state. A sleeping yeti wakes when the player comes
 * close in front of it, then cycles between standing, hopping toward the player, leaping attacks
 * and a throwing attack. The constructor clones the scene object named "Yeti" as this enemy's
 * sprite, and BeingHitProType resolves incoming shots.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.SoundAssets;

using UnityEngine;

namespace Assets.Scripts.enemies
{
public class Yeti : Enemy
{
     private const float ATTACK_DISTANCE_SHADOW = 60;
     /// <summary>
     /// Horizontal distance to the player, in world units, below which a grounded standing or
     /// walking yeti leaps at the player.
     /// </summary>
     private const float ATTACK_SHADOW = 100; 

     private float _diffInitialPos;
     private float _attackHereX;
     /// <summary>
     /// Set to true by the completion callbacks installed in RenderEnemyByType. UpdateEnemy clears
     /// it when it acts on it, so each finished animation moves the state on at most once.
     /// </summary>
     private bool _animationFinished;

     /// <summary>
     /// The scene object "Yeti" serves only as a template: its animator sizes the offset and is
     /// then cloned, so each yeti owns its own animator instance.
     /// </summary>
     public Yeti(float startX, float startY, bool facesRight, bool gravity)
     {
          // creates an yeti sprite on the specific coordinates
          GameObject gameObject = GameObject.Find("Yeti");
          Animator = gameObject.GetComponent<tk2dSpriteAnimator>(); // assigns a tk2dSpriteAnimator to the box
          Animator.Play("Jumping");

          // taking offset into account if the initial y is on the lower world or on the upper world
          if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
          {
               // Upper world: the spawn point is shifted 20 units right and 20 units up.
               startX += 20;
               startY += 20;
          }
          else
          {
               // Lower world: the spawn point is shifted right by half the template sprite's width
               // and down by 2. For example, a sprite 40 units wide gives +20 on x.
               startX += (Animator.Sprite.GetBounds().size.x / 2);
               startY -= 2;
          }

          // From here on Animator refers to the clone, placed at the adjusted point with the
          // template's z and rotation, so later calls affect only this yeti.
          Animator = UnityEngine.Object.Instantiate(Animator,
               new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);

          Animator.gameObject.SetActive(true); // makes sure the instantiated yeti animator is active
          Animator.Play("Jumping"); // starts playing the animation

          PositionX = startX;
          PositionY = startY;
          // The hitbox is 5 units narrower and 6 units taller than the current sprite frame's
          // bounds.
          Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5.0f;
          Height = Animator.Sprite.CurrentSprite.GetBounds().size.y + 6.0f;
          FacesRight = facesRight;
     }

     protected override void HideAllElements()
     {
          Animator.gameObject.SetActive(false);
     }

     /// <summary>
     /// Returns 0 on most frames and 2 on the frame a throwing animation completes.
     /// </summary>
     public override int UpdateEnemy(float deltaTime, Player player)
     {
          MarkToBeDeleted();

          // While dying, unable to move or being invoked, the yeti is held still and no state
          // logic runs.
          if (Dying || !CanMove || BeingInvoked)
          {
               VelocityX = 0;
               VelocityY = 0;
               return 0;
          }

          int thunderbolt = 0;

          // Invincibility ends once InvincibilityTime passes 1.8; damageDependingOnShot resets it
          // to 0 on each hit.
          if (InvincibilityTime > 1.8f)
          {
               Invincible = false;
          }

          // A sleeper wakes when the player is ahead of it, closer than JUMP_VELOCITY
          // horizontally. For example, facing right at x=100 with the player at x=150 gives a gap
          // of 50. A player behind it within 200 horizontally and 240 vertically plays the sleep
          // sound instead, guarded by the shared static flag so it plays only until that flag is
          // set.
          if (EnemyState == State.Sleeping)
          {
               if ( FacesRight && player.PositionX - PositionX < JUMP_VELOCITY && player.PositionX - PositionX > 0 )
               {
                    EnemyState = State.Standing;
                    StateTime = 0;
               }
               
               else if ( !FacesRight && PositionX - player.PositionX < JUMP_VELOCITY && PositionX - player.PositionX > 0 )
               {
                    EnemyState = State.Standing;
                    StateTime = 0;
               }

               else if ( FacesRight && player.PositionX - PositionX < 0 && player.PositionX - PositionX > -200
                    && Math.Abs(player.PositionY - PositionY) < 240 && !MainGameScript2.sleepingSoundUsed )
               {
                    SoundAssets.SoundAssets.PlaySound("yetiSleeps");
             	    MainGameScript2.sleepingSoundUsed = true;
               }

               else if ( !FacesRight && PositionX - player.PositionX < 0 && PositionX - player.PositionX > -200
                    && Math.Abs(player.PositionY - PositionY) < 240 && !MainGameScript2.sleepingSoundUsed )
               {
                    SoundAssets.SoundAssets.PlaySound("yetiSleeps");
             	    MainGameScript2.sleepingSoundUsed = true;
               }


          }

          else if (EnemyState == State.Attacking)
          {
               // Once the jump animation is past frame 1, the yeti is pushed right at 100 and
               // upward at 200 each frame; the sign of the vertical push flips when gravity is
               // inverted. After the animation ends it keeps drifting right until grounded, then
               // stands.
               if (!_animationFinished && Animator.CurrentFrame > 1)
               {
                    VelocityX = 100;
                    if (NormalGravity)
                    {
                         VelocityY = 200;
                    }
                    else
                    {
                         VelocityY = -200;
                    }


               }

               else if (_animationFinished)
               {

                    VelocityX = 100;

                    if (Grounded)
                    {
                         EnemyState = State.Standing;
                         StateTime = 0;
                         _animationFinished = false;
                    }
               }
          }

          else if (EnemyState == State.AttackingB)
          {
               // Mirror of the Attacking branch, with the leap going left.
               if (!_animationFinished && Animator.CurrentFrame > 1)
               {
                    VelocityX = -100;
                    if (NormalGravity)
                    {
                         VelocityY = 200;
                    }
                    else
                    {
                         VelocityY = -200;
                    }
               }

               else if (_animationFinished)
               {
                    VelocityX = -100;

                    if (Grounded)
                    {
                         EnemyState = State.Standing;
                         StateTime = 0;
                         _animationFinished = false;
                    }
               }
          }


          else if (EnemyState == State.Hurting)
          {
               // A hurt yeti is held still. With fewer than 2 hits taken it stands again after 0.5
               // s; otherwise it waits for the Hurting animation callback, which sets the state to
               // Nothing.
               VelocityX = 0;
               VelocityY = 0;

               if (HitsTaken < 2)
               {
                    if (StateTime > 0.5f)
                    {
                         EnemyState = State.Standing;
                         StateTime = 0;
                         Invincible = false;
                    }
               }
          }

          else if (EnemyState == State.ThrowingAttack)
          {
               // The yeti turns to face the player on every frame of the throw.
               if (PositionX - player.PositionX > 0)
               {
                    FacesRight = false;
               }
               else
               {
                    FacesRight = true;
               }

               // When the throw finishes, the yeti leaps toward the player's side, returns 2 and
               // plays the spit sound.
               if (_animationFinished == true)
               {
                    if (PositionX - player.PositionX > 0)
                    {
                         EnemyState = State.AttackingB;
                         FacesRight = false;
                    }
                    else
                    {
                         EnemyState = State.Attacking;
                         FacesRight = true;
                    }
                    _animationFinished = false;
                    StateTime = 0;
                    thunderbolt = 2;
                    SoundAssets.SoundAssets.PlaySound("yetiSpite");
               }
          }

          else if (EnemyState == State.Walking)
          {
               // A walk is a small hop toward the player at 50 horizontally and 100 vertically,
               // starting after frame 1. Once the hop animation ends and the yeti is grounded, it
               // stands again.
               if (!_animationFinished && Animator.CurrentFrame > 1)
               {
                    if (PositionX - player.PositionX > 0)
                    {
                         VelocityX = -50;
                         
                         if (NormalGravity)
                         {
                              VelocityY = 100;
                         }
                         else
                         {
                              VelocityY = -100;
                         }

                         FacesRight = false;
                    }
                    else
                    {
                         VelocityX = 50;
                         
                         if (NormalGravity)
                         {
                              VelocityY = 100;
                         }
                         else
                         {
                              VelocityY = -100;
                         }

                         FacesRight = true;
                    }

               }

               else if (_animationFinished && Grounded)
               {
                    EnemyState = State.Standing;
                    StateTime = 0;
                    _animationFinished = false;
               }

               


               // A close player interrupts the walk with a leap. For example, with the yeti at
               // x=300 and the player at x=250, the difference is 50, below 100 and positive, so
               // the yeti leaps left. StateTime is reset even when the yeti is airborne and the
               // state is unchanged.
               if (Math.Abs(PositionX - player.PositionX) < ATTACK_SHADOW)
               {
                    if (PositionX - player.PositionX > 0)
                    {
                         if (Grounded)
                         {
                              EnemyState = State.AttackingB;
                              FacesRight = false;
                         }
                    }
                    else
                    {
                         if (Grounded)
                         {
                             EnemyState = State.Attacking;
                             FacesRight = true;    
                         }
                    }

                    StateTime = 0;
               }
          }


          else if (EnemyState == State.Standing)
          {
               VelocityX = 0;

               // The checks run in priority order: leap when closer than 100, throw when closer
               // than 200, otherwise walk once the standing animation ends. For example, a
               // distance of 150 starts ThrowingAttack.
               if (Math.Abs(PositionX - player.PositionX) < ATTACK_SHADOW)
               {
                    if (PositionX - player.PositionX > 0)
                    {
                         if (Grounded)
                         {
                              EnemyState = State.AttackingB;
                              FacesRight = false;
                         }
                    }
                    else
                    {
                         if (Grounded)
                         {
                             EnemyState = State.Attacking;
                             FacesRight = true;    
                         }
                    }

                    StateTime = 0;
               }

               else if (Math.Abs(PositionX - player.PositionX) < 200)
               {
                    EnemyState = State.ThrowingAttack;
                    StateTime = 0;
               }

               else if (_animationFinished)
               {
                    EnemyState = State.Walking;
                    StateTime = 0;
                    _animationFinished = false;
               }
          }

          return thunderbolt;
     }

     /// <summary>
     /// Shots are handled only when HitsToDie exceeds 1. A non-invincible yeti with one hit left
     /// dies. Any shot kills a sleeper and stops the looping sleep sound. Other hits go to
     /// damageDependingOnShot.
     /// </summary>
     protected override void BeingHitProType(Shot shot, bool bossActive)
     {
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
                         // if yeti is sleeping dies if shot
                         if ( EnemyState == State.Sleeping )
                         {
                              SoundAssets.SoundAssets.audioSourceSounds.Stop(); // stops the loop of the yeti
                              Die(bossActive, true);
                              shot.Collided = true;
                              shot.CollisionHappenedHere = true;
                         }
                         
                         else
                         {
                              shot.Collided = damageDependingOnShot(shot, bossActive);
                              shot.CollisionHappenedHere = true;
                         }
                    }

                    else
                    {
                         // An invincible yeti still stops the shot, but CollisionHappenedHere is
                         // not set. During invocation the shot's Collided flag is left unchanged.
                         if (EnemyState != State.BeingInvoked)
                         {
                              shot.Collided = true;
                         }
                    }

                    // InflictedDamage follows Collided, so it is also set for shots stopped during
                    // invincibility.
                    if (shot.Collided)
                    {
                         shot.InflictedDamage = true;
                    }
          }
     }
     
     /// <summary>
     /// FairyDash and IceArrow shots kill outright. Any other shot adds a hit, starts invincibility
     /// and plays the hurt sound. Both paths return true.
     /// </summary>
     private bool damageDependingOnShot(Shot shot, bool bossActive)
     {
          bool state;
          
          if (shot.ShotType == Shot.Type.FairyDash || shot.ShotType == Shot.Type.IceArrow)
          {
               Die(bossActive, true);

               state = true;
          }
     
          else
          {
               HitsTaken += 1;
               Invincible = true;
               InvincibilityTime = 0.0f;
               SoundAssets.SoundAssets.PlaySound("bossHurt");

               state = true;
     
          }

          return state;
     }

     protected override void ApplyGravityByType(float deltaTime)
     {
          ApplyGravity(deltaTime);
     }

     protected override bool[] DetectCollisionByType(float deltaTime)
     {
          // A yeti within 30 units of the map's top or bottom edge is flagged for deletion and
          // reports no collision on any of the four sides.
          if ( PositionY > MainGameScript2.TileMap.height * MainGameScript2.TILE_SIZE - 30.0f 
          || PositionY < 30.0f ) // to fix a potential bug
          {
               ToBeDeleted = true;
               return new[] { false, false, false, false };
          }

          return Collisions.CheckCollisionWallsGeneral(deltaTime, this);

     }

     /// <summary>
     /// Contact deals 1 damage to the player unless the yeti is dying or frozen. An Invisible-type
     /// yeti hurts only in the Die or Attacking state, and a Shadow-type yeti does not hurt while
     /// being invoked.
     /// </summary>
     protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
     {
          if (!Dying)
          {
               if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox()))
               {
                    if (EnemyState != State.Frozen)
                    {
                         if (CharacterType != Character.Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking)
                         {
                              if ( (EnemyState != State.BeingInvoked) || CharacterType != Character.Type.Shadow )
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
          // The callbacks are assigned with =, so each frame's assignment replaces the previous
          // handler rather than stacking handlers.
          switch (EnemyState)
          {
               case State.Sleeping:
                    Animator.Play("Sleeping");
                    break;

               case State.Standing:
                    Animator.Play("Standing");
                    Animator.AnimationCompleted = (x, y) => _animationFinished = true;
                    break;

               case State.Walking:
                    Animator.Play("Jumping");
                    Animator.AnimationCompleted = (x, y) => _animationFinished = true;
                    break;

               case State.Attacking:
                    PlayIfLoop("Jumping");
                    Animator.AnimationCompleted = (x, y) => _animationFinished = true;
                    break;

               case State.AttackingB:
                    PlayIfLoop("Jumping");
                    Animator.AnimationCompleted = (x, y) => _animationFinished = true;
                    break;

               case State.ThrowingAttack:
                    PlayIfLoop("AttackingA");
                    Animator.AnimationCompleted = (x, y) => _animationFinished = true;
                    break;

               case State.Hurting:
                    Animator.Play("Dying");
                    // When the Hurting animation ends, the state becomes Nothing, which no branch
                    // of UpdateEnemy handles.
                    Animator.AnimationCompleted = (x, y) => EnemyState = State.Nothing;
                    break;

               // An invoked yeti switches straight to Sleeping and clears BeingInvoked, so
               // UpdateEnemy's early return stops blocking it on the next frame.
               case State.BeingInvoked:
               {
                    Animator.Play("Sleeping");
                    EnemyState = State.Sleeping;
                    BeingInvoked = false;
                    break;
               }
          }
     }


}
}
