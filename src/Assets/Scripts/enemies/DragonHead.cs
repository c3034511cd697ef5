/*
 * Wraps a Bosses.DragonHead so it can act as an Enemy. Position, velocity, size, state time and
 * animator are read from and written to the boss object, and facing is kept in its sprite's FlipX,
 * so the Enemy base and the boss share one set of values. UpdateEnemy forwards the frame to
 * FlowBoss and returns its result. Rendering goes to RenderBoss and player contact to
 * CollisionAgainstDragonHead. This class keeps its own hit counting, a shadow trail tied to the
 * boss's Attack state, and the link between its Hurting state and the boss's death states.
 */
using System.Collections.Generic;
using Assets.Scripts.Bosses;
using static Assets.Scripts.Effects;
using UnityEngine;

namespace Assets.Scripts.enemies
{
    public class DragonHead : Enemy
    {
        /// <summary>
        /// Holds nearly all the shared state; the overridden properties below read and write
        /// through it.
        /// </summary>
        private Bosses.DragonHead _dragonHead;
        private ShadowEffect _shadowEffect;

        public DragonHead(float startX, float startY, bool facesRight, bool gravity)
        {
            // Must be built before the ShadowEffect below, since Animator reads
            // _dragonHead.Animator.
            _dragonHead = new Bosses.DragonHead(startX, startY, 4, 3, "DarkDragon", facesRight);
            BigEnemy = true;
            _shadowEffect = new ShadowEffect(Animator,0.01f,6,0.05f,true);
        }

        protected override void HideAllElements()
        {
            _dragonHead.Animator.gameObject.SetActive(false);
        }

        public override int UpdateEnemy(float deltaTime, Player player)
        {
            MarkToBeDeleted();
            if (Dying || !CanMove || BeingInvoked)
            {
                // The trail is hidden whenever the head cannot act.
                _shadowEffect.HideAll();
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }

            

            //Check if should stop being invincible
            if (InvincibilityTime > 1.8f)
            {
                // Unlike the bat and crow, invincibility does not hold the head still; it only
                // clears once InvincibilityTime passes 1.8.
                Invincible = false;
            }

         
            // StopUpdate is true except while the boss is in Attack, and it is assigned after this
            // frame's Update call.
            _shadowEffect.Update(deltaTime, Animator);
            _shadowEffect.StopUpdate = true;
            if (_dragonHead.State == Boss.States.Attack)
            {
                _shadowEffect.StopUpdate = false;
            }
            // The result of FlowBoss becomes UpdateEnemy's return value.
            return _dragonHead.FlowBoss(deltaTime, player, 0, 0, 0);
        }
        public override void DeleteAllEffects()
        {
            if (_shadowEffect != null)
            {
                _shadowEffect.HideAll();
            }
        }
        protected override void ApplyGravityByType(float deltaTime)
        {
           
        }




        /// <summary>
        /// The collision box is the head's size inset 4 units on every side.
        /// </summary>
        public override Rect GetRect()
        {
            return new Rect
            {
                x = PositionX - Width / 2 + 4,
                y = PositionY - Height / 2 + 4,
                width = Width-8,
                height = Height-8
            };
        }

        /// <summary>
        /// Same scheme as BloodMonster when HitsToDie is above 1: kill at HitsToDie - 1 hits,
        /// damage when vulnerable, absorb while invincible, and ignore shots during BeingInvoked.
        /// With HitsToDie 3, a normal shot takes HitsTaken from 0 to 1, another takes it to 2, and
        /// the third kills.
        /// </summary>
        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            if (HitsToDie > 1)//adjust for more shots to kill
            {
                if (HitsTaken >= HitsToDie - 1 && !Invincible)//Now kill
                {
                   
                    Die(bossActive, true);
                    shot.Collided = true;
                    shot.CollisionHappenedHere = true;
                }
                else if (!Invincible && EnemyState != State.BeingInvoked)
                {
                    DamageDependingOnShot(shot, bossActive);
                    shot.CollisionHappenedHere = true;
                }
                else if (EnemyState != State.BeingInvoked)
                {
                    shot.Collided = true;
                }
                if (shot.Collided)
                {
                    shot.InflictedDamage = true;
                }
            }


        }

