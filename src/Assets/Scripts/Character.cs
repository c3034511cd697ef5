/*
 * Holds the state and per-frame helpers shared by every moving entity: position, velocity, logical
 * size, facing, gravity direction, timers and a tk2d sprite animator. BeginUpdate advances the
 * timers by deltaTime and runs the invincibility flicker. The MoveTowards family and ApplyGravity
 * set velocity. Collisions reads Width, Height, position and velocity to resolve tile hits, then
 * writes position, velocity and Grounded back. Facing and gravity direction live partly on the
 * animator's sprite, so FacesRight and NormalGravity need Animator assigned before use, and
 * subclasses supply the collision rectangle through GetRect2.
 */
using System;
using static Assets.Scripts.Bosses.SuperBaduk;
using UnityEngine;

namespace Assets.Scripts
{
    public abstract class Character
    {
        /// <summary>
        /// Logical collision size used by Collisions and ApplyGravity, independent of the rendered
        /// size that GetActualWidth and GetActualHeight report.
        /// </summary>
        public virtual float Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public virtual float Height
        {
            get { return _height; }
            set { _height = value; }
        }

        private tk2dSpriteAnimator _animator;
        private PseudoRandom _pseudoRand;
        private float _attachPointX;
        private float _positionX;
        private float _positionY;
        private float _internalPositionX;
        private float _internalPositionY;
        private float _velocityX;
        private float _velocityY;
        private float _width;
        private float _height;
        private float _timeInThisState;
        private float _stateTime;
        private float _timeOutOfGround;
        private float _invincibilityTime = 2f;
        private bool _grounded;
        private bool _invincible;
        private bool _toBeDeleted;
        private bool _flicker;
        /// <summary>
        /// Frame countdown for the flicker cycle run in BeginUpdate.
        /// </summary>
        private int _toggle;
        private Character.Type _characterType;
        private bool _normalGravity = true;
        private bool _gravityWorks = true;
        private bool _paintDebug;
        private bool _render = true;
        private float _timeDebug;
        /// <summary>
        /// Serves as both the minimum gap between debug outlines in PaintRectDebug and the lifetime
        /// of each drawn line, so a new outline appears about as the old one fades.
        /// </summary>
        private float DEBUG_LINE_TIME = 0.1f;

        private bool _useNotCenteredShot;
        private System.Random _random = new System.Random();

        /// <summary>
        /// Name given to the previous PlayIfLoop call, used to tell whether a different one-shot
        /// animation is being requested.
        /// </summary>
        private string _lastPlayed = string.Empty;

        public enum Align
        {
            center,
            left,
            right,
        }

        public enum Type
        {
            Others,
            Bat,
            Spider,
            Shadow,
            FlyingCrow,
            ClimbingSpider,
            Snake,
            FireHead,
            LittleCloud,
            FireGolem,
            Yeti,
            SnowWolf,
            ZombieRun,
            ZombieHard,
            ZombieVomit,
            Slime,
            HellHorse,
            SlimeNoJump,
            EyeWall,
            Ghost,
            ZombieFire,
            ZombieScorched,
            BloodMonster,
            Jumper,
            SpikeShield,
            Turtle,
            DragonHead,
            MirrorPlayer,
            FireFly,
            DarkCloud,
            Worm,
            Invisible,
            DarkDragon,
            Player,
            SwordShadow,
            SpearShadow,
            Nesyks,
            HellDarkHorse,
        }

        #region virtualFunctions
        public abstract Rect GetRect2();
        #endregion

        #region public functions
        public bool BigEnemy { get; set; }

        public virtual void BeginUpdate(float deltaTime)
        {
            StateTime += deltaTime;
            InvincibilityTime += deltaTime;
            TimeOutOfGround += deltaTime;

            // While flickering, the object is hidden for one frame and shown for the next five. At
            // _toggle 0 it is deactivated and _toggle becomes 5, then five calls reactivate it and
            // count down to 0 before it hides again.
            if (Flicker)
            {
                if (_toggle <= 0)
                {
                    Animator.gameObject.SetActive(false);
                    _toggle = 5;
                }
                else if (_toggle != 0)
                {
                    Animator.gameObject.SetActive(true);
                    _toggle--;
                }
            }
            else
            {
                // Outside flicker the object is re-enabled every frame unless Render is false,
                // which leaves its active state as it is.
                if (Animator != null && Render)
                {
                    Animator.gameObject.SetActive(true);
                }
            }

            _timeDebug += deltaTime;
        }

