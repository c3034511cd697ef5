/*
 * Moves, collides and draws the game's projectiles, dash hitboxes and hit sparks through one Shot
 * object, where ShotType picks the behavior and ShotState picks the animation. Each frame Update
 * reads the position back from the Animator's transform and runs the type's update routine, which
 * handles damage, collisions and state changes. It then integrates velocity, writes the position
 * back and runs the type's render routine to choose clips. Render routines install
 * AnimationCompleted handlers that set _animationFinished, change ShotState or set ToBeDeleted, so
 * many state changes land on the frame after a clip ends. Player shots reach enemies, bosses,
 * breakable blocks, torches and switches through CollisionPotionVSEnemies, which records counted
 * hits in a 20-slot blocked list on the target and spawns HitSuccess or HitFailed sparks into
 * MainGameScript2._additionalShotsList.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Bosses;
using static Assets.Scripts.Effects;
using Rewired;
using UnityEngine;

namespace Assets.Scripts
{
    public class Shot : Character
    {
        /// <summary>
        /// One state set shared by every shot type, with each type's update and render routine
        /// giving the values their meaning. NormalIce and ExplodingIce are the ice phase of
        /// rebounding shots. ShadowBloodBall uses NormalIce for its shadow clip, and
        /// SonicBoomPlayer uses ExplodingIce for a vertical hit. Normal is 0, so a newly made Shot
        /// starts in Normal.
        /// </summary>
        public enum State 
        { 
            Normal = 0, 
            Exploding = 1, 
            Effect = 2, 
            Falling = 3, 
            NormalIce = 4, 
            ExplodingIce = 5, 
            Changing = 6, 
            SuperUp = 7, 
            Down = 8, 
            SuperDown = 9,
			/// <summary>
			/// Charging and Loop belong to the PriusLightning and DashFireBallPrius cycle: Charging
			/// waits for a trigger, Normal plays a start clip whose completion moves to Loop, and
			/// Loop times out into Exploding.
			/// </summary>
			Charging = 10,
			Loop = 11,
            // Older names of the fire potion's flying state, Normal, still read by some callers.
            NormalFire = Normal,
            Moving = Normal
        }
        /// <summary>
        /// Selects the routines run by UpdateByType and RenderShotByType, and a type with no branch
        /// in one of those chains skips that phase. HitFailed, HitSuccess and IceExplosion only
        /// render, while MonkPool, IceArrow, FairyDash, PlayerDash and EyeLaser only update.
        /// PriusFire and IceCloud appear in neither chain. A new Shot is Potion, value 0, until a
        /// type is assigned.
        /// </summary>
        public enum Type 
        { 
            Potion = 0, 
            LightningPotion = 1, 
            IceFirePotion = 2, 
            MonkBall = 3, 
            MonkPool = 4, 
            MonkLightning = 5, 
            HomingBall = 6, 
            FlameThrower = 7, 
            IceThrower = 8, 
            ReboundBall = 9, 
            /// <summary>
            /// Both explosion elements share one update and one render; the type only chooses
            /// between fire and ice elemental damage on the player.
            /// </summary>
            ExplosionElementFire = 10, 
            ExplosionElementIce = 11, 
            IceSpike = 12, 
            IceBallYeti = 13, 
            BloodAndBones = 14, 
            GreenCloud = 15, 
            EyeLaser = 16, 
            Vomit = 17, 
            BloodMonsterArrow = 18, 
            SkullDragonSpecial = 19, 
            SkullDragonFire = 20, 
            SonicBoom = 21, 
            SonicBoomPlayer = 22, 
            IceExplosion = 23, 
            FairyDash = 24, 
            FairySuperDash = 25, 
            PlayerDash = 26, 
            PotionEnemy = 27, 
            ShadowShot = 28, 
            ShadowBloodBall = 29, 
            IceArrow = 30, 
            Axe = 31,
			PriusLightning = 32, 
            PriusFire = 33, 
            DashFireBallPrius = 34, 
            Shippuken = 35, 
            PowerWave = 36, 
            LightningBaduk = 37, 
            FireIceHands = 38,
			ExplosionSuperBaduk = 39, 
            ImplosionSuperBaduk = 40, 
            TailLightningSuperBaduk = 41,
			HomingBallSuperBaduk = 42,
            /// <summary>
            /// Spark shots made by CreateHitFailedOrSuccess at a contact point; they have no update
            /// routine and delete themselves when their one clip ends.
            /// </summary>
            HitFailed = 43,
            HitSuccess = 44,
            IceCloud = 45,
            // Older names of the normal potion, Potion, still read by some callers.
            Normal = Potion,
            ColtAndArdanMelee = Potion,
            // Not a shot: the attack code a SpikeShield returns from UpdateEnemy, which
            // CreateAttackFromEnemy turns into its thrown axe (code 12).
            Spark = 12
        }

        /// <summary>
        /// Wall struck by a bounce and the direction the shot slides along it.
        /// DecideDirectionOfSmoke sets it, and RotateSmoke turns it into sprite flips and a z
        /// rotation for the rebound smoke.
        /// </summary>
        enum SmokeDirection
        {
            LeftWallToDown,
            LeftWallToUp,
            UpWallToRight,
            UpWallToLeft,
            RightWallToUp,
            RightWallToDown,
            DownWallToLeft,
            DownWallToRight
        }

        /// <summary>
        /// Held in _typeOfDash and exposed through TypeOfDashPublic; nothing in this class branches
        /// on it.
        /// </summary>
        public enum TypeOfDash
        {
            Fairy, 
            Normal,
            Lightning,
            IceFire,
            SonicBoomPlayer
        }

        /// <summary>
        /// Side of an enemy rectangle a shot touched. EnemyWasHitHere computes it just before
        /// enemy.BeingHit is called, and it is exposed as HitPositionNow.
        /// </summary>
        public enum HitPosition
        {
            Left, 
            Up,
            Right,
            Down
        }

        /// <summary>
        /// Distance the player's sonic boom is moved further along x in its travel direction when
        /// it hits while moving horizontally, before its hit clip starts.
        /// </summary>
        public const float SONIC_BOOM_OFFSET = 17.0f;
        /// <summary>
        /// Base launch speeds. They are public static fields rather than constants, so a change
        /// through them affects every shot initialized afterwards. The player's sonic boom uses 0.8
        /// of SHOT_VELOCITY_X, which is 168 units per second.
        /// </summary>
        public static float SHOT_VELOCITY_X = 210.0f;
        public static float SHOT_VELOCITY_Y = 150.0f;
        /// <summary>
        /// Per-axis speed of rebound and fire/ice potion shots. A diagonal throw moves 120 on both
        /// axes and a straight up or down throw uses 120 × √2 ≈ 169.7, so every throw direction has
        /// the same overall speed.
        /// </summary>
        public static float SHOT_VELOCITY_REBOUND = 120.0f;
        /// <summary>
        /// Sizes of the trail arrays. Rebound-style shots get four tail sprites and four saved
        /// samples. The lightning potion gets twenty column sprites at 64 units apart, which span
        /// the 1280 units GetRectLightning adds.
        /// </summary>
        private static int EXTENSION_SIZE_REBOUND_BALL = 4;
        private static int EXTENSION_SIZE_LIGHTNING = 20;
        /// <summary>
        /// Horizontal reach around the spawn point _startShotX within which UpdateMonkLightning
        /// lets the marker follow the player.
        /// </summary>
        private float _shotRangeLightning = 125.0f;
        /// <summary>
        /// Width and height of the template sprite, measured in each constructor before the
        /// template is cloned.
        /// </summary>
        private float _superWidth;
        private float _superHeight;
        /// <summary>
        /// Backing field of ShotState; its default value 0 is Normal.
        /// </summary>
        private State _state;
        private Type _type;
        /// <summary>
        /// Point a ShadowShot reports through NewShadow once it explodes. It holds (-1, -1) until
        /// UpdateShadowShot writes it, and _alreadySummoned limits that to one write.
        /// </summary>
        private Vector2 _newShadow = new Vector2(-1.0f, -1.0f);
        private bool _alreadySummoned;
        private bool _collided;
        /// <summary>
        /// Amplitude factor for the ShadowShot's horizontal swing, set through XModificator.
        /// </summary>
        private float _xModificator;
        private float actualCameraX;
        private float actualCameraY;
        /// <summary>
        /// Per-shot timer used three ways: MonkPool counts its lifetime in it, MonkLightning counts
        /// toward its strike, and ChangeTail counts toward the next 0.1 second tail sample.
        /// </summary>
        private float _timeInGame;
        /// <summary>
        /// Set by the initializers from the aim direction; the lightning potion reads them to
        /// choose which way it creeps.
        /// </summary>
        private bool _shotGoesDown;
        private bool _shotGoesUp;
        private bool _shotHard;
        /// <summary>
        /// State held just before a rebound began, read when the Changing clip ends to choose the
        /// next element. It starts at Exploding, which the Changing branches treat the same as
        /// Normal.
        /// </summary>
        private State _previousState = State.Exploding;
        /// <summary>
        /// Whether the last block contact actually broke or lit the object;
        /// CreateHitFailedOrSuccess reads it to choose a HitSuccess or HitFailed spark.
        /// </summary>
        public bool InflictedDamage { get; set; }
        public Vector2 InflictedDamagePosition { get; set; }
        /// <summary>
        /// Identifies the fairy behind a FairyDash. Targets remember fairy dashes by this index
        /// instead of by Shot instance, because each dash is a fresh Shot that lives one update.
        /// </summary>
        public int FairyIndex { get; set; }
        /// <summary>
        /// Raised by target-specific hit code when a contact counts. The collision loops read it
        /// right after each target and clear it, so the next target starts clear.
        /// </summary>
        public bool CollisionHappenedHere { get; set; }

        //Reboundball variables
        private int _reboundCounter;
        /// <summary>
        /// Extra clones of the template. _effect plays the rebound smoke, the lightning bolt or the
        /// monk's lightning field. _effect2 plays the fire/ice bottle breaking at its first
        /// contact.
        /// </summary>
        private tk2dSpriteAnimator _effect;
        private tk2dSpriteAnimator _effect2;
        /// <summary>
        /// Trail sprites: rebound shots draw one at each saved tail sample, and the lightning
        /// potion stacks them into a vertical column.
        /// </summary>
        private tk2dSpriteAnimator[] _extensions;
        /// <summary>
        /// Spawn point recorded by the effect constructors. MonkLightning measures its follow range
        /// from it and draws its field there.
        /// </summary>
        private float _startShotX;
        private float _startShotY;
        /// <summary>
        /// Raised by AnimationCompleted handlers installed in render routines. Update routines read
        /// it on a later frame to advance or delete the shot, and clear it where a following clip
        /// needs a fresh signal.
        /// </summary>
        private bool _animationFinished;
        private bool _alreadySounded;
        private bool _firstRebound;
        /// <summary>
        /// Position of the latest bounce, used to place the rebound smoke effect.
        /// </summary>
        private float _saveX;
        private float _saveY;
        private float _save2OffsetX;
        private float _save2OffsetY;
        /// <summary>
        /// Tail ring buffer of the last four samples: position, element (true plays the small fire
        /// clip) and age. ChangeTail writes it and the render routines draw it; a sample older than
        /// 0.6 seconds is reset to (0, 0).
        /// </summary>
        private float[] _save2X;
        private float[] _save2Y;
        private bool[] _save2Type;
        private float[] _saveTimes;
        /// <summary>
        /// Next ring slot ChangeTail writes; it wraps from 4 back to 0.
        /// </summary>
        private int _nextUpdate;
        /// <summary>
        /// Where the fire/ice potion first broke. _effect2 plays the breaking bottle there while
        /// the flame itself carries on.
        /// </summary>
        private float _savePotionX;
        private float _savePotionY;
        /// <summary>
        /// Flight time of the fire/ice potion, read by UpdateReboundBall for its 0.25 and 4 second
        /// thresholds.
        /// </summary>
        private float _timeToDisappear;
        /// <summary>
        /// Set when the breaking bottle clip ends, after which RenderIceFirePotion destroys
        /// _effect2.
        /// </summary>
        private bool _hidePotion;

        //Sonicboom variables
        private TypeOfDash _typeOfDash = TypeOfDash.SonicBoomPlayer;

        //MonkShotVariables
        private int _assetExplosion;
        /// <summary>
        /// Pending z rotation in degrees that RenderExplosionElement applies once and then clears.
        /// </summary>
        private float _rotateShot;

        //Shot limits
        private float _limitXLeft;
        /// <summary>
        /// Bounds of the box outside which UpdateExplosionElement deletes an explosion element;
        /// they are set through the Limit properties.
        /// </summary>
        private float _limitXRight;
        private float _limitYUp;
        private float _limitYDown;
        /// <summary>
        /// When false, CollisionPotionVSEnemies does nothing, and rebound and falling lightning
        /// shots skip their wall tests.
        /// </summary>
        private bool _checkCollisions = true;

        /// <summary>
        /// Sub-variant number. For PriusLightning it picks one of four clip sets, 0 to 3. For
        /// SonicBoom it picks a hit clip, 1 to 4, or at 6 and above gives a shot that ignores walls
        /// and ends with its clip.
        /// </summary>
        private int _shotVariationType;

        private HitPosition _hitPosition;

        //Shots Effects 
        private ShadowEffect _shadowEffect;
        /// <summary>
        /// Lazily created trail effects: the axe leaves shadow copies, and the dragon's special
        /// throws off pixels.
        /// </summary>
        private PixelsEffect _pixelEffect;
        /// <summary>
        /// Current smoke orientation, written at each bounce and read by RotateSmoke while
        /// rendering the Changing state.
        /// </summary>
        private SmokeDirection smokeState;
        
        /// <summary>
        /// Clones the template animator into a new object at the start point, 0.01 lower on z than
        /// the template. The template's bounds are read first, and Animator ends up holding the
        /// clone, inactive until something activates it.
        /// </summary>
        public Shot(tk2dSpriteAnimator animation, bool shotGoesRight, bool gravity, float startX, float startY)
        {
            this.Animator = animation;
            this.FacesRight = shotGoesRight;
            this.NormalGravity = gravity;
            this._superWidth = animation.Sprite.CurrentSprite.GetBounds().size.x;
            this._superHeight = animation.Sprite.CurrentSprite.GetBounds().size.y;
            this.Animator = UnityEngine.Object.Instantiate(animation, new Vector3(startX, startY, animation.transform.position.z - 0.01f), animation.transform.rotation);
            this.Animator.gameObject.SetActive(false);
        }
        /// <summary>
        /// Variant for shots with one extra effect. The main clone sits 0.01 higher on z than the
        /// template while _effect sits at the template's own z. The spawn point is stored for
        /// routines that anchor effects to it.
        /// </summary>
        public Shot(tk2dSpriteAnimator animation, bool shotGoesRight, bool gravity, float startX, float startY, bool effect)
        {
            this.Animator = animation;
            this.FacesRight = shotGoesRight;
            this.NormalGravity = gravity;
            this._superWidth = animation.Sprite.CurrentSprite.GetBounds().size.x;
            this._superHeight = animation.Sprite.CurrentSprite.GetBounds().size.y;
            this.Animator = UnityEngine.Object.Instantiate(animation, new Vector3(startX, startY, animation.transform.position.z - (-0.01f)), animation.transform.rotation);
            this.Animator.gameObject.SetActive(false);
            this._effect = UnityEngine.Object.Instantiate(animation, new Vector3(startX, startY, animation.transform.position.z), animation.transform.rotation);
            this._effect.gameObject.SetActive(false);
            this._startShotX = startX;
            this._startShotY = startY;
        }

        /// <summary>
        /// Variant with two effect clones and a trail. With lightning set it makes 20 column
        /// sprites and no tail arrays. Otherwise it makes 4 tail sprites and the four tail arrays
        /// that ChangeTail and the rebound renderers index, so rebound and fire/ice potion shots
        /// need this constructor with lightning false.
        /// </summary>
        public Shot(tk2dSpriteAnimator animation, bool shotGoesRight, bool gravity, float startX, float startY, bool effect, bool extensions, bool lightning)
        {
            this.Animator = animation;
            this.FacesRight = shotGoesRight;
            this.NormalGravity = gravity;
            this._superWidth = animation.Sprite.CurrentSprite.GetBounds().size.x;
            this._superHeight = animation.Sprite.CurrentSprite.GetBounds().size.y;
            this.Animator = UnityEngine.Object.Instantiate(animation, new Vector3(startX, startY, animation.transform.position.z - 0.001f), animation.transform.rotation);
            this.Animator.gameObject.SetActive(false);
            this._effect = UnityEngine.Object.Instantiate(animation, new Vector3(startX, startY, animation.transform.position.z), animation.transform.rotation);
            this._effect.gameObject.SetActive(false);
            this._effect2 = UnityEngine.Object.Instantiate(animation, new Vector3(startX, startY, animation.transform.position.z - 0.1f), animation.transform.rotation);
            this._effect2.gameObject.SetActive(false);
            if (lightning)
            {
                _extensions = new tk2dSpriteAnimator[EXTENSION_SIZE_LIGHTNING];
            }
            else
            {
                _extensions = new tk2dSpriteAnimator[EXTENSION_SIZE_REBOUND_BALL];
                _save2X = new float[EXTENSION_SIZE_REBOUND_BALL];
                _save2Y = new float[EXTENSION_SIZE_REBOUND_BALL];
                _save2Type = new bool[EXTENSION_SIZE_REBOUND_BALL];
                _saveTimes = new float[EXTENSION_SIZE_REBOUND_BALL];
            }
            // Each trail sprite is another clone of the template, hidden until a render routine
            // shows it.
            for (int i = 0; i < _extensions.Length; i++)
            {
                _extensions[i] = UnityEngine.Object.Instantiate(animation, new Vector3(startX, startY, animation.transform.position.z), animation.transform.rotation);
                _extensions[i].gameObject.SetActive(false);
            }
            this._startShotX = startX;
            this._startShotY = startY;
        }

        /// <summary>
        /// Sets up the player's sonic boom at 168 units per second (0.8 × 210). It flies
        /// horizontally toward the facing side, or purely vertically for up and down aims, with the
        /// vertical sign flipped under reversed gravity. Normal aim counts as down, the same as
        /// DownLeft and DownRight.
        /// </summary>
        public void InitializeSonicBoomPlayer(float x, float y, bool facesRight, bool normalGravity, ShootDirection direction)
        {
            this.PositionX = x;
            this.PositionY = y;
            this.FacesRight = facesRight;
            this.NormalGravity = normalGravity;
            this.ShotType = Type.SonicBoomPlayer;
			if (direction == ShootDirection.Normal || direction == ShootDirection.DownLeft || direction == ShootDirection.DownRight)
            {
                _shotGoesDown = true;
            }
            else if (direction == ShootDirection.Up || direction == ShootDirection.UpLeft || direction == ShootDirection.UpRight)
            {
                _shotGoesUp = true;
            }
            // Update reads the position back from the transform first thing each frame, so the
            // start point must be written to the transform and not only to PositionX and
            // PositionY.
            this.Animator.transform.position = new Vector3(this.PositionX, this.PositionY, this.Animator.transform.position.z);
            this.Animator.Play("D Projectile Loop");
            if (facesRight)
            {
                this.VelocityX = Shot.SHOT_VELOCITY_X * 0.8f;
            }
            else
            {
                this.VelocityX = -Shot.SHOT_VELOCITY_X * 0.8f;
            }
            // A vertical aim overrides the horizontal speed set above. Under reversed gravity "up"
            // means negative y, so an up aim gives VelocityY -168.
            if (NormalGravity)
            {
                if (_shotGoesUp)
                {
                    this.VelocityY = Shot.SHOT_VELOCITY_X * 0.8f;
                    this.VelocityX = 0;
                }
                else if (_shotGoesDown)
                {
                    this.VelocityY = -Shot.SHOT_VELOCITY_X * 0.8f;
                    this.VelocityX = 0;
                }
            }
            else
            {
                if (_shotGoesUp)
                {
                    this.VelocityY = -Shot.SHOT_VELOCITY_X * 0.8f;
                    this.VelocityX = 0;
                }
                else if (_shotGoesDown)
                {
                    this.VelocityY = Shot.SHOT_VELOCITY_X * 0.8f;
                    this.VelocityX = 0;
                }
            }
        }

        /// <summary>
        /// Aims the fire/ice potion with SHOT_VELOCITY_REBOUND. With normal gravity, Up gives (0,
        /// 169.7) and UpRight gives (120, 120). Normal, DownLeft and DownRight give (0, -169.7),
        /// and any other direction goes diagonally down toward the facing side at (±120, -120).
        /// Reversed gravity flips every vertical sign.
        /// </summary>
        public void InitializeIceFire(float x, float y, bool facesRight, bool normalGravity, ShootDirection direction)
        {
            this.PositionX = x;
            this.PositionY = y;
            this.FacesRight = facesRight;
            this.NormalGravity = normalGravity;
            this.ShotType = Type.IceFirePotion;
            if (direction == ShootDirection.Up)
            {
                if (normalGravity)
                {
                    VelocityY = Shot.SHOT_VELOCITY_REBOUND * (float)Math.Sqrt(2);
                }
                else
                {
                    VelocityY = -Shot.SHOT_VELOCITY_REBOUND * (float)Math.Sqrt(2);
                }
                VelocityX = 0;
                _shotGoesUp = true;
            }
            else if (direction == ShootDirection.UpRight)
            {
                if (normalGravity)
                {
                    VelocityY = Shot.SHOT_VELOCITY_REBOUND;
                }
                else
                {
                    VelocityY = -Shot.SHOT_VELOCITY_REBOUND;
                }
                VelocityX = Shot.SHOT_VELOCITY_REBOUND;
                _shotGoesUp = true;
            }
            else if (direction == ShootDirection.UpLeft)
            {
                if (normalGravity)
                {
                    VelocityY = Shot.SHOT_VELOCITY_REBOUND;
                }
                else
                {
                    VelocityY = -Shot.SHOT_VELOCITY_REBOUND;
                }
                VelocityX = -Shot.SHOT_VELOCITY_REBOUND;
                _shotGoesUp = true;
            }
            else if (direction == ShootDirection.Normal || direction == ShootDirection.DownLeft || direction == ShootDirection.DownRight)
            {
                if (normalGravity)
                {
                    VelocityY = -Shot.SHOT_VELOCITY_REBOUND * (float)Math.Sqrt(2);
                }
                else
                {
                    VelocityY = Shot.SHOT_VELOCITY_REBOUND * (float)Math.Sqrt(2);
                }
                VelocityX = 0;
                _shotGoesDown = true;
            }
            else
            {
                if (facesRight)
                {
                    VelocityX = Shot.SHOT_VELOCITY_REBOUND;
                }
                else
                {
                    VelocityX = -Shot.SHOT_VELOCITY_REBOUND;
                }
                if (normalGravity)
                {
                    VelocityY = -Shot.SHOT_VELOCITY_REBOUND;
                }
                else
                {
                    VelocityY = Shot.SHOT_VELOCITY_REBOUND;
                }
            }
            // Written to the transform for the same reason as in the sonic boom setup: Update
            // reads the position from there.
            this.Animator.transform.position = new Vector3(this.PositionX, this.PositionY, this.Animator.transform.position.z);
            this.Animator.Play("C Attacking Potion");
        }

        /// <summary>
        /// Only records the aim and plays the teleport clip; no velocity is set here. The lightning
        /// potion instead creeps 12 steps in UpdateLightningPotion before falling. Normal aim
        /// counts as down, like DownLeft and DownRight.
        /// </summary>
        public void initializeLightning(float x, float y, bool facesRight, bool normalGravity, ShootDirection direction)
        {
            this.PositionX = x;
            this.PositionY = y;
            this.FacesRight = facesRight;
            this.NormalGravity = normalGravity;
            this.ShotType = Type.LightningPotion;
			if (direction == ShootDirection.Normal || direction == ShootDirection.DownLeft || direction == ShootDirection.DownRight)
            {
                _shotGoesDown = true;
            }
            else if (direction == ShootDirection.Up || direction == ShootDirection.UpLeft || direction == ShootDirection.UpRight)
            {
                _shotGoesUp = true;
            }
            this.Animator.transform.position = new Vector3(this.PositionX, this.PositionY, this.Animator.transform.position.z);
            this.Animator.Play("B Attacking Potion Teleport");
        }

        /// <summary>
        /// Launches the thrown potion. Unlike the other initializers it takes facing and gravity
        /// from the FacesRight and NormalGravity already on the shot, and it blends part of the
        /// player's velocity into the throw.
        /// </summary>
        public void InitializeNormalPotion(float x, float y, float playerVelocityX, float playerVelocityY, ShootDirection direction)
        {
            this._type = Shot.Type.Potion;
            this._state = Shot.State.Normal;
			if (direction == ShootDirection.Normal)
            {
                this.PositionX = x;
                this.PositionY = y;
                // Normal throw facing right while the player runs at 100: VelocityX = 210 + 0.3 ×
                // 100 = 240 and VelocityY = 150, an upward arc that UpdateNormalPotion's gravity
                // bends down.
                if (FacesRight)
                {
                    this.VelocityX = SHOT_VELOCITY_X + playerVelocityX * 0.3f;
                }
                else
                {
                    this.VelocityX = -SHOT_VELOCITY_X + playerVelocityX * 0.3f;
                }
                if (NormalGravity)
                {
                    this.VelocityY = Shot.SHOT_VELOCITY_Y;
                }
                else
                {
                    this.VelocityY = -Shot.SHOT_VELOCITY_Y;
                }
            }
			else if (direction == ShootDirection.Crouched)
            {
                // A crouched throw adds the player's full horizontal speed, rises at 130 instead
                // of 150 and starts 5 units lower, or 5 higher under reversed gravity.
                if (FacesRight)
                {
                    this.VelocityX = Shot.SHOT_VELOCITY_X + playerVelocityX;
                }
                else
                {
                    this.VelocityX = -Shot.SHOT_VELOCITY_X + playerVelocityX;
                }
                if (NormalGravity)
                {
                    this.VelocityY = Shot.SHOT_VELOCITY_Y - 20.0f;
                    this.PositionX = x;
                    this.PositionY = y - 5.0f;
                }
                else
                {
                    this.VelocityY = -Shot.SHOT_VELOCITY_Y + 20.0f;
                    this.PositionX = x;
                    this.PositionY = y + 5.0f;
                }
            }
            else if (direction == ShootDirection.Up || direction == ShootDirection.UpLeft || direction == ShootDirection.UpRight)
            {
                // Under normal gravity an upward throw gets 220 plus 0.3 of the player's upward
                // speed while rising, a flat 220 while falling and 250 when still. Jumping at 100
                // gives 150 + 70 + 30 = 250. VelocityX is not assigned in this branch or the next,
                // so it keeps its previous value.
                this.PositionX = x;
                if (NormalGravity)
                {                    
                    if (playerVelocityY > 0.0f)
                    {
                        this.VelocityY = Shot.SHOT_VELOCITY_Y + 70.0f + 0.3f * playerVelocityY;
                    }
                    else if (playerVelocityY < 0.0f)
                    {
                        this.VelocityY = Shot.SHOT_VELOCITY_Y + 70.0f;
                    }
                    else
                    {
                        this.VelocityY = Shot.SHOT_VELOCITY_Y + 100.0f;
                    }
                    this.PositionY = y + 5.0f;
                }
                else
                {                    
                    if (playerVelocityY < 0.0f)
                    {
                        this.VelocityY = -Shot.SHOT_VELOCITY_Y - 70.0f + 0.3f * playerVelocityY;
                    }
                    else if (playerVelocityY > 0.0f)
                    {
                        this.VelocityY = -Shot.SHOT_VELOCITY_Y - 70.0f;
                    }
                    else
                    {
                        this.VelocityY = -Shot.SHOT_VELOCITY_Y - 100.0f;
                    }
                    this.PositionY = y - 5.0f;
                }
            }
			else if (direction == ShootDirection.Normal || direction == ShootDirection.DownLeft || direction == ShootDirection.DownRight)
            {
                // Normal was already taken by the first branch, so only DownLeft and DownRight
                // reach here. With normal gravity VelocityY = -150 × 0.2 + 10 - 100 = -120.
                this.PositionX = x;
                this.PositionY = y;
                if (NormalGravity)
                {
                    this.VelocityY = -Shot.SHOT_VELOCITY_Y * 0.2f + 10.0f - 100.0f;
                }
                else
                {
                    this.VelocityY = Shot.SHOT_VELOCITY_Y * 0.2f + 10.0f + 100.0f;
                }
            }
            this.Animator.transform.position = new Vector3(this.PositionX, this.PositionY, this.Animator.transform.position.z);
        }

        /// <summary>
        /// One frame of a shot. The position comes from the transform, the type routine may change
        /// velocity, state or flags, and then velocity is integrated and written back before the
        /// render routine picks clips. A ToBeDeleted set by the type routine does not stop the rest
        /// of this frame's work.
        /// </summary>
        public void Update(float deltaTime, List<Enemy> enemyList, List<Shot> shotList, List<Boss> boss, List<StageObject> objectList, Player player, bool bossActive)
        {
            this.PositionX = this.Animator.transform.position.x;
            this.PositionY = this.Animator.transform.position.y;
            UpdateByType(deltaTime, enemyList, shotList, boss, objectList, player, bossActive);
            // Explicit Euler step: at VelocityX 240 and a 1/60 second frame the shot moves 4
            // units.
            this.PositionX += this.VelocityX * deltaTime;
            this.PositionY += this.VelocityY * deltaTime;
			// A flying player or enemy potion gets an extra vertical step from
			// AddTheCollisionShotQuantity on top of the one above.
			if (ShotType == Type.Potion && ShotState != Shot.State.Exploding)
			{
				 AddTheCollisionShotQuantity (deltaTime);
			}            
            this.Animator.transform.position = new Vector3(this.PositionX, this.PositionY, this.Animator.transform.position.z);
            RenderShotByType();
        }

		/// <summary>
		/// Adds the vertical step again, truncated toward zero. At VelocityY 150 and deltaTime 0.02
		/// the normal step is 3 and this adds 3 more; at VelocityY 40 the 0.8 step truncates to 0
		/// and adds nothing.
		/// </summary>
		void AddTheCollisionShotQuantity(float deltaTime)
		{
			this.PositionY += (int)(VelocityY * deltaTime);
		}

		/// <summary>
		/// Dispatches on ShotType. Types whose routine receives bossList[0] (MonkLightning,
		/// FlameThrower, IceThrower, the explosion elements and DashFireBallPrius) need a non-empty
		/// boss list, since indexing an empty List throws. IceArrow is passed null for bosses, so
		/// its collisions skip them.
		/// </summary>
		private void UpdateByType(float deltaTime, List<Enemy> enemyList, List<Shot> shotList, List<Boss> bossList, List<StageObject> objectList, Player player, bool bossActive)
        {
            if (this.ShotType == Type.Potion || this.ShotType == Type.PotionEnemy)
            {
                UpdateNormalPotion(deltaTime, player, enemyList, bossList, shotList, bossActive, objectList);
            }
            else if (this.ShotType == Type.LightningPotion)
            {
                UpdateLightningPotion(deltaTime, player, enemyList, shotList, bossList, bossActive, objectList);
            }
            else if (this.ShotType == Type.ShadowShot)
            {
                UpdateShadowShot(deltaTime, player);
            }
            else if (this.ShotType == Type.ShadowBloodBall)
            {
                // ShadowBloodBall and MonkBall share the plain straight-shot logic in
                // NormalShotUpdate.
                NormalShotUpdate(deltaTime, player);
            }
            else if (this.ShotType == Type.MonkBall)
            {
                NormalShotUpdate(deltaTime, player);
            }
            else if (this.ShotType == Type.MonkPool)
            {
                UpdateMonkPool(deltaTime, player);
            }
            else if (this.ShotType == Type.MonkLightning)
            {
                UpdateMonkLightning(deltaTime, player, bossList[0]);
            }
            else if (this.ShotType == Type.IceSpike)
            {
                UpdateIceSpike(deltaTime, player);
            }
            else if (this.ShotType == Type.IceBallYeti)
            {
                UpdateIceBallYeti(deltaTime, player);
            }
            else if (this.ShotType == Type.FlameThrower)
            {
                UpdateFlameThrower(deltaTime, player, bossList[0]);
            }
            else if (this.ShotType == Type.IceThrower)
            {
                UpdateIceThrower(deltaTime, player, bossList[0]);
            }
            else if (this.ShotType == Type.ReboundBall || this.ShotType == Type.IceFirePotion)
            {
                // The fire/ice potion shares the rebound ball routine, which branches on type
                // inside.
                UpdateReboundBall(deltaTime, player, enemyList, bossList, shotList, bossActive, objectList);
            }
            else if (this.ShotType == Type.ExplosionElementFire || this.ShotType == Type.ExplosionElementIce)
            {
                UpdateExplosionElement(deltaTime, player, bossList[0]);
            }
            else if (this.ShotType == Type.IceArrow)
            {
				UpdateIceArrow (deltaTime, player, enemyList, null, shotList, objectList);
            }
            else if (this.ShotType == Type.SkullDragonFire)
            {
                UpdateDragonFire(deltaTime, player);
            }
            else if (this.ShotType == Type.SkullDragonSpecial)
            {
                UpdateDragonSpecial(deltaTime, player);
            }
            else if (this.ShotType == Type.FairyDash)
            {
                UpdateFairyDash(shotList, enemyList, bossList, bossActive, objectList);
            }
            else if (this.ShotType == Type.PlayerDash)
            {
                UpdatePlayerDash(shotList, enemyList, bossList, bossActive, objectList, player);
            }
            else if (this.ShotType == Type.EyeLaser)
            {
                UpdateEyeLaser(deltaTime, player);
            }
            else if (this.ShotType == Type.BloodMonsterArrow)
            {
                UpdateBloodMonsterArrow(deltaTime, player);
            }
            else if (this.ShotType == Type.BloodAndBones)
            {
                UpdateBloodAndBones(deltaTime, player);
            }
            else if (this.ShotType == Type.GreenCloud)
            {
                UpdateGreenCloud(deltaTime, player);
            }
            else if (this.ShotType == Type.Vomit)
            {
                UpdateVomit(deltaTime, player);
            }
            else if (this.ShotType == Type.SonicBoom)
            {
                UpdateSonicBoom(deltaTime, player);
            }
            else if (this.ShotType == Type.SonicBoomPlayer)
            {
                UpdateSonicBoomPlayer(deltaTime, player, enemyList, bossList, shotList, bossActive, objectList);
            }
            else if (this.ShotType == Type.Axe)
            {
                UpdateAxe(deltaTime, player);
            }
            else if (this.ShotType == Type.PriusLightning)
            {
                UpdatePriusLightning(deltaTime, player);
            }
            else if (this.ShotType == Type.DashFireBallPrius)
            {
                UpdateDashFireBallPrius(deltaTime, player, bossList[0]);
            }
            else if (this.ShotType == Type.Shippuken)
            {
                UpdateShippuken(deltaTime, player);
            }
            else if (this.ShotType == Type.PowerWave)
            {
                UpdatePowerWave(deltaTime, player);
            }
            else if (this.ShotType == Type.LightningBaduk)
            {
                UpdateLightningBaduk(deltaTime, player);
            }
            else if (this.ShotType == Type.FireIceHands)
            {
                UpdateFireIceHands(deltaTime, player);
            }
            else if (this.ShotType == Type.ImplosionSuperBaduk || this.ShotType == Type.ExplosionSuperBaduk)
            {
                UpdateExplosionOrImplosionSuperBaduk(deltaTime, player);
            }
            else if (this.ShotType == Type.TailLightningSuperBaduk)
            {
                UpdateTailLightningSuperBaduk(deltaTime, player);
            }
            else if (this.ShotType == Type.HomingBallSuperBaduk)
            {
                UpdateHomingBallSuperBaduk(deltaTime, player);
            }
            else if (this.ShotType == Type.FairySuperDash)
            {
                UpdateFairySuperDash(deltaTime, player, enemyList, bossList, shotList, bossActive, objectList);
            }
        }

        /// <summary>
        /// Second dispatch on ShotType, run after the position is written, that chooses clips and
        /// installs completion handlers. Potion and PotionEnemy share a routine that branches on
        /// type inside. ReboundBall and IceFirePotion share an update but render separately.
        /// </summary>
        private void RenderShotByType()
        {
            if (this.ShotType == Type.Potion || this.ShotType == Type.PotionEnemy)
            {
                RenderNormalPotion();
            }
            else if (this.ShotType == Type.LightningPotion)
            {
                RenderLightningPotion();
            }
            else if (this.ShotType == Type.ShadowShot)
            {
                RenderShadowShot();
            }
            else if (this.ShotType == Type.ShadowBloodBall)
            {
                RenderShadowBloodBall();
            }
            else if (this.ShotType == Type.MonkBall)
            {
                RenderMonkBall();
            }
            else if (this.ShotType == Type.MonkLightning)
            {
                RenderMonkLightning();
            }
            else if (this.ShotType == Type.IceSpike)
            {
                RenderIceSpike();
            }
            else if (this.ShotType == Type.IceBallYeti)
            {
                RenderIceBallYeti();
            }
            else if (this.ShotType == Type.FlameThrower)
            {
                RenderCloudFlameThrower();
            }
            else if (this.ShotType == Type.IceThrower)
            {
                RenderCloudIceThrower();
            }
            else if (this.ShotType == Type.ReboundBall)
            {
                RenderReboundBall();
            }
            else if (this.ShotType == Type.IceFirePotion)
            {
                RenderIceFirePotion();
            }
            else if (this.ShotType == Type.ExplosionElementFire || this.ShotType == Type.ExplosionElementIce)
            {
                RenderExplosionElement();
            }
            else if (this.ShotType == Type.SkullDragonFire)
            {
                RenderDragonFire();
            }
            else if (this.ShotType == Type.SkullDragonSpecial)
            {
                RenderDragonSpecial();
            }
            else if (this.ShotType == Type.IceExplosion)
            {
                RenderIceExplosion();
            }
            else if (this.ShotType == Type.HitFailed)
            {
                RenderHitFailed();
            }
            else if (this.ShotType == Type.HitSuccess)
            {
                RenderHitSuccess();
            }
            else if (this.ShotType == Type.BloodMonsterArrow)
            {
                RenderBloodMonsterArrow();
            }
            else if (this.ShotType == Type.BloodAndBones)
            {
                RenderBloodAndBones();
            }
            else if (this.ShotType == Type.GreenCloud)
            {
                RenderGreenCloud();
            }
            else if (this.ShotType == Type.Vomit)
            {
                RenderVomit();
            }
            else if (this.ShotType == Type.SonicBoom)
            {
                RenderSonicBoom();
            }
            else if (this.ShotType == Type.SonicBoomPlayer)
            {
                RenderSonicBoomPlayer();
            }
            else if (this.ShotType == Type.Axe)
            {
                RenderAxe();
            }
            else if (this.ShotType == Type.PriusLightning)
            {
                RenderPriusLightning();
            }
            else if (this.ShotType == Type.DashFireBallPrius)
            {
                RenderDashFireBallPrius();
            }
            else if (this.ShotType == Type.Shippuken)
            {
                RenderShippuken();
            }
            else if (this.ShotType == Type.PowerWave)
            {
                RenderPowerWave();
            }
            else if (this.ShotType == Type.LightningBaduk)
            {
                RenderLightningBaduk();
            }
            else if (this.ShotType == Type.FireIceHands)
            {
                RenderFireIceHands();
            }
            else if (this.ShotType == Type.ImplosionSuperBaduk || this.ShotType == Type.ExplosionSuperBaduk)
            {
                RenderExplosionOrImplosionSuperBaduk();
            }
            else if (this.ShotType == Type.TailLightningSuperBaduk)
            {
                RenderTailLightningSuperBaduk();
            }
            else if (this.ShotType == Type.HomingBallSuperBaduk)
            {
                RenderHomingBallSuperBaduk();
            }
            else if (this.ShotType == Type.FairySuperDash)
            {
                RenderFairySuperDash();
            }
        }

        /// <summary>
        /// Screen-wide attack. While not exploding it runs the player-shot collisions, it is pinned
        /// to the camera position each frame, and it is deleted once the SuperAttack clip reports
        /// completion. Update adds velocity after this pinning, so any nonzero velocity offsets it
        /// from the camera by velocity × deltaTime.
        /// </summary>
        private void UpdateFairySuperDash(float deltaTime, Player player, List<Enemy> enemyList, List<Boss> boss, List<Shot> shotList, bool bossActive, List<StageObject> objectList)
        {
            if (this.ShotState != State.Exploding)
            {
                CollisionPotionVSEnemies(enemyList, boss, shotList, bossActive, objectList);
            }
            this.PositionX = MainGameScript2.actualCameraX;
            this.PositionY = MainGameScript2.actualCameraY;
            if (_animationFinished)
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Chases the player on each axis at 50 units per second with a 2 unit dead zone, so
        /// diagonal pursuit runs at about 70.7. It has no wall test and is deleted after 8 seconds
        /// of StateTime. For example, 30 units left of the player and level with them, it moves
        /// right at 50 and holds its height.
        /// </summary>
        private void UpdateHomingBallSuperBaduk(float deltaTime, Player player)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
            }
            float playerX = player.PositionX;
            float playerY = player.PositionY;
            float VELOCITY = 50;
            if (this.PositionX < playerX - 2)
            {
                VelocityX = VELOCITY;
                FacesRight = true;
            }
            else if (this.PositionX > playerX + 2)
            {
                VelocityX = -VELOCITY;
                FacesRight = false;
            }
            else
            {
                VelocityX = 0;
            }
            if (this.PositionY < playerY - 2)
            {
                VelocityY = VELOCITY;
            }
            else if (this.PositionY > playerY + 2)
            {
                VelocityY = -VELOCITY;
            }
            else
            {
                VelocityY = 0;
            }
            if (StateTime > 8f)
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Flies until a wall contact, then plays its explosion while moving horizontally at 300
        /// toward the player's side: leftward when IamToTheRightSideOf(player) is true. It is
        /// removed once player.CRPWithMe returns true for it with 500 by 500. Lightning elemental
        /// damage applies on contact.
        /// </summary>
        private void UpdateTailLightningSuperBaduk(float deltaTime, Player player)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
                player.ElementalDamage = 1; //Lightning damage
            }
            // The wall test stops once Collided is set, so a single contact commits the explosion.
            if (Collided == false && ShotState != State.Exploding)
            {
                Collided = Collisions.collisionShot(this, deltaTime);
            }
            if (Collided == true && ShotState != State.Exploding)
            {
                SoundAssets.SoundAssets.PlaySound("lightningBallExplode");
                ShotState = State.Exploding;
                if (IamToTheRightSideOf(player))
                {
                    VelocityX = -300;
                }
                else
                {
                    VelocityX = 300;
                }
                VelocityY = 0;
            }
            if (ShotState == State.Exploding && player.CRPWithMe(this, 500, 500, false))
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Deals contact damage and is removed once player.CRPWithMe with 500 by 500 returns true.
        /// No state or velocity is set here, so its motion is whatever its creator assigned.
        /// </summary>
        private void UpdateFireIceHands(float deltaTime, Player player)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
            }
            if (player.CRPWithMe(this, 500, 500, false))
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Damage and the tile write wait for animation frame 7, and _alreadySounded keeps the
        /// sound and tile write to one each. The tile cell is the position minus 8 on both axes,
        /// divided by the tile size. The implosion writes 752 into the Platfs layer; the explosion
        /// writes -1.
        /// </summary>
        private void UpdateExplosionOrImplosionSuperBaduk(float deltaTime, Player player)
        {
            Rect shotRect = GetVsPlayerHitBox();
            if (this.ShotType == Shot.Type.ImplosionSuperBaduk)
            {
                if (shotRect.Overlaps(player.GetRectForGettingHit()) && this.Animator.CurrentFrame >= 7 && player.Dead == false)
                {
                    player.BeingHit(1, true);
                }
                if (this.Animator.CurrentFrame >= 7 && _alreadySounded == false)
                {
                    SoundAssets.SoundAssets.PlaySound("ballDraco");
                    MainGameScript2.SetTile((int)((PositionX - 8) / MainGameScript2.TILE_SIZE), (int)((PositionY - 8) / MainGameScript2.TILE_SIZE), "Platfs", 752, true);
                    _alreadySounded = true;
                }
            }
            else
            {
                if (shotRect.Overlaps(player.GetRectForGettingHit()) && this.Animator.CurrentFrame >= 7 && player.Dead == false)
                {
                    player.BeingHit(1, true);
                }
                if (this.Animator.CurrentFrame >= 7 && _alreadySounded == false)
                {
                    SoundAssets.SoundAssets.PlaySound("ballDraco");
                    MainGameScript2.SetTile((int)((PositionX - 8) / MainGameScript2.TILE_SIZE), (int)((PositionY - 8) / MainGameScript2.TILE_SIZE), "Platfs", -1, true);
                    _alreadySounded = true;
                }
            }
            if (_animationFinished)
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Travels until a wall contact, then stops, requests a short screen shake and plays its
        /// explosion clip. The clip's completion lets this routine delete the shot. Contact damage
        /// applies in both phases.
        /// </summary>
        private void UpdateLightningBaduk(float deltaTime, Player player)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
            }
            if (Collided == false)
            {
                Collided = Collisions.collisionShot(this, deltaTime);
            }
            if (Collided == true && ShotState != State.Exploding)
            {
                MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                SoundAssets.SoundAssets.PlaySound("lightningBallExplode");
                ShotState = State.Exploding;
                VelocityX = 0;
                VelocityY = 0;
            }
            if (ShotState == State.Exploding && _animationFinished)
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Uses a smaller box: GetVsPlayerHitBox is already inset 3 per side and this trims 12 more
        /// per side, so a 48 by 48 sprite hurts through an 18 by 18 square. After a wall contact it
        /// stops hurting and keeps its velocity. It is deleted when its end clip finishes.
        /// </summary>
        private void UpdateShippuken(float deltaTime, Player player)
        {
            Rect shotRect = GetVsPlayerHitBox();
            shotRect.x += 12;
            shotRect.y += 12;
            shotRect.width -= 24;
            shotRect.height -= 24;
            if (shotRect.Overlaps(player.GetRectForGettingHit()) && player.Dead == false && ShotState != State.Exploding)
            {
                player.BeingHit(1, true);
            }
            if (Collided == false)
            {
                Collided = Collisions.collisionShot(this, deltaTime);
            }
            if (Collided == true)
            {
                ShotState = State.Exploding;
            }
            if (ShotState == State.Exploding && _animationFinished)
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Same flow as the Shippuken, but the player-facing box is not shrunk beyond its base 3
        /// unit inset.
        /// </summary>
        private void UpdatePowerWave(float deltaTime, Player player)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false && ShotState != State.Exploding)
            {
                player.BeingHit(1, true);
            }
            if (Collided == false)
            {
                Collided = Collisions.collisionShot(this, deltaTime);
            }
            if (Collided == true)
            {
                ShotState = State.Exploding;
            }
            if (ShotState == State.Exploding && _animationFinished)
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Charging lasts until the boss raises ActivateWeapon, then the shot turns Normal with a
        /// sound, and RenderDashFireBallPrius moves Normal to Loop when the start clip ends. After
        /// 0.4 seconds of Loop it turns Exploding, and the end clip's completion deletes it. It
        /// hurts only outside Charging, Normal and Exploding, which in this cycle means Loop. With
        /// no boss it is deleted at once.
        /// </summary>
        private void UpdateDashFireBallPrius(float deltaTime, Player player, Boss boss)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false && ShotState != State.Charging && ShotState != State.Exploding && ShotState != State.Normal)
            {
                player.BeingHit(1, true);
            }
            if (boss != null)
            {
                if (boss.ActivateWeapon == true && ShotState == State.Charging)
                {
                    ShotState = State.Normal;
                    SoundAssets.SoundAssets.PlaySound("fireReboundPotion", 0.3f);
                }
            }
            else
            {
                ToBeDeleted = true;
            }
            if (ShotState == State.Loop && StateTime > 0.4f)
            {
                ShotState = State.Exploding;
            }
        }

        /// <summary>
        /// Same Charging, Normal, Loop, Exploding cycle as the dash fire ball, but Charging and
        /// Loop each last 0.7 seconds and leaving Charging plays the thunder sound. Variations 0
        /// and 1 deal lightning damage in Normal and Loop; variations 2 and 3 never touch the
        /// player here.
        /// </summary>
        private void UpdatePriusLightning(float deltaTime, Player player)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false && ShotState != State.Exploding && ShotState != State.Charging && this._shotVariationType != 2 && this._shotVariationType != 3)
            {
                player.BeingHit(1, true);
                player.ElementalDamage = 1; //Lightning damage
            }
            // Variation 2 mirrors its active phase into the global
            // MainGameScript2._diagonalLightningActive flag, raising it in Normal and Loop and
            // lowering it on Exploding.
            if (this.ShotVariationType == 2 && (ShotState == State.Loop || ShotState == State.Normal))
            {
                MainGameScript2._diagonalLightningActive = true;
            }
            else if (this.ShotVariationType == 2 && ShotState == State.Exploding)
            {
                MainGameScript2._diagonalLightningActive = false;
            }
            if (ShotState == State.Charging && StateTime > 0.7f)
            {
                SoundAssets.SoundAssets.PlaySound("monkThunder");
                ShotState = State.Normal;
            }
            else if (ShotState == State.Loop && StateTime > 0.7f)
            {
                ShotState = State.Exploding;
            }
        }

        /// <summary>
        /// Creates its shadow trail on first update and updates it each frame. A contact marks the
        /// axe collided but does not remove it. It is deleted, with its shadows hidden, when
        /// player.CRPWithMe with 350 by 200 returns true. Velocity is not changed here.
        /// </summary>
        private void UpdateAxe(float deltaTime, Player player)
        {
            if (_shadowEffect == null)
            {
                _shadowEffect = new ShadowEffect(Animator, 0.1f, 6, 0.5f, true);
            }
            _shadowEffect.Update(deltaTime, this.Animator);
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
                Collided = true;
            }
            if (player.CRPWithMe(this, 350, 200, false))
            {
                _shadowEffect.HideAll();
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Trims 5 units per side off the player-facing box and stops hurting once exploding.
        /// </summary>
        private void UpdateSonicBoom(float deltaTime, Player player)
        {
            Rect shotRect = GetVsPlayerHitBox();
            shotRect.x += 5;
            shotRect.y += 5;
            shotRect.width -= 10;
            shotRect.height -= 10;
            if (shotRect.Overlaps(player.GetRectForGettingHit()) && player.Dead == false && ShotState != State.Exploding)
            {
                player.BeingHit(1, true);
            }
            // Variations below 6 explode on wall contact and RenderSonicBoom plays their hit clip.
            // Variations 6 and up never run the wall test and end when their clip completes.
            if (this._shotVariationType < 6)
            {
                if (Collided == false)
                {
                    Collided = Collisions.collisionShot(this, deltaTime);
                }
                if (Collided == true)
                {
                    ShotState = State.Exploding;
                }
            }
        }

        /// <summary>
        /// Targets, not walls, stop it, through CollisionPotionVSEnemies. A boom moving
        /// horizontally then shifts 17 units forward and explodes. A vertical one shifts 8.5 along
        /// its motion, sets NormalGravity from its direction and uses ExplodingIce, the vertical
        /// hit clip. With no hit after 1 second it turns Falling (the miss clip). Each ending clip
        /// deletes the shot when it finishes.
        /// </summary>
        private void UpdateSonicBoomPlayer(float deltaTime, Player player, List<Enemy> enemyList, List<Boss> boss, List<Shot> shotList, bool bossActive, List<StageObject> objectList)
        {
            if (this.ShotState != State.Exploding)
            {
                CollisionPotionVSEnemies(enemyList, boss, shotList, bossActive, objectList);
            }
            if (Collided == true && ShotState != State.Exploding && ShotState != State.ExplodingIce)
            {
                if (VelocityX > 0)
                {
                    this.PositionX += SONIC_BOOM_OFFSET;
                    ShotState = State.Exploding;
                }
                else if (VelocityX < 0)
                {
                    this.PositionX -= SONIC_BOOM_OFFSET;
                    ShotState = State.Exploding;
                }
                else
                {
                    if (VelocityY > 0)
                    {
                        this.PositionY += 8.5f;
                        NormalGravity = true;
                    }
                    else if (VelocityY < 0)
                    {
                        this.PositionY -= 8.5f;
                        NormalGravity = false;
                    }
                    ShotState = State.ExplodingIce;
                }
                VelocityX = 0;
                VelocityY = 0;
            }
            else if (StateTime > 1f && ShotState != State.Exploding && ShotState != State.ExplodingIce && ShotState != State.Falling)
            {
                ShotState = State.Falling;
            }
            if (_animationFinished)
            {
                if (ShotState == State.Falling || ShotState == State.Exploding || ShotState == State.ExplodingIce)
                {
                    ToBeDeleted = true;
                }
            }
        }

        /// <summary>
        /// Falls at 600 units per second squared in gravity's direction, so from rest it reaches
        /// -300 after half a second under normal gravity. It freezes while exploding, and a wall
        /// contact starts its floor-hit clip, which deletes it.
        /// </summary>
        private void UpdateBloodAndBones(float deltaTime, Player player)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false && ShotState != State.Exploding)
            {
                player.BeingHit(1, true);
            }
            if (ShotState != State.Exploding)
            {
                if (NormalGravity == true)
                {
                    VelocityY -= 600 * deltaTime;
                }
                else
                {
                    VelocityY += 600 * deltaTime;
                }
            }
            else
            {
                VelocityY = 0;
                VelocityX = 0;
            }
            // Deletes at once, without a hit clip, when y is below 200 or above the map height in
            // world units (TileMap.height × TILE_SIZE) minus 200.
            if (PositionY > MainGameScript2.TileMap.height * MainGameScript2.TILE_SIZE - 200 || PositionY < 200)
            {
                ToBeDeleted = true;
                Collided = true;
            }
            if (Collided == false)
            {
                Collided = Collisions.collisionShot(this, deltaTime);
            }
            if (Collided == true && ShotState != State.Exploding)
            {
                ShotState = State.Exploding;
            }
        }

        /// <summary>
        /// Accelerates at 600 units per second squared toward +y under normal gravity, or toward -y
        /// under reversed gravity. It has no wall test. Contact sets Collided without removing it;
        /// RenderGreenCloud deletes it when its clip ends.
        /// </summary>
        private void UpdateGreenCloud(float deltaTime, Player player)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
                Collided = true;
            }
            if (NormalGravity == true)
            {
                VelocityY += 600 * deltaTime;
            }
            else
            {
                VelocityY -= 600 * deltaTime;
            }
        }

        /// <summary>
        /// Same flow as BloodAndBones, except that hitting the player also sets Collided, so the
        /// vomit stops and plays its hit clip on the player as well as on walls.
        /// </summary>
        private void UpdateVomit(float deltaTime, Player player)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
                Collided = true;
            }
            if (ShotState != State.Exploding)
            {
                if (NormalGravity == true)
                {
                    VelocityY -= 600 * deltaTime;
                }
                else
                {
                    VelocityY += 600 * deltaTime;
                }
            }
            else
            {
                VelocityX = 0;
                VelocityY = 0;
            }
            if (PositionY > MainGameScript2.TileMap.height * MainGameScript2.TILE_SIZE - 200 || PositionY < 200)
            {
                ToBeDeleted = true;
                Collided = true;
            }
            if (Collided == false)
            {
                Collided = Collisions.collisionShot(this, deltaTime);
            }
            if (Collided == true)
            {
                ShotState = State.Exploding;
            }
        }

        /// <summary>
        /// Bouncing arrow pulled by gravity at 600 units per second squared. A floor contact makes
        /// it rebound through the Changing clip, and any other wall contact makes it explode. While
        /// airborne its state follows VelocityY to choose one of four flight clips.
        /// </summary>
        private void UpdateBloodMonsterArrow(float deltaTime, Player player)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
            }
            bool[] wallsHit = new bool[4];
            if (ShotState != State.Exploding && ShotState != State.Changing)
            {
                if (NormalGravity == true)
                {
                    VelocityY -= 600 * deltaTime;
                }
                else
                {
                    VelocityY += 600 * deltaTime;
                }
            }
            if (PositionY > MainGameScript2.TileMap.height * MainGameScript2.TILE_SIZE - 200 || PositionY < 200)
            {
                ToBeDeleted = true;
                Collided = true;
            }
            // Index 3 counts as the floor under normal gravity and index 2 under reversed gravity,
            // the same sides the rebound ball reflects toward +y and -y. A contact on any of the
            // other three sides ends the arrow.
            if (Collided == false)
            {
                wallsHit = Collisions.CheckCollisionWallsGeneral(deltaTime, this);
                if (NormalGravity == true)
                {
                    if (wallsHit[3] == true && ShotState != State.Changing)
                    {
                        ShotState = State.Changing;
                        this.StateTime = 0;
                        VelocityX = 0;
                        VelocityY = 0;
                    }
                    else if ((wallsHit[0] == true || wallsHit[1] == true || wallsHit[2] == true) && ShotState != State.Changing)
                    {
                        ShotState = State.Exploding;
                        this.StateTime = 0;
                        VelocityX = 0;
                        VelocityY = 0;
                    }
                }
                else
                {
                    if (wallsHit[2] == true && ShotState != State.Changing)
                    {
                        ShotState = State.Changing;
                        this.StateTime = 0;
                        VelocityX = 0;
                        VelocityY = 0;
                    }
                    else if ((wallsHit[0] == true || wallsHit[1] == true || wallsHit[3] == true) && ShotState != State.Changing)
                    {
                        ShotState = State.Exploding;
                        this.StateTime = 0;
                        VelocityX = 0;
                        VelocityY = 0;
                    }
                }
            }
            // Airborne clip choice under normal gravity: VelocityY 80 gives SuperUp, 20 gives
            // Normal, -20 gives Down and -80 gives SuperDown, with ±50 as the threshold. Exactly 0
            // keeps the current state. Reversed gravity swaps the up and down names.
            if (ShotState != State.Changing && ShotState != State.Exploding)
            {
                if (VelocityY > 50)
                {
                    if (NormalGravity)
                    {
                        ShotState = State.SuperUp;
                    }
                    else
                    {
                        ShotState = State.SuperDown;
                    }
                    this.StateTime = 0;
                }
                else if (VelocityY > 0)
                {
                    if (NormalGravity)
                    {
                        ShotState = State.Normal;
                    }
                    else
                    {
                        ShotState = State.Down;
                    }
                    this.StateTime = 0;
                }
                else if (VelocityY < -50)
                {
                    if (NormalGravity)
                    {
                        ShotState = State.SuperDown;
                    }
                    else
                    {
                        ShotState = State.SuperUp;
                    }
                    this.StateTime = 0;
                }
                else if (VelocityY < 0)
                {
                    if (NormalGravity)
                    {
                        ShotState = State.Down;
                    }
                    else
                    {
                        ShotState = State.Normal;
                    }
                    this.StateTime = 0;
                }
            }
            // When the rebound clip ends the arrow relaunches at 220 away from the floor and 100
            // toward its facing side. The clip flag is cleared so the next clip's completion can
            // be detected.
            if (ShotState == State.Changing && _animationFinished)
            {
                _animationFinished = false;
                if (NormalGravity)
                {
                    VelocityY = 220;
                    ShotState = State.SuperUp;
                    this.StateTime = 0;
                }
                else
                {
                    VelocityY = -220;
                    ShotState = State.SuperDown;
                    this.StateTime = 0;
                }
                if (FacesRight)
                {
                    VelocityX = 100;
                }
                else
                {
                    VelocityX = -100;
                }
            }
        }

        /// <summary>
        /// Straight beam with no wall test. Contact marks it collided but does not remove it; it is
        /// deleted once more than 500 units from the player on either axis.
        /// </summary>
        private void UpdateEyeLaser(float deltaTime, Player player)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
                Collided = true;
            }
            if (player != null)
            {
                if (Math.Abs(this.PositionX - player.PositionX) > 500 ||
                    Math.Abs(this.PositionY - player.PositionY) > 500)
                {
                    ToBeDeleted = true;
                }
            }
        }

        /// <summary>
        /// One-update hitbox: it runs the player-shot collisions once and is deleted. Targets
        /// record FairyIndex rather than this Shot, so the next dash from the same fairy is refused
        /// by a target it already hit.
        /// </summary>
        private void UpdateFairyDash(List<Shot> shotList, List<Enemy> enemyList, List<Boss> bossList, bool bossActive, List<StageObject> objectList)
        {
            CollisionPotionVSEnemies(enemyList, bossList, shotList, bossActive, objectList);
            ToBeDeleted = true;
        }

        /// <summary>
        /// Also one update long; if this pass struck something, the player is bounced back through
        /// Rebound.
        /// </summary>
        private void UpdatePlayerDash(List<Shot> shotList, List<Enemy> enemyList, List<Boss> bossList, bool bossActive, List<StageObject> objectList, Player player)
        {
            CollisionPotionVSEnemies(enemyList, bossList, shotList, bossActive, objectList);
            if (Collided)
            {
                player.Rebound();
            }
            ToBeDeleted = true;
        }

        /// <summary>
        /// Emits white pixel particles and curves under 120 units per second squared (600 × 0.2).
        /// It is pulled toward -y normally and toward +y when new game plus is active, independent
        /// of NormalGravity. It has no wall test and is deleted, with its particles hidden, beyond
        /// 1000 units from the player.
        /// </summary>
        private void UpdateDragonSpecial(float deltaTime, Player player)
        {
            if (_pixelEffect == null)
            {
                _pixelEffect = new PixelsEffect("WhitePixel", Animator, 5, 40, 0.97f, 5, 0, 0.98f, 5, 2.2f, true, true, false);
            }
            _pixelEffect.Update(deltaTime, this.PositionX, this.PositionY);
            if (MainGameScript2.newGamePlusActive == false)
            {
                VelocityY -= 600 * deltaTime * 0.2f;            
            }
            else
            {
                VelocityY += 600 * deltaTime * 0.2f;    
            }
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
            }
            if (Math.Abs(this.PositionX - player.PositionX) > 1000 ||
                Math.Abs(this.PositionY - player.PositionY) > 1000)
            {
                ToBeDeleted = true;
                _pixelEffect.HideAll();
            }
        }

        /// <summary>
        /// Trims 3 units per side off the player-facing box, on top of its base inset. It is
        /// deleted beyond 1000 units from the player and never tests walls.
        /// </summary>
        private void UpdateDragonFire(float deltaTime, Player player)
        {
            Rect shotRect = GetVsPlayerHitBox();
            shotRect.width -= 6;
            shotRect.height -= 6;
            shotRect.x += 3;
            shotRect.y += 3;
            if (shotRect.Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
            }
            if (Math.Abs(this.PositionX - player.PositionX) > 1000 ||
                Math.Abs(this.PositionY - player.PositionY) > 1000)
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Player shot against enemies, blocks and switches only: bosses are skipped by passing
        /// null, and bossActive is passed as false. It is deleted beyond 500 units from the player
        /// on either axis.
        /// </summary>
        private void UpdateIceArrow(float deltaTime, Player player , List<Enemy> enemyList, List<Boss> boss, List<Shot> shotList, List<StageObject> objectList)
        {
            CollisionPotionVSEnemies(enemyList, boss, shotList, false, objectList);
            if (Math.Abs(this.PositionX - player.PositionX) > 500 ||
                Math.Abs(this.PositionY - player.PositionY) > 500)
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Forces normal gravity and hurts through the fixed 8 by 8 box with fire or ice elemental
        /// damage. It is deleted when it leaves the box set by the Limit properties; with a null
        /// boss that bound check is skipped.
        /// </summary>
        private void UpdateExplosionElement(float deltaTime, Player player, Boss boss)
        {
            this.NormalGravity = true;
            if (this.GetVsPlayerHitBoxVerySmall().Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
            {
                player.BeingHit(1, true);
                if (ShotType == Type.ExplosionElementFire)
                {
                    player.ElementalDamage = 2; //Fire damage
                }
                else
                {
                    player.ElementalDamage = 3; //Ice damage
                }
            }
            if (boss != null)
            {
                if (this.PositionX < _limitXLeft || this.PositionX > _limitXRight || this.PositionY < _limitYDown ||
                    this.PositionY > _limitYUp)
                {
                    ToBeDeleted = true;
                }
            }
        }

        /// <summary>
        /// Shared engine for the enemy rebound ball and the player's fire/ice potion. Wall contacts
        /// reflect the shot at SHOT_VELOCITY_REBOUND and start a Changing phase, and when the smoke
        /// clip ends the element flips between fire (Normal) and ice (NormalIce). A collision picks
        /// the exploding clip of the current or incoming element, and the shot is deleted when that
        /// clip ends.
        /// </summary>
        private void UpdateReboundBall(float deltaTime, Player player, List<Enemy> enemyList, List<Boss> bossList, List<Shot> shotList, bool bossActive, List<StageObject> objectList)
        {
            bool[] wallsHit = new bool[4];
            // The enemy ball draws its tail from the first frame, so _firstRebound is raised
            // unconditionally.
            if (this.ShotType.Equals(Type.ReboundBall))
            {
                _firstRebound = true;
                // The fire state deals fire elemental damage and the ice state ice damage; a hit
                // during Changing sets no element.
                if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForObj()))
                {
                    if (player.Dead == false)
                    {
                        player.BeingHit(1, true);
                        if (this.ShotState == State.Normal)
                        {
                            player.ElementalDamage = 2; //Fire damage
                        }
                        else if (this.ShotState == State.NormalIce)
                        {
                            player.ElementalDamage = 3; //Ice damage
                        }
                    }
                }
                // Beyond 800 units in x or 1000 in y from the player the ball switches to its
                // exploding clip, whose end deletes it.
                if (Math.Abs(this.PositionX - player.PositionX) > 800 ||
                    Math.Abs(this.PositionY - player.PositionY) > 1000)
                {
                    ShotState = State.Exploding;
                }
                // Each tail sample is tested as a 1 by 1 point, offset by its sprite's bounds
                // center, against the player's GetRect2, so the tail hurts as well as the head.
                for (int i = 0; i < _save2X.Length; i++)
                {
                    Rect playerRect = player.GetRect2();
                    if (playerRect.Overlaps(new Rect(_save2X[i] + _extensions[i].Sprite.GetBounds().center.x,
                        _save2Y[i] + _extensions[i].Sprite.GetBounds().center.y, 1, 1)) && player.Dead == false)
                    {
                        player.BeingHit(1, true);
                    }
                }
            }
            else if (this.ShotType.Equals(Type.IceFirePotion))
            {
                // The fire/ice potion collides as a 7 by 7 shape, reassigned every frame.
                this.Height = 7;
                this.Width = 7;
                // A potion that has not struck anything within 4 seconds is forced to collide,
                // which ends it through the exploding branch below.
                _timeToDisappear += deltaTime;
                if (_timeToDisappear > 4)
                {
                    Collided = true;
                }
                CollisionPotionVSEnemies(enemyList, bossList, shotList, bossActive, objectList);                
                // Impact sounds play only within InsideScreenAprox range of the player. During
                // Changing the sound follows the element being entered, so a shot leaving fire
                // plays the ice sound.
                if (this.Collided && this.ShotState == State.Normal)
                {
                    if (this.InsideScreenAprox(player))
                    {
                        SoundAssets.SoundAssets.PlaySound("fireReboundPotion");
                    }
                }
                else if (this.Collided && this.ShotState == State.NormalIce)
                {
                    if (this.InsideScreenAprox(player))
                    {
                        SoundAssets.SoundAssets.PlaySound("iceReboundPotion");
                    }
                }
                else if (this.Collided && this.ShotState == State.Changing)
                {
                    if (this.InsideScreenAprox(player))
                    {
                        if (this._previousState == State.Normal)
                        {
                            SoundAssets.SoundAssets.PlaySound("iceReboundPotion");
                        }
                        else
                        {
                            SoundAssets.SoundAssets.PlaySound("fireReboundPotion");
                        }
                    }
                }
                // The bottle first breaks on its first collision or after 0.25 seconds of flight,
                // whichever comes first. The spot is saved for the breaking clip and StateTime
                // restarts, and the timed case also sets Normal so the flame begins in its fire
                // phase.
                if (_firstRebound == false && ShotType == Type.IceFirePotion && Collided)
                {
                    StateTime = 0;
                    _firstRebound = true;
                    _savePotionX = PositionX;
                    _savePotionY = PositionY;
                }
                else if (_firstRebound == false && _timeToDisappear > 0.25f)
                {
                    StateTime = 0;
                    _firstRebound = true;
                    this._savePotionX = this.PositionX;
                    this._savePotionY = this.PositionY;
                    this.ShotState = State.Normal;
                }
            }
            // Reflection by wall index: 0 sends the shot toward -x, 1 toward +x, 2 toward -y and 3
            // toward +y, each adding one to _reboundCounter. The struck axis gets exactly 120 and
            // the other axis keeps its speed. With _checkCollisions false no index is set.
            if (Collided == false)
            {
                if (_checkCollisions)
                {
                    wallsHit = Collisions.CheckCollisionWallsGeneral(deltaTime, this);
                }
                if (wallsHit[0] == true)
                {
                    VelocityX = -SHOT_VELOCITY_REBOUND;
                    _reboundCounter++;
                }
                if (wallsHit[1] == true)
                {
                    VelocityX = SHOT_VELOCITY_REBOUND;
                    _reboundCounter++;
                }
                if (wallsHit[2] == true)
                {
                    VelocityY = -SHOT_VELOCITY_REBOUND;
                    _reboundCounter++;
                }
                if (wallsHit[3] == true)
                {
                    VelocityY = SHOT_VELOCITY_REBOUND;
                    _reboundCounter++;
                }
            }
            // Only a contact outside Changing starts a new change. Contacts while already Changing
            // still reflect the velocity but keep _previousState, the smoke spot and its
            // direction. DecideDirectionOfSmoke sees the already reflected velocity.
            if (wallsHit[0] == true || wallsHit[1] == true || wallsHit[2] == true || wallsHit[3] == true)
            {
                if (ShotState != State.Changing)
                {
                    _previousState = ShotState;
                    ShotState = State.Changing;
                    StateTime = 0;
                    _saveX = PositionX;
                    _saveY = PositionY;
                    DecideDirectionOfSmoke(wallsHit);
                    if (_firstRebound == false && this.ShotType == Type.IceFirePotion)
                    {
                        StateTime = 0;
                        _firstRebound = true;
                        this._savePotionX = this.PositionX;
                        this._savePotionY = this.PositionY;
                    }
                }
            }
            // Tail sampling runs only after the bottle has broken, and from the start for the
            // enemy ball.
            if (_firstRebound == true)
            {
                ChangeTail(deltaTime);
            }
            // Changing ends when the smoke clip's completion handler fires: fire, or the initial
            // Exploding value, becomes ice, and anything else becomes fire. A shot thrown in
            // Normal stores Normal at its first bounce and turns NormalIce. At the second bounce
            // it stores NormalIce and turns back to Normal.
            if (ShotState == State.Changing && _animationFinished)
            {
                _animationFinished = false;
                if (_previousState == State.Normal || _previousState == State.Exploding)
                {
                    ShotState = State.NormalIce;
                }
                else
                {
                    ShotState = State.Normal;
                }
            }
            // On collision, fire explodes as fire and ice as ice. A shot caught mid-change
            // explodes as the element it was entering, so one leaving fire explodes as ice.
            // Velocity stops and StateTime restarts for the hit clip.
            if (ShotType == Type.ReboundBall || ShotType == Type.IceFirePotion)
            {
                if (Collided == true)
                {
                    if (!ShotState.Equals(State.Exploding))
                    {
                        if (!ShotState.Equals(State.ExplodingIce))
                        {
                            if (ShotState == State.Normal)
                            {
                                ShotState = State.Exploding;
                            }
                            else if (ShotState == State.NormalIce)
                            {
                                ShotState = State.ExplodingIce;
                            }
                            else if (_previousState == State.Normal)
                            {
                                ShotState = State.ExplodingIce;
                            }
                            else
                            {
                                ShotState = State.Exploding;
                            }
                            StateTime = 0;
                            VelocityX = 0;
                            VelocityY = 0;
                        }
                    }
                }
            }
            // The hit clip's completion handler raises _animationFinished, which deletes the shot
            // on the next update.
            if (ShotState == State.Exploding || ShotState == State.ExplodingIce)
            {
                if (_animationFinished)
                {
                    ToBeDeleted = true;
                }
            }
        }

        /// <summary>
        /// Rough on-screen test used for impact sounds: within 216 units horizontally and 120
        /// vertically of the player. A point 200 right and 100 above counts; one 220 right does
        /// not.
        /// </summary>
        private bool InsideScreenAprox(Player player)
        {
            return (Math.Abs(player.PositionX - this.PositionX) < 216 && Math.Abs(player.PositionY - this.PositionY) < 120);
        }

        /// <summary>
        /// Picks the smoke orientation from the wall struck and the slide direction along it,
        /// checking walls in the order 1, 0, 2, 3 and taking the first match. If the velocity along
        /// that wall is exactly zero nothing matches and the previous smokeState stays.
        /// </summary>
        private void DecideDirectionOfSmoke(bool[] collisions)
        {
            if (collisions[1] == true && this.VelocityY > 0)
            {
                this.smokeState = SmokeDirection.LeftWallToUp;
            }
            else if (collisions[1] == true && this.VelocityY < 0)
            {
                this.smokeState = SmokeDirection.LeftWallToDown;
            }
            else if (collisions[0] == true && this.VelocityY > 0)
            {
                this.smokeState = SmokeDirection.RightWallToUp;
            }
            else if (collisions[0] == true && this.VelocityY < 0)
            {
                this.smokeState = SmokeDirection.RightWallToDown;
            }
            else if (collisions[2] == true && this.VelocityX > 0)
            {
                this.smokeState = SmokeDirection.UpWallToRight;
            }
            else if (collisions[2] == true && this.VelocityX < 0)
            {
                this.smokeState = SmokeDirection.UpWallToLeft;
            }
            else if (collisions[3] == true && this.VelocityX > 0)
            {
                this.smokeState = SmokeDirection.DownWallToRight;
            }
            else if (collisions[3] == true && this.VelocityX < 0)
            {
                this.smokeState = SmokeDirection.DownWallToLeft;
            }
        }

        /// <summary>
        /// Keeps the four-slot tail. Every slot ages by deltaTime and is zeroed after 0.6 seconds,
        /// and every 0.1 seconds, outside the exploding states, the current position, element and a
        /// fresh age go into slot _nextUpdate. At 60 frames per second a sample lands about every
        /// seventh frame, so the slots cover roughly the last 0.4 seconds of path.
        /// </summary>
        private void ChangeTail(float deltaTime)
        {
            _timeInGame += deltaTime;
            for (int i = 0; i < _saveTimes.Length; i++)
            {
                _saveTimes[i] += deltaTime;
                if (_saveTimes[i] > 0.6f)
                {
                    _save2X[i] = 0;
                    _save2Y[i] = 0;
                }
            }
            if (_timeInGame > 0.1f && _state != State.Exploding && _state != State.ExplodingIce)
            {
                _saveTimes[_nextUpdate] = 0;
                if (_shotGoesDown || _shotGoesUp)
                {
                    _save2X[_nextUpdate] = PositionX;
                    _save2Y[_nextUpdate] = PositionY;
                }
                else
                {
                    _save2X[_nextUpdate] = PositionX;
                    _save2Y[_nextUpdate] = PositionY;
                }
                // A sample counts as fire when the shot is in Normal or is changing out of ice;
                // renderers play the small fire clip for true and the small ice clip for false.
                _save2Type[_nextUpdate] = _state == State.Normal || (this._state == State.Changing && (this._previousState == State.NormalIce));
                _nextUpdate++;
                _timeInGame = 0;
            }
            // The wrap check sits outside the sampling block, so _nextUpdate is back to 0 before
            // any later write indexes the arrays.
            if (_nextUpdate >= EXTENSION_SIZE_REBOUND_BALL)
            {
                _nextUpdate = 0;
            }               
        }

        /// <summary>
        /// Ice breath tied to the boss. It deals ice elemental damage on contact outside Exploding
        /// and Effect. Once the boss is out of its Attack state it is deleted immediately, without
        /// an end clip.
        /// </summary>
        private void UpdateIceThrower(float deltaTime, Player player, Boss boss)
        {
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false && ShotState != State.Exploding && ShotState != State.Effect)
            {
                player.BeingHit(1, true);
                player.ElementalDamage = 3; //Ice damage
            }
            if((boss.State != Boss.States.Attack && ShotState != State.Exploding))
            {
                Collided = true;
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Flame breath in three clips. Effect plays the start clip and returns to Normal when it
        /// ends, and Normal is the damaging stream. Once the boss leaves Attack the flame turns
        /// Exploding and is deleted after its end clip. Clearing _animationFinished after Effect
        /// keeps that same signal from ending the Exploding phase at once.
        /// </summary>
        private void UpdateFlameThrower(float deltaTime, Player player, Boss boss)
        {
            if (ShotState == State.Effect && _animationFinished)
            {
                ShotState = State.Normal;
                _animationFinished = false;
            }
            if (this.GetVsPlayerHitBox().Overlaps(player.GetRectForGettingHit()) && player.Dead == false && ShotState != State.Exploding && ShotState != State.Effect)
            {
                player.BeingHit(1, true);
                player.ElementalDamage = 2; //Fire damage
            }
            if ((boss.State != Boss.States.Attack && ShotState != State.Exploding))
            {
                Collided = true;
                ShotState = State.Exploding;
            }
            else if (ShotState == State.Exploding && _animationFinished)
            {
                this.ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Widens the player-facing box by 3 units on each side horizontally. On a wall contact it
        /// explodes and its hit clip's end deletes it; velocity is not zeroed here.
        /// </summary>
        private void UpdateIceBallYeti(float deltaTime, Player player)
        {
            if (Collided == false)
            {
                Rect shotRect = GetVsPlayerHitBox();
                shotRect.x -= 3;
                shotRect.width += 6;
                if (ShotState != State.Exploding && shotRect.Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
                {
                    player.BeingHit(1, true);
                    player.ElementalDamage = 3; //Ice damage
                }
            }
            if (Collided == false)
            {
                Collided = Collisions.collisionShot(this, deltaTime);
            }
            if (Collided == true)
            {
                ShotState = State.Exploding;
            }
        }

        /// <summary>
        /// Serves the player's potion and the enemy potion. While flying it checks the world's
        /// lower line, then targets for the player's potion or the player for the enemy potion,
        /// then walls. The first collision plays the breaking sound, switches to Exploding and
        /// stops the potion; the breaking clip's completion deletes it.
        /// </summary>
        private void UpdateNormalPotion(float deltaTime, Player player, List<Enemy> enemyList, List<Boss> boss, List<Shot> shotList, bool bossActive, List<StageObject> objectList)
        {
            // Gravity of 600 units per second squared whose sign depends on NormalGravity and on
            // whether the potion is exploding. A normal-gravity throw at VelocityY 150 reaches its
            // peak after 150 / 600 = 0.25 seconds.
            if ((NormalGravity && ShotState != State.Exploding) || (!NormalGravity && ShotState == State.Exploding))
            {
                VelocityY -= 600 * deltaTime;
            }
            else
            {
                VelocityY += 600 * deltaTime;
            }
            if (ShotState != State.Exploding)
            {
                // The lower edge, PositionY - Height / 2, dipping below POS_LOWER_WORLD + 16 under
                // normal gravity counts as a collision.
                if (this.PositionY - this.Height / 2 < MainGameScript2.POS_LOWER_WORLD + 16f)
                {
                    if (NormalGravity == true)
                    {
                        Collided = true;
                    }
                }
                else
                {
                    if (NormalGravity == false)
                    {
                        Collided = true;
                    }
                }
                if (this.ShotType == Type.Potion)
                {
                    CollisionPotionVSEnemies(enemyList, boss, shotList, bossActive, objectList);
                }
                else
                {
                    // The enemy potion grows its player-facing box by 2 per side, leaving a net
                    // inset of 1 unit from the sprite edges.
                    Rect shotRect = GetVsPlayerHitBox();
                    shotRect.x -= 2;
                    shotRect.y -= 2;
                    shotRect.width += 4;
                    shotRect.height += 4;
                    if (shotRect.Overlaps(player.GetRectForGettingHit()) && player.Dead == false && ShotState != State.Exploding)
                    {
                        player.BeingHit(1, true);
                    }
                }
                if (Collided == false)
                {
                    Collided = Collisions.collisionShot(this, deltaTime);
                }
                if (Collided == true && ShotState != State.Exploding)
                {
                    SoundAssets.SoundAssets.PlaySound("holyWaterBroken");
                    ShotState = State.Exploding;
                }
                if (ShotState == State.Exploding)
                {
                    VelocityX = 0;
                    VelocityY = 0;
                }
            }
            else
            {
                // The player's potion keeps testing targets while it breaks, so anything touching
                // the splash during the clip can still be hit.
                if (this.ShotType == Type.Potion)
                {
                    CollisionPotionVSEnemies(enemyList, boss, shotList, bossActive, objectList);
                }
            }
        }

        /// <summary>
        /// Normal phase: for 12 updates the potion creeps 2 units per frame in its aim direction,
        /// or 4 when the player moves the same way, covering 24 to 48 units, then it turns to
        /// Falling. Falling applies gravity and checks walls and the world's lower line, and a
        /// contact turns it to Exploding with a sound. In Exploding and Effect the GetRectLightning
        /// column hits targets and bursts any ReboundBall it overlaps.
        /// </summary>
        private void UpdateLightningPotion(float deltaTime, Player player, List<Enemy> enemyList, List<Shot> shotList, List<Boss> bossList, bool bossActive, List<StageObject> objectList)
        {
            if (ShotState == State.Normal)
            {
                // An up aim creeps toward +y under normal gravity and toward -y under reversed
                // gravity; a horizontal aim creeps toward the facing side.
                if ((_shotGoesUp && NormalGravity) || (_shotGoesDown && !NormalGravity))
                {
                    if (_reboundCounter < 12)
                    {
                        if (player.VelocityY > 0)
                        {
                            this.PositionY += 4;
                        }
                        else
                        {
                            this.PositionY += 2;
                        }
                        _reboundCounter++;
                    }
                }
                else if ((_shotGoesDown && NormalGravity) || (_shotGoesUp && !NormalGravity))
                {
                    if (_reboundCounter < 12)
                    {
                        if (player.VelocityY < 0)
                        {
                            this.PositionY -= 4;
                        }
                        else
                        {
                            this.PositionY -= 2;
                        }
                        _reboundCounter++;
                    }
                }
                else if (FacesRight)
                {
                    if (_reboundCounter < 12)
                    {
                        if (player.VelocityX > 0)
                        {
                            this.PositionX += 4;
                        }
                        else
                        {
                            this.PositionX += 2;
                        }
                        _reboundCounter++;
                    }
                }
                else if (!FacesRight)
                {
                    if (_reboundCounter < 12)
                    {
                        if (player.VelocityX < 0)
                        {
                            this.PositionX -= 4;
                        }
                        else
                        {
                            this.PositionX -= 2;
                        }
                        _reboundCounter++;
                    }
                }
                // After 12 nudges Falling begins with a fresh StateTime; _reboundCounter serves as
                // the nudge count here.
                if (_reboundCounter >= 12)
                {
                    StateTime = 0;
                    ShotState = State.Falling;
                }
            }
            else if (ShotState == State.Falling)
            {
                if ((NormalGravity && ShotState != State.Exploding) || (!NormalGravity && ShotState == State.Exploding))
                {
                    VelocityY -= 600 * deltaTime;
                }
                else
                {
                    VelocityY += 600 * deltaTime;
                }
                if (Collided == false)
                {
                    // CheckCollisions false skips the wall test, but the lower world line below
                    // can still end the fall.
                    if (CheckCollisions)
                    {
                        Collided = Collisions.collisionShot(this, deltaTime);
                    }
                    if (this.PositionY - this.Height / 2 < MainGameScript2.POS_LOWER_WORLD + 16f)
                    {
                        if (NormalGravity == true)
                        {
                            Collided = true;
                        }
                    }
                    else
                    {
                        if (NormalGravity == false)
                        {
                            Collided = true;
                        }
                    }
                }
                if (_collided)
                {
                    SoundAssets.SoundAssets.PlaySound("holyWaterBroken");
                    ShotState = State.Exploding;
                    this.StateTime = 0;
                    VelocityY = 0;
                }
            }
            else if (ShotState == State.Exploding)
            {
                // The thunder sound plays once, on the first frame of the breaking clip.
                if (this._alreadySounded == false && this.Animator.CurrentFrame == 0)
                {
                    this._alreadySounded = true;
                    SoundAssets.SoundAssets.PlaySound("monkThunder", 0.3f);
                }
                // When the breaking clip ends the potion turns to Effect, where
                // RenderLightningPotion hides the bottle and deletes the shot after the bolt clip.
                if (_animationFinished)
                {
                    ShotState = State.Effect;
                    _animationFinished = false;
                }
            }
            // Marking an overlapped ReboundBall as Collided makes its own update explode it on its
            // next run.
            if (ShotState == State.Exploding || ShotState == State.Effect)
            {
                CollisionPotionVSEnemies(enemyList, bossList, shotList, bossActive, objectList);               
                Rect shotRect = GetRect();
                for (int i = 0; i < shotList.Count; i++)
                {
                    if (shotList[i].ShotType == Type.ReboundBall)
                    {
                        if (shotRect.Overlaps(shotList[i].GetRect()))
                        {
                            shotList[i].Collided = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loops along a path whose velocity follows a 2.5 second sine cycle. VelocityX = sin(2πt)
        /// × XModificator × 2 ± 10 and VelocityY = -200 × sin(2πt), with t = StateTime / 2.5, since
        /// cos(x + π/2) = -sin(x). At StateTime 0.625, t is 0.25, so facing right gives VelocityX =
        /// 2 × XModificator + 10 and VelocityY = -200, negated under reversed gravity.
        /// </summary>
        private void UpdateShadowShot(float deltaTime, Player player)
        {
            if (this.ShotState == State.Normal)
            {
                if (FacesRight)
                {
                    float time = StateTime / 2.5f;
                    float auxX = (float)Math.Sin(Math.PI * 2 * time);
                    float auxY = (float)Math.Cos(Math.PI * 2 * time + Math.PI / 2);
                    VelocityX = auxX * XModificator * 2 + 10;
                    VelocityY = auxY * 200;
                    if (!NormalGravity)
                    {
                        VelocityY = -VelocityY;
                    }
                }
                else
                {
                    float time = StateTime / 2.5f;
                    float auxX = (float)Math.Sin(Math.PI * 2 * time);
                    float auxY = (float)Math.Cos(Math.PI * 2 * time + Math.PI / 2);
                    VelocityX = -auxX * XModificator * 2 - 10;
                    VelocityY = auxY * 200;
                    if (!NormalGravity)
                    {
                        VelocityY = -VelocityY;
                    }
                }
            }
            else
            {
                VelocityX = 0;
                VelocityY = 0;
            }
            // Wall tests are skipped for the first 0.1 seconds of StateTime, so a wall touched
            // only in that window does not stop the shot.
            if (Collided == false && StateTime > 0.1f)
            {
                Collided = Collisions.collisionShot(this, deltaTime);
            }
            if (Collided == true && ShotState != State.Exploding)
            {
                SoundAssets.SoundAssets.PlaySound("holyWaterBroken");
                ShotState = State.Exploding;
            }
            // On the first exploding frame it records the point exposed as NewShadow: 9 units left
            // of its position, or 18 when facing left, and 4 below, or 11 below under reversed
            // gravity.
            if (ShotState == State.Exploding && _alreadySummoned == false)
            {
                float reduction = -9;
                if (FacesRight == false)
                {
                    reduction = -18;
                }
                if (NormalGravity == true)
                {
                    _newShadow = new Vector2(this.PositionX + reduction, this.PositionY - 4);
                }
                else
                {
                    _newShadow = new Vector2(this.PositionX + reduction, this.PositionY - 11);
                }                    
                _alreadySummoned = true;
            }
            if (Collided == false)
            {
                Rect shotRect = GetVsPlayerHitBox();
                if (ShotState != State.Exploding && shotRect.Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
                {
                    player.BeingHit(1, true);
                }
            }
        }

        /// <summary>
        /// Timed puddle that hurts from animation frame 9 on and plays its splash once between 0.75
        /// and 1.0 seconds. Jumping the timer 0.25 forward when the sound plays moves it past the
        /// window so it cannot replay, and shortens the remaining life. Sound at 0.76 moves the
        /// timer to 1.01, so deletion at 1.25 comes about 0.24 seconds later.
        /// </summary>
        private void UpdateMonkPool(float deltaTime, Player player)
        {
            if (Collided == false)
            {
                Rect shotRect = GetVsPlayerHitBox();
                if (this.Animator.CurrentFrame > 8 && shotRect.Overlaps(player.GetRectForGettingHit()))
                {
                    if (player.Dead == false)
                    {
                        player.BeingHit(1, true);
                    }
                }
                _timeInGame += deltaTime;
                if(_timeInGame > 0.75f && _timeInGame < 1.0f)
                {
                    SoundAssets.SoundAssets.PlaySound("waterExplosion");
                    _timeInGame += 0.25f;
                }
                if (_timeInGame > 1.25f)
                {
                    Collided = true;
                }
                if (Collided == true)
                {
                    ToBeDeleted = true;
                }
            }
        }

        /// <summary>
        /// Marker that tracks the player horizontally at 200 units per second, snapping onto them
        /// within 5 units, then strikes after 2 seconds. It tracks while in Normal within 125 units
        /// of its start, or whenever the player is within 125 units of that start, in any state.
        /// </summary>
        private void UpdateMonkLightning(float deltaTime, Player player, Boss boss)
        {
            if ((ShotState == State.Normal && Math.Abs(this._startShotX - this.PositionX) < this._shotRangeLightning) || Math.Abs(this._startShotX - player.PositionX) < this._shotRangeLightning)
            {
                if (this.PositionX < player.PositionX - 5)
                {
                    this.VelocityX = 200;
                }
                else if (this.PositionX > player.PositionX + 5)
                {
                    this.VelocityX = -200;
                }
                else
                {
                    this.PositionX = player.PositionX;
                    this.VelocityX = 0;
                }
            }
            else
            {
                this.VelocityX = 0;
            }
            // When the sprite box is wider than 12, the bolt's damage box is cut to a 6 unit strip
            // starting 3 units right of the shot position.
            Rect shotRect = GetVsPlayerHitBox();
            if (shotRect.width > 12)
            {
                shotRect.x = this.PositionX + 3;
                shotRect.width = 6;
            }
            if (shotRect.Overlaps(player.GetRect2()) && ShotState == State.Exploding && StateTime > 0.25f && player.Dead == false)
            {
                player.BeingHit(1, true);
                player.ElementalDamage = 1; //Lightning damage
            }
            _timeInGame += deltaTime;
            // Entering Exploding sets StateTime to 0.25 rather than 0, so the StateTime > 0.25
            // damage gate opens as soon as StateTime moves past that start.
            if (_timeInGame > 2f && ShotState != State.Exploding)
            {
                ShotState = State.Exploding;
                StateTime = 0.25f;
                SoundAssets.SoundAssets.PlaySound("monkThunder");
            }
            // While exploding, past 0.4 seconds of StateTime, it requests a screen shake on every
            // update.
            if (this.ShotState == State.Exploding && this.StateTime > 0.4f)
            {
                MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
            }
        }

        /// <summary>
        /// Hurts through a box grown 3 units above and below. Wall tests run only within 300 units
        /// vertically of the player, and beyond that the spike is deleted. Once collided it stops
        /// and plays its hit clip, whose end deletes it.
        /// </summary>
        private void UpdateIceSpike(float deltaTime, Player player)
        {
            if (Collided == false)
            {
                Rect shotRect = GetVsPlayerHitBox();
                shotRect.y -= 3;
                shotRect.height += 6;
                if (shotRect.Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
                {
                    player.BeingHit(1, true);
                    player.ElementalDamage = 3; //IceDamage
                }
                if (Collided == false && Math.Abs(this.PositionY - player.PositionY) < 300)
                {
                    Collided = Collisions.collisionShot(this, deltaTime);
                }
                else if (Math.Abs(this.PositionY - player.PositionY) > 300)
                {
                    this.ToBeDeleted = true;
                }
                if (Collided == true)
                {
                    ShotState = State.Exploding;
                }
            }
            else
            {
                VelocityX = 0;
                VelocityY = 0;
            }
        }

        /// <summary>
        /// Straight shot with no wall test that deals contact damage while flying. It is deleted on
        /// the same frame it goes beyond 500 units of the player on either axis, the only way this
        /// routine sets Collided.
        /// </summary>
        private void NormalShotUpdate(float deltaTime, Player player)
        {
            if (Math.Abs(this.PositionX - player.PositionX) > 500 ||
                Math.Abs(this.PositionY - player.PositionY) > 500)
            {
                Collided = true;
            }
            if (Collided == false)
            {
                Rect shotRect = GetVsPlayerHitBox();
                if (ShotState != State.Exploding && shotRect.Overlaps(player.GetRectForGettingHit()) && player.Dead == false)
                {
                    player.BeingHit(1, true);                    
                }
            }
            if (Collided == true)
            {
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Runs the player-shot target tests in fixed order: enemies, breakable blocks and torches,
        /// switches, then each boss. CheckCollisions false turns all of them off. A test that sets
        /// Collided does not stop the later tests in the same frame.
        /// </summary>
        private void CollisionPotionVSEnemies(List<Enemy> enemyList, List<Boss> bossList, List<Shot> shotList, bool bossActive, List<StageObject> objectList)
        {
            if (_checkCollisions)
            {
                DifferentEnemiesCollision(enemyList, shotList, bossActive);
                CollisionVSBlocks(objectList);
                CollisionVSSwitches(objectList);
                if (bossList != null)
                {
                    foreach (Boss boss in bossList)
                    {
                        CollisionVsBosses(boss);
                    }
                }
            }
        }

        /// <summary>
        /// Tests the small stage objects in MainGameScript2.smallObjectList with a box widened 4
        /// units per side, and 8 per side vertically for the lightning potion on top of its tall
        /// column. An object skips a shot it already lists, and fairy dashes by fairy index. A null
        /// list means no objects are tested.
        /// </summary>
        private void CollisionVSBlocks(List<StageObject> objectListBad)
        {
            Rect shotRect = GetRect();
            shotRect.x -= 4;
            shotRect.width += 8;
            if (this.ShotType != Type.LightningPotion)
            {
                shotRect.y -= 4;
            }
            else
            {
                shotRect.y -= 8;
            }
            if (this.ShotType != Type.LightningPotion)
            {
                shotRect.height += 8;
            }
            else
            {
                shotRect.height += 16;
            }
            List<StageObject> smallObjectList = MainGameScript2.smallObjectList;
            if (smallObjectList != null)
            {
				int i = 0;
                for (i = 0; i < smallObjectList.Count; i++)
                {
                    StageObject obj = smallObjectList[i];
                    bool collidedBefore = this.Collided;                    
                    if (!obj.AlreadyBlocked.Contains(this))
                    {
                        if (!this.ShotType.Equals(Type.FairyDash)
                            || !obj.AlreadyBlockedFairy.Contains(this.FairyIndex))
                        {
                            // ManageHitForObject sets Collided, InflictedDamage and
                            // CollisionHappenedHere for this one object.
                            this.ManageHitForObject(shotRect, obj, i);
                            if (this.Collided && this.CollisionHappenedHere)
                            {
                                if (this.ShotType.Equals(Type.FairyDash))
                                {                                                          
                                    obj.ShotIndexBlockedFairy = this.ManageBlockedShots<StageObject, int>(
                                        obj, 
                                        obj.AlreadyBlockedFairy,
                                        this.FairyIndex,
                                        obj.ShotIndexBlockedFairy);                                    
                                }
                                else
                                {
                                    obj.ShotIndexBlocked = this.ManageBlockedShots<StageObject, Shot>(
                                        obj,
                                        obj.AlreadyBlocked,
                                        this,
                                        obj.ShotIndexBlocked);
                                }
                                // A counted contact records the shot in the object's 20-slot list.
                                // Only a contact without damage spawns a spark here, the HitFailed
                                // one.
                                if (!InflictedDamage)
                                {
                                    this.CreateHitFailedOrSuccess(obj.Animator, false);
                                }                                
                            }
                            // Cleared after each object so one object's contact is not counted
                            // again for the next.
                            CollisionHappenedHere = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves one contact with a breakable block or torch. Blocks react only when not already
        /// animating and within 236 units horizontally and 140 vertically of the camera: the
        /// InsideScreenAprox extents plus 20. A torch needs only the overlap and being unlit. The
        /// matching shot breaks or lights the object; any other plays the shield sound and counts
        /// as a failed hit. Either way the shot collides.
        /// </summary>
        private Rect ManageHitForObject(Rect rect, StageObject obj, int i)
        {
            if (obj.ObjectTypeX.Equals(StageObject.ObjectType.breakableLightning) && rect.Overlaps(obj.GetRect()) && obj.AnimateObject == false 
                && Math.Abs(obj.PositionX - MainGameScript2.actualCameraX) < 216 + 20 && Math.Abs(obj.PositionY - MainGameScript2.actualCameraY) < 120 + 20)
            {
                if (this.ShotType == Type.LightningPotion)
                {
                    MainGameScript2.SetTile((int)(obj.PositionX / MainGameScript2.TILE_SIZE), (int)(obj.PositionY / MainGameScript2.TILE_SIZE), "Platfs", -1, true);
                    obj.AnimateObject = true;
                    obj.StateTime = 0;
                    this.Collided = true;
                    this.InflictedDamage = true;
                }
                else
                {
                    SoundAssets.SoundAssets.PlaySound("shield");
                    this.Collided = true;
                    this.InflictedDamage = false;
                }
                this.CollisionHappenedHere = true;
            }
            else if (obj.ObjectTypeX.Equals(StageObject.ObjectType.breakableFire) && rect.Overlaps(obj.GetRect()) && obj.AnimateObject == false && Math.Abs(obj.PositionX - MainGameScript2.actualCameraX) < 216 + 20 && Math.Abs(obj.PositionY - MainGameScript2.actualCameraY) < 120 + 20)
            {
                // Fire phase of the fire/ice potion: Normal, Exploding, or Changing out of ice
                // into fire. Breaking writes -1 into the Platfs tile under the object and starts
                // its animation.
                if (this.ShotType == Type.IceFirePotion && (this.ShotState == State.Normal || this.ShotState == State.Exploding || (this.ShotState == State.Changing && this.PreviousState == State.NormalIce)))
                {
                    MainGameScript2.SetTile((int)(obj.PositionX / MainGameScript2.TILE_SIZE), (int)(obj.PositionY / MainGameScript2.TILE_SIZE), "Platfs", -1, true);
                    obj.AnimateObject = true;
                    obj.StateTime = 0;
                    this.Collided = true;
                    this.InflictedDamage = true;
                }
                else
                {
                    SoundAssets.SoundAssets.PlaySound("shield");
                    this.Collided = true;
                    this.InflictedDamage = false;
                }
                this.CollisionHappenedHere = true;
            }
            else if (obj.ObjectTypeX.Equals(StageObject.ObjectType.torch))
            {
                if (rect.Overlaps(obj.GetRect()) && obj.LightsOn == false)
                {
                    if (this.ShotType == Type.IceFirePotion && (this.ShotState == State.Normal || this.ShotState == State.Exploding || (this.ShotState == State.Changing && this.PreviousState == State.NormalIce)))
                    {
                        obj.LightsOnMethod(obj.PositionX, obj.PositionY);
                        obj.LightsOn = true;
                        obj.StateTime = 0;
                        this.Collided = true;
                        this.InflictedDamage = true;
                    }
                    else
                    {
                        SoundAssets.SoundAssets.PlaySound("shield");
                        this.Collided = true;
                        this.InflictedDamage = false;
                    }
                    this.CollisionHappenedHere = true;
                }
            }
            else if (obj.ObjectTypeX.Equals(StageObject.ObjectType.breakableIce) && rect.Overlaps(obj.GetRect()) && obj.AnimateObject == false && Math.Abs(obj.PositionX - MainGameScript2.actualCameraX) < 216 + 20 && Math.Abs(obj.PositionY - MainGameScript2.actualCameraY) < 120 + 20)
            {
                if (this.ShotType == Type.IceFirePotion && (this.ShotState == State.NormalIce || this.ShotState == State.ExplodingIce) || (this.ShotState == State.Changing && this.PreviousState == State.Normal))
                {
                    MainGameScript2.SetTile((int)(obj.PositionX / MainGameScript2.TILE_SIZE), (int)(obj.PositionY / MainGameScript2.TILE_SIZE), "Platfs", -1, true);
                    obj.AnimateObject = true;
                    obj.StateTime = 0;
                    this.Collided = true;
                    this.InflictedDamage = true;
                }
                else
                {
                    SoundAssets.SoundAssets.PlaySound("shield");
                    this.Collided = true;
                    this.InflictedDamage = false;
                }
                this.CollisionHappenedHere = true;
            }
            return rect;
        }

        /// <summary>
        /// A switch numbered 1 to 4 turns its MainGameScript2 flag on the first time an on-screen
        /// shot overlaps it, plays two sounds and collides the shot. A switch already on ignores
        /// later shots, which pass through, and other switch numbers never react.
        /// </summary>
        private void CollisionVSSwitches(List<StageObject> objectListBad)
        {
            Rect shotRect = GetRect();
            shotRect.x -= 2;
            shotRect.y -= 2;
            shotRect.width += 4;
            shotRect.height += 4;
            List<StageObject> smallObjectList = MainGameScript2.smallObjectList;
            if (smallObjectList != null)
            {
                for (int i = 0; i < smallObjectList.Count; i++)
                {
                    if (smallObjectList[i].ObjectTypeX.Equals(StageObject.ObjectType.switchItem))
                    {
                        // On-screen test with the same 236 by 140 camera extents the breakable
                        // blocks use.
                        if (this.GetRect().Overlaps(smallObjectList[i].GetRect()) && Math.Abs(smallObjectList[i].PositionX - MainGameScript2.actualCameraX) < 216 + 20 && Math.Abs(smallObjectList[i].PositionY - MainGameScript2.actualCameraY) < 120 + 20)
                        {
                            if (smallObjectList[i].SwitchNumber == 1)
                            {
                                if (MainGameScript2.switch1 == false)
                                {
                                    MainGameScript2.switch1 = true;
                                    SoundAssets.SoundAssets.PlaySound("fireReboundPotion");
                                    SoundAssets.SoundAssets.PlaySound("heartExploding");
                                    smallObjectList[i].StateTime = 0;
                                    this.Collided = true;
                                }
                            }
                            else if (smallObjectList[i].SwitchNumber == 2)
                            {
                                if (MainGameScript2.switch2 == false)
                                {
                                    MainGameScript2.switch2 = true;
                                    SoundAssets.SoundAssets.PlaySound("fireReboundPotion");
                                    SoundAssets.SoundAssets.PlaySound("heartExploding");
                                    smallObjectList[i].StateTime = 0;
                                    this.Collided = true;
                                }
                            }
                            else if (smallObjectList[i].SwitchNumber == 3)
                            {
                                if (MainGameScript2.switch3 == false)
                                {
                                    MainGameScript2.switch3 = true;
                                    SoundAssets.SoundAssets.PlaySound("fireReboundPotion");
                                    SoundAssets.SoundAssets.PlaySound("heartExploding");
                                    smallObjectList[i].StateTime = 0;
                                    this.Collided = true;
                                }
                            }
                            else if (smallObjectList[i].SwitchNumber == 4)
                            {
                                if (MainGameScript2.switch4 == false)
                                {
                                    MainGameScript2.switch4 = true;
                                    SoundAssets.SoundAssets.PlaySound("fireReboundPotion");
                                    SoundAssets.SoundAssets.PlaySound("heartExploding");
                                    smallObjectList[i].StateTime = 0;
                                    this.Collided = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same bookkeeping as the enemy loop, but boss.CollisionVsBossesByType resolves the hit
        /// itself. This method reads Collided and CollisionHappenedHere afterwards to record the
        /// shot and to spawn a large or small spark according to BigEnemy.
        /// </summary>
        private void CollisionVsBosses(Boss boss)
        {
            if (boss != null)
            {
                bool collidedBefore = this.Collided;
                // A boss that already lists this shot, or this fairy for a FairyDash, is skipped.
                if (!boss.AlreadyBlocked.Contains(this))
                {
                    if (!this.ShotType.Equals(Type.FairyDash)
                        || !boss.AlreadyBlockedFairy.Contains(this.FairyIndex))
                    {
                        boss.CollisionVsBossesByType(this);
                        if (this.Collided && this.CollisionHappenedHere)
                        {
                            if (this.ShotType.Equals(Type.FairyDash))
                            {                                
                                boss.ShotIndexBlockedFairy = this.ManageBlockedShots<Boss, int>(
                                    boss,
                                    boss.AlreadyBlockedFairy,
                                    this.FairyIndex,
                                    boss.ShotIndexBlockedFairy);
                            }
                            else
                            {
                                boss.ShotIndexBlocked = this.ManageBlockedShots<Boss, Shot>(
                                    boss,
                                    boss.AlreadyBlocked,
                                    this,
                                    boss.ShotIndexBlocked);
                            }
                            if (boss.BigEnemy)
                            {
                                this.CreateHitFailedOrSuccess(boss.Animator, true);
                            }
                            else
                            {
                                this.CreateHitFailedOrSuccess(boss.Animator, false);
                            }
                        }
                        CollisionHappenedHere = false;
                    }
                }
            }
        }

        /// <summary>
        /// Hits each overlapping enemy that is not dying, has not blocked this shot before and is
        /// near the camera. The camera margin grows with the enemy's size: an enemy 40 units wide
        /// passes the x test within 216 + 20 + 20 = 256 units.
        /// </summary>
        private void DifferentEnemiesCollision(List<Enemy> enemyList, List<Shot> shotList, bool bossActive)
        {
            Rect shotRect = GetRect();
            foreach(Enemy enemy in enemyList)
            {
                if (shotRect.Overlaps(enemy.GetRect()) && Math.Abs(enemy.PositionX - MainGameScript2.actualCameraX) < 216 + enemy.GetActualWidth()/2 + 20 && Math.Abs(enemy.PositionY - MainGameScript2.actualCameraY) < 120 + enemy.GetActualHeight()/2 + 20 
                    && enemy.Dying == false && !enemy.AlreadyBlocked.Contains(this))
                {
                    if (!this.ShotType.Equals(Type.FairyDash)
                        || !enemy.AlreadyBlockedFairy.Contains(this.FairyIndex))
                    {
                        // The hit side is computed before enemy.BeingHit runs, so it is already
                        // available through HitPositionNow during that call.
                        this.HitPositionNow = EnemyWasHitHere(shotRect, enemy.GetRect());
                        enemy.BeingHit(this, shotList, bossActive);
                        if (this.Collided && this.CollisionHappenedHere)
                        {
                            if (this.ShotType.Equals(Type.FairyDash))
                            {                                
                                enemy.ShotIndexBlockedFairy = this.ManageBlockedShots<Enemy, int>(
                                    enemy,
                                    enemy.AlreadyBlockedFairy,
                                    this.FairyIndex,
                                    enemy.ShotIndexBlockedFairy);
                            }
                            else
                            {
                                enemy.ShotIndexBlocked = this.ManageBlockedShots<Enemy, Shot>(
                                    enemy,
                                    enemy.AlreadyBlocked,
                                    this,
                                    enemy.ShotIndexBlocked);
                            }
                            if (enemy.BigEnemy)
                            {
                                this.CreateHitFailedOrSuccess(enemy.Animator, true);
                            }
                            else
                            {
                                this.CreateHitFailedOrSuccess(enemy.Animator, false);
                            }
                            // Here CollisionHappenedHere is cleared only after a counted hit,
                            // inside this branch.
                            CollisionHappenedHere = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Spawns a spark at the contact point from Helpers.InflictedDamagePositionCalculation,
        /// using the animator on the scene object named Effects as its template, so that object
        /// must exist. The spark faces opposite this shot, sits at z = -2 and joins
        /// MainGameScript2._additionalShotsList. Its render routine deletes it when its clip ends.
        /// </summary>
        private void CreateHitFailedOrSuccess(tk2dSpriteAnimator enemyAnimator, bool bigEnemy)
        {
            GameObject effect = GameObject.Find("Effects");
            tk2dSpriteAnimator anim = effect.GetComponent<tk2dSpriteAnimator>();
            Vector2 inflictedPosition = Helpers.InflictedDamagePositionCalculation(enemyAnimator, this.Animator, this.ShotType, new Vector2(
                this.VelocityX,
                this.VelocityY),
                this,
                bigEnemy);
            // The plain constructor is used, so the spark has no effect clones or trail.
            Shot shot = new Shot(anim, !this.FacesRight, true, inflictedPosition.x, inflictedPosition.y);
            shot.Animator.transform.position = new Vector3(inflictedPosition.x, inflictedPosition.y, -2);
            if (this.InflictedDamage)
            {
                shot.ShotType = Type.HitSuccess;
            }
            else
            {
                shot.ShotType = Type.HitFailed;
            }
            MainGameScript2._additionalShotsList.Add(shot);
        }

        /// <summary>
        /// Records an instance in a target's blocked list, capped at 20 entries, and returns the
        /// updated insert counter for the caller to store back. Entries 1 to 20 are appended. With
        /// the counter at 20 the next instance replaces slot 0, and at 21 slot 1. An instance
        /// already present leaves list and counter unchanged.
        /// </summary>
        private int ManageBlockedShots<T1, T2>(T1 enemyOrObject, 
            List<T2> alreadyBlocked,
            T2 instance, 
            int shotIndexBlocked)
        {
            int shotIndex = shotIndexBlocked;
            if (!alreadyBlocked.Contains(instance))
            {
                if (shotIndex < 20)
                {
                    alreadyBlocked.Add(instance);
                    shotIndex++;
                }
                else
                {
                    // Past 20 the counter keeps growing and its remainder picks the oldest slot to
                    // overwrite.
                    int index = shotIndex % 20;
                    alreadyBlocked[index] = instance;
                    shotIndex++;
                }
            }
            return shotIndex;
        }

        /// <summary>
        /// Finds the side of the enemy the shot touched using one-unit strips along the enemy's
        /// edges: left at x, down at y, right at x + width and up at y + height. When two adjacent
        /// edges touch, the side with the smaller overlap depth wins. An enemy at (100, 100), 50 by
        /// 50, and a shot at (97, 92), 10 by 10, give depth 7 in x and 2 in y, so Down. A shot
        /// touching no edge returns Left.
        /// </summary>
        private HitPosition EnemyWasHitHere(Rect shot, Rect enemy)
        {
            HitPosition position = HitPosition.Left;
            Rect enemyLeftRect = new Rect();
            enemyLeftRect.x = enemy.x;
            enemyLeftRect.y = enemy.y;
            enemyLeftRect.width = 1;
            enemyLeftRect.height = enemy.height;
            Rect enemyDownRect = new Rect();
            enemyDownRect.x = enemy.x;
            enemyDownRect.y = enemy.y;
            enemyDownRect.width = enemy.width;
            enemyDownRect.height = 1;
            Rect enemyRightRect = new Rect();
            enemyRightRect.x = enemy.x + enemy.width;
            enemyRightRect.y = enemy.y;
            enemyRightRect.width = 1;
            enemyRightRect.height = enemy.height;
            Rect enemyUpRect = new Rect();
            enemyUpRect.x = enemy.x;
            enemyUpRect.y = enemy.y + enemy.height;
            enemyUpRect.width = enemy.width;
            enemyUpRect.height = 1;

            bool shotLeftEnemy = shot.Overlaps(enemyLeftRect);
            bool shotDownEnemy = shot.Overlaps(enemyDownRect);
            bool shotRightEnemy = shot.Overlaps(enemyRightRect);
            bool shotUpEnemy = shot.Overlaps(enemyUpRect);

            // If the left strip touches, the right strip is never considered; the right edge is
            // only paired with down or up.
            if (shotLeftEnemy)
            {
                if (shotDownEnemy)
                {
                    if (shot.x + shot.width - enemy.x > shot.y + shot.height - enemy.y)
                    {
                        position = HitPosition.Down;
                    }
                    else
                    {
                        position = HitPosition.Left;
                    }
                }   
                else if (shotUpEnemy)
                {
                    if (shot.x + shot.width - enemy.x > enemy.y + enemy.height - shot.y)
                    {
                        position = HitPosition.Up;
                    }
                    else
                    {
                        position = HitPosition.Left;
                    }
                }  
                else
                {
                    position = HitPosition.Left;
                }
            }
            else if (shotDownEnemy)
            {
                if (shotRightEnemy)
                {
                    if (enemy.x + enemy.width - shot.x > shot.y + shot.height - enemy.y)
                    {
                        position = HitPosition.Down;
                    }
                    else
                    {
                        position = HitPosition.Right;
                    }
                }
                else
                {
                    position = HitPosition.Down;
                }
            }
            else if (shotUpEnemy)
            {
                if (shotRightEnemy)
                {
                    if (enemy.x + enemy.width - shot.x > enemy.y + enemy.height - shot.y)
                    {
                        position = HitPosition.Up;
                    }
                    else
                    {
                        position = HitPosition.Right;
                    }
                }
                else
                {
                    position = HitPosition.Up;
                }
            }
            else if (shotRightEnemy)
            {
                position = HitPosition.Right;
            }

            return position;
        }

        /// <summary>
        /// Plays and shows the super attack on every frame. The handler it installs lets
        /// UpdateFairySuperDash delete the shot.
        /// </summary>
        private void RenderFairySuperDash()
        {
            Animator.Play("SuperAttack");
            Animator.gameObject.SetActive(true);
            Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
            {
                this._animationFinished = true;
            };
        }

        private void RenderHomingBallSuperBaduk()
        {
        }

        /// <summary>
        /// Only Normal and Exploding choose clips; other states make no Play call.
        /// </summary>
        private void RenderTailLightningSuperBaduk()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("TailSpadeProjectile");
                    break;
                case State.Exploding:
                    Animator.Play("TailSpadeProjectileExplosion");
                    break;
                default:
                    break;
            }
        }

        private void RenderFireIceHands()
        {
        }

        /// <summary>
        /// Installs the completion handler while in Normal, the state this shot keeps since its
        /// update never changes it. The clip itself is not started here.
        /// </summary>
        private void RenderExplosionOrImplosionSuperBaduk()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
            }
        }

        /// <summary>
        /// Exploding installs the handler that lets UpdateLightningBaduk delete the shot once the
        /// explosion clip ends.
        /// </summary>
        private void RenderLightningBaduk()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("At6SuperAttackProjectile");
                    break;
                case State.Exploding:
                    Animator.Play("At6SuperAttackExp");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
            }
        }

        /// <summary>
        /// Same pattern as the lightning ball: a flight loop, then an end clip whose completion
        /// lets the update delete the shot.
        /// </summary>
        private void RenderShippuken()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("AtShippukenProjLoop");
                    break;
                case State.Exploding:
                    Animator.Play("AtShippukenProjEnd");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
            }
        }

        private void RenderPowerWave()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("At3GuillotineBProjectileLoop");
                    break;
                case State.Exploding:
                    Animator.Play("At3GuillotineBProjectileHit");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
            }
        }

        /// <summary>
        /// The start clip's handler advances Normal to Loop and restarts StateTime, which
        /// UpdateDashFireBallPrius then times to 0.4 seconds. The end clip's handler deletes the
        /// shot directly. Handlers are assigned, not added, so each frame's assignment replaces the
        /// previous one.
        /// </summary>
        private void RenderDashFireBallPrius()
        {
            switch (ShotState)
            {
                case State.Charging:
                    Animator.Play("5DashGunpowder");
                    break;
                case State.Normal:
                    Animator.Play("5DashFireStart");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ShotState = State.Loop;
                        this.StateTime = 0;
                    };
                    break;
                case State.Loop:
                    Animator.Play("5DashFireLoop");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
                case State.Exploding:
                    Animator.Play("5DashFireEnd");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                    break;
            }
        }

        /// <summary>
        /// Four clip sets, one per variation 0 to 3, each following the same Charging, Normal,
        /// Loop, Exploding cycle as the fire ball. A variation outside 0 to 3 plays nothing here.
        /// </summary>
        private void RenderPriusLightning()
        {
            if (this.ShotVariationType == 0)
            {
                switch (ShotState)
                {
                    case State.Charging:
                        Animator.Play("5ALightningHorizLaserLoop");
                        break;
                    case State.Normal:
                        Animator.Play("5ALightningHorizStart");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            ShotState = State.Loop;
                            this.StateTime = 0;
                        };
                        break;
                    case State.Loop:
                        Animator.Play("5ALightningHorizLoop");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            this._animationFinished = true;
                        };
                        break;
                    case State.Exploding:
                        Animator.Play("5ALightningHorizEnd");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            ToBeDeleted = true;
                        };
                        break;
                }
            }
            else if (this.ShotVariationType == 1)
            {
                switch (ShotState)
                {
                    case State.Charging:
                        Animator.Play("5ALightningVertLaserLoop");
                        break;
                    case State.Normal:
                        Animator.Play("5ALightningVertStart");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            ShotState = State.Loop;
                            this.StateTime = 0;
                        };
                        break;
                    case State.Loop:
                        Animator.Play("5ALightningVertLoop");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            this._animationFinished = true;
                        };
                        break;
                    case State.Exploding:
                        Animator.Play("5ALightningVertEnd");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            ToBeDeleted = true;
                        };
                        break;
                }
            }
            else if (this.ShotVariationType == 2)
            {
                switch (ShotState)
                {
                    case State.Charging:
                        Animator.Play("5ALightningDiagALaserLoop");
                        break;
                    case State.Normal:
                        Animator.Play("5ALightningDiagAStart");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            ShotState = State.Loop;
                            this.StateTime = 0;
                        };
                        break;
                    case State.Loop:
                        Animator.Play("5ALightningDiagALoop");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            this._animationFinished = true;
                        };
                        break;
                    case State.Exploding:
                        Animator.Play("5ALightningDiagAEnd");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            ToBeDeleted = true;
                        };
                        break;
                }
            }
            else if (this.ShotVariationType == 3)
            {
                switch (ShotState)
                {
                    case State.Charging:
                        Animator.Play("5ALightningDiagBLaserLoop");
                        break;
                    case State.Normal:
                        Animator.Play("5ALightningDiagBStart");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            ShotState = State.Loop;
                            this.StateTime = 0;
                        };
                        break;
                    case State.Loop:
                        Animator.Play("5ALightningDiagBLoop");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            this._animationFinished = true;
                        };
                        break;
                    case State.Exploding:
                        Animator.Play("5ALightningDiagBEnd");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            ToBeDeleted = true;
                        };
                        break;
                }
            }
        }

        /// <summary>
        /// Variations 6 and 7 end when the current clip completes. Variations 1 to 4 switch to
        /// their own hit clip once collided and are deleted when it ends.
        /// </summary>
        private void RenderSonicBoom()
        {
            if (this.ShotVariationType == 6 || this.ShotVariationType == 7)
            {
                Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                {
                    ToBeDeleted = true;
                };
            }
            else if (Collided)
            {
                if (ShotVariationType == 1)
                {
                    Animator.Play("AttackDistanceAProjectileHit");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                }
                else if (ShotVariationType == 2)
                {
                    Animator.Play("AttackDistanceBProjectileHit");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                }
                else if (ShotVariationType == 3)
                {
                    Animator.Play("AttackDistanceCProjectileHit");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                }
                else if (ShotVariationType == 4)
                {
                    Animator.Play("AttackDistanceDProjectileHit");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                }
            }
        }

        /// <summary>
        /// Maps state to clip: Normal loops in flight, Exploding plays the horizontal hit,
        /// ExplodingIce the vertical hit and Falling the miss. The three ending clips raise
        /// _animationFinished, which deletes the shot.
        /// </summary>
        private void RenderSonicBoomPlayer()
        {
            if (ShotState == State.Normal)
            {
                Animator.Play("D Projectile Loop");
            }
            else if (ShotState == State.Exploding)
            {
                Animator.Play("D Projectile Hit");
                Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                {
                    this._animationFinished = true;
                };
            }
            else if (ShotState == State.ExplodingIce)
            {
                Animator.Play("D Projectile Hit Vert");
                Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                {
                    this._animationFinished = true;
                };
            }
            else if (ShotState == State.Falling)
            {
                Animator.Play("D Projectile Miss");
                Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                {
                    this._animationFinished = true;
                };
            }
        }

        /// <summary>
        /// The flight clip's handler raises _animationFinished, which UpdateBloodAndBones does not
        /// read. The floor-hit clip's handler deletes the shot.
        /// </summary>
        private void RenderBloodAndBones()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("AttackingBProjectileLoop");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
                case State.Exploding:
                    Animator.Play("AttackingBProjectileHitFloor");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                    break;
            }
        }

        /// <summary>
        /// The cloud's whole life is one clip, and its end deletes the shot.
        /// </summary>
        private void RenderGreenCloud()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("AttackingAProjectile");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                    break;
            }
        }

        private void RenderAxe()
        {
        }

        private void RenderVomit()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("CAttackingSpitProjectileLoop");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
                case State.Exploding:
                    Animator.Play("CAttackingSpitProjectileHit");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                    break;
            }
        }

        /// <summary>
        /// Flight clips are chosen by the state the update derives from VelocityY. Changing plays
        /// the rebound clip, whose end the update turns into a relaunch, and the wall clip's end
        /// deletes the arrow.
        /// </summary>
        private void RenderBloodMonsterArrow()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("Projectile15Up");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
                case State.SuperUp:
                    Animator.Play("Projectile45Up");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
                case State.Down:
                    Animator.Play("Projectile15Down");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
                case State.SuperDown:
                    Animator.Play("Projectile45Down");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
                case State.Changing:
                    Animator.Play("ProjectileRebound");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
                case State.Exploding:
                    Animator.Play("ProjectileHitWall");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this.ToBeDeleted = true;
                    };
                    break;
            }
        }

        private void RenderIceExplosion()
        {
            Animator.Play("FrozenHitBig");
            Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
            {
                ToBeDeleted = true;
            };
        }

        /// <summary>
        /// Spark types are a single clip long and delete themselves when it ends.
        /// </summary>
        private void RenderHitFailed()
        {
            Animator.Play("SparkleBlock");
            Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
            {
                ToBeDeleted = true;
            };
        }

        private void RenderHitSuccess()
        {
            Animator.Play("SparkleHit");
            Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
            {
                ToBeDeleted = true;
            };
        }

        private void RenderDragonSpecial()
        {
        }

        private void RenderDragonFire()
        {
        }

        /// <summary>
        /// Applies a pending RotateShot once about z and clears it, so a rotation set by the
        /// creator turns the sprite one time rather than every frame.
        /// </summary>
        private void RenderExplosionElement()
        {
            if (this.RotateShot != 0)
            {
                this.Animator.transform.Rotate(0f, 0f, RotateShot);
                RotateShot = 0;
            }
        }

        /// <summary>
        /// Each frame hides the tail and smoke, moves them to their saved positions, then plays the
        /// state's clip and re-shows what is needed. The smoke sits 45 units ahead of or behind the
        /// bounce point by facing, and 29 below it, or 29 above in new game plus. Its rotation
        /// resets to identity before RotateSmoke's angle is applied, so the 90 degrees do not
        /// accumulate.
        /// </summary>
        private void RenderReboundBall()
        {
            for (int i=0; i<_extensions.Length; i++)
            {
                _extensions[i].gameObject.SetActive(false);
                _extensions[i].transform.position = new Vector3(_save2X[i], _save2Y[i], _extensions[i].transform.position.z);
            }
            this._effect.gameObject.SetActive(false);
            float reductionY = -29;
            if (MainGameScript2.newGamePlusActive)
            {
                reductionY = 29;
            }
            if (FacesRight)
            {
               
                _effect.transform.position = new Vector3(_saveX + 45, _saveY + reductionY, _effect.transform.position.z);
            }
            else
            {
                _effect.transform.position = new Vector3(_saveX - 45, _saveY + reductionY, _effect.transform.position.z);
            }
            _effect.transform.rotation = Quaternion.identity;
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("AttackingReboundProjectileFireBig");
                    break;
                case State.NormalIce:
                    Animator.Play("AttackingReboundProjectileIceBig");
                    break;
                case State.Exploding:                    
                    Animator.Play("AttackingReboundProjectileFireHit");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
                case State.ExplodingIce:                    
                    Animator.Play("AttackingReboundProjectileIceHit");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
                // While changing, the ball already shows the element it is turning into, and the
                // smoke clip's completion drives the flip in UpdateReboundBall.
                case State.Changing:
                    if(_previousState == State.Normal)
                    {
                        Animator.Play("AttackingReboundProjectileIceBig");     
                    }
                    else
                    {
                        Animator.Play("AttackingReboundProjectileFireBig");      
                    }
                    _effect.Sprite.FlipY = false;       
                    _effect.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    _effect.gameObject.SetActive(true);
                    _effect.Play("AttackingReboundProjectileRebound");
                    float rotation = RotateSmoke(this._effect.Sprite);
                    this._effect.transform.Rotate(0f, 0f, rotation);
                    break;
                default:
                    break;
            }
            // Every tail sprite is shown each frame with the small fire or ice clip chosen by
            // _save2Type.
            for (int i = 0; i<_save2X.Length; i++)
            {
                _extensions[i].gameObject.SetActive(true);
                if (_save2Type[i])
                {
                    _extensions[i].Play("AttackingReboundProjectileFireSmall");
                }
                else
                {
                    _extensions[i].Play("AttackingReboundProjectileIceSmall");
                }
            }
        }

        /// <summary>
        /// Sets the smoke sprite's flips and returns its z angle: 0 for floor and ceiling smoke, 90
        /// for wall smoke. FlipX is true for the Right and Up slides. FlipY is true for the ceiling
        /// and the left wall.
        /// </summary>
        private float RotateSmoke(tk2dBaseSprite smoke)
        {
            float zRotation = 0;
            switch(this.smokeState)
            {
                case SmokeDirection.DownWallToLeft:
                    smoke.FlipX = false;
                    smoke.FlipY = false;
                    break;
                case SmokeDirection.DownWallToRight:
                    smoke.FlipX = true;
                    smoke.FlipY = false;
                    break;
                case SmokeDirection.UpWallToLeft:
                    smoke.FlipX = false;
                    smoke.FlipY = true;
                    break;
                case SmokeDirection.UpWallToRight:
                    smoke.FlipX = true;
                    smoke.FlipY = true;
                    break;
                case SmokeDirection.LeftWallToDown:
                    smoke.FlipX = false;
                    smoke.FlipY = true;
                    zRotation = 90;
                    break;
                case SmokeDirection.LeftWallToUp:
                    smoke.FlipX = true;
                    smoke.FlipY = true;
                    zRotation = 90;
                    break;
                case SmokeDirection.RightWallToDown:
                    smoke.FlipX = false;
                    smoke.FlipY = false;
                    zRotation = 90;
                    break;
                case SmokeDirection.RightWallToUp:
                    smoke.FlipX = true;
                    smoke.FlipY = false;
                    zRotation = 90;
                    break;
                default:
                    break;
            }
            return zRotation;
        }

        /// <summary>
        /// Before the first rebound the bottle flies with its throw clip. Afterwards _effect2 plays
        /// the breaking bottle at the saved spot and is destroyed when that clip ends, while the
        /// shot shows fire or ice flames. Unlike the rebound ball, the smoke sits exactly at the
        /// bounce point.
        /// </summary>
        private void RenderIceFirePotion()
        {
            if (!_firstRebound)
            {
                Animator.Play("C Attacking Potion");
            }
            else
            {
                // _effect2 is set to null once destroyed, so this branch and the next run only
                // until the breaking clip has ended once.
                if (this._effect2 != null && !_hidePotion)
                {
                    this._effect2.gameObject.SetActive(true);
                    this._effect2.transform.position = new Vector3(_savePotionX, _savePotionY, _effect2.transform.position.z);
                    this._effect2.Play("C Attacking Potion Breaking");
                    this._effect2.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._hidePotion = true;
                    };
                }
                else if (this._hidePotion && this._effect2 != null)
                {
                    this._effect2.gameObject.SetActive(false);
                    DeleteThis(this._effect2.gameObject);
                    this._effect2 = null;

                }
                for (int i = 0; i < _extensions.Length; i++)
                {
                    _extensions[i].gameObject.SetActive(false);
                    _extensions[i].transform.position = new Vector3(_save2X[i], _save2Y[i], _extensions[i].transform.position.z);
                }
                this._effect.gameObject.SetActive(false);
                if (FacesRight)
                {
                    this._effect.transform.position = new Vector3(_saveX, _saveY, _effect.transform.position.z);
                }
                else
                {
                    this._effect.transform.position = new Vector3(_saveX, _saveY, _effect.transform.position.z);
                }
                _effect.transform.rotation = Quaternion.identity;
                switch (ShotState)
                {
                    case State.Normal:
                        Animator.Play("C Attack Fire Big");
                        break;
                    case State.NormalIce:
                        Animator.Play("C Attack Ice Big");
                        break;
                    case State.Exploding:
                        Animator.Play("C Attack Fire Hit");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            this._animationFinished = true;
                        };
                        break;
                    case State.ExplodingIce:
                        Animator.Play("C Attack Ice Hit");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            this._animationFinished = true;
                        };
                        break;
                    case State.Changing:                        
                        if (_previousState == State.Normal)
                        {
                            Animator.Play("C Attack Ice Big");
                        }
                        else
                        {
                            Animator.Play("C Attack Fire Big");
                        }                       
                        _effect.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            this._animationFinished = true;
                        };
                        _effect.gameObject.SetActive(true);
                        _effect.Play("C Attack Rebound");
                        float rotation = RotateSmoke(this._effect.Sprite);
                        this._effect.transform.Rotate(0f, 0f, rotation);
                        break;
                    default:
                        break;
                }
                for (int i = 0; i < _save2X.Length; i++)
                {
                    // Slots that ChangeTail has zeroed keep x at 0 and stay hidden.
                    if (_save2X[i] != 0)
                    {
                        _extensions[i].gameObject.SetActive(true);
                    }
                    if (_save2Type[i])
                    {
                        _extensions[i].Play("C Attack Fire Small");
                    }
                    else
                    {
                        _extensions[i].Play("C Attack Ice Small");
                    }
                }
            }
        }

        /// <summary>
        /// Only Normal has a clip. Its handler's flag is not read by UpdateIceThrower, which
        /// deletes by boss state instead.
        /// </summary>
        private void RenderCloudIceThrower()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("AttackingIceProjectile");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
            }
        }

        /// <summary>
        /// Effect is the start clip, Normal the loop and Exploding the end; the start and end clips
        /// raise _animationFinished for UpdateFlameThrower.
        /// </summary>
        private void RenderCloudFlameThrower()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("AttackingFireProjectileB");
                    break;
                case State.Exploding:
                    Animator.Play("AttackingFireProjectileC");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
                case State.Effect:
                    Animator.Play("AttackingFireProjectileA");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    break;
            }
        }

        /// <summary>
        /// Player and enemy potions use different clip names for the same two states, and the
        /// breaking clip's end deletes the shot.
        /// </summary>
        private void RenderNormalPotion()
        {
            if (ShotType == Type.Potion)
            {
                switch (ShotState)
                {
                    case State.Normal:
                        Animator.Play("A Attacking Potion");
                        break;
                    case State.Exploding:
                        Animator.Play("A Attacking Potion Breaking");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            ToBeDeleted = true;
                        };
                        break;
                }
            }
            else
            {
                switch (ShotState)
                {
                    case State.Normal:
                        Animator.Play("AttackProjectile");
                        break;
                    case State.Exploding:
                        Animator.Play("AttackProjectileHit");
                        Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                        {
                            ToBeDeleted = true;
                        };
                        break;
                }
            }
        }

        /// <summary>
        /// Stacks the column sprites 64 units apart upward from the shot, or downward and flipped
        /// under reversed gravity. The 20 × 64 = 1280 units match the height GetRectLightning adds
        /// for collisions. They are shown only in Exploding and Effect.
        /// </summary>
        private void RenderLightningPotion()
        {
            for(int i=0; i < _extensions.Length; i++)
            {
                _extensions[i].gameObject.SetActive(false);
                if (NormalGravity)
                {
                    _extensions[i].Sprite.FlipY = false;
                    _extensions[i].transform.position = new Vector3(PositionX, PositionY + 64 * i, _extensions[i].transform.position.z);
                }
                else
                {
                    _extensions[i].Sprite.FlipY = true;
                    _extensions[i].transform.position = new Vector3(PositionX, PositionY - 64 * i, _extensions[i].transform.position.z);
                }
            }
            switch (ShotState)
            {
                case State.Normal:
                    PlayIfLoop("B Attacking Potion Teleport");
                    break;
                case State.Falling:
                    Animator.PlayFromFrame("B Attacking Potion Teleport", 0);
                    break;
                case State.Exploding:
                    Animator.Play("B Attacking Potion Breaking");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._animationFinished = true;
                    };
                    this._effect.gameObject.SetActive(true);
                    this._effect.Play("B Lightning");
                    this._effect.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);
                    for (int i = 0; i < _extensions.Length; i++)
                    {
                        _extensions[i].gameObject.SetActive(true);
                        _extensions[i].Play("B LightningExtension");
                    }
                    break;
                // In Effect the bottle is stopped and hidden, and the bolt clip's own completion
                // deletes the shot.
                case State.Effect:
                    Animator.Stop();
                    Animator.gameObject.SetActive(false);
                    this._effect.gameObject.SetActive(true);
                    this._effect.Play("B Lightning");
                    this._effect.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);
                    this._effect.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                    for (int i = 0; i < _extensions.Length; i++)
                    {
                        _extensions[i].gameObject.SetActive(true);
                        _extensions[i].Play("B LightningExtension");
                    }
                    break;
            }
        }

        /// <summary>
        /// Destroys the extra clones this shot owns, skipping any already null, and hides the axe's
        /// shadow copies. The main Animator is not touched here.
        /// </summary>
        public void DeleteEffects()
        {
            if (this._effect != null)
            {
                this._effect.gameObject.SetActive(false);
                DeleteThis(this._effect.gameObject);
            }
            if (this._effect2 != null)
            {
                this._effect2.gameObject.SetActive(false);
                DeleteThis(this._effect2.gameObject);
            }
            if (_extensions != null)
            {
                for (int i = 0; i < _extensions.Length; i++)
                {
                    if (_extensions[i] != null)
                    {
                        _extensions[i].gameObject.SetActive(false);
                        DeleteThis(_extensions[i].gameObject);
                    }
                }
            }
            if (_shadowEffect != null)
            {
                _shadowEffect.HideAll();
            }
        }

        private void RenderShadowShot()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("AttackSummoningProjectileLoop");
                    break;
                case State.Exploding:
                    Animator.Play("AttackSummoningProjectileEnd");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// ShadowBloodBall shows its blood clip in Normal and its shadow clip in NormalIce; its
        /// update never changes that state.
        /// </summary>
        private void RenderShadowBloodBall()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("AttackLaunchBallProjectileBlood");
                    break;
                case State.NormalIce:
                    Animator.Play("AttackLaunchBallProjectileShadow");
                    break;
                default:
                    break;
            }
        }

        private void RenderMonkBall()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("Projectile");
                    break;
            }
        }

        /// <summary>
        /// In Normal only the lightning field at the spawn point is visible, and the bolt sprite is
        /// hidden. In Exploding the bolt is shown and its clip's end deletes the shot.
        /// </summary>
        private void RenderMonkLightning()
        {
            switch (ShotState)
            {
                case State.Normal:
                    this._effect.gameObject.SetActive(true);
                    this._effect.Play("LightningField");
                    this._effect.transform.position = new Vector3(this._startShotX, this._startShotY, Animator.transform.position.z);
                    this._effect.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        this._effect.gameObject.SetActive(false);
                    };
                    Animator.gameObject.SetActive(false);
                    break;
                case State.Exploding:
                    Animator.gameObject.SetActive(true);
                    Animator.Play("Lightning");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                    this._effect.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Normal restarts the hit clip at frame 0 every frame; Exploding plays it through and
        /// deletes the spike at its end.
        /// </summary>
        private void RenderIceSpike()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.PlayFromFrame("ProjectileHit", 0);
                    break;
                case State.Exploding:
                    Animator.Play("ProjectileHit");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                    break;
                default:
                    break;
            }
        }

        private void RenderIceBallYeti()
        {
            switch (ShotState)
            {
                case State.Normal:
                    Animator.Play("AttackingAProjectileLoop");
                    break;
                case State.Exploding:
                    Animator.Play("AttackingAProjectileHit");
                    Animator.AnimationCompleted = delegate(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
                    {
                        ToBeDeleted = true;
                    };
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Collision column for the lightning potion, built from the bolt sprite held in _effect.
        /// It is centered on the shot at the bolt's width and runs from PositionY upward by the
        /// sprite height plus 1280, or downward under reversed gravity. A 16 by 64 bolt at (300,
        /// 100) gives x 292, y 100, 16 wide and 1344 tall.
        /// </summary>
        public Rect GetRectLightning()
        {
            Rect shotRect = new Rect();
            float w = this._effect.Sprite.GetBounds().size.x;
            float h = this._effect.Sprite.GetBounds().size.y;
            if (NormalGravity)
            {
                shotRect.x = PositionX - w / 2;
                shotRect.y = PositionY;
                shotRect.width = w;
                shotRect.height = h + 1280f;
            }
            else
            {
                shotRect.x = PositionX - w / 2;
                shotRect.y = PositionY - h - 1280f;
                shotRect.width = w;
                shotRect.height = h + 1280f;
            }
            return shotRect;
        }

        /// <summary>
        /// Sprite-sized rect centered on the position, or on the position plus the sprite bounds'
        /// center when UseNotCenteredShot is set.
        /// </summary>
        public override Rect GetRect2()
        {
            Rect shotRect = new Rect();
            float w = this.Animator.Sprite.GetBounds().size.x;
            float h = this.Animator.Sprite.GetBounds().size.y;
            if (UseNotCenteredShot)
            {
                shotRect.x = PositionX + Animator.Sprite.GetBounds().center.x - w / 2;
                shotRect.y = PositionY + Animator.Sprite.GetBounds().center.y - h / 2;
                shotRect.width = w;
                shotRect.height = h;
            }
            else
            {
                shotRect.x = PositionX - w / 2;
                shotRect.y = PositionY - h / 2;
                shotRect.width = w;
                shotRect.height = h;
            }
            return shotRect;
        }

        /// <summary>
        /// Same placement as GetRect2 but inset 3 units per side, so a shot must overlap the player
        /// slightly before it hurts. A 20 by 20 sprite at (50, 50) gives a box at (43, 43) sized 14
        /// by 14.
        /// </summary>
        public Rect GetVsPlayerHitBox()
        {
            Rect shotRect = new Rect();
            float w = this.Animator.Sprite.GetBounds().size.x;
            float h = this.Animator.Sprite.GetBounds().size.y;
            if (UseNotCenteredShot)
            {
                shotRect.x = PositionX + Animator.Sprite.GetBounds().center.x - w / 2 + 3;
                shotRect.y = PositionY + Animator.Sprite.GetBounds().center.y - h / 2 + 3;
                shotRect.width = w - 6;
                shotRect.height = h - 6;
            }
            else
            {
                shotRect.x = PositionX - w / 2 + 3;
                shotRect.y = PositionY - h / 2 + 3;
                shotRect.width = w - 6;
                shotRect.height = h - 6;
            }
            return shotRect;
        }

        /// <summary>
        /// Fixed 8 by 8 box around the position, independent of the sprite's size.
        /// </summary>
        public Rect GetVsPlayerHitBoxVerySmall()
        {
            Rect rect = new Rect();
            rect.x = this.PositionX - 4;
            rect.y = this.PositionY - 4;
            rect.width = 8;
            rect.height = 8;
            return rect;
        }

        /// <summary>
        /// Target-facing rect: the tall lightning column for the lightning potion, the sprite rect
        /// for every other type.
        /// </summary>
        public Rect GetRect()
        {
            if (ShotType == Type.LightningPotion)
            {
                return GetRectLightning();
            }
            return GetRect2();
        }

        /// <summary>
        /// Read by both dispatch routines every frame. The setter only assigns, so code that needs
        /// a fresh timer resets StateTime itself, as the update routines do.
        /// </summary>
        public State ShotState
        {
            get
            {
                return this._state;
            }
            set
            {
                this._state = value;
            }
        }

        public Type ShotType
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// Latched contact flag. Once it is true most update routines stop testing walls, and other
        /// shots may set it from outside, as the lightning potion does to rebound balls.
        /// </summary>
        public bool Collided
        {
            get
            {
                return this._collided;
            }
            set
            {
                this._collided = value;
            }
        }

        /// <summary>
        /// Amplitude factor for the ShadowShot's horizontal swing in UpdateShadowShot.
        /// </summary>
        public float XModificator
        {
            get
            {
                return this._xModificator;
            }
            set
            {
                this._xModificator = value;
            }
        }

        public Vector2 NewShadow
        {
            get
            {
                return this._newShadow;
            }
            set
            {
                this._newShadow = value;
            }
        }

        /// <summary>
        /// Exposes the first effect clone; replacing it changes what the rebound, lightning and
        /// monk renderers draw and what DeleteEffects destroys.
        /// </summary>
        public tk2dSpriteAnimator Effect
        {
            get
            {
                return this._effect;
            }
            set
            {
                this._effect = value;
            }
        }

        public int AssetExplosion
        {
            get
            {
                return this._assetExplosion;
            }
            set
            {
                this._assetExplosion = value;
            }
        }

        public float RotateShot
        {
            get
            {
                return _rotateShot;
            }
            set
            {
                _rotateShot = value;
            }
        }

        /// <summary>
        /// Read by ManageHitForObject to tell which element a changing fire/ice potion is entering.
        /// </summary>
        public State PreviousState
        {
            get { return _previousState; }
            set { _previousState = value; }
        }

        public bool ShotHard
        {
            get { return _shotHard; }
            set { _shotHard = value; }
        }

        public int ShotVariationType
        {
            get { return _shotVariationType; }
            set { _shotVariationType = value; }
        }

        public float LimitXLeft
        {
            get { return _limitXLeft; }
            set { _limitXLeft = value; }
        }

        public float LimitXRight
        {
            get { return _limitXRight; }
            set { _limitXRight = value; }
        }

        public float LimitYDown
        {
            get { return _limitYDown; }
            set { _limitYDown = value; }
        }

        public float LimitYUp
        {
            get { return _limitYUp; }
            set { _limitYUp = value; }
        }

        public TypeOfDash TypeOfDashPublic
        {
            get { return _typeOfDash; }
            set { _typeOfDash = value; }
        }

        public HitPosition HitPositionNow
        {
            get { return _hitPosition; }
            set { _hitPosition = value; }
        }

        /// <summary>
        /// Also read by the falling lightning potion to decide whether to run its wall test.
        /// </summary>
        public bool CheckCollisions
        {
            get { return _checkCollisions; }
            set { _checkCollisions = value; }
        }
    }
}
