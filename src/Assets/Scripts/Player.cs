using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// The hero. UpdatePlayer runs once per step: it reads the controls (as MirrorPlayer does),
    /// picks the state, throws the selected potion into the shot list, charges and launches the
    /// fairy it is given, then applies gravity, tile collisions and velocity, and plays the state's
    /// clip. Clips are named by the potion letter (A to D) and the state, e.g. "A Walking".
    /// </summary>
    public class Player : Character
    {
        /// <summary>
        /// Postures first, then the attacks, then the states that play their clip once and hold
        /// it: the order is read by IsAttack and IsOneShot.
        /// </summary>
        public enum PlayerStates
        {
            Standing,
            LookingUp,
            Walking,
            Crouch,
            Jumping,
            DoubleJumping,
            MidAir,
            Falling,
            Attacking,
            AttackingUp,
            AttackingWalking,
            AttackingCrouching,
            AttackingJumping,
            AttackingJumpingUp,
            AttackingJumpingDown,
            AttackingMidAir,
            AttackingMidAirUp,
            AttackingMidAirDown,
            AttackingFalling,
            AttackingFallingUp,
            AttackingFallingDown,
            SlideDashing,
            BeingHit,
            Die,
            Waking,
            Victory,
        }

        /// <summary>
        /// The selected potion; a value is the HaveWeapon level that owns it. The first potion (the
        /// clips and HUD sprites marked A) is called Normal, NormalPotion, Potion and Fire by its
        /// callers, so the four names are one value.
        /// </summary>
        public enum AttackStates
        {
            Normal = 0,
            Lightning = 1,
            IceFire = 2,
            Dash = 3,
            NormalPotion = Normal,
            Potion = Normal,
            Fire = Normal,
        }

        public const float JUMPVELOCITY = 300f;
        public const float MOVE_VELOCITY = 120f;
        public static int MAX_LIFES = 5;

        /// <summary>
        /// Extra lives stop at 10: an extra_life item is only taken below that, and the HUD digit
        /// shows 1 to 10.
        /// </summary>
        private const int MAX_SUPER_LIFES = 10;
        /// <summary>
        /// Invincible while InvincibilityTime is below this: a hit sets it to 0, and the fairy, the
        /// healers and the stage clear set it below 0 for a longer window.
        /// </summary>
        private const float INVINCIBILITY_TIME = 2f;
        private const float DASH_VELOCITY = 2f * MOVE_VELOCITY;
        /// <summary>
        /// Below this vertical speed either way the jump counts as MidAir, between Jumping and
        /// Falling.
        /// </summary>
        private const float MIDAIR_VELOCITY = JUMPVELOCITY / 5f;
        /// <summary>
        /// Snow and blood halve the walk; ice and slippery ground only let the speed change by
        /// this share per second.
        /// </summary>
        private const float WADING_FACTOR = 0.5f;
        private const float SLIPPING_GRIP = 4f;
        /// <summary>
        /// Fresh jump presses that free the player from a Jumper on the head or a boss's grab.
        /// </summary>
        private const int BREAK_FREE_PRESSES = 8;

        private static readonly Dictionary<PlayerStates, string> ClipNames = new Dictionary<PlayerStates, string>
        {
            { PlayerStates.Standing, "Standing" },
            { PlayerStates.LookingUp, "Looking Up" },
            { PlayerStates.Walking, "Walking" },
            { PlayerStates.Crouch, "Crouching" },
            { PlayerStates.Jumping, "Jumping" },
            { PlayerStates.DoubleJumping, "Double Jumping" },
            { PlayerStates.MidAir, "Midjump" },
            { PlayerStates.Falling, "Falling" },
            { PlayerStates.Attacking, "Attack" },
            { PlayerStates.AttackingUp, "Attack Up" },
            { PlayerStates.AttackingWalking, "Walking Attack" },
            { PlayerStates.AttackingCrouching, "Crouching Attack" },
            { PlayerStates.AttackingJumping, "Jumping Attack" },
            { PlayerStates.AttackingJumpingUp, "Jumping Attack Up" },
            { PlayerStates.AttackingJumpingDown, "Jumping Attack Down" },
            { PlayerStates.AttackingMidAir, "MidJump Attack" },
            { PlayerStates.AttackingMidAirUp, "MidJump Attack Up" },
            { PlayerStates.AttackingMidAirDown, "MidJump Attack Down" },
            { PlayerStates.AttackingFalling, "Falling Attack" },
            { PlayerStates.AttackingFallingUp, "Falling Attack Up" },
            { PlayerStates.AttackingFallingDown, "Falling Attack Down" },
            { PlayerStates.SlideDashing, "Slide Dash" },
            { PlayerStates.BeingHit, "Being Hit" },
            { PlayerStates.Die, "Dying" },
            { PlayerStates.Waking, "Waking" },
            { PlayerStates.Victory, "Victory" },
        };

        /// <summary>
        /// Indexed by ElementalDamage: 1 lightning, 2 fire, 3 ice.
        /// </summary>
        private static readonly string[] ElementNames = { "", " Lightning", " Fire", " Ice" };

        /// <summary>
        /// The element a dash hits with, indexed by AttackState.
        /// </summary>
        private static readonly Shot.TypeOfDash[] DashTypes =
        {
            Shot.TypeOfDash.Normal, Shot.TypeOfDash.Lightning, Shot.TypeOfDash.IceFire, Shot.TypeOfDash.SonicBoomPlayer
        };

        private PlayerStates _state = PlayerStates.Standing;
        private bool _down, _up, _left, _right, _attack, _jump, _fireHeld;
        private bool _changeWeaponPushed;
        private bool _animationFinished;
        private bool _attacking;
        private float _attackTime;
        private ShootDirection _attackDirection;
        private bool _doubleJumpDone;
        /// <summary>
        /// Set by a hit or a rebound: the push keeps its horizontal speed until the player lands.
        /// </summary>
        private bool _pushedBack;
        private int _breakFreePresses;
        private Effects.PixelsEffect _glitter;

        /// <summary>
        /// Drives the given animator directly (the stage's player object, or the PotionMaster of a
        /// theater screen). superLifes fills SuperLifeCounter, normalLifes the hearts.
        /// </summary>
        public Player(tk2dSpriteAnimator animator, int superLifes, int normalLifes)
        {
            Animator = animator;
            CharacterType = Character.Type.Player;
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5f;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            LifeCounter = new Counter(MAX_LIFES, normalLifes);
            SuperLifeCounter = new Counter(MAX_SUPER_LIFES, superLifes);
            WillFaceRight = FacesRight;
            ApplyGravityForPlayer = true;
            CheckCollisions = true;
            ShowGlitter = true;
            _glitter = new Effects.PixelsEffect("WhitePixel", Animator, 5, 40f, 0.97f, 2f, 0, 0.98f, 2f, 2.2f, true, true, true);
            Animator.AnimationCompleted = delegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
            {
                _animationFinished = true;
            };
        }

        /// <summary>
        /// Places the player with its sprite's lower left corner on (x, y), a spawn or checkpoint
        /// corner.
        /// </summary>
        public void Start(float x, float y)
        {
            PositionX = x + GetActualWidth() / 2f;
            PositionY = y + GetActualHeight() / 2f;
        }

        /// <summary>
        /// A position written here moves the sprite as well, so it holds when UpdatePlayer reloads
        /// the position from the transform (Lord Baduk pinning the player in his grab).
        /// </summary>
        public override float PositionX
        {
            get { return base.PositionX; }
            set { base.PositionX = value; Animator.transform.position = new Vector3(value, Animator.transform.position.y, Animator.transform.position.z); }
        }

        public override float PositionY
        {
            get { return base.PositionY; }
            set { base.PositionY = value; Animator.transform.position = new Vector3(Animator.transform.position.x, value, Animator.transform.position.z); }
        }

        /// <summary>
        /// shotList receives the thrown potions and fairy is the one that charges on a held fire
        /// key; either may be null (a theater screen settling the pose), and then nothing is thrown
        /// or charged. The position is read from the transform first, so a teleport or a release by
        /// a boss is kept.
        /// </summary>
        public void UpdatePlayer(float deltaTime, List<Shot> shotList, Fairy fairy)
        {
            BeginUpdate(deltaTime);
            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;

            bool invincible = InvincibilityTime < INVINCIBILITY_TIME && !Dead;
            if (Invincible != invincible)
            {
                Invincible = invincible;
            }
            GrabbedTime = Grabbed ? GrabbedTime + deltaTime : 0f;

            ReadInput();
            ManageFairy(deltaTime, fairy);
            UpdateState(deltaTime, shotList);

            // A caught player is held by the boss, which draws him and places him on release.
            if (WasCaught)
            {
                VelocityX = 0;
                VelocityY = 0;
            }
            else if (ApplyGravityForPlayer && GravityWorks)
            {
                // StayUpPlayer keeps the upper world's gravity wherever the player is (the weapon
                // demo jumps around y = 0, where the lower world would turn it).
                if (StayUpPlayer)
                {
                    AddGravityToVelocity(deltaTime);
                }
                else
                {
                    ApplyGravity(deltaTime);
                }
            }
            if (CheckCollisions)
            {
                Collisions.CheckCollisionWallsGeneral(deltaTime, this);
            }
            PositionX += VelocityX * deltaTime;
            PositionY += VelocityY * deltaTime;

            if (Grounded)
            {
                if (_pushedBack)
                {
                    VelocityX = 0;
                }
                _doubleJumpDone = false;
                _pushedBack = false;
            }
            PlayerShot = Dashing ? MakeDashShot() : null;
            RenderPlayer(deltaTime);

            // Terrain objects set these again on every step the player stands in them.
            IsInIce = false;
            IsInSnow = false;
            IsInBlood = false;
            IsInSlipping = false;
        }

        /// <summary>
        /// Fire and jump act once per press (the Pushed flags, which callers also set to swallow a
        /// held key). Up and down are the hero's own; with the inverted-Y setting and gravity
        /// flipped the two keys swap.
        /// </summary>
        private void ReadInput()
        {
            _down = false;
            _up = false;
            _left = false;
            _right = false;
            _attack = false;
            _jump = false;
            _fireHeld = false;

            bool firePressed = Controls.IsFirePressed();
            bool jumpPressed = Controls.IsJumpPressed();
            bool freshFire = firePressed && !FireKeyPushed;
            bool freshJump = jumpPressed && !JumpKeyPushed;
            FireKeyPushed = firePressed;
            JumpKeyPushed = jumpPressed;
            bool changeLeft = Controls.IsChangeWeaponLeftPressed();
            bool changeRight = Controls.IsChangeWeaponRightPressed();
            bool freshChange = (changeLeft || changeRight) && !_changeWeaponPushed;
            _changeWeaponPushed = changeLeft || changeRight;

            if (Grabbed || WasCaught)
            {
                if (freshJump && ++_breakFreePresses >= BREAK_FREE_PRESSES)
                {
                    Grabbed = false;
                    WasCaught = false;
                }
            }
            else
            {
                _breakFreePresses = 0;
            }

            if (!InControl)
            {
                return;
            }
            bool isInvertedYAxis = SaveLoad.savedSettings.invertYAxis == 1;
            if (Controls.IsDownPressed() && (!isInvertedYAxis || NormalGravity))
            {
                _down = true;
            }
            else if (Controls.IsUpPressed() && isInvertedYAxis && !NormalGravity)
            {
                _down = true;
            }
            else if (Controls.IsUpPressed() || Controls.IsDownPressed())
            {
                _up = true;
            }
            _left = Controls.IsLeftPressed();
            _right = Controls.IsRightPressed() && !_left;
            _attack = freshFire;
            _jump = freshJump && !Grabbed;
            _fireHeld = firePressed;

            // The change keys step through the owned potions: HaveWeapon 0 owns only A, 3 owns A
            // to D.
            if (freshChange && HaveWeapon > 0)
            {
                int owned = HaveWeapon + 1;
                AttackState = (AttackStates)(((int)AttackState + (changeRight ? 1 : owned - 1)) % owned);
            }
        }

        /// <summary>
        /// Holding fire charges the fairy (it turns to Charging past 0.2 s by itself). Letting go
        /// past Fairy.CHARGE_TIME launches its dash, a super dash as well past CHARGE_TIME_SUPER
        /// with the fairy cheat on; letting go sooner, or losing control, drops the charge.
        /// </summary>
        private void ManageFairy(float deltaTime, Fairy fairy)
        {
            FairyIsDashing = fairy != null && fairy.Dashing;
            if (fairy == null || !fairy.FairyActivated || fairy.RevivingPlayer)
            {
                return;
            }
            bool canCharge = fairy.State == Fairy.StateFairy.Moving || fairy.State == Fairy.StateFairy.Charging;
            if (_fireHeld && canCharge)
            {
                if (fairy.ChargeShot == 0)
                {
                    SoundAssets.SoundAssets.PlaySoundFairy("charge", 1f);
                }
                fairy.ChargeShot += deltaTime;
            }
            else if (fairy.ChargeShot > 0)
            {
                if (InControl && canCharge && fairy.ChargeShot > Fairy.CHARGE_TIME)
                {
                    fairy.FacesRight = FacesRight;
                    fairy.State = Fairy.StateFairy.AttackingStart;
                    fairy.Dashing = true;
                    fairy.FairyDashNumber++;
                    fairy.SuperDashing = fairy.ChargeShot > Fairy.CHARGE_TIME_SUPER && SaveLoad.savedSettings.fairyCheatCodeActive;
                    SoundAssets.SoundAssets.PlaySound("fairyShot");
                }
                fairy.ChargeShot = 0;
                SoundAssets.SoundAssets.StopSoundFairy("charge");
            }
        }

        private void UpdateState(float deltaTime, List<Shot> shotList)
        {
            if (_attacking && _animationFinished && IsAttack(_state))
            {
                _attacking = false;
            }
            switch (_state)
            {
                case PlayerStates.Die:
                    // ManageDeath times the fairy's coming and the waking from ToBeDeleted.
                    Dead = true;
                    VelocityX = 0;
                    if (_animationFinished && !ToBeDeleted)
                    {
                        ToBeDeleted = true;
                        StateTime = 0;
                    }
                    return;
                case PlayerStates.Waking:
                    // Held while the fairy flies in; the fairy restores the hearts once
                    // BeingRevived is cleared here.
                    VelocityX = 0;
                    if (_animationFinished && !WaitForReviving)
                    {
                        BeingRevived = false;
                        Dead = false;
                        ApplyGravityForPlayer = true;
                        PlayerState = PlayerStates.Standing;
                    }
                    return;
                case PlayerStates.Victory:
                    VelocityX = 0;
                    return;
                case PlayerStates.BeingHit:
                    if (!_animationFinished)
                    {
                        return;
                    }
                    break;
                case PlayerStates.SlideDashing:
                    if (_animationFinished)
                    {
                        Dashing = false;
                    }
                    break;
            }

            if (_left)
            {
                WillFaceRight = false;
            }
            else if (_right)
            {
                WillFaceRight = true;
            }
            if (!_attacking && !Dashing && !_pushedBack)
            {
                FacesRight = WillFaceRight;
            }

            if (_jump)
            {
                if (_down && HaveWeapon >= 3 && !Dashing)
                {
                    StartDash();
                }
                else if (Grounded)
                {
                    VelocityY = NormalGravity ? JUMPVELOCITY : -JUMPVELOCITY;
                    Grounded = false;
                    SoundAssets.SoundAssets.PlaySound("playerJump");
                }
                else if (!_doubleJumpDone)
                {
                    DoubleJump();
                }
            }

            if (_attack && shotList != null && !_attacking && !Dashing)
            {
                _attackDirection = Aim();
                Throw(shotList, _attackDirection);
                _attacking = true;
                _attackTime = 0;
                _animationFinished = false;
            }
            if (_attacking)
            {
                _attackTime += deltaTime;
            }

            if (Dashing)
            {
                VelocityX = FacesRight ? DASH_VELOCITY : -DASH_VELOCITY;
            }
            else if (!_pushedBack)
            {
                float target = 0;
                if (!Grabbed && !(_down && Grounded))
                {
                    target = _left ? -MOVE_VELOCITY : _right ? MOVE_VELOCITY : 0;
                }
                if (IsInSnow || IsInBlood)
                {
                    target *= WADING_FACTOR;
                }
                if (IsInIce || IsInSlipping)
                {
                    VelocityX += (target - VelocityX) * Math.Min(1f, SLIPPING_GRIP * deltaTime);
                }
                else
                {
                    VelocityX = target;
                }
            }
            if (ActivateParalisis)
            {
                VelocityX = 0;
            }

            PlayerState = Posture();
        }

        /// <summary>
        /// The state for the current movement: a slide while dashing, else ground or air posture
        /// by the keys and the vertical speed away from the floor, turned into its attack while a
        /// throw plays.
        /// </summary>
        private PlayerStates Posture()
        {
            if (Dashing)
            {
                return PlayerStates.SlideDashing;
            }
            PlayerStates posture;
            if (Grounded)
            {
                posture = _down ? PlayerStates.Crouch
                    : VelocityX != 0 ? PlayerStates.Walking
                    : _up ? PlayerStates.LookingUp
                    : PlayerStates.Standing;
            }
            else
            {
                float rising = NormalGravity ? VelocityY : -VelocityY;
                posture = rising > MIDAIR_VELOCITY ? (_doubleJumpDone ? PlayerStates.DoubleJumping : PlayerStates.Jumping)
                    : rising < -MIDAIR_VELOCITY ? PlayerStates.Falling
                    : PlayerStates.MidAir;
            }
            if (!_attacking)
            {
                return posture;
            }
            bool up = _attackDirection == ShootDirection.Up || _attackDirection == ShootDirection.UpLeft || _attackDirection == ShootDirection.UpRight;
            bool down = _attackDirection == ShootDirection.DownLeft || _attackDirection == ShootDirection.DownRight;
            switch (posture)
            {
                case PlayerStates.Crouch:
                    return PlayerStates.AttackingCrouching;
                case PlayerStates.Jumping:
                    return up ? PlayerStates.AttackingJumpingUp : down ? PlayerStates.AttackingJumpingDown : PlayerStates.AttackingJumping;
                case PlayerStates.DoubleJumping:
                case PlayerStates.MidAir:
                    return up ? PlayerStates.AttackingMidAirUp : down ? PlayerStates.AttackingMidAirDown : PlayerStates.AttackingMidAir;
                case PlayerStates.Falling:
                    return up ? PlayerStates.AttackingFallingUp : down ? PlayerStates.AttackingFallingDown : PlayerStates.AttackingFalling;
                case PlayerStates.Walking:
                    return up ? PlayerStates.AttackingUp : PlayerStates.AttackingWalking;
                default:
                    return up ? PlayerStates.AttackingUp : PlayerStates.Attacking;
            }
        }

        /// <summary>
        /// Crouching throws low, up (with left or right for a diagonal) throws up, down in the air
        /// throws down. Only the plain potion reads Normal as a forward throw: the other potions'
        /// initializers take Normal for down and any direction outside up and down, Crouched here,
        /// for forward.
        /// </summary>
        private ShootDirection Aim()
        {
            if (_up)
            {
                return _left ? ShootDirection.UpLeft : _right ? ShootDirection.UpRight : ShootDirection.Up;
            }
            if (_down && !Grounded)
            {
                return FacesRight ? ShootDirection.DownRight : ShootDirection.DownLeft;
            }
            if (_down || AttackState != AttackStates.Normal)
            {
                return ShootDirection.Crouched;
            }
            return ShootDirection.Normal;
        }

        /// <summary>
        /// Each potion is cloned from the player's animator, which holds the potion clips, and
        /// leaves from the front edge at head height.
        /// </summary>
        private void Throw(List<Shot> shotList, ShootDirection direction)
        {
            float x = PositionX + (FacesRight ? Width / 2f : -Width / 2f);
            float y = PositionY + (NormalGravity ? Height / 2f : -Height / 2f);
            Shot shot;
            switch (AttackState)
            {
                case AttackStates.Lightning:
                    shot = new Shot(Animator, FacesRight, NormalGravity, x, y, true, true, true);
                    shot.initializeLightning(x, y, FacesRight, NormalGravity, direction);
                    break;
                case AttackStates.IceFire:
                    shot = new Shot(Animator, FacesRight, NormalGravity, x, y, true, true, false);
                    shot.InitializeIceFire(x, y, FacesRight, NormalGravity, direction);
                    break;
                case AttackStates.Dash:
                    shot = new Shot(Animator, FacesRight, NormalGravity, x, y);
                    shot.InitializeSonicBoomPlayer(x, y, FacesRight, NormalGravity, direction);
                    break;
                default:
                    shot = new Shot(Animator, FacesRight, NormalGravity, x, y);
                    shot.InitializeNormalPotion(x, y, VelocityX, VelocityY, direction);
                    break;
            }
            shotList.Add(shot);
            if (!PotionsSilenced)
            {
                SoundAssets.SoundAssets.PlaySound(AttackState == AttackStates.Dash ? "sonicBoomPlayer" : "playerShot");
            }
        }

        /// <summary>
        /// Down and jump with the fourth potion owned, on the ground or in the air (the weapon demo
        /// dashes after its double jump). The slide lasts its clip.
        /// </summary>
        private void StartDash()
        {
            Dashing = true;
            _attacking = false;
            _animationFinished = false;
            SoundAssets.SoundAssets.PlaySound("dashPlayer");
        }

        /// <summary>
        /// A one-step shot over the player's body, with the element of the selected potion; the
        /// stage adds it to its shots and it reports a hit through Rebound.
        /// </summary>
        private Shot MakeDashShot()
        {
            Shot shot = new Shot(Animator, FacesRight, NormalGravity, PositionX, PositionY);
            shot.PositionX = PositionX;
            shot.PositionY = PositionY;
            shot.ShotType = Shot.Type.PlayerDash;
            shot.UseNotCenteredShot = true;
            shot.TypeOfDashPublic = DashTypes[(int)AttackState];
            shot.InflictedDamagePosition = new Vector2(PositionX + (FacesRight ? Width : -Width), PositionY);
            return shot;
        }

        public void DoubleJump()
        {
            VelocityY = NormalGravity ? JUMPVELOCITY : -JUMPVELOCITY;
            Grounded = false;
            _doubleJumpDone = true;
            SoundAssets.SoundAssets.PlaySound("doubleJump");
        }

        /// <summary>
        /// The dash hit something: it ends and the player bounces back in a short hop.
        /// </summary>
        public void Rebound()
        {
            Dashing = false;
            _pushedBack = true;
            VelocityX = FacesRight ? -MOVE_VELOCITY : MOVE_VELOCITY;
            VelocityY = NormalGravity ? JUMPVELOCITY / 2f : -JUMPVELOCITY / 2f;
            Grounded = false;
            SoundAssets.SoundAssets.PlaySound("dashRebound");
        }

        /// <summary>
        /// Plain contact with a boss body, as an enemy body hits.
        /// </summary>
        public void BeingHit()
        {
            BeingHit(1, false, false);
        }

        /// <summary>
        /// Shots, hazards and boss attacks pass true and hurt a dashing player too; enemy bodies
        /// pass false, and the dash runs through them.
        /// </summary>
        public void BeingHit(int damage, bool hurtsWhileDashing)
        {
            BeingHit(damage, hurtsWhileDashing, false);
        }

        /// <summary>
        /// Takes damage hearts unless invincible or dashing through a body, or whatever the
        /// protection when evenIfProtected. No hearts left is death; otherwise the player is pushed
        /// back in a hop and is invincible for INVINCIBILITY_TIME. Callers set ElementalDamage after
        /// a hit to pick its clip.
        /// </summary>
        public void BeingHit(int damage, bool hurtsWhileDashing, bool evenIfProtected)
        {
            if (Dead)
            {
                return;
            }
            if (!evenIfProtected && (InvincibilityTime < INVINCIBILITY_TIME || (Dashing && !hurtsWhileDashing)))
            {
                return;
            }
            ElementalDamage = 0;
            LifeCounter.CurrentLifes = Math.Max(0, LifeCounter.CurrentLifes - damage);
            InvincibilityTime = 0;
            Dashing = false;
            _attacking = false;
            SoundAssets.SoundAssets.PlaySound("playerHurt");
            if (LifeCounter.CurrentLifes == 0)
            {
                Dead = true;
                NoControl = true;
                Grabbed = false;
                VelocityX = 0;
                PlayerState = PlayerStates.Die;
            }
            else
            {
                _pushedBack = true;
                VelocityX = FacesRight ? -MOVE_VELOCITY / 2f : MOVE_VELOCITY / 2f;
                VelocityY = NormalGravity ? JUMPVELOCITY / 2f : -JUMPVELOCITY / 2f;
                Grounded = false;
                PlayerState = PlayerStates.BeingHit;
            }
        }

        /// <summary>
        /// Invincible for the given seconds, or no longer.
        /// </summary>
        public void DoPlayerInvincible(bool invincible, int seconds)
        {
            InvincibilityTime = invincible ? INVINCIBILITY_TIME - seconds : INVINCIBILITY_TIME;
        }

        /// <summary>
        /// Holds the player, in boss rush only, for the walk from a beaten boss to the next fight;
        /// elsewhere a beaten boss leaves him free to go on.
        /// </summary>
        public void ParalizeForBossRush()
        {
            if (!MainGameScript2.bossRushActive)
            {
                return;
            }
            ActivateParalisis = true;
            SetShootingToFalse();
        }

        public void SetShootingToFalse()
        {
            SetShootingToFalse(null, null);
        }

        /// <summary>
        /// Ends the throw and the dash, and makes a held fire key count only after it is let go.
        /// Given the stage's shots and fairy, the dash shot of this step leaves the list and the
        /// fairy drops its charge.
        /// </summary>
        public void SetShootingToFalse(List<Shot> shotList, Fairy fairy)
        {
            _attacking = false;
            FireKeyPushed = true;
            if (shotList != null && PlayerShot != null)
            {
                shotList.Remove(PlayerShot);
            }
            Dashing = false;
            PlayerShot = null;
            if (fairy != null && fairy.ChargeShot > 0)
            {
                fairy.ChargeShot = 0;
                SoundAssets.SoundAssets.StopSoundFairy("charge");
            }
        }

        public void HideGlitter()
        {
            _glitter.HideAll();
        }

        /// <summary>
        /// Attack clips play from the throw's start, so a throw that goes from jumping to falling
        /// keeps its timing; the other clips in IsOneShot play once and hold their last frame.
        /// </summary>
        private void RenderPlayer(float deltaTime)
        {
            string clip = "ABCD"[(int)AttackState] + " " + ClipNames[_state];
            if (_state == PlayerStates.BeingHit)
            {
                clip += ElementNames[ElementalDamage];
            }
            if (RepeatAnimations)
            {
                RepeatAnimations = false;
                _animationFinished = false;
                Animator.Stop();
            }
            if (IsAttack(_state))
            {
                if (!_animationFinished)
                {
                    Animator.Play(Animator.GetClipByName(clip), _attackTime, tk2dSpriteAnimator.DefaultFps);
                }
            }
            else if (!IsOneShot(_state) || !_animationFinished)
            {
                Animator.Play(clip);
            }
            if (!Render)
            {
                Animator.gameObject.SetActive(false);
            }

            if (ShowGlitter && Render)
            {
                _glitter.GoUp = NormalGravity;
                _glitter.UpdateAndShowPixelEffect(deltaTime, PositionX, PositionY);
            }
            else
            {
                _glitter.HideAll();
            }
        }

        private bool InControl
        {
            get { return !NoControl && !ActivateParalisis && !WasCaught && !Dead; }
        }

        private static bool IsAttack(PlayerStates state)
        {
            return state >= PlayerStates.Attacking && state <= PlayerStates.AttackingFallingDown;
        }

        private static bool IsOneShot(PlayerStates state)
        {
            return state > PlayerStates.AttackingFallingDown;
        }

        /// <summary>
        /// One unit inside the body on every side, for tile collisions.
        /// </summary>
        public override Rect GetRect2()
        {
            return new Rect(PositionX - Width / 2 + 1, PositionY - Height / 2 + 1, Width - 2, Height - 2);
        }

        public Rect GetRect()
        {
            return new Rect(PositionX - Width / 2, PositionY - Height / 2, Width, Height);
        }

        /// <summary>
        /// The body less 2 units on every side; crouching and sliding keep only the half at the
        /// feet, so high attacks pass over.
        /// </summary>
        public Rect GetRectForGettingHit()
        {
            Rect rect = new Rect(PositionX - Width / 2 + 2, PositionY - Height / 2 + 2, Width - 4, Height - 4);
            if (_state == PlayerStates.Crouch || _state == PlayerStates.AttackingCrouching || _state == PlayerStates.SlideDashing)
            {
                rect.height /= 2;
                if (!NormalGravity)
                {
                    rect.y += rect.height;
                }
            }
            return rect;
        }

        /// <summary>
        /// The whole drawn sprite, for items and terrain objects.
        /// </summary>
        public Rect GetRectForObj()
        {
            return new Rect(PositionX - GetActualWidth() / 2, PositionY - GetActualHeight() / 2, GetActualWidth(), GetActualHeight());
        }

        /// <summary>
        /// A change of state restarts StateTime and waits for the new clip's end.
        /// </summary>
        public PlayerStates PlayerState
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    StateTime = 0;
                    _animationFinished = false;
                }
            }
        }

        public AttackStates AttackState { get; set; }

        /// <summary>
        /// Potions owned beyond the first: 1 lightning, 2 fire and ice, 3 the fourth potion and its
        /// dash.
        /// </summary>
        public int HaveWeapon { get; set; }

        public Counter LifeCounter { get; private set; }

        /// <summary>
        /// LifeCounter under the name a heart container replaces it by.
        /// </summary>
        public Counter Counter
        {
            get { return LifeCounter; }
            set { LifeCounter = value; }
        }

        public Counter SuperLifeCounter { get; private set; }

        public bool InfinityLifes { get; set; }

        public int LifesBeforeBoss { get; set; }

        public int LifesAfterBoss { get; set; }

        public bool CoreObtained { get; set; }

        public bool Dead { get; private set; }

        /// <summary>
        /// 1 lightning, 2 fire, 3 ice: set by the attacker after BeingHit.
        /// </summary>
        public int ElementalDamage { get; set; }

        /// <summary>
        /// Nothing touches the player while it blinks or is not drawn.
        /// </summary>
        public bool Invisible
        {
            get { return Invincible || !Render; }
        }

        public bool WaitForReviving { get; set; }

        public bool BeingRevived { get; set; }

        /// <summary>
        /// Input is ignored and the player stands.
        /// </summary>
        public bool ActivateParalisis { get; set; }

        /// <summary>
        /// Input is ignored (set at death).
        /// </summary>
        public bool NoControl { get; set; }

        /// <summary>
        /// Restarts the current clip once.
        /// </summary>
        public bool RepeatAnimations { get; set; }

        public bool WasCaught { get; set; }

        /// <summary>
        /// A Jumper holds the head: no walking, GrabbedTime counts.
        /// </summary>
        public bool Grabbed { get; set; }

        public float GrabbedTime { get; private set; }

        public bool StompingFrozenEnemy { get; set; }

        public bool WillFaceRight { get; set; }

        public bool Dashing { get; private set; }

        public Shot PlayerShot { get; private set; }

        public bool FairyIsDashing { get; private set; }

        public bool FireKeyPushed { get; set; }

        public bool JumpKeyPushed { get; set; }

        public bool PotionsSilenced { get; set; }

        /// <summary>
        /// The white sparkle around the player, as around the fairy; a boss hides it while it
        /// holds the player.
        /// </summary>
        public bool ShowGlitter { get; set; }

        public bool ApplyGravityForPlayer { get; set; }

        public bool StayUpPlayer { get; set; }

        public bool CheckCollisions { get; set; }

        public bool IsInIce { get; set; }

        public bool IsInSnow { get; set; }

        public bool IsInBlood { get; set; }

        public bool IsInSlipping { get; set; }

        public Vector2 ChangeBackgrounds { get; set; }

        public Vector2 LavaStarts { get; set; }

        public Vector2 LavaFinishes { get; set; }
    }
}