        /// <summary>
        /// Draws rect's outline in black at z -0.1 only once timeDebug exceeds DEBUG_LINE_TIME. The
        /// test reads the argument while the reset clears the field that BeginUpdate advances, so
        /// passing TimeDebug keeps the two in step.
        /// </summary>
        public void PaintRectDebug(float deltaTime, float timeDebug, Rect rect)
        {
            if (timeDebug > DEBUG_LINE_TIME)
            {
                Debug.DrawLine(new Vector3(rect.x, rect.y, -0.1f),
                    new Vector3(rect.x, rect.y + rect.height, -0.1f), Color.black, DEBUG_LINE_TIME, true);
                Debug.DrawLine(new Vector3(rect.x, rect.y + rect.height, -0.1f),
                    new Vector3(rect.x + rect.width, rect.y + rect.height, -0.1f), Color.black, DEBUG_LINE_TIME, true);
                Debug.DrawLine(new Vector3(rect.x + rect.width, rect.y + rect.height, -0.1f),
                    new Vector3(rect.x + rect.width, rect.y, -0.1f), Color.black, DEBUG_LINE_TIME, true);
                Debug.DrawLine(new Vector3(rect.x + rect.width, rect.y, -0.1f),
                    new Vector3(rect.x, rect.y, -0.1f), Color.black, DEBUG_LINE_TIME, true);
                _timeDebug = 0;
            }
        }

        /// <summary>
        /// Clones the tk2dSpriteAnimator on the scene object named gameObjectName, together with
        /// its GameObject, at the given position with the template's rotation; the template itself
        /// stays in the scene. GameObject.Find only finds active objects and otherwise returns
        /// null, and GetComponent on that null throws.
        /// </summary>
        public tk2dSpriteAnimator InstantiateAnimator(string gameObjectName, float positionX, float positionY, float positionZ)
        {
            GameObject go = GameObject.Find(gameObjectName);
            tk2dSpriteAnimator anim = go.GetComponent<tk2dSpriteAnimator>();
            anim = GameObject.Instantiate(anim, new Vector3(positionX, positionY, positionZ), anim.transform.rotation);

            return anim;
        }

        public virtual void DeleteAnimator()
        {
            GameObject.Destroy(Animator.gameObject);
        }

        public void DeleteThis(GameObject gameObject)
        {
            GameObject.Destroy(gameObject);
        }

        #endregion

        #region protected functions

        /// <summary>
        /// Adds one frame of gravity, then swaps gravity direction when the bottom edge crosses
        /// MainGameScript2.POS_LOWER_WORLD. Dropping below it switches to inverted gravity with
        /// VelocityY set to -Player.JUMPVELOCITY, and rising back above restores normal gravity
        /// with +Player.JUMPVELOCITY. The NormalGravity checks make each kick happen only on the
        /// crossing frame, and assigning NormalGravity also flips the sprite.
        /// </summary>
        protected virtual void ApplyGravity(float deltaTime)
        {
            AddGravityToVelocity(deltaTime);
            if (PositionY - Height / 2f < MainGameScript2.POS_LOWER_WORLD)
            {
                if (this.NormalGravity)
                {
                    this.NormalGravity = false;
                    VelocityY = -Player.JUMPVELOCITY;
                }
            }
            else
            {
                if (!this.NormalGravity)
                {
                    this.NormalGravity = true;
                    VelocityY = Player.JUMPVELOCITY;
                }
            }
        }

        /// <summary>
        /// Mirrors any given sprite to match the character: facing left sets FlipX and inverted
        /// gravity sets FlipY, and the opposite cases clear them.
        /// </summary>
        public void FlipSpriteIfNecessary(tk2dBaseSprite sprite)
        {
            if (this.FacesRight)
            {
                sprite.FlipX = false;
            }
            else
            {
                sprite.FlipX = true;
            }

            if (NormalGravity)
            {
                sprite.FlipY = false;
            }
            else
            {
                sprite.FlipY = true;
            }
        }

        /// <summary>
        /// Gravity is a constant 600 units per second squared toward the current floor. With
        /// deltaTime 0.02, VelocityY drops by 12 under normal gravity and rises by 12 when
        /// inverted.
        /// </summary>
        protected void AddGravityToVelocity(float deltaTime)
        {
            if (NormalGravity)
            {
                VelocityY -= 600f * deltaTime;
            }
            else
            {
                VelocityY += 600f * deltaTime;
            }
        }

