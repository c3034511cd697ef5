/*
 * Drives a segmented worm enemy: a head and three trailing pieces (two body segments and a tail)
 * that travel along a tile path and must be destroyed one piece at a time, from the tail forward.
 * UpdateEnemy steers the head toward the next path point and derives a direction of flight from
 * its velocity. It then calls UpdatePositionOtherParts, which records the head in a shared ring
 * buffer and places each trailing piece at an older entry. _vulnerableState picks the weak piece:
 * BeingHitProType sends shots on it to DamagePart, RenderEnemyByType plays its weak-point or dying
 * clip, and when the dying clip ends DeathOfPart moves on to the next piece. LinesToFollow must be
 * set before the worm activates, because every active update indexes it.
 */
using UnityEngine;
using System.Collections.Generic;
using static Assets.Scripts.Effects;
using Assets.Scripts.SoundAssets;
using System;

namespace Assets.Scripts.enemies
{
    // Dependencies: - Helpers -
    public class Worm : Enemy
    {
        /// <summary>
        /// Length of the ring buffers of head positions and directions. One entry is written per
        /// active update, so the buffer holds the last 340 frames of the head's path.
        /// </summary>
        private const int OLD_POSITION_SIZE = 340;
        
        /// <summary>
        /// Values run counter-clockwise in 45 degree steps, starting from right.
        /// </summary>
        public enum DirectionOfFlight
        {
            right = 0,
            upRight = 1,
            up = 2,
            upLeft = 3,
            left = 4,
            downLeft = 5,
            down = 6,
            downRight = 7
        }

        /// <summary>
        /// Path points in tile units; each entry is read as [0] = x and [1] = y and multiplied by
        /// MainGameScript2.TILE_SIZE. At least two entries are needed, since the target is always
        /// the entry after _actualTile.
        /// </summary>
        private List<int[]> _linesToFollow;
        private int _actualTile;
        /// <summary>
        /// Tile index for which MoveTowards was last issued. Starting at -1 makes the first active
        /// update issue the move for tile 0.
        /// </summary>
        private int _updatedMovement = -1;
        /// <summary>
        /// Velocity magnitude below which an axis counts as not moving when the direction of flight
        /// is classified.
        /// </summary>
        private float _movementTolerance = 10;

        private DirectionOfFlight _directionOfFlight;

        /// <summary>
        /// Raised to 1000 in the instant-death case in UpdateEnemy.
        /// </summary>
        private float _wormSpeed = 50.0f;
        // used for Worm movements
        private float[] _oldPositionX;
        /// <summary>
        /// Written together with _oldPositionX at _oldPositionIndex, the slot the head writes next.
        /// </summary>
        private float[] _oldPositionY;
        private int _oldPositionIndex;

        private DirectionOfFlight[] _oldDirectionsOfFlight;
        
        /// <summary>
        /// Read indices for the trailing pieces. All four indices advance by one per update, so
        /// each read index stays a fixed distance ahead of the write index. Body1 reads the slot
        /// written 340 - 240 = 100 updates ago, body2 the one from 180 updates ago, and the tail
        /// the one from 245 updates ago. The spacing between pieces is therefore measured in
        /// frames, not in distance.
        /// </summary>
        private int _oldPositionIndexBody1 = 240;
        private int _oldPositionIndexBody2 = 160;
        private int _oldPositionIndexTail = 95;
        
        private DirectionOfFlight _directionOfFlightBody1;
        private DirectionOfFlight _directionOfFlightBody2;
        private DirectionOfFlight _directionOfFlightTail;
        
        private tk2dSpriteAnimator _body1;
        private tk2dSpriteAnimator _body2;
        private tk2dSpriteAnimator _tail;

        /// <summary>
        /// Becomes true once the camera comes near, or at once in the instant-death case; until
        /// then UpdateEnemy returns early.
        /// </summary>
        private bool _wormActivated;
        
        private bool _animationFinished;

        /// <summary>
        /// 0 = tail is the weak point, 1 = body2, 2 = body1, 3 = head; each finished dying
        /// animation advances it by one.
        /// </summary>
        private int _vulnerableState;

        /// <summary>
        /// Set by DiePart when the current weak piece has run out of hits; RenderPart then starts
        /// its dying clip.
        /// </summary>
        private bool _activateDeathOfPart;