        /// <summary>
        /// Only FairyDash counts double here. At HitsToDie 3 and HitsTaken 1 it kills at once,
        /// since 1 &gt;= 3 - 2.
        /// </summary>
        private void DamageDependingOnShot(Shot shot, bool bossActive)
        {
            if (shot.ShotType == Shot.Type.FairyDash)
            {
                if (HitsTaken >= HitsToDie - 2)
                {
                    Die(bossActive, true);
                    shot.Collided = true;
                }
                else
                {
                    HitsTaken++;
                    HitsTaken++;
                    Invincible = true;
                    InvincibilityTime = 0;
                    SoundAssets.SoundAssets.PlaySound("bossHurt");
                    shot.Collided = true;
                }
            }
            else
            {
                HitsTaken++;
                Invincible = true;
                InvincibilityTime = 0;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                shot.Collided = true;
            }
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            // Always returns four false flags; the head does no tile collision.
            return new[] {false,false,false,false };
        }

        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (!Dying)
            {
                _dragonHead.CollisionAgainstDragonHead(player);
            }
        }

        protected override void RenderEnemyByType()
        {
            // An enemy-side Hurting state sends the boss into DieSecondPart once, unless the boss
            // is already dying or finished. When the boss reaches Nothing, the enemy state becomes
            // Nothing too.
            if (EnemyState == State.Hurting && _dragonHead.State != Boss.States.Die && _dragonHead.State != Boss.States.DieSecondPart && _dragonHead.State != Boss.States.Nothing)
            {
                _dragonHead.State = Boss.States.DieSecondPart;
            }
            else if (_dragonHead.State == Boss.States.Nothing)
            {
                EnemyState = State.Nothing;
            }

            _dragonHead.RenderBoss(0, null);
        }

        /// <summary>
        /// Removes the boss's vertebrae and effect before destroying the head's GameObject through
        /// the shared Animator.
        /// </summary>
        public override void DeleteAnimator()
        {
            _dragonHead.DeleteVertebraeAndEffect();

            Object.Destroy(Animator.gameObject);
        }



        public override tk2dSpriteAnimator Animator
        {
            get { return _dragonHead.Animator; }
            set { _dragonHead.Animator = value; }
        }

        /// <summary>
        /// Inverted gravity is shown by flipping the sprite vertically; FlipY is only written when
        /// it changes.
        /// </summary>
        public override bool NormalGravity
        {
            get { return _dragonHead.NormalGravity; }
            set
            {
                var flipY = !value;
                if (_dragonHead.Animator.Sprite.FlipY != flipY)
                {
                    _dragonHead.Animator.Sprite.FlipY = flipY;
                }
                _dragonHead.NormalGravity = value;
            }
        }


        public override float PositionX
        {
            get { return _dragonHead.PositionX; }
            set { _dragonHead.PositionX = value; }
        }
        public override float PositionY
        {
            get { return _dragonHead.PositionY; }
            set { _dragonHead.PositionY = value; }
        }
        public override float VelocityX
        {
            get { return _dragonHead.VelocityX; }
            set { _dragonHead.VelocityX = value; }
        }
        public override float VelocityY
        {
            get { return _dragonHead.VelocityY; }
            set { _dragonHead.VelocityY = value; }
        }
        /// <summary>
        /// Exposes the wrapped boss object; replacing it also changes what every delegating
        /// property reads and writes.
        /// </summary>
        public Bosses.DragonHead DragonHeadEnemy
        {
            get { return _dragonHead; }
            set { _dragonHead = value; }
        }

        public override float StateTime
        {
            get { return _dragonHead.StateTime; }
            set { _dragonHead.StateTime = value; }
        }

        /// <summary>
        /// Facing lives only in the sprite's FlipX: facing right means not flipped.
        /// </summary>
        public override bool FacesRight
        {
            get { return !_dragonHead.Animator.Sprite.FlipX; }
            set { var flipX = !value;
                if (_dragonHead.Animator.Sprite.FlipX != flipX)
                {
                    _dragonHead.Animator.Sprite.FlipX = flipX;
                }
            }
        }
        public override float Width
        {
            get { return _dragonHead.Width; }
            set { _dragonHead.Width = value; }
        }
        public override float Height
        {
            get { return _dragonHead.Height; }
            set { _dragonHead.Height = value; }
        }
    }
}