        public float GetActualWidth()
        {
            return Animator.Sprite.GetBounds().size.x;
        }

        public float GetActualHeight()
        {
            return Animator.Sprite.GetBounds().size.y;
        }

        private Vector2 GetAlignAdjustement(Align align)
        {
            float adjustementX = 0;
            float adjustementY = 0;
            if (align == Align.center)
            {
                adjustementX = 0;
                adjustementY = 0;
            }
            return new Vector2(adjustementX, adjustementY);
        }

        /// <summary>
        /// Returns amplitudeMultiplier·sin(2π·sineTime) using the phase before it is advanced, then
        /// adds deltaTime/timeDivisor, so timeDivisor is the period in seconds. Example: sineTime
        /// 0.25 with amplitude 10 returns 10; with deltaTime 0.5 and timeDivisor 2 the phase
        /// becomes 0.5, whose next value is 0.
        /// </summary>
        public static float GetSineMovement(float deltaTime,
            float amplitudeMultiplier, float timeDivisor,
            ref float sineTime)
        {
            float movement = (float)Math.Sin(2f * Math.PI * sineTime);
            sineTime += deltaTime / timeDivisor;
            return amplitudeMultiplier * movement;
        }

        /// <summary>
        /// Uses the same formula and phase advance as GetSineMovement, kept on its own phase
        /// variable cosTime.
        /// </summary>
        public static float GetCosMovement(float deltaTime,
            float amplitudeMultiplier, float timeDivisor,
            ref float cosTime)
        {
            float movement = (float)Math.Sin(2f * Math.PI * cosTime);
            cosTime += deltaTime / timeDivisor;
            return amplitudeMultiplier * movement;
        }

        protected void MoveTowardsUsingTail(Tail tail, float towardsX, float towardsY,
    bool changeDirection, float speed, Align align)
        {
            Vector2 adjust = GetAlignAdjustement(align);
            tail.VelocityX = towardsX - tail.PositionX + adjust.x;
            tail.VelocityY = towardsY - tail.PositionY + +adjust.y;
            if (changeDirection)
            {
                tail.VelocityX *= -1;
                tail.VelocityY *= -1;
            }
            float total = tail.VelocityX * tail.VelocityX;
            total += tail.VelocityY * tail.VelocityY;
            total = (float)Math.Sqrt(total);

            tail.VelocityX = tail.VelocityX / total;
            tail.VelocityY = tail.VelocityY / total;
            tail.VelocityX *= speed;
            tail.VelocityY *= speed;
        }

        /// <summary>
        /// Aims the tail at the target, then zeroes each axis whose remaining distance is under 2
        /// units. The other axis keeps only its normalised share of speed, not the full speed. At
        /// the exact target the division gives NaN, which both zeroing checks then overwrite.
        /// </summary>
        protected void MoveTowardsAndStopUsingTail(Tail tail, float towardsX, float towardsY,
            bool changeDirection, float speed, Align align)
        {
            Vector2 adjust = GetAlignAdjustement(align);
            
            MoveTowardsUsingTail(tail, towardsX, towardsY, changeDirection, speed, align);
            if (Math.Abs(towardsX - tail.PositionX + adjust.x) < 2)
            {
                tail.VelocityX = 0;
            }
            if (Math.Abs(towardsY - tail.PositionY + adjust.y) < 2)
            {
                tail.VelocityY = 0;
            }
        }

        /// <summary>
        /// Sets velocity to speed along the straight line to the target, or away from it when
        /// changeDirection is true, by dividing the offset by its length. Example: at (0,0) with
        /// target (30,40) and speed 100, the offset (30,40) has length 50, giving velocity (60,80).
        /// Standing exactly on the target makes the length 0, and the divisions yield NaN.
        /// </summary>
        protected void MoveTowards(float towardsX, float towardsY,
            bool changeDirection, float speed, Align align)
        {
            Vector2 adjust = GetAlignAdjustement(align);
            VelocityX = towardsX - PositionX + adjust.x;
            VelocityY = towardsY - PositionY + + adjust.y;
            if (changeDirection)
            {
                VelocityX *= -1;
                VelocityY *= -1;
            }
            float total = VelocityX * VelocityX;
            total += VelocityY * VelocityY;
            total = (float)Math.Sqrt(total);

            VelocityX = VelocityX / total;
            VelocityY = VelocityY / total;
            VelocityX *= speed;
            VelocityY *= speed;
        }

