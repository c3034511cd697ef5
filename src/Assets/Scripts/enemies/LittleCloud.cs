/*
 * Steers a cloud enemy, through the base Fly call, toward a point 70 units above the player, or 70
 * below when the player's gravity is inverted. It picks between two close-range attack states or a
 * timed thrown attack depending on distance and on the easy and hard flags. UpdateEnemy sets state
 * and velocity and returns 1 on frames where a throw starts, 0 otherwise. RenderEnemyByType then
 * maps the state to clips on two animators: the cloud body, and a separate rain clone that
 * UpdateEnemy moves to the cloud's position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;

namespace Assets.Scripts.enemies
{
    public class LittleCloud : Enemy
    {
        private tk2dSpriteAnimator _rain;
        private float _diffInitialPos;
        private float _attackHereX;
        const float ATTACK_DISTANCE_SHADOW = 60.0f;
        const float ATTACK_SHADOW = 100.0f;
        private bool _animationFinished;

        public LittleCloud(float startX, float startY,
                                bool facesRight, bool gravity, bool dark)
        {
            // The dark flag only chooses which scene object serves as the template; it is cloned
            // below, so the template itself is never moved or played.
            GameObject spriteObject;
            if (dark)
                spriteObject = GameObject.Find("DarkCloud");
            else
                spriteObject = GameObject.Find("BadCloud");
            Animator = spriteObject.GetComponent<tk2dSpriteAnimator>();
            // Spawn coordinates are shifted by half the sprite size, e.g. a 32x24 sprite spawned
            // at (100, 200) ends at (116, 212); spawns no more than 16 units above POS_LOWER_WORLD
            // keep the x shift but move down 2 instead.
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16f)
            {
                startX += Animator.Sprite.GetBounds().size.x / 2f;
                startY += Animator.Sprite.GetBounds().size.y / 2f;
            }
            else
            {
                startX += Animator.Sprite.GetBounds().size.x / 2f;
                startY -= 2f;
            }


            Animator = UnityEngine.Object.Instantiate(Animator,
                                        new Vector3(startX, startY, Animator.transform.position.z),
                                        Animator.transform.rotation);
            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");

            // The rain is a second clone of the freshly cloned cloud animator, started on its
            // "Rain" clip at the same spot.
            _rain = UnityEngine.Object.Instantiate(Animator,
                                                new Vector3(startX, startY, Animator.transform.position.z),
                                                Animator.transform.rotation);
            _rain.gameObject.SetActive(true);
            _rain.Play("Rain");
            PositionX = startX;
            PositionY = startY;
            // The collision width is 5 units narrower than the sprite.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5f;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = facesRight;
        }

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive(false);
            _rain.gameObject.SetActive(false);
        }

        public tk2dSpriteAnimator Rain
        {
            get { return _rain; }
            set { _rain = value; }
        }

        public override int UpdateEnemy(float deltaTime,
                                Player player)
        {
            // MarkToBeDeleted runs before the early exit, so it is called even on frames where the
            // cloud is dying, cannot move or is being summoned.
            MarkToBeDeleted();
            if (Dying || !CanMove || BeingInvoked)
            {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }
            int toInvoke = 0;
            // During either attack state the cloud holds still instead of flying.
            if (EnemyState != State.Attacking && EnemyState != State.AttackingB)
            {
                if (player.NormalGravity)
                    Fly(player.PositionX, player.PositionY + 70f);
                else
                    Fly(player.PositionX, player.PositionY - 70f);
            }
            else
            {
                VelocityX = 0;
                VelocityY = 0;
            }
            // The close-range branch is skipped entirely in the hard version, so there this method
            // never starts AttackingA or AttackingB and the cloud only throws. Within 50 units
            // both ways it picks an attack: a roll of 0 from MyRandomMovement(4.0f) gives
            // AttackingB, any other roll gives Attacking.
            if (Math.Abs(player.PositionX - PositionX) < 50f && !HardVersion)
            {
                if (Math.Abs(player.PositionY - PositionY) < 50f)
                {
                    if (EnemyState != State.Attacking && EnemyState != State.AttackingB)
                    {
                        int roll = MyRandomMovement(4.0f);
                        if (roll == 0)
                        {
                            EnemyState = State.AttackingB;
                            StateTime = 0;
                        }
                        else
                        {
                            EnemyState = State.Attacking;
                            StateTime = 0;
                        }
                    }
                    else
                    {
                        VelocityX = 0;
                        VelocityY = 0;
                    }
                    
                }
                else if (StateTime > 0.5f && !EasyVersion)
                {
                    // Horizontally close but vertically out of reach, a non-easy cloud throws once
                    // StateTime passes 0.5 s; resetting StateTime makes the next throw wait
                    // another 0.5 s, and the returned 1 marks the frame a throw began.
                    EnemyState = State.ThrowingAttack;
                    toInvoke = 1;
                    StateTime = 0;
                    SoundAssets.SoundAssets.PlaySound("badCloud");
                }
            }
            else if (Math.Abs(player.PositionX - PositionX) < 200f && EnemyState != State.Attacking && EnemyState != State.AttackingB)
            {
                // The hard version throws from up to 200 units horizontally, every 0.2 s, but not
                // while an attack state is active.
                if (StateTime > 0.2f && HardVersion)
                {
                    EnemyState = State.ThrowingAttack;
                    toInvoke = 1;
                    StateTime = 0;
                    SoundAssets.SoundAssets.PlaySound("badCloud");
                }
            }
            else if (EnemyState == State.Attacking || EnemyState == State.AttackingB)
            {
                // An attack state is left here only once the player is at least 50 units away
                // horizontally (or always in the hard version), and then only after 0.5 s in the
                // state.
                if (StateTime > 0.5f)
                {
                    EnemyState = State.Walking;
                }
            }
            // The rain keeps its own depth and takes only the cloud's x and y.
            _rain.transform.position = new Vector3(PositionX, PositionY, _rain.transform.position.z);

            return toInvoke;
        }
        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            // The cloud dies from a shot only when HitsToDie is 1; otherwise, or while invincible
            // or being summoned, the shot is left untouched.
            if (HitsToDie == 1 && !Invincible && EnemyState != State.BeingInvoked)
            {
                Die(bossActive, true);
                shot.Collided = true;
                shot.InflictedDamage = true;
                shot.CollisionHappenedHere = true;
            }
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
            // No velocity is applied here: NormalGravity is set false while the cloud's bottom
            // edge (PositionY - Height / 2) is below POS_LOWER_WORLD and true otherwise, which
            // flips the rain sprite in RenderEnemyByType.
            if (PositionY - (Height / 2f) < MainGameScript2.POS_LOWER_WORLD)
            {
                if (NormalGravity)
                    NormalGravity = false;
            }
            else
            {
                if (!NormalGravity)
                    NormalGravity = true;
            }
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return Collisions.CheckCollisionWallsGeneral(deltaTime, this);
        }

        protected override void EnemyVSPlayerByType(Player player,
                                            List<Shot> shotList,
                                            List<Enemy> enemyList)
        {
            if (!Dying)
            {
                // Contact deals 1 damage unless the cloud is frozen; an invisible character hurts
                // only in the Die or Attacking state, and a shadow being summoned never hurts.
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox())
                        && EnemyState != State.Frozen)
                {
                    if (CharacterType != Character.Type.Invisible || EnemyState == State.Die ||
                            EnemyState == State.Attacking)
                        if (!(EnemyState == State.BeingInvoked &&
                                CharacterType == Character.Type.Shadow))
                            player.BeingHit(1, false);
                }
            }
        }

        protected override void RenderEnemyByType()
        {
            if (NormalGravity)
            {
                _rain.Sprite.FlipY = false;
            }
            else
            {
                _rain.Sprite.FlipY = true;
            }
            switch (EnemyState)
            {
                case State.Walking:
                    Animator.Play("Standing");
                    _rain.Play("Rain");
                    _rain.gameObject.SetActive(true);
                    // Dropping the callback stops one set by the Hurting or BeingInvoked cases
                    // from changing the state when a later clip completes.
                    Animator.AnimationCompleted = null;
                    break;
                case State.Hurting:
                    Animator.Play("Dying");
                    // The state becomes Nothing only when the dying clip finishes; the rain is
                    // stopped and hidden at once.
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip animationClip)
                    {
                        EnemyState = State.Nothing;
                    };
                    _rain.Stop();
                    _rain.gameObject.SetActive(false);
                    break;
                case State.BeingInvoked:
                    Animator.Play("Spawning");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip animationClip)
                    {
                        EnemyState = State.Walking;
                    };
                    // BeingInvoked is cleared on the first render so UpdateEnemy stops its early
                    // exit, while the Spawning clip's completion moves the state to Walking.
                    BeingInvoked = false;
                    break;
                case State.Attacking:
                    // Both attack clips go through PlayIfLoop, and the rain is hidden for as long
                    // as either attack lasts.
                    PlayIfLoop("AttackingA");
                    _rain.Stop();
                    _rain.gameObject.SetActive(false);
                    break;
                case State.AttackingB:
                    PlayIfLoop("AttackingB");
                    _rain.Stop();
                    _rain.gameObject.SetActive(false);
                    break;
                case State.ThrowingAttack:
                    // A throw shows the standing cloud with rain on; the state itself is not
                    // changed here.
                    Animator.Play("Standing");
                    _rain.Play("Rain");
                    _rain.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }

    }
}