        /// <summary>
        /// Keeps the dying clip from restarting every frame while it plays.
        /// </summary>
        private bool _alreadyDyingPart;
        /// <summary>
        /// Whether the position buffers have been filled with the worm's position after activation.
        /// </summary>
        private bool _takenDirections;

        private bool _instantDeath;
        private ShadowEffect _shadowEffect;
        
        /// <summary>
        /// True while the sound has already played for the current qualifying animation frame.
        /// </summary>
        private bool _soundedWorm;
        /// <summary>
        /// Seconds since the worm sound last played; enforces a 0.5 s gap.
        /// </summary>
        private float _soundCounter;

        public Worm(float startX, float startY, bool facesRight, bool gravity)
        {
            // The scene object named "Worm" serves as the template; all four pieces are clones of
            // it.
            GameObject template = GameObject.Find("Worm");
            Animator = template.GetComponent<tk2dSpriteAnimator>();

            // Position all worm parts
            Animator = UnityEngine.Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z),
                Animator.transform.rotation);
            // Animator now holds the new clone, so the body and tail below are cloned from it.
            // Each is placed 0.01 further along z to set its draw order relative to the head.
            Animator.gameObject.SetActive(true);
            Animator.Play("RightHead");
            _body1 = UnityEngine.Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z + 0.01f),
                Animator.transform.rotation);
            _body1.gameObject.SetActive(true);
            _body1.Play("RightBody");
            _body2 = UnityEngine.Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z + 0.02f),
                Animator.transform.rotation);
            _body2.gameObject.SetActive(true);
            _body2.Play("RightBody");
            _tail = UnityEngine.Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z + 0.03f), Animator.transform.rotation);
            _tail.gameObject.SetActive(true);
            _tail.Play("RightTail");
            
            // Need to store old positions to calculate parts distance      
            _oldPositionX = new float[OLD_POSITION_SIZE];
            // Zero-filled until UpdateEnemy copies the current position into every slot on the
            // first activated update.
            _oldPositionY = new float[OLD_POSITION_SIZE];
            _oldDirectionsOfFlight = new DirectionOfFlight[OLD_POSITION_SIZE];
            
            PositionX = startX;
            PositionY = startY;

            // Sized from the head sprite as it is at construction.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5.0f;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = facesRight;
            BigEnemy = true;
            _shadowEffect = new ShadowEffect(Animator, 0.01f, 6, 0.05f, true);
        }

        public tk2dSpriteAnimator Body1
        {
            get { return _body1; }
            set { _body1 = value; }
        }

        public tk2dSpriteAnimator Body2
        {
            get { return _body2; }
            set { _body2 = value; }
        }

        public tk2dSpriteAnimator Tail
        {
            get { return _tail; }
            set { _tail = value; }
        }

        public bool InstantDeath
        {
            get { return _instantDeath; }
            set { _instantDeath = value; }
        }

        public override void BeginUpdate(float deltaTime)
        {
            // Timers
            StateTime += deltaTime;
            // Compared against 1.8 s in UpdateEnemy to clear Invincible.
            InvincibilityTime += deltaTime;
            TimeOutOfGround += deltaTime;

            // So when the player gets hit it flickers
            if (Flicker)
            {
                // Blink cycle: at zero every piece is hidden and Toggle is set to 5; the next five
                // calls show the pieces and count down. The result is one hidden frame in every
                // six.
                if (Toggle <= 0)
                {
                    Animator.gameObject.SetActive(false);
                    _body1.gameObject.SetActive(false);
                    _body2.gameObject.SetActive(false);
                    _tail.gameObject.SetActive(false);
                    Toggle = 5;
                }
                else if(Toggle != 0)
                {
                    Animator.gameObject.SetActive(true);
                    _body1.gameObject.SetActive(true);
                    _body2.gameObject.SetActive(true);
                    _tail.gameObject.SetActive(true);
                    Toggle--;
                }
            }
                // Or when it doesn't it's rendered
            else if (Animator != null && Render)
            {
                // Shows all four pieces every frame; RenderEnemyByType runs afterwards and hides
                // the pieces that have been destroyed.
                Animator.gameObject.SetActive(true);
                _body1.gameObject.SetActive(true);
                _body2.gameObject.SetActive(true);
                _tail.gameObject.SetActive(true);
            }

            TimeDebug += deltaTime;
        }

        protected override void HideAllElements()
        {
            // Only the head is hidden here.
            Animator.gameObject.SetActive(false);
        }

        public override void DeleteAllEffects()
        {
            if (_shadowEffect != null)
            {
                _shadowEffect.HideAll();
            }
        }

        public override int UpdateEnemy(float deltaTime, Player player)
        {
            // The shadow trail follows the head animator and is updated before the early returns
            // below.
            MarkToBeDeleted();
            
            _shadowEffect.Update(deltaTime, Animator);

            // Does the Worm have some state? If yes, no updates
            if (Dying == true || CanMove == false || BeingInvoked == true)
            {
                // While dying, frozen in place or being invoked, the worm stops and reports state
                // 0.
                _shadowEffect.HideAll();
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }
            // Not activated when the player is far away (but invoked is visible)
            if (_wormActivated == false)
            {
                // Activation depends on Collisions.CompareRelativePosition between the camera and
                // the worm, with the 242 by 190 values and true as arguments.
                if (Collisions.CompareRelativePosition(MainGameScript2.actualCameraX, MainGameScript2.actualCameraY,
                    PositionX, PositionY, 242f, 190f, true) == true)
                {
                    _wormActivated = true;
                    Animator.gameObject.SetActive(true);
                }
                else
                {
                    // if it happens to be instant death, super fast, keep going
                    if (_instantDeath == false)
                    {
                        // Out of range and not in instant-death mode: keep the head hidden and
                        // skip the update.
                        Animator.gameObject.SetActive(false);
                        return 0;
                    }
                    else if (_instantDeath == true)
                    {
                        // Instant-death mode starts at once, out of camera range, at speed 1000.
                        // Each piece goes through Helpers.HideAnimatorUsingZ and the returned
                        // animator is stored back.
                        _wormActivated = true;
                        _wormSpeed = 1000;
                        Animator = Helpers.HideAnimatorUsingZ(Animator);
                        _body1 = Helpers.HideAnimatorUsingZ(_body1);
                        _body2 = Helpers.HideAnimatorUsingZ(_body2);
                        _tail = Helpers.HideAnimatorUsingZ(_tail);
                    }
                }
            }

            int state = 0;
            
            // Activation of invincibility
            if (InvincibilityTime > 1.8f)
            {
                // Damage in damageDependingOnShot resets InvincibilityTime to 0, so invincibility
                // lasts about 1.8 s.
                Invincible = false;
            }

            // MoveTowards runs once per path point, not every frame: only when _actualTile has
            // changed since the last call.
            if (_updatedMovement != _actualTile)
            {
                MoveTowards(_linesToFollow[_actualTile + 1][0] * MainGameScript2.TILE_SIZE, _linesToFollow[_actualTile + 1][1] * MainGameScript2.TILE_SIZE, false, _wormSpeed, Align.center);
                _updatedMovement = _actualTile;
            }


            // Play the worm sound and a screen shake when the camera is within JUMP_VELOCITY on
            // both axes and the head's frame index plus one is a multiple of 5 (frames 4, 9, 14
            // ...). It plays at most once per such frame and at least 0.5 s apart. Leaving that
            // frame clears _soundedWorm for the next one.
            _soundCounter += deltaTime;
            // Sound the worm only when it's near, it applies shake to the game
            if (Math.Abs(MainGameScript2.actualCameraX - PositionX) < JUMP_VELOCITY
                && Math.Abs(MainGameScript2.actualCameraY - PositionY) < JUMP_VELOCITY
                && (Animator.CurrentFrame + 1) % 5 == 0
                && _soundedWorm == false && _soundCounter > 0.5f)
            {
                _soundedWorm = true;
                SoundAssets.SoundAssets.PlaySound("worm");
                MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                _soundCounter = 0.0f;
            }
            else if ((Animator.CurrentFrame + 1) % 5 != 0)
            {
                _soundedWorm = false;
            }

            // Update the movement if the worm has reached it something different takes place after
            if (Math.Abs(PositionX - (_linesToFollow[_actualTile + 1][0] * MainGameScript2.TILE_SIZE)) < 5.0f 
                && Math.Abs(PositionY - (_linesToFollow[_actualTile + 1][1] * MainGameScript2.TILE_SIZE)) < 5.0f)
            {
                // The head is within 5 units of the target on both axes. Example with five path
                // points: targets run from index 1 to 4, and reaching index 4 makes _actualTile 4
                // >= 4, so it wraps to 0. Because 0 differs from _updatedMovement, the next move
                // heads for entry 1. Entry 0 is therefore never a target.
                _actualTile++;
                // Returned to the caller on every update in which a path point is reached.
                state = 11;
                if (_actualTile >= _linesToFollow.Count - 1)
                {
                    _actualTile = 0;
                    if (InstantDeath == true)
                    {
                        // In instant-death mode one full pass of the path ends the worm: only the
                        // head remains and it is marked for deletion.
                        _vulnerableState = 3;
                        ToBeDeleted = true;
                    }
                }
            }

            // Runs before the direction is reclassified below, so the buffer stores the direction
            // from the previous update.
            UpdatePositionOtherParts();

            // y up to x
            if (VelocityX > _movementTolerance)
            {
                // Classify the velocity into eight directions with _movementTolerance as the dead
                // zone. For example, VelocityX 50 and VelocityY 3 gives right, and VelocityX 5 and
                // VelocityY -50 gives down. If both axes are inside the tolerance, the previous
                // direction is kept. Every downward direction sets NormalGravity false and the
                // others set it true.
                if (VelocityY > _movementTolerance)
                {
                    _directionOfFlight = DirectionOfFlight.upRight;
                    FacesRight = true;
                    NormalGravity = true;
                }
                else if (VelocityY < -_movementTolerance)
                {
                    _directionOfFlight = DirectionOfFlight.downRight;
                    FacesRight = true;
                    NormalGravity = false;
                }
                else
                {
                    _directionOfFlight = DirectionOfFlight.right;
                    FacesRight = true;
                    NormalGravity = true;
                }
            }
            // x to down
            else if (VelocityX < -_movementTolerance)
            {
                if (VelocityY > _movementTolerance)
                {
                    _directionOfFlight = DirectionOfFlight.upLeft;
                    FacesRight = false;
                    NormalGravity = true;
                }
                else if (VelocityY < -_movementTolerance)
                {
                    _directionOfFlight = DirectionOfFlight.downLeft;
                    FacesRight = false;
                    NormalGravity = false;
                }
                else
                {
                    _directionOfFlight = DirectionOfFlight.left;
                    FacesRight = false;
                    NormalGravity = true;
                }
            }
            // y down to up
            else
            {
                if (VelocityY > _movementTolerance)
                {
                    _directionOfFlight = DirectionOfFlight.up;
                    FacesRight = true;
                    NormalGravity = true;
                }
                else if (VelocityY < -_movementTolerance)
                {
                    _directionOfFlight = DirectionOfFlight.down;
                    FacesRight = true;
                    NormalGravity = false;
                }
            }
            // Only the first run on the Worm
            if (_wormActivated == true && _takenDirections == false)
            {
                // On the first activated update, every slot gets the current position and
                // direction. Trailing pieces then start on the head instead of at the zero-filled
                // entries.
                for (int i = 0; i < OLD_POSITION_SIZE; i++)
                {
                    _oldPositionX[i] = PositionX;
                    _oldPositionY[i] = PositionY;
                    _oldDirectionsOfFlight[i] = DirectionOfFlightNow;
                }
                _takenDirections = true;                
            }

            return state;
        }

        private void UpdatePositionOtherParts()
        {
            // Need to store positions and directions
            _oldPositionX[_oldPositionIndex] = PositionX;
            // The head's slot is written before the pieces read theirs. The read indices never
            // equal the write index, so each piece gets an older entry.
            _oldPositionY[_oldPositionIndex] = PositionY;
            _oldDirectionsOfFlight[_oldPositionIndex] = DirectionOfFlightNow;

            // Each trailing piece keeps its own z and takes x, y and direction from its lagging
            // slot; the direction is also kept for RenderPart.
            _body1.transform.position = new Vector3(_oldPositionX[_oldPositionIndexBody1],
                _oldPositionY[_oldPositionIndexBody1], _body1.transform.position.z);
            _directionOfFlightBody1 = _oldDirectionsOfFlight[_oldPositionIndexBody1];
            ChangeSpritesDependingOnDirection(_directionOfFlightBody1, _body1);
            
            _body2.transform.position = new Vector3(_oldPositionX[_oldPositionIndexBody2],
                _oldPositionY[_oldPositionIndexBody2], _body2.transform.position.z);
            _directionOfFlightBody2 = _oldDirectionsOfFlight[_oldPositionIndexBody2];
            ChangeSpritesDependingOnDirection(_directionOfFlightBody2, _body2);
            
            _tail.transform.position = new Vector3(_oldPositionX[_oldPositionIndexTail], 
                _oldPositionY[_oldPositionIndexTail], _tail.transform.position.z);
            _directionOfFlightTail = _oldDirectionsOfFlight[_oldPositionIndexTail];
            ChangeSpritesDependingOnDirection(_directionOfFlightTail, _tail);

            // All four indices advance in step and wrap at OLD_POSITION_SIZE, which keeps the lag
            // of each piece constant.
            _oldPositionIndex++;
            if (_oldPositionIndex >= OLD_POSITION_SIZE)
            {
                _oldPositionIndex = 0;
            }
            _oldPositionIndexBody1++;
            if (_oldPositionIndexBody1 >= OLD_POSITION_SIZE)
            {
                _oldPositionIndexBody1 = 0;
            }
            _oldPositionIndexBody2++;
            if (_oldPositionIndexBody2 >= OLD_POSITION_SIZE)
            {
                _oldPositionIndexBody2 = 0;
            }
            _oldPositionIndexTail++;
            if (_oldPositionIndexTail >= OLD_POSITION_SIZE)
            {
                _oldPositionIndexTail = 0;
            }
        }

        private void ChangeSpritesDependingOnDirection(DirectionOfFlight direction, tk2dSpriteAnimator animator)
        {
            // If flies sideways
            if (direction == DirectionOfFlight.left || direction == DirectionOfFlight.upLeft
                || direction == DirectionOfFlight.downLeft)
            {
                // The right-facing clips are reused for the left directions by mirroring
                // horizontally.
                animator.Sprite.FlipX = true;
            }
            else
            {
                animator.Sprite.FlipX = false;
            }

            // If flies up and down
            if (direction == DirectionOfFlight.down || direction == DirectionOfFlight.downLeft
                || direction == DirectionOfFlight.downRight)
            {
                // Downward directions reuse the upward and horizontal clips, mirrored vertically.
                animator.Sprite.FlipY = true;
            }
            else
            {
                animator.Sprite.FlipY = false;
            }
        }

        public override Rect GetRect()
        {
            Bounds bounds = Animator.Sprite.GetBounds();

            // Fixed area centred on the head: 216 to the left, 120 below, DISTANCE_COMPARE_X wide
            // and 240 tall. It does not depend on the sprite size.
            return new Rect
            {
                x = PositionX - 216f,
                y = PositionY - 120f,
                width = DISTANCE_COMPARE_X,
                height = 240f
            };
        }

        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            if (_vulnerableState == 0)
            {
                // body4?
                if (shot.GetRect().Overlaps(GetVsPlayerHitBox4()))
                {
                    // Only the current weak piece takes damage. A hit on any other live piece is
                    // blocked with the shield sound and stops the shot without damage.
                    DamagePart(shot, bossActive);
                    shot.InflictedDamage = true;
                }
                else if (shot.GetRect().Overlaps(GetVsPlayerHitBox1()) || shot.GetRect().Overlaps(GetVsPlayerHitBox2())
                         || shot.GetRect().Overlaps(GetVsPlayerHitBox3()))
                {
                    shot.Collided = true;
                    SoundAssets.SoundAssets.PlaySound("shield");
                    shot.InflictedDamage = false;
                    shot.CollisionHappenedHere = true;
                }
            }
            else if (_vulnerableState == 1)
            {
                // body3?
                if (shot.GetRect().Overlaps(GetVsPlayerHitBox3()))
                {
                    DamagePart(shot, bossActive);
                    shot.InflictedDamage = true;
                }
                else if (shot.GetRect().Overlaps(GetVsPlayerHitBox1()) || shot.GetRect().Overlaps(GetVsPlayerHitBox2()))
                {
                    shot.Collided = true;
                    SoundAssets.SoundAssets.PlaySound("shield");
                    shot.InflictedDamage = false;
                    shot.CollisionHappenedHere = true;
                }
            }
            else if (_vulnerableState == 2)
            {
                // body2?
                if (shot.GetRect().Overlaps(GetVsPlayerHitBox2()))
                {
                    DamagePart(shot, bossActive);
                    shot.InflictedDamage = true;
                }
                else if (shot.GetRect().Overlaps(GetVsPlayerHitBox1()))
                {
                    shot.Collided = true;
                    SoundAssets.SoundAssets.PlaySound("shield");
                    shot.InflictedDamage = false;
                    shot.CollisionHappenedHere = true;
                }
            }
            else if (_vulnerableState == 3)
            {
                // head?
                if (shot.GetRect().Overlaps(GetVsPlayerHitBox1()))
                {
                    // In the last stage only the head is left; there is no shield case, since no
                    // other piece has a hitbox.
                    DamagePart(shot, bossActive);
                    shot.InflictedDamage = true;
                }
            }
        }        
        
        private void DamagePart(Shot shot, bool bossActive)
        {
            // Nothing happens unless HitsToDie is above 1. Example with HitsToDie 5: four hits are
            // counted, and the next hit at HitsTaken 4 kills the piece. While Invincible, a shot
            // that is not during invocation is stopped without damage.
            if (HitsToDie > 1)
            {
                if (HitsTaken >= HitsToDie - 1 && Invincible == false)
                {
                    DiePart(bossActive, true);
                    shot.Collided = true;
                    shot.CollisionHappenedHere = true;
                }
                else if (Invincible == false && EnemyState != State.BeingInvoked)
                {
                    shot.Collided = damageDependingOnShot(shot, bossActive);
                    shot.CollisionHappenedHere = true;
                }
                else if (EnemyState != State.BeingInvoked)
                {
                    shot.Collided = true;
                }
            }
        }        
        
        /// <summary>
        /// Only flags the piece; RenderPart plays its dying clip and DeathOfPart advances the
        /// stage. For the head, Die is also called.
        /// </summary>
        private void DiePart(bool bossActive, bool sound)
        {
            // Im in a part which is not the head
            if (_vulnerableState < 3)
            {                
                // The sound argument is not read here.
                _activateDeathOfPart = true;                
            }
            else
            {
                _activateDeathOfPart = true;
                Die(bossActive, true);
            }
        }
        
        /// <summary>
        /// FairyDash and IceArrow count as two hits. Example with HitsToDie 5 and HitsTaken 3: 3
        /// &gt;= 3, so the piece dies at once. Every other damaging hit adds one. Each damaging hit
        /// starts invincibility by zeroing InvincibilityTime. Returns true in every branch.
        /// </summary>
        private bool damageDependingOnShot(Shot shot, bool bossActive)
        {
            bool shooted = false;
            if (shot.ShotType == Shot.Type.FairyDash || shot.ShotType == Shot.Type.IceArrow)
            {
                if (HitsTaken >= HitsToDie - 2)
                {
                    DiePart(bossActive, true);
                    shooted = true;
                    SoundAssets.SoundAssets.PlaySound("enemyDead");
                }
                else
                {
                    HitsTaken++;
                    HitsTaken++;
                    Invincible = true;
                    InvincibilityTime = 0.0f;
                    SoundAssets.SoundAssets.PlaySound("bossHurt");
                    shooted = true;
                }
            }
            else
            {
                HitsTaken++;
                Invincible = true;
                InvincibilityTime = 0.0f;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                shooted = true;
            }

            return shooted;
        }

        /// <summary>
        /// Gravity is not applied; the head moves only through the velocity set by MoveTowards.
        /// </summary>
        protected override void ApplyGravityByType(float deltaTime)
        {
            // really custom, movements are on other part of the code
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            // Reports no collision on all four flags, so the worm passes through terrain.
            return new bool[4] { false, false, false, false };
        }

        private Rect GetVsPlayerHitBox1()
        {
            // For head
            Bounds bounds = Animator.Sprite.GetBounds();
            // Each hitbox is the sprite bounds shrunk by 10 on every side, which is why 20 is
            // taken from width and height.
            return new Rect
            {
                x = PositionX - bounds.extents.x + 10,
                y = PositionY - bounds.extents.y + 10,
                width = bounds.size.x - 20,
                height = bounds.size.y - 20
            };
        }
        
        /// <summary>
        /// Returns an empty Rect once the stage passes 2, after this piece is gone.
        /// </summary>
        private Rect GetVsPlayerHitBox2()
        {
            // For first body part
            Bounds bounds = _body1.Sprite.GetBounds();
            Rect rect = new Rect();
            if (_vulnerableState <= 2)
            {
                rect.x = _body1.transform.position.x - bounds.extents.x + 10;
                rect.y = _body1.transform.position.y - bounds.extents.y + 10;
                rect.width = bounds.size.x - 20;
                rect.height = bounds.size.y - 20;
            }
            return rect;
        }

        /// <summary>
        /// Empty from stage 2 onward, after body2 is destroyed.
        /// </summary>
        private Rect GetVsPlayerHitBox3()
        {
            // For second body part
            Bounds bounds = _body2.Sprite.GetBounds();
            Rect rect = new Rect();
            if (_vulnerableState <= 1)
            {

                rect.x = _body2.transform.position.x - bounds.extents.x + 10;
                rect.y = _body2.transform.position.y - bounds.extents.y + 10;
                rect.width = bounds.size.x - 20;
                rect.height = bounds.size.y - 20;
            }
            return rect;
        }

        /// <summary>
        /// Live only in stage 0, the only stage in which the tail exists.
        /// </summary>
        private Rect GetVsPlayerHitBox4()
        {
            // For tail
            Bounds bounds = _tail.Sprite.GetBounds();
            Rect rect = new Rect();
            if (_vulnerableState == 0)
            {

                rect.x = _tail.transform.position.x - bounds.extents.x + 10;
                rect.y = _tail.transform.position.y - bounds.extents.y + 10;
                rect.width = bounds.size.x - 20;
                rect.height = bounds.size.y - 20;
            }
            return rect;
        }

        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList)
        {
            if (Dying == false)
            {
                // Contact with any of the four hitboxes deals one hit. Frozen state, an invisible
                // type that is not dying or attacking, a shadow type being invoked, and
                // instant-death mode each prevent it.
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox1())
                    || player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox2()) 
                    || player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox3())
                    || player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox4()))
                {
                    if (EnemyState != State.Frozen)
                    {
                        if (CharacterType != Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking)
                        {
                            if (EnemyState != State.BeingInvoked || CharacterType != Type.Shadow)
                            {
                                if (InstantDeath == false)
                                {
                                    // Deal damage
                                    player.BeingHit(1, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void RenderEnemyByType()
        {
            // We need to re position the gameObjects and display them properly
            if (_vulnerableState == 0)
            {
                // Realign position body
                RenderPart(Animator, "Head", DirectionOfFlightNow, false);
                // In each stage the rearmost remaining piece is drawn as the weak point and the
                // destroyed pieces are hidden; the head is always drawn.
                RenderPart(_body1, "Body", _directionOfFlightBody1, false);                
                RenderPart(_body2, "Body", _directionOfFlightBody2, false);
                RenderPart(_tail, "Tail", _directionOfFlightTail, true);
                // the rendering will take care of the die logic
            }
            else if (_vulnerableState == 1)
            {
                // Realign position body
                RenderPart(Animator, "Head", DirectionOfFlightNow, false);
                RenderPart(_body1, "Body", _directionOfFlightBody1, false);                
                RenderPart(_body2, "Body", _directionOfFlightBody2, true);
                _tail.gameObject.SetActive(false);
            }
            else if (_vulnerableState == 2)
            {
                // Realign position body
                RenderPart(Animator, "Head", DirectionOfFlightNow, false);
                RenderPart(_body1, "Body", _directionOfFlightBody1, true);             
                _body2.gameObject.SetActive(false);
                _tail.gameObject.SetActive(false);
            }
            else if (_vulnerableState == 3)
            {
                // Realign position head
                RenderPart(Animator, "Head", DirectionOfFlightNow, true);
                _body1.gameObject.SetActive(false);
                _body2.gameObject.SetActive(false);
                _tail.gameObject.SetActive(false);
            }
        }

        private void RenderPart(tk2dSpriteAnimator animator, string animationString, DirectionOfFlight dir, bool vulnerable)
        {
            // Find out which animation
            if (dir == DirectionOfFlight.right || dir == DirectionOfFlight.left)
            {
                // Clip names join a prefix, a piece name and an optional suffix. Example: an
                // upLeft body that is the weak point gives "DiagBodyWeakpoint". Left and down
                // reuse the right and up clips, mirrored for the trailing pieces by
                // ChangeSpritesDependingOnDirection.
                animationString = "Right" + animationString;
            }
            else if (dir == DirectionOfFlight.up || dir == DirectionOfFlight.down)
            {
                animationString = "Up" + animationString;
            }
            else if (dir == DirectionOfFlight.downRight || dir == DirectionOfFlight.downLeft
                     || dir == DirectionOfFlight.upRight || dir == DirectionOfFlight.upLeft)
            {
                animationString = "Diag" + animationString;
            }

            if (vulnerable == true)
            {
                animationString += "Weakpoint";
            }

            // Clips are looked up on the head's animator and played on the given one; every piece
            // is a clone of the head.
            tk2dSpriteAnimationClip clip = null;

            // Not dying, plays normal animation
            if (_activateDeathOfPart == false || vulnerable == false)
            {
                // Normal clips play only in Standing, Walking and BeingInvoked; in any other state
                // the current animation continues. The first rendered piece ends the BeingInvoked
                // state.
                switch (EnemyState)
                {
                    case State.Standing:
                        clip = Animator.GetClipByName(animationString);
                        animator.Play(clip, StateTime, tk2dSpriteAnimator.DefaultFps);
                        break;

                    case State.Walking:
                        clip = Animator.GetClipByName(animationString);
                        animator.Play(clip, StateTime, tk2dSpriteAnimator.DefaultFps);
                        break;

                    case State.BeingInvoked:
                        clip = Animator.GetClipByName(animationString);
                        animator.Play(clip, StateTime, tk2dSpriteAnimator.DefaultFps);
                        // Turns the worm to Walking and clears BeingInvoked, so the invocation
                        // freeze in UpdateEnemy ends on the next update.
                        EnemyState = State.Walking;
                        BeingInvoked = false;
                        break;
                }
            }
            // Starts dying
            else if (_activateDeathOfPart == true && vulnerable == true && _alreadyDyingPart == false)
            {
                // Runs once per destroyed piece. While the dying clip plays, the weak piece goes
                // through neither branch and is left alone.
                SoundAssets.SoundAssets.PlaySound("enemyDead");
                MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                _alreadyDyingPart = true;
                // We need to modify to be a dying string
                animationString = animationString.Replace("Weakpoint", "Dying");
                // Example: "RightTailWeakpoint" becomes "RightTailDying".
                animator.Play(animationString);
                // When the dying clip ends, DeathOfPart advances the stage.
                animator.AnimationCompleted = delegate { DeathOfPart(); };
            }
        }

        /// <summary>
        /// Kills the head, deactivates more body parts
        /// </summary>
        private void DeathOfPart()
        {
            // Pieces before the head move the weak point forward and reset the hit count, so the
            // next piece needs the full HitsToDie again. The dying flags are cleared so RenderPart
            // shows the new weak point normally.
            if (_vulnerableState < 3)
            {
                // part is over, next piece
                _vulnerableState++;
                // Cleaning both values to prevent instant death
                HitsTaken = 0;
                // Once the head has finished dying, the shadow trail is hidden and the state
                // becomes Nothing.
                _activateDeathOfPart = false;
                _alreadyDyingPart = false;                
            }
            else
            {
                _shadowEffect.HideAll();
                EnemyState = State.Nothing;
            }
        }

        public List<int[]> LinesToFollow
        {
            get { return _linesToFollow; }
            set { _linesToFollow = value; }
        }

        /// <summary>
        /// Index of the path point the worm last reached; its target is the entry after it.
        /// </summary>
        public int ActualTile
        {
            get { return _actualTile; }
            set { _actualTile = value; }
        }

        /// <summary>
        /// Set by UpdateEnemy from the head's velocity and recorded into the ring buffer on each
        /// update.
        /// </summary>
        public DirectionOfFlight DirectionOfFlightNow
        {
            get { return _directionOfFlight; }
            set { _directionOfFlight = value; }
        }
    }
}