        /// <summary>
        /// Stops completely once the horizontal distance is under 1 unit, judging by X alone, so a
        /// target directly above or below halts the character at once. Otherwise it moves at full
        /// speed toward the target.
        /// </summary>
        protected void MoveTowardsAndStop(float towardsX, float towardsY,
            bool changeDirection, float speed, Align align)
        {
            Vector2 adjust = GetAlignAdjustement(align);
            if (Math.Abs(towardsX - PositionX + adjust.x) < 1)
            {
                VelocityX = 0; VelocityY = 0;
            }
            else
            {
                MoveTowards(towardsX, towardsY, changeDirection, speed, align);
            }
        }

        /// <summary>
        /// Computes the full velocity first, then zeroes each axis independently once it is within
        /// 1 unit. Example: offset (0.5,10) at speed 100 gives about (5,99.9); X is then zeroed, so
        /// Y moves at 99.9 rather than 100.
        /// </summary>
        protected void MoveTowardsAndStopFairy(float towardsX, float towardsY,
            bool changeDirection, float speed, Align align)
        {
            Vector2 adjust = GetAlignAdjustement(align);
            MoveTowards(towardsX, towardsY, changeDirection, speed, align);
            if (Math.Abs(towardsX - PositionX + adjust.x) < 1)
            {
                VelocityX = 0;
            }
            if (Math.Abs(towardsY - PositionY + adjust.y) < 1)
            {
                VelocityY = 0;
            }
        }

        public int MyRandomMovement2(float upRange)
        {
            if (_pseudoRand == null)
            {
                _pseudoRand = new PseudoRandom();
            }
            return _pseudoRand.GetInt(upRange);
        }

        /// <summary>
        /// Truncates NextDouble()·upRange, so for a whole positive upRange the result runs from 0
        /// up to but excluding upRange. For example, upRange 3 yields 0, 1 or 2.
        /// </summary>
        public int MyRandomMovement(float upRange)
        {
            return (int)(_random.NextDouble() * upRange);
        }

        /// <summary>
        /// Halts only when both axes are within tolerance, unlike MoveTowardsAndStop, which checks
        /// X alone. With any positive tolerance, standing on the target lands in this branch, so
        /// the zero-length division in MoveTowards is not reached.
        /// </summary>
        internal void MoveTowardsAndStopStrict(float towardsX, float towardsY, bool changeDirection, float speed, Align align, float tolerance)
        {
            Vector2 adjust = GetAlignAdjustement(align);
            if (Math.Abs(towardsX - PositionX + adjust.x) < tolerance && Math.Abs(towardsY - PositionY + adjust.y) < tolerance)
            {
                VelocityX = 0; VelocityY = 0;
            }
            else
            {
                MoveTowards(towardsX, towardsY, changeDirection, speed, align);
            }
        }

        /// <summary>
        /// play the animation if it is wrapmode loop
        /// </summary>
        /// <param name="animation"></param>
        protected void PlayIfLoop(string animation)
        {
            // The wrap-mode test looks at the clip already playing, not the requested one. A
            // current clip that does not play once is replayed on every call. A once clip is
            // played again only within the first 0.1 s of StateTime or when the name differs from
            // the previous call, so it is not restarted every frame.
            if (Animator.CurrentClip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Once)
            {
                Animator.Play(animation);
            }
            else
            {
                if (StateTime < 0.1f || _lastPlayed != animation)
                {
                    Animator.Play(animation);
                }
            }

            _lastPlayed = animation;
        }

        /// <summary>
        /// Moving up puts the top edge on the row's lower boundary, one unit into the tile under
        /// inverted gravity. Moving down puts the bottom edge 1 unit below the row's upper
        /// boundary. Example: row 5, Height 20, moving down gives PositionY = 6·TILE_SIZE + 9. With
        /// VelocityY 0, nothing changes.
        /// </summary>
        public virtual void FixHeightAfterCollision(int tileCollisionY)
        {
            if (VelocityY > 0)
            {
                PositionY = (tileCollisionY * MainGameScript2.TILE_SIZE) - Height / 2f;
                if (!NormalGravity)
                {
                    PositionY += 1;
                }
            }
            else if (VelocityY < 0)
            {
                PositionY = (tileCollisionY * MainGameScript2.TILE_SIZE) + MainGameScript2.TILE_SIZE + Height / 2f - 1;
            }
        }

