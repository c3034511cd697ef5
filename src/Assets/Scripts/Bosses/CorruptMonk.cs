/*
 * Corrupt Monk boss, a ground boss that paces between the arena walls. After each two seconds of
 * idling it randomly picks one move: a ball attack, a ground-pool attack, a teleport to the arena
 * centre followed by an air attack, a teleport to the player, a walk toward the player, or a
 * laughing stand. FlowBoss advances that plan, using FlowTime as a per-step timer and returning a
 * small code when an attack fires. RenderBoss maps State to animations and keeps a cloned "Sweat"
 * sprite on top of the body. Once Die runs, the death animation's completion sets State to
 * Nothing, which lets the base class mark the boss for deletion.
 */
using Assets.Scripts.SoundAssets;
using UnityEngine;
namespace Assets.Scripts.Bosses
{
    public class CorruptMonk : Boss
    {
        /// <summary>
        /// Target x for teleports and ground-pool attacks. The ground-pool attack writes it here;
        /// other code may read it through NextXForMonk.
        /// </summary>
        private float _nextXForMonk;
        private const float MAX_VELOCITY_CORRUPTMONK = 40.0f;
        /// <summary>
        /// Clone of the monk's animator, playing "Sweat" and moved onto the body each frame by
        /// RenderBoss.
        /// </summary>
        private tk2dSpriteAnimator _effect;
        /// <summary>
        /// Lets the Die step turn the monk toward the player on the first Die frame only.
        /// </summary>
        private bool _firstTimeDead = true;

        /// <summary>
        /// Requires a scene object named "CorruptMonk". When startY is more than 16 above
        /// POS_LOWER_WORLD, both coordinates are shifted by half the sprite size; otherwise x
        /// shifts by half the width and y drops by 2.
        /// </summary>
        public CorruptMonk(float startX, float startY, int maxLifes)
        {
            var theMonk = GameObject.Find("CorruptMonk");
            Animator = theMonk.GetComponent<tk2dSpriteAnimator>();
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                startX += Animator.Sprite.GetBounds().size.x / 2;
                startY += Animator.Sprite.GetBounds().size.y / 2;   
            }
            else
            {
                startX += Animator.Sprite.GetBounds().size.x / 2;
                startY -= 2;
            }
            Animator.gameObject.SetActive(true);
            Animator.Play("Laughing");
// The sweat effect is a separate instance of the same animator, so hiding it never hides the monk.
_effect = Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            _effect.gameObject.SetActive(true);
            _effect.Play("Sweat");
            PositionX = startX;
            PositionY = startY;
            // The hit box is 5 units narrower than the current sprite frame.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5f;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = false;
            LifeCounter = new Counter(maxLifes);
            BossType = BossEnemyType.CorruptMonk;
            BigEnemy = false;
            if (MainGameScript2.newGamePlusActive)
            {
                // In new game plus the monk gets no normal gravity.
                NormalGravity = false;
            }
        }

        //corrupt monk gets hit by a shot
        public override void BeingHit(Shot shot)
        {
            // Each landed hit grants invincibility until UpdateBoss clears it after 1.8 of
            // InvincibilityTime, so rapid shots cost only one life.
            if (!Invincible)
            {
                shot.CollisionHappenedHere = true;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                Invincible = true;
                int versus = 0;
                // A FairyDash costs two lives if a life remains after the first; otherwise it
                // costs one. Death is decided by the value from the last LostLife call.
                if (shot.ShotType == Shot.Type.FairyDash)
                {
                    versus = LifeCounter.LostLife();
                    if (LifeCounter.CurrentLifes > 0)
                    {
                        versus = LifeCounter.LostLife();
                    }
                }
                else
                {
                    versus = LifeCounter.LostLife();
                }
                if (versus <= 0)
                {
                    Die();
                }
                InvincibilityTime = 0;
            }
        }

        public override void CollisionVsBossesByType(Shot shot)
        {
            //collision vs corrupt monk
            if (shot.GetRect().Overlaps(GetRect()) && !Dying)
            {
                //collision vs corrupt monk
                BeingHit(shot);
                shot.Collided = true;
                shot.InflictedDamage = true;
            }
        }

