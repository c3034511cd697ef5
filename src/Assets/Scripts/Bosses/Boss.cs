/*
 * Shared base for every boss. Each frame the game calls UpdateBoss. It marks the boss for deletion
 * when its exit condition holds, applies contact damage to the player, then runs the subclass's
 * FlowBoss AI and RenderBoss animation. It then applies gravity and wall collisions to grounded
 * bosses, and finally integrates velocity into position and copies that position to the animator's
 * transform. Behaviour lives in two enums: FlowState is the plan FlowBoss advances, and State is
 * the action the renderer plays and the collision code tests. Many branches test BossType or cast
 * this to a concrete subclass (EvilCloud, DragonHead, BloodDemon), so BossType must match the
 * runtime class or those casts throw.
 */
using static Assets.Scripts.Effects;
using Assets.Scripts.SoundAssets;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Bosses
{
    public abstract class Boss : Character
    {
        /// <summary>
        /// Identifies the concrete boss. UpdateBoss and BossCollisionBoxes branch on it, and
        /// several branches cast this to the matching class.
        /// </summary>
        public enum BossEnemyType
        {
            LordBaduk,
            CorruptMonk,
            EvilCloud,
            DragonHead,
            BloodDemon,
            ShadowDemonPrince,
            SuperBaduk,
            // The name CreateAttackFromBoss reads for LordBaduk.
            BigBaduk = LordBaduk
        }
        /// <summary>
        /// Step of the boss's plan, advanced by each subclass's FlowBoss. CorruptMonk uses
        /// Transition as the waiting step from which its next step is picked, and Die as the step
        /// it stays in once dead.
        /// </summary>
        public enum FlowStates
        {
            WalkingLeft, WalkingRight, Jumping, Transition, Attack, Summon, BeingHurt, Die, Standing, Prison, Shoryuken,
            AttackGround, HeadCrush, Shippuken, Guillotine, SweepingAttack, IntroStage1, IntroStage1GamePlus, AttackBall, AttackGroundPool,
            AttackAir, Teleport, TeleportToAttackAir, Floating, PrepareAttackFire, PrepareAttackIce, Angry, Explosion, DieSecondPart, Empty,
            AttackDistanceA, AttackDistanceB, AttackDistanceC, AttackDistanceD, AttackDistanceCombo,  Dash, WalkingDown, WalkingUp, Dive, WalkingStraightUp, 
           MegaAttack, Intro, Walking, Standing2, Sword, King, Escape, AntiPotions, Lightning, SuperDash, HandFire, HandIce, HandsFireIce,
            Laser, Implosion, TailLightningAttack
        }
        /// <summary>
        /// Current action, read by RenderBoss to choose the animation and by the collision code to
        /// decide whether touching the boss hurts. Nothing marks a finished death animation for
        /// MarkToBeDeleted.
        /// </summary>
        public enum States
        {
            Standing, Walking, Jumping, Falling, Attack, Summon, Hurting, BeingHit, Die, Running, AttackGround, AttackAir,
            Teleport, AttackProjectile, Prison, TeleportDust, PrepareAttackFire, PrepareAttackIce, PrepareBall, AttackBall,
            Angry, Explosion, AngryGetHit, ExplosionPreparation, DieSecondPart, Empty, LittleLaser, AttackDistanceA, AttackDistanceB, 
            AttackDistanceC, AttackDistanceD, AttackDash, AttackDashShield, AttackDashDescending, AttackDashPreparing, AttackDashStopping,
            AttackDiveAscending, AttackDiveDescending, AttackDiveFail, AttackDiveSuccessStart, AttackDiveSuccessLoop, Dodge, 
            PrepareMegaAttackALoop, PrepareMegaAttackBLoop, PrepareMegaAttackAStart, PrepareMegaAttackBStart, MegaAttackAStart, MegaAttackALoop, MegaAttackAFinish,
            MegaAttackBStart, MegaAttackBLoop, MegaAttackBFinish, WalkingUp, Intro, AttackBallA, AttackBallB, AttackBallC, Escape, AntiPotions, Tired, LightningCharge, 
            LightningStart, LightningLoop, AttackDashDiag, AttackDashVert, AttackBallExplosion, AttackBallExplosionPrep, AntiPotionsAttacking, ExplosionA, ExplosionB, ActivateFlames, 
            TiredInFloor, PrepareAttack, IntroAttackBall, Standing2, AttackSwordPrepare, AttackSwordA, AttackSwordB, AttackSwordC, AttackSwordD, AttackSwordPickUp,
            King, AttackDashHit, ShoryukenCharge, ShoryukenStart, ShoryukenJump, ShoryukenFall, ShoryukenLand, HeadCrushStart, HeadCrushLoop, HeadCrushEnd, ShippukenA, 
            ShippukenB, GuillotineAPrepare, GuillotineAJump, GuillotineAJumpGrab, GuillotineBLaunchProjectile, GuillotineCGrabStart, GuillotineCGrabFinish, 
            SweepingTeleport, SweepingAppear, SweepingStart, SweepingLoop, SweepingFall, AttackGroundFinish, TS1ThreateningKing, TS1ThrowingKing, TS1Turning, TS1TurningHead,
            DarkCore, HandFireAttack, HandFireAttackAfter, HandIceAttack, HandIceAttackAfter, HandsFireIceAttack, HandsFireIceAttackAfter, LaserPrePrepare, LaserPrepare, LaserDoing, LaserAfter, Implosion, ImplosionPreparation, TailLightningPrepare, TailLightning,
            Nothing, GuillotineAPrepareIntro, LaserDoingIntro,
        }

        private BossEnemyType _bossType;
        private States _state;
        private FlowStates _flowState;
        private Counter _counter;
        private bool _update = true;
        private float _flowTime;
        private bool _noControl;
        private bool _dying;
        private bool _hardMode;
        private List<Shot> _alreadyBlocked = new List<Shot>(LIST_INIT_CAPACITY);
        private List<int> _alreadyBlockedFairy = new List<int>(LIST_INIT_CAPACITY);
        public const int INITIAL_ANGLE_LIGHTNING = 30;
        public int ShotIndexBlocked { get; set; }
        public int ShotIndexBlockedFairy { get; set; }
        public int TheaterScene { get; set; }
        public float TheaterSceneTime { get; set; }
        public float TheaterSceneMoveInX { get; set; }
        private bool _activateWeapon;
        /// <summary>
        /// Die adds this amount to MainGameScript2._score.
        /// </summary>
        public const int TOTAL_NUMBER_OF_PROJECTILES = 1000;
        private int _countProjectilesToLaunch;
        private int _countProjectiles;
        public const int LIST_INIT_CAPACITY = 20;

        public List<Shot> AlreadyBlocked
        {
            get { return _alreadyBlocked; }
            set { _alreadyBlocked = value; }
        }

        public List<int> AlreadyBlockedFairy
        {
            get { return _alreadyBlockedFairy; }
            set { _alreadyBlockedFairy = value; }
        }

        public virtual void FixVelocityEffects()
        {
        }

        /// <summary>
        /// Puts the boss into its death sequence. Both state machines go to Die with StateTime
        /// restarted. Dying makes UpdateBoss zero the velocity of most bosses, and NoControl blocks
        /// CorruptMonk's Transition branch from choosing new moves. Each call adds
        /// TOTAL_NUMBER_OF_PROJECTILES to the score, so a second call would pay the bonus again.
        /// </summary>
        protected void Die()
        {
            Dying = true;
            State = States.Die;
            FlowState = FlowStates.Die;
            StateTime = 0;
            NoControl = true;
            if (BossType == BossEnemyType.EvilCloud)
            {
                SoundAssets.SoundAssets.PlaySound("evilCloudDie");
            }
            MainGameScript2._score += TOTAL_NUMBER_OF_PROJECTILES;
        }

        /// <summary>
        /// Sets ToBeDeleted when the boss is dying and its State has reached Nothing (CorruptMonk
        /// sets this when its Dying animation completes). It is also set for a ShadowDemonPrince
        /// that has been in Escape for more than 3.5 seconds of StateTime.
        /// </summary>
        protected void MarkToBeDeleted()
        {
            if (Dying && State == States.Nothing)
            {
                ToBeDeleted = true;
            }
            else
            if (BossType == BossEnemyType.ShadowDemonPrince && State == States.Escape && StateTime > 3.5f)
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Per-frame driver. The order matters: deletion marking and contact damage use the
        /// previous frame's state, FlowBoss then picks the new state, and RenderBoss shows it
        /// before physics moves the body. Returns the code FlowBoss produced, or 0 while State is
        /// Die.
        /// </summary>
        public int UpdateBoss(float deltaTime, Player player, List<Shot> shotList, float xLeftBossWall, float xRightBossWall, float yMid)
        {
            BeginUpdate(deltaTime);
            MarkToBeDeleted();
            BossCollisionBoxes(player);
            // The subclass AI runs here and may change State, FlowState and velocity before they
            // are rendered and integrated below.
            int andPlayShake = FlowBoss(deltaTime, player, xLeftBossWall, xRightBossWall, yMid);
            if (State == States.Die)
            {
                // Suppresses any attack code while dying, so the caller never reacts to a move
                // started on the frame of death.
                andPlayShake = 0;
            }
            RenderBoss(deltaTime, player);
            // EvilCloud and DragonHead get neither gravity nor wall collisions. BloodDemon and
            // ShadowDemonPrince skip gravity and the general wall check, except for the BloodDemon
            // dive case below.
            if (BossType != BossEnemyType.EvilCloud && BossType != BossEnemyType.DragonHead)
            {
                if (BossType != BossEnemyType.BloodDemon && BossType != BossEnemyType.ShadowDemonPrince)
                {
                    ApplyGravity(deltaTime);
                }
                if (BossType != BossEnemyType.BloodDemon && BossType != BossEnemyType.ShadowDemonPrince)
                {
                    Collisions.CheckCollisionWallsGeneral(deltaTime, this);
                }
                else
                if (BossType == BossEnemyType.BloodDemon && State == States.AttackDiveDescending && StateTime > 0.5f)
                {
                    // A diving BloodDemon checks walls only after 0.5 seconds of the descent, so
                    // the start of the dive cannot register a floor hit.
                    var collidedWithFloorOrCeiling = Collisions.CheckCollisionWallsGeneral(deltaTime, this);

                    // Outside new game plus, the flag at index 2 of the collision result marks the
                    // landing; with new game plus active, the flag at index 3 is used instead.
                    if ((collidedWithFloorOrCeiling[2] && !MainGameScript2.newGamePlusActive)
                        || (collidedWithFloorOrCeiling[3] && MainGameScript2.newGamePlusActive))
                    {
                        ((BloodDemon)this).CollidedWithFloor = true;
                    }
                }
            }
            // Dying bosses stop in place, except ShadowDemonPrince and LordBaduk, which keep
            // whatever velocity their own code gives them.
            if (_dying && !(this is ShadowDemonPrince) && !(this is LordBaduk))
            {
                VelocityX = 0;
                VelocityY = 0;
            }
            // Explicit Euler step: at VelocityX 40 and deltaTime 0.02 the boss moves 0.8 units to
            // the right this frame.
            PositionX += VelocityX * deltaTime;
            PositionY += VelocityY * deltaTime;
            // Only x and y are copied to the transform, so the sprite's z (draw depth) is
            // preserved.
            Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);
            FixVelocityEffects();
            // Invincibility given by a hit ends once InvincibilityTime passes 1.8;
            // CorruptMonk.BeingHit resets that timer to 0 when it grants invincibility.
            if (InvincibilityTime > 1.8f)
            {
                Invincible = false;
            }
            return andPlayShake;
        }

        /// <summary>
        /// Contact damage against the player's hit rectangle. Grounded bosses use their full
        /// GetRect, where sword swings A, C and D deal the heavier BeingHit(5, true) and
        /// AttackSwordPrepare is harmless. EvilCloud, DragonHead and BloodDemon use their own
        /// shapes. ShadowDemonPrince deals no contact damage here.
        /// </summary>
        protected virtual void BossCollisionBoxes(Player player)
        {
            if (BossType != BossEnemyType.EvilCloud
                && BossType != BossEnemyType.DragonHead
                && BossType != BossEnemyType.BloodDemon
                && BossType != BossEnemyType.ShadowDemonPrince)
            {
                if (player.GetRectForGettingHit().Overlaps(GetRect()))
                {
                    if (State == States.AttackSwordA || State == States.AttackSwordC
                        || State == States.AttackSwordD)
                    {
                        // Sword strikes call the two-argument BeingHit overload instead of the
                        // default one.
                        player.BeingHit(5, true);
                    }
                    else
                    if (BossType == BossEnemyType.CorruptMonk && (State == States.Teleport || State == States.TeleportDust ||
                        State == States.Die || State == States.Nothing))
                    {
                        //nothing
                    }
                    else
                    if (State != States.AttackSwordPrepare)
                    {
                        // Any other overlapping state, including CorruptMonk's walking and
                        // attacks, uses the default hit.
                        player.BeingHit();
                    }
                }
            }
            else
            if (BossType != BossEnemyType.ShadowDemonPrince)
            {
                // Air bosses use their own shapes; a dying EvilCloud does no contact damage.
                if (BossType == BossEnemyType.EvilCloud)
                {
                    Rect theRect;
                    theRect = new Rect();
                    // The rectangle returned through out is not used afterwards; only the
                    // collision work inside CollisionBoxesOfEvilCloud matters here.
                    if (!Dying)
                    {
                        ((EvilCloud)this).CollisionBoxesOfEvilCloud(player, out theRect);
                    }
                }
                else
                    if (BossType == BossEnemyType.DragonHead)
                    {
                        // DragonHead switches between a body box and a laser line by state.
                        CollisionAgainstDragonHead(player);
                    }
                    else
                        if (BossType == BossEnemyType.BloodDemon && State != States.AttackDiveDescending &&
                            State != States.AttackDiveSuccessStart && State != States.AttackDiveSuccessLoop)
                        {
                            // Outside its dive states, a BloodDemon frees any player it caught,
                            // placing them at the boss's position. The hit test then uses
                            // GetRect2, which is one unit smaller on each side.
                            if (player.WasCaught)
                            {
                                ReleasePlayer(player, PositionX, PositionY);
                            }
                            if (player.GetRectForGettingHit().Overlaps(GetRect2()))
                            {
                                player.BeingHit();
                            }
                        }
            }
        }

        /// <summary>
        /// Ends a catch: the player reappears at (posX, posY), visible, unparalysed and no longer
        /// caught, with 1.2 units of InvincibilityTime and ShowGlitter on.
        /// </summary>
        public void ReleasePlayer(
            Player player,
            float posX,
            float posY)
        {
            player.InvincibilityTime = 1.2f;
                            // The z coordinate comes from the boss's own Animator, not the
                            // player's, so the released player is drawn at the boss's depth.
                            player.Animator.transform.position = new Vector3(posX, posY, Animator.transform.position.z);
                            player.Render = true;
                            player.WasCaught = false;
                            player.ActivateParalisis = false;
            player.ShowGlitter = true;
        }

        /// <summary>
        /// A living DragonHead hurts on contact through a trimmed body box, except during its first
        /// 0.1 seconds of StateTime and in the Explosion and LittleLaser states. In Explosion, the
        /// laser line test replaces the box.
        /// </summary>
        public void CollisionAgainstDragonHead(Player player)
        {
            if (!Dying)
            {
                if (State != States.Explosion && StateTime > 0.1f && State != States.LittleLaser)
                {
                    //generic collision
                    Rect theRect;
                    // Trims the sprite box to the solid head: for Width 100 and Height 80 centred
                    // at (0,0), GetRect gives x -50, y -40, 100 by 80, which becomes x -31, y -37,
                    // 64 by 54.
                    theRect = GetRect();
                    theRect.height -= 26;
                    theRect.width -= 36;
                    theRect.x += 19;
                    theRect.y += 3;

                    if (player.GetRectForGettingHit().Overlaps(theRect))
                    {
                        player.BeingHit();
                    }
                }
                else
                if (State == States.Explosion)
                {
                    // Explosion is the laser state, so the laser line, not the body, decides the
                    // hit.
                    CalculateLaserCollision(player);
                }
            }
        }

        /// <summary>
        /// Treats the laser as a straight line through an origin offset from the head, with slope
        /// h1/h2. The player is hit when their vertical distance from that line is under 24. Heads
        /// 1 and 3 use the steep slope 303/270 (about 1.12); any other head number uses 80/270
        /// (about 0.30). New game plus negates the slope and uses its own offsets, and head 3 and
        /// the non-2 heads measure xcalc from the player toward the head, mirroring the beam
        /// horizontally.
        /// </summary>
        private void CalculateLaserCollision(Player player)
        {
            if (((DragonHead)this).DragonHeadNumber == 1 || ((DragonHead)this).DragonHeadNumber == 3)
            {
                float h2 = 270f;
                float h1 = 303;
                // Slope of the beam. Example for head 1 outside new game plus: a player 100 units
                // right of PositionX + 100 gives xcalc 100, so the beam is at ycalc 112.2, and the
                // player is hit while standing within 24 of PositionY + 201.2.
                float normal = h1 / h2;
                float ycalc = 0f;
                float xcalc = 0;

                if (!MainGameScript2.newGamePlusActive)
                {
                    if (((DragonHead)this).DragonHeadNumber == 1)
                    {
                        ycalc = player.PositionY - PositionY - 89f;
                        xcalc = player.PositionX - PositionX - 100f;
                    }
                    else
                    {
                        ycalc = player.PositionY - PositionY + 5f;
                        xcalc = PositionX - player.PositionX;
                    }

                    // Vertical distance test: a hit needs |ycalc - xcalc * slope| < 24.
                    if (Math.Abs(ycalc - (xcalc * normal)) < 24f)
                    {
                        player.BeingHit(1, true);
                    }
                }
                else
                {
                    if (((DragonHead)this).DragonHeadNumber == 1)
                    {
                        ycalc = player.PositionY - PositionY - 89f;
                        xcalc = player.PositionX - PositionX + 70f;
                    }
                    else
                    {
                        ycalc = player.PositionY - PositionY + 5f;
                        xcalc = PositionX - player.PositionX - 20f;
                    }

                    // Same test with the slope negated, so the beam tilts the other way in new
                    // game plus.
                    if (Math.Abs(ycalc - (xcalc * -normal)) < 24f)
                    {
                        player.BeingHit(1, true);
                    }
                }
            }
            else
            {
                // Shallower beam for heads other than 1 and 3, with head 2 and all remaining
                // numbers using different offsets.
                float h2 = 270f;
                float h1 = 80;
                float normal = h1 / h2;
                float ycalc = 0f;
                float xcalc = 0;
                if (!MainGameScript2.newGamePlusActive)
                {
                    if (((DragonHead)this).DragonHeadNumber == 2)
                    {
                        ycalc = player.PositionY - PositionY - 23f;
                        xcalc = player.PositionX - PositionX - 100f;
                    }
                    else
                    {
                        ycalc = player.PositionY - PositionY + 40f;
                        xcalc = 100f + PositionX - player.PositionX;
                    }

                    if (Math.Abs(ycalc - (xcalc * normal)) < 24f)
                    {
                        player.BeingHit(1, true);
                    }
                }
                else
                {
                    if (((DragonHead)this).DragonHeadNumber == 2)
                    {
                        ycalc = player.PositionY - PositionY - 23f;
                        xcalc = player.PositionX - PositionX + 70f;
                    }
                    else
                    {
                        ycalc = player.PositionY - PositionY;
                        xcalc = PositionX - player.PositionX;
                    }

                    if (Math.Abs(ycalc - (xcalc * -normal)) < 24f)
                    {
                        player.BeingHit(1, true);
                    }
                }
            }
        }

        /// <summary>
        /// GetRect shrunk by one unit on every side; BloodDemon contact damage uses it, so grazing
        /// the edge does not hurt.
        /// </summary>
        public override Rect GetRect2()
        {
            return new Rect()
            {
                x = PositionX - Width / 2 + 1,
                y = PositionY - Height / 2 + 1,
                width = Width - 2,
                height = Height - 2,
            };
        }

        /// <summary>
        /// Axis-aligned box of Width by Height centred on (PositionX, PositionY); for example Width
        /// 30 at PositionX 100 spans x 85 to 115.
        /// </summary>
        public Rect GetRect()
        {
            return new Rect()
            {
                x = PositionX - Width / 2,
                y = PositionY - Height / 2,
                width = Width,
                height = Height,
            };
        }

        //destroy all effects

        public virtual void DeleteAllEffects()
        {
            // The base version frees extra objects owned by DragonHead and BloodDemon by casting
            // this; other bosses free nothing unless they override it.
            var dragonHead = this as DragonHead;
            if (dragonHead != null)
            {
                dragonHead.DeleteVertebraeAndEffect();
            }

            var bloodDemon = this as BloodDemon;
            if (bloodDemon != null)
            {
                bloodDemon.DeleteEffect();
            }
        }

        public BossEnemyType BossType
        {
            get { return _bossType; }
            set { _bossType = value; }
        }
        public States State
        {
            get { return _state; }
            set { _state = value; }
        }
        public FlowStates FlowState
        {
            get { return _flowState; }
            set { _flowState = value; }
        }
        public Counter LifeCounter
        {
            get { return _counter; }
            set { _counter = value; }
        }
        public bool Update
        {
            get { return _update; }
            set { _update = value; }
        }
        public float FlowTime
        {
            get { return _flowTime; }
            set { _flowTime = value; }
        }
        public bool NoControl
        {
            get { return _noControl; }
            set { _noControl = value; }
        }
        public bool Dying
        {
            get { return _dying; }
            set { _dying = value; }
        }
        public bool HardMode
        {
            get { return _hardMode; }
            set { _hardMode = value; }
        }
        public bool ActivateWeapon
        {
            get { return _activateWeapon; }
            set { _activateWeapon = value; }
        }

        public int CountProjectilesToLaunch
        {
            get { return _countProjectilesToLaunch; }
            set { _countProjectilesToLaunch = value; }
        }

        public int CountProjectiles
        {
            get { return _countProjectiles; }
            set { _countProjectiles = value; }
        }
        /// <summary>
        /// Applies a player shot to this boss; CorruptMonk ignores it while Invincible.
        /// </summary>
        public abstract void BeingHit(Shot shot);
        /// <summary>
        /// Selects the animation for the current State; UpdateBoss calls it after FlowBoss each
        /// frame.
        /// </summary>
        public abstract void RenderBoss(float delta, Player player);
        /// <summary>
        /// Advances the boss's plan for one frame. The returned int is passed out of UpdateBoss,
        /// forced to 0 while State is Die; CorruptMonk returns 0, or 2 to 4 on the frame an attack
        /// fires.
        /// </summary>
        public abstract int FlowBoss(float delta, Player player, float xLeftBossWall, float xRightBossWall, float yMid);
        /// <summary>
        /// Tests a shot against this boss's hit shape and applies the hit.
        /// </summary>
        public abstract void CollisionVsBossesByType(Shot shot);
    }
}