        /// <summary>
        /// Uses the fixed 432 by 240 window; Collisions.CompareRelativePosition explains how
        /// smaller picks between inside and outside.
        /// </summary>
        public bool CRPWithMeHere(Character other, bool smaller)
        {
            return Collisions.CRPBetweenChars(this, other, Character.DISTANCE_COMPARE_X, Character.DISTANCE_COMPARE_Y, smaller);
        }

        public bool CRPWithMe(Character other, float distX, float distY, bool smaller)
        {
            return Collisions.CRPBetweenChars(this, other, distX, distY, smaller);
        }

        /// <summary>
        /// Both this and UpSide compare strictly, so equal coordinates give false. A larger Y means
        /// higher, since normal gravity lowers VelocityY.
        /// </summary>
        public bool IamToTheRightSideOf(Character other)
        {
            return this.PositionX > other.PositionX;
        }

        public bool UpSide(Character other)
        {
            return this.PositionY > other.PositionY;
        }
        #endregion

        #region properties

        public const float DISTANCE_COMPARE_X = 432f;
        public const float DISTANCE_COMPARE_Y = 240f;

        public float AttachPointX
        {
            get { return _attachPointX; }
            set { _attachPointX = value; }
        }

        public virtual tk2dSpriteAnimator Animator
        {
            get { return _animator; }
            set { _animator = value; }
        }

        public virtual float PositionX
        {
            get { return _positionX; }
            set { _positionX = value; }
        }

        public virtual float PositionY
        {
            get { return _positionY; }
            set { _positionY = value; }
        }

        public virtual float VelocityX
        {
            get { return _velocityX; }
            set { _velocityX = value; }
        }

        public virtual float VelocityY
        {
            get { return _velocityY; }
            set { _velocityY = value; }
        }

        /// <summary>
        /// Facing is not stored in a field: it is the inverse of the animator sprite's FlipX, and
        /// the setter writes FlipX only when the value would change.
        /// </summary>
        public virtual bool FacesRight
        {
            get { return !_animator.Sprite.FlipX; }
            set { if (_animator.Sprite.FlipX != !value) _animator.Sprite.FlipX = !value; }
        }

        /// <summary>
        /// Setting gravity also mirrors the animator sprite vertically, so Animator must be
        /// assigned before the first assignment, including the one ApplyGravity makes on crossing.
        /// </summary>
        public virtual bool NormalGravity
        {
            get { return _normalGravity; }
            set { if (_animator.Sprite.FlipY != !value) _animator.Sprite.FlipY = !value; _normalGravity = value; }
        }

        public virtual bool Grounded
        {
            get { return _grounded; }
            set { _grounded = value; }
        }

        public virtual float StateTime
        {
            get { return _stateTime; }
            set { _stateTime = value; }
        }

        public bool ToBeDeleted
        {
            get { return _toBeDeleted; }
            set { _toBeDeleted = value; }
        }

        public float TimeOutOfGround
        {
            get { return _timeOutOfGround; }
            set { _timeOutOfGround = value; }
        }

        public float InvincibilityTime
        {
            get { return _invincibilityTime; }
            set { _invincibilityTime = value; }
        }
        /// <summary>
        /// Invincible drives Flicker: turning it on starts flickering and turning it off stops it,
        /// because Flicker always takes the new value. InvincibilityTime is not reset here.
        /// </summary>
        public bool Invincible
        {
            get { return _invincible; }
            set { if (value) { Flicker = true; } _invincible = value; Flicker = value; }
        }
        public bool Flicker
        {
            get { return _flicker; }
            set { _flicker = value; }
        }
        public Character.Type CharacterType
        {
            get { return _characterType; }
            set { _characterType = value; }
        }

        public bool UseNotCenteredShot
        {
            get { return _useNotCenteredShot; }
            set { _useNotCenteredShot = value; }
        }

        public float TimeInThisState
        {
            get { return this._timeInThisState; }
            set { this._timeInThisState = value; }
        }

        public bool GravityWorks
        {
            get { return _gravityWorks; }
            set { _gravityWorks = value; }
        }

        public bool Render
        {
            get { return _render; }
            set { _render = value; }
        }

        public int Toggle
        {
            get { return _toggle; }
            set { _toggle = value; }
        }

        public float TimeDebug
        {
            get { return _timeDebug; }
            set { _timeDebug = value; }
        }

        #endregion
    }
}