        public override int FlowBoss(float delta, Player player, float xLeftBossWall, float xRightBossWall, float yMid)
        {
            // Return code for the caller: 2 on the frame the ball is thrown, 3 on the frame
            // bubbling starts, 4 when the air attack starts, otherwise 0.
            int playStandingAngryShake = 0;

            // Walking only sets velocity and facing, then returns to Transition at once. The walk
            // continues while Transition waits, and FlowTime is not reset.
            if (FlowState == FlowStates.WalkingLeft)
            {
                VelocityX = -MAX_VELOCITY_CORRUPTMONK;
                FlowState = FlowStates.Transition;
                State = States.Walking;
                FacesRight = false;
            }
            else
            if (FlowState == FlowStates.WalkingRight)
            {
                VelocityX = MAX_VELOCITY_CORRUPTMONK;
                FlowState = FlowStates.Transition;
                State = States.Walking;
                FacesRight = true;
            }
            else
            if (FlowState == FlowStates.Standing)
            {
                // Standing stops the monk, laughs once and faces the player.
                VelocityX = 0;
                FlowState = FlowStates.Transition;
                SoundAssets.SoundAssets.PlaySound("laughMonk");
                State = States.Standing;
                if (player.PositionX < PositionX)
                {
                    FacesRight = false;
                }
                else
                {
                    FacesRight = true;
                }
            }
            else
            //Attack Ball
            if (FlowState == FlowStates.AttackBall)
            {
                VelocityX = 0;
                State = States.AttackProjectile;
                if (player.PositionX < PositionX)
                {
                    FacesRight = false;
                }
                else
                {
                    FacesRight = true;
                }
                // During the first 0.1 seconds StateTime stays at 0, holding the projectile
                // animation at its start. At 0.6 seconds the ball is released and the monk goes
                // back to waiting.
                if (FlowTime < 0.1f)
                {
                    StateTime = 0;
                }
                if (FlowTime > 0.6f)
                {
                    playStandingAngryShake = 2;
                    FlowState = FlowStates.Transition;
                    SoundAssets.SoundAssets.PlaySound("monkBall");
                }
            }
            else
            //AttackGroundPool 
            if (FlowState == FlowStates.AttackGroundPool)
            {
                VelocityX = 0;
                State = States.AttackGround;

                if (player.PositionX < PositionX)
                {
                    FacesRight = false;
                }
                else
                {
                    FacesRight = true;
                }
                // For the first 0.25 seconds the target keeps tracking the player's x.
                if (FlowTime < 0.25f)
                {
                    StateTime = 0;
                    _nextXForMonk = player.PositionX;
                }
                else
                if (FlowTime < 0.50f)
                {
                    //fix problem with the sound
                    FlowTime = FlowTime + 0.25f;
                    SoundAssets.SoundAssets.PlaySound("bubbling");
                    playStandingAngryShake = 3;
                }
                else
                if (FlowTime > 0.90f)
                {
                    SoundAssets.SoundAssets.PlaySound("bastonazo");
                    MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                    FlowState = FlowStates.Transition;
                }
            }
            else
            //AttackAir
            if (FlowState == FlowStates.AttackAir)
            {
                VelocityX = 0;
                FlowState = FlowStates.Transition;
                State = States.AttackAir;
                FlowTime = 0;

                if (player.PositionX < PositionX)
                {
                    FacesRight = false;
                }
                else
                {
                    FacesRight = true;
                }
                SoundAssets.SoundAssets.PlaySound("staticElectricity");
                playStandingAngryShake = 4;
            }
            else
            //Teleport to AttackAir
            if (FlowState == FlowStates.TeleportToAttackAir)
            {
                // Three stages, each pushed forward by rewriting FlowTime. First, teleport out and
                // jump to 0.6. Next frame, target the arena centre, switch to TeleportDust and add
                // 1.5 (about 2.1). After 2.5, start AttackAir.
                if (FlowTime < 0.5f)
                {
                    VelocityX = 0;
                    State = States.Teleport;
                    FlowTime = 0.6f;
                    SoundAssets.SoundAssets.PlaySound("teleport");
                }
                else
                if (FlowTime < 1.0f)
                {
                    // Midpoint of the walls; for walls at 0 and 320 the monk reappears at x 160.
                    _nextXForMonk = (xRightBossWall + xLeftBossWall) / 2;
                    State = States.TeleportDust;
                    SoundAssets.SoundAssets.PlaySound("teleport");
                    FlowTime = FlowTime + 1.5f;
                }
                else
                if (FlowTime > 2.5f)
                {
                    FlowState = FlowStates.AttackAir;
                }
            }
            else
            //Teleport I
            if (FlowState == FlowStates.Teleport)
            {
                // Teleport out, then jump FlowTime to 0.6. Until 1.0 the target follows the
                // player's x. Between 1.0 and 1.3 the target stays frozen, so the player can
                // dodge. After 1.3 the monk reappears moving at 400 toward the target.
                if (FlowTime < 0.5f)
                {
                    VelocityX = 0;
                    State = States.Teleport;
                    FlowTime = 0.6f;
                    SoundAssets.SoundAssets.PlaySound("teleport");
                }
                else
                if (FlowTime < 1.0f)
                {
                    _nextXForMonk = player.PositionX;
                }
                else
                if (FlowTime > 1.3f)
                {
                    SoundAssets.SoundAssets.PlaySound("teleport");
                    FlowState = FlowStates.Transition;
                    State = States.TeleportDust;
                    SetupTeleportX(_nextXForMonk);
                }
            }
            else
            if (FlowState == FlowStates.Die)
            {
                VelocityX = 0;
                // Turns toward the player only on the first Die frame, and keeps the monk still
                // from then on.
                if (_firstTimeDead)
                {
                    _firstTimeDead = false;
                    if (player.PositionX < PositionX)
                    {
                        FacesRight = false;
                    }
                    else
                    {
                        FacesRight = true;
                    }
                }
            }
            else
            if (FlowState == FlowStates.Transition && State != States.Die && !NoControl)
            {
                // Wall checks come first, so a monk past either wall walks back inward even before
                // the 2-second wait ends.
                if (PositionX + Width / 2 > xRightBossWall)
                {
                    FlowState = FlowStates.WalkingLeft;
                }
                else
                if (PositionX < xLeftBossWall)
                {
                    FlowState = FlowStates.WalkingRight;
                }
                else
                if (FlowTime > 2.0f)
                {
                    // Equal-odds pairs: 0-1 ball, 2-3 ground pool, 4-5 teleport then air attack,
                    // 6-7 teleport to the player, 8-9 walk toward the player; any other value
                    // stands. FlowTime is then reset so the chosen step starts its own timer.
                    int randomNumbermonk2 = MyRandomMovement(11);
                    if (randomNumbermonk2 == 0 || randomNumbermonk2 == 1)
                    {
                        FlowState = FlowStates.AttackBall;
                    }
                    else
                    if (randomNumbermonk2 == 2 || randomNumbermonk2 == 3)
                    {
                        FlowState = FlowStates.AttackGroundPool;
                    }
                    else
                    if (randomNumbermonk2 == 4 || randomNumbermonk2 == 5)
                    {
                        FlowState = FlowStates.TeleportToAttackAir;
                    }
                    else
                    if (randomNumbermonk2 == 6 || randomNumbermonk2 == 7)
                    {
                        FlowState = FlowStates.Teleport;
                    }
                    else
                    if (randomNumbermonk2 == 8 || randomNumbermonk2 == 9)
                    {
                        if (PositionX - player.PositionX > 0)
                        {
                            FlowState = FlowStates.WalkingLeft;
                        }
                        else
                        {
                            FlowState = FlowStates.WalkingRight;
                        }
                    }
                    else
                    {
                        FlowState = FlowStates.Standing;
                    }
                    FlowTime = 0;
                }
            }
            // While the dust state lasts, the monk is pulled toward _nextXForMonk at its current
            // height, whichever flow step set the target.
            if (State == States.TeleportDust)
            {
                MoveTowardsAndStopStrict(_nextXForMonk, Animator.transform.position.y, false, 400, Align.center, 2f);
            }
            // FlowTime advances after the branch runs, so a branch that sets it to 0 or 0.6 sees
            // that value plus one delta next frame.
            FlowTime += delta;

            return playStandingAngryShake;
        }

        private void SetupTeleportX(float nextXForMonk)
        {
            // Only the sign matters; when the target equals PositionX the monk moves left at 400.
            if (PositionX < nextXForMonk)
            {
                VelocityX = 400;
            }
            else
            {
                VelocityX = -400;
            }
        }

        public override void RenderBoss(float delta, Player player)
        {
            // The sweat sprite is flipped and moved to the body before the animation switch, so it
            // follows every move, including teleports.
            FlipSpriteIfNecessary(_effect.Sprite);
            _effect.transform.position = Animator.transform.position;
            switch (State)
            {
                case States.Standing:
                    PlayIfLoop("Laughing");
                    _effect.gameObject.SetActive(true);
                    break;
                case States.Walking:
                    PlayIfLoop("Walking");
                    _effect.gameObject.SetActive(true);
                    break;
                case States.AttackGround:
                    PlayIfLoop("AttackGround");
                    _effect.gameObject.SetActive(true);
                    break;
                case States.AttackProjectile:
                    PlayIfLoop("AttackProjectile");
                    _effect.gameObject.SetActive(true);
                    break;
                case States.AttackAir:
                    PlayIfLoop("AttackAir");
                    _effect.gameObject.SetActive(true);
                    break;
                case States.Hurting:
                    // Hurting plays an animation named "nothing" while still showing the sweat
                    // effect.
                    PlayIfLoop("nothing");
                    _effect.gameObject.SetActive(true);
                    break;
                case States.Die:
                    PlayIfLoop("Dying");
                    // The completion handler is reassigned every frame in this state. When "Dying"
                    // ends it sets State to Nothing, and MarkToBeDeleted then flags the boss for
                    // deletion.
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        State = States.Nothing;
                    };
                    _effect.gameObject.SetActive(false);
                    break;
                case States.Teleport:
                    // Teleport and dust states hide the sweat effect along with the vanished body.
                    PlayIfLoop("TeleportA");
                    _effect.gameObject.SetActive(false);
                    break;
                case States.TeleportDust:
                    PlayIfLoop("TeleportDust");
                    _effect.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Exposes the current teleport or ground-pool target.
        /// </summary>
        public float NextXForMonk
        {
            get { return _nextXForMonk; }
            set { _nextXForMonk = value; }
        }
    } //class
} //namespace
