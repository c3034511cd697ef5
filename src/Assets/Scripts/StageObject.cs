/*
 * Models one stage element, such as a pickup, a hazard, a checkpoint, a parallax layer, an
 * animated or falling tile, a dragon head or a heart switch, as a Character whose behaviour is
 * picked by ObjectTypeX. The constructor sets a centred position and a collision size per type.
 * Visuals are created lazily: the first Update that is not culled calls ActivateObject, which
 * finds a template GameObject in the scene by name and instantiates a copy of its animator or
 * sprite. Each later Update runs one per-type branch, then a shared velocity step, then
 * RenderObject, then a player-overlap switch. Objects coordinate through static fields on
 * MainGameScript2 (switches, doors, explosion counters, the synchronicer, the checkpoint) and
 * through the smallObjectList and objectListFalling lists that objects add themselves to;
 * UpdateParallax is a separate per-frame entry point for parallax layers.
 */
namespace Assets.Scripts
{
    using static Assets.Scripts.Effects;
    using Assets.Scripts.Bosses;
    using Assets.Scripts.Logic;
    using Assets.Scripts.SoundAssets;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using tk2dRuntime.TileMap;
    using UnityEngine;

    /// <summary>
    /// This is a generic object for the stage. It might be a piece of scenery, or an item 
    /// colectionable, as well as a graphical representation of some point for the logic of 
    /// the stage. Don't confuse with the Objects of the game, or with those objects that 
    /// have special functions and a complex logic for them (menu items, character sprites, etc).
    /// </summary>
    public class StageObject : Character
    {
        #region Fields

        /// <summary>
        /// Target point for the core objects; UpdateCore picks its starting velocity signs by
        /// comparing the position with these, and they are exposed through GoToX and GoToY.
        /// </summary>
        private float _goToX;
        private float _goToY;
        /// <summary>
        /// Selects every per-type branch in the constructor, GetRect, ActivateObject, Update,
        /// RenderObject and the collision switch; it is set once by the constructor and exposed as
        /// ObjectTypeX.
        /// </summary>
        private ObjectType _objectType;
        /// <summary>
        /// This one has to match with the one of the Object, to avoid errors since it inherits from it.
        /// </summary>
        private State _state;
        /// <summary>
        /// Separate explosion animator for animated tiles; ActivateObject instantiates it hidden at
        /// the tile position, and the breakable branch of Update moves it, shows it and plays it
        /// once the tile is set to animate.
        /// </summary>
        private tk2dSpriteAnimator _effect;
        /// <summary>
        /// Set only when the template found by ActivateObject has no animator; a non-null value
        /// makes UpdateParallax drive this sprite instead of Animator.
        /// </summary>
        private tk2dSprite _sprite;
        /// <summary>
        /// Shared flag whose meaning depends on the type: for falling tiles it means triggered and
        /// shaking, for moon and skyEclipse it means the animation has already been started once,
        /// and for breakables and dragon heads it is read as the start signal through
        /// AnimateObject.
        /// </summary>
        private bool _animateObject;
        /// <summary>
        /// Base position for parallax, taken as the centre of the untrimmed sprite bounds at
        /// activation; UpdateParallax adds the camera offset to it, and TeleportParallaxIfNeeded
        /// shifts it by whole loop lengths.
        /// </summary>
        private float _saveInitialPosX;
        private float _saveInitialPosY;
        /// <summary>
        /// Reused per type: a falling tile in free fall, a dragon head trembling, a guillotine
        /// closing, or a spike trap that has been stepped on.
        /// </summary>
        private bool _keepFalling;
        /// <summary>
        /// For falling tiles it is set when the tile lands on the floor; for dragon heads
        /// ActivateHead sets it when the mouth closes, which stops the trigger in Update from
        /// firing again.
        /// </summary>
        private bool _isInTheFloor;
        /// <summary>
        /// True for the checkpoint the player last touched; Update clears it when
        /// MainGameScript2._checkpoint no longer matches this object's stored position.
        /// </summary>
        private bool _checkpointActive;
        /// <summary>
        /// Dragon head index 1 to 4; it decides which door flag is read and written, which player
        /// direction triggers the head, and on which side ActivateHead writes tiles.
        /// </summary>
        private int _headNumber;
        private int _zLayer;
        /// <summary>
        /// Both factors default to -1, and Update uses "both still -1" to tell ordinary objects
        /// from parallax layers, which are exempt from distance culling; UpdateParallax multiplies
        /// the camera offset by (1 - factor).
        /// </summary>
        private float _parallaxXFactor = -1.0f;
        private float _parallaxYFactor = -1.0f;
        /// <summary>
        /// Chooses the camera Y reference in UpdateParallax and whether the layer is shown while
        /// the camera is in normal or inverted gravity.
        /// </summary>
        private bool _parallaxInNormalWorld;
        /// <summary>
        /// False until ActivateObject runs; Update calls ActivateObject once while it is false, and
        /// checkpoints refuse activation before it is true.
        /// </summary>
        private bool _objectActive;
        /// <summary>
        /// Heart switch index 1 to 4 (the -1 default matches no switch); it picks the heart
        /// template, the gravity, the global switch flag and the artery layer hidden by
        /// ExplosionHeart.
        /// </summary>
        private int _switchNumber = -1;
        /// <summary>
        /// For torches it means lit, which picks the TorchOn template and the lit clip; for spike
        /// traps it means the spikes are out and hurting.
        /// </summary>
        private bool _lightsOn;
        /// <summary>
        /// Spike-trap phase flag: set when the spikes start retracting and cleared when the retract
        /// animation completes, which returns the trap to idle.
        /// </summary>
        private bool _hiding;
        private Shot _wasHitWithThis;
        /// <summary>
        /// True until a heart's explosion animation completes or an artery tile deactivates;
        /// ExplodeArteries and ExplosionHeart both branch on it, so clearing it moves them to their
        /// second phase.
        /// </summary>
        private bool _switchPaint = true;
        private float _debugStateTime;
        /// <summary>
        /// Meteor phase: 0 waits for placement above the player, and 1 is falling.
        /// </summary>
        private int _objectState;
        /// <summary>
        /// When true, UpdateParallax hides the layer's visual and returns before moving it; several
        /// Update branches recompute it each frame from the player or boss state.
        /// </summary>
        private bool _hideParallax;
        /// <summary>
        /// Guards pickups that stay in the scene after being taken (hidden or turned into a points
        /// animation), because the overlap switch runs on every frame the rectangles still touch.
        /// </summary>
        private bool _gotItem;
        /// <summary>
        /// Makes the second phase of ExplosionHeart call DeleteAppropriateBlocks and shake the
        /// screen only once.
        /// </summary>
        private bool _alreadyExploded;
        /// <summary>
        /// Initial corner of the dragon head before ActivateObject moves it to the sprite centre;
        /// itemInfinityLifes reuses the Y value as the height it settles 16 below.
        /// </summary>
        private float _dragonInitX;
        private float _dragonInitY;
        /// <summary>
        /// Sends ActivateObject to the animated-tile branch, which creates the _effect copy and
        /// asks GetAnimatorForTile for the template; that branch is tested before guillotineDoor,
        /// spikeTrap, torch and tileExplosion, so the flag wins over those types.
        /// </summary>
        private bool _isTileWithAnimation;
        /// <summary>
        /// A hidden animated tile still gets its explosion effect copy but no visible animator,
        /// because GetAnimatorForTile is skipped for it.
        /// </summary>
        private bool _isTileHidden;
        /// <summary>
        /// Tile kind used by GetAnimatorForTile to pick a template and particle effect, by the
        /// falling-tile code to pick the tile written back on landing, and by the artery checks in
        /// Update and ActivateObject.
        /// </summary>
        private IDEnum.ID _animationTileID;
        /// <summary>
        /// Set by the animated-tile branch; when the position is the -1 sentinel, it forces a fresh
        /// copy of the template instead of activating the template itself.
        /// </summary>
        private bool _multipleInstances;
        /// <summary>
        /// Editor rotation and flip flags that RotateAndFlip combines into one of eight
        /// orientations for animated tiles.
        /// </summary>
        private bool _rotated90;
        private bool _flippedY;
        private bool _flippedX;
        /// <summary>
        /// Artery layer 1 to 4; Update explodes the tile only while the matching global switch is
        /// on.
        /// </summary>
        private int _tileLayer;
        /// <summary>
        /// Position of this artery in the explosion sequence; ExplodeArteries plays the tile's
        /// explosion when MainGameScript2.explosionNumber reaches this value.
        /// </summary>
        private int _explosionNumber;
        /// <summary>
        /// Cleared when an artery starts exploding so that Update stops re-syncing its clip to the
        /// shared synchronicer, which would otherwise restart the default clip over the explosion.
        /// </summary>
        private bool _synchroActive = true;
        /// <summary>
        /// Wrap point of the shared explosion counter: counting up past it resets to 0, and
        /// counting down below 0 resets to it.
        /// </summary>
        private int NUMBER_OF_ARTERIES = 1300; // 325 x 4 arteries, 2 instances per layer
        /// <summary>
        /// Number of copies that tile the loop; TeleportParallaxIfNeeded moves the base by
        /// ScrollWidth times this count, for example 3 copies 256 wide jump by 768.
        /// </summary>
        private int _parallaxElementsInX;
        private int _parallaxElementsInY;
        private float _scrollWidth;
        private float _scrollHeight;
        /// <summary>
        /// Enable wrap-around per axis in TeleportParallaxIfNeeded; with both false, a parallax
        /// layer keeps moving without ever being moved back.
        /// </summary>
        private bool _loopParallaxInX;
        private bool _loopParallaxInY;
        /// <summary>
        /// Set by the AnimationCompleted callbacks that RenderObject assigns; the guillotine and
        /// spike trap branches of Update read it and clear it to advance their cycles.
        /// </summary>
        private bool _animationFinished;
        /// <summary>
        /// Half extents, in tiles, of the area LightsOnMethod repaints around a torch: 13 on each
        /// side plus the torch column gives 27 columns, and 7 on each side plus its row gives 15
        /// rows.
        /// </summary>
        public const int TORCH_TILES_WIDTH_X = 13;
        public const int TORCH_TILES_WIDTH_Y = 7;
        /// <summary>
        /// Phase accumulator passed by reference to GetSineMovement, so the core's bob continues
        /// smoothly from frame to frame.
        /// </summary>
        private float _sineTime;
        private float _cosTime;
        /// <summary>
        /// Copied into NormalGravity whenever an animator copy is made; when false, UpdateParallax
        /// flips parallax sprites vertically.
        /// </summary>
        private bool _normalGravityInTheFuture = true;
        private bool _reachedDestinyX;
        private bool _reachedDestinyY;
        /// <summary>
        /// Core State gets values as:
        /// 0 - Core is just created. Check destination.
        /// 1 - Core moving to target. When reaches it, core state goes to 2.
        /// 2 - Core doesn't move. It makes a "float" in the air as a sinusoid movement.
        /// </summary>
        private int _coreState;
        /// <summary>
        /// Makes a breakable shake the screen only on the first frame of its explosion, although
        /// the explosion branch runs on every frame after AnimateObject is set.
        /// </summary>
        private bool _alreadyShaked;
        /// <summary>
        /// Shots already counted as blocked by this object, pre-sized to LIST_INIT_CAPACITY; the
        /// lists are exposed with setters, so callers may swap them.
        /// </summary>
        private List<Shot> _alreadyBlocked = new List<Shot>(StageObject.LIST_INIT_CAPACITY);
        private List<int> _alreadyBlockedFairy = new List<int>(StageObject.LIST_INIT_CAPACITY);
        /// <summary>
        /// Key into MainGameScript2.chickenObtained and cristalsObtained, recording which chicken
        /// or crystal at which place was taken.
        /// </summary>
        MainGameScript2.StageAndPosition _stageAndPosition;
        /// <summary>
        /// Initial capacity for both blocked lists; it only avoids early regrowth and puts no limit
        /// on the count.
        /// </summary>
        public const int LIST_INIT_CAPACITY = 20;
        /// <summary>
        /// Time summed for cloud drift; it is never reset here, so the drift offset grows linearly
        /// with _timePast multiplied by CloudSpeed.
        /// </summary>
        private float _timePast;
        /// <summary>
        /// Particle emitter, created lazily per type (cores, checkpoints, torches, items, lava and
        /// artery tiles) or replaced on jumps over snow and blood; many branches null-check it,
        /// because some types never get one.
        /// </summary>
        private PixelsEffect _pixelEffect;
        private bool _wasActivated;
        /// <summary>
        /// Makes the guillotine or spike sound play once per closing cycle; it is cleared when the
        /// door opens or the spikes retract.
        /// </summary>
        private bool _alreadySounded;

        #endregion

        #region Methods

        /// <summary>
        /// This is the general constructor for stage objects, which receives an animation.
        /// </summary>
        /// <param name="position">The position where the stage object will be instantiated.</param>
        /// <param name="animation">The animation that's going to be played for it.</param>
        public StageObject(Vector2 position, Animation animation, Character.Type type)
        {
        }

        /// <summary>
        /// This is a constructor for the stage object.
        /// </summary>
        /// <param name="position">The position where the stage object will be instantiated.</param>
        /// <param name="type">The type of the stage object.</param>
        public StageObject(Vector2 position, ObjectType type)
        {
            // Each branch converts the editor tile corner into the point GetRect expects and sets
            // the collision size; most types add 8 to reach the centre of a 16-unit tile, while
            // spikes and lavaElemental keep a corner origin because GetRect uses their position as
            // the lower-left corner.
            if (type == ObjectType.spikes)
            {
                // Shifted 1 left and 3 down so that the 16x20 box, measured from the corner,
                // covers the spike art.
                PositionX = position.x - 1;
                PositionY = position.y - 3;
                _objectType = type;
                Width = 16;
                Height = 20;
            }
            else if (type == ObjectType.lavaElemental)
            {
                PositionX = position.x - 1;
                PositionY = position.y - 3;
                _objectType = type;
                Width = 16;
                Height = 20;
            }
            else if (type == ObjectType.item_chicken || type == ObjectType.rupee || type == ObjectType.extra_life)
            {
                // Pickups get a small 8x8 centred box; for example, a tile at (32, 48) becomes
                // (40, 56), and GetRect then spans 36 to 44 in X and 52 to 60 in Y.
                PositionX = position.x + 8;
                PositionY = position.y + 8;
                _objectType = type;
                Width = 8;
                Height = 8;
            }
            else if (type == ObjectType.snowUp || type == ObjectType.snowDown)
            {
                // Snow patches share the pickup offsets; GetRect later moves their box 4 up or
                // down depending on direction and New Game Plus.
                PositionX = position.x + 8;
                PositionY = position.y + 8;
                _objectType = type;
                Width = 8;
                Height = 8;
            }
            else if (type == ObjectType.breakableFire || type == ObjectType.breakableIce || type == ObjectType.breakableLightning 
                || type == ObjectType.breakableRun)
            {
                // Breakables use a 14x14 box, one unit inside each side of a 16-unit tile, so
                // touching neighbours do not overlap.
                PositionX = position.x + 8;
                PositionY = position.y + 8;
                _objectType = type;
                Width = 14;
                Height = 14;
            }
            else if (type == ObjectType.tileAnimation)
            {
                // Animated tiles use the same centred 14x14 box as breakables.
                PositionX = position.x + 8;
                PositionY = position.y + 8;
                _objectType = type;
                Width = 14;
                Height = 14;
            }
            else if (type == ObjectType.ice)
            {
                // Ice is 22 wide, wider than one tile.
                PositionX = position.x + 8;
                PositionY = position.y + 8;
                _objectType = type;
                Width = 22;
                Height = 16;
            }
            else if (type == ObjectType.dragonsDoor)
            {
                // The dragon door keeps its raw corner, because ActivateObject stores it in
                // _dragonInitX and _dragonInitY and then moves the position to the sprite centre.
                PositionX = position.x;
                PositionY = position.y;
                _objectType = type;
                Width = 96;
                Height = 80;
            }
            else if (type == ObjectType.stg4Item1 || type == ObjectType.stg4Item2 || type == ObjectType.stg4Item3 
                || type == ObjectType.stg4Item4)
            {
                // The four stage-4 items use a centred 16x16 box.
                PositionX = position.x + 8;
                PositionY = position.y + 8;
                _objectType = type;
                Width = 16;
                Height = 16;
            }
            else if (type == ObjectType.bloodDown || type == ObjectType.bloodUp)
            {
                // Blood patches mirror the snow patches, but with a full 16x16 box.
                PositionX = position.x + 8;
                PositionY = position.y + 8;
                _objectType = type;
                Width = 16;
                Height = 16;
            }
            else if (type == ObjectType.falling)
            {
                // Falling tiles sit at the centre of their cell, and the landing code compares
                // their positions to neighbours in steps of one tile.
                PositionX = position.x + 8;
                PositionY = position.y + 8;
                _objectType = type;
                Width = 16;
                Height = 16;
            }
            else if (type == ObjectType.slipperyTerrain)
            {
                // One unit lower than the other centred types, with a height of 18, so the box
                // reaches a bit past the tile edge.
                PositionX = position.x + 8;
                PositionY = position.y + 7;
                _objectType = type;
                Width = 16;
                Height = 18;
            }
            else if (type == ObjectType.spikeTrap)
            {
                // Spike traps are moved toward the platform surface of their half of the map, so
                // the thin strip GetRect builds lines up with the surface.
                PositionX = position.x + 8;
                // This one only reaches the middle of the platf
                if (position.y >= MainGameScript2.POS_LOWER_WORLD + 8)
                {
                    // Adds 8 to centre plus 16 more, for example 1000 becomes 1024.
                    PositionY = position.y + 24;
                }
                // This one has to be the same but in the lower world
                else
                {
                    // In the other half, the trap is moved 8 the other way, for example 200
                    // becomes 192.
                    PositionY = position.y - 8;
                }
                _objectType = type;
                Width = 16;
                Height = 16;
            }
            else if (type == ObjectType.guillotineDoor)
            {
                // The guillotine uses the same split as the spike trap but moves one more tile,
                // +32 in one half and -16 in the other.
                PositionX = position.x + 8;
                if (position.y >= MainGameScript2.POS_LOWER_WORLD + 8)
                {
                    // Threshold is POS_LOWER_WORLD + 8, as for the spike trap.
                    PositionY = position.y + 32;
                }
                else
                {
                    PositionY = position.y - 16;
                }
                _objectType = type;
                Width = 16;
                Height = 18;
            }
            else if (type == ObjectType.torch)
            {
                // Torches get a centred 16x18 box.
                PositionX = position.x + 8;
                PositionY = position.y + 8;
                _objectType = type;
                Width = 16;
                Height = 18;
            }
            else if (type == ObjectType.tileExplosion)
            {
                // Tile explosions are centred 16x16; they exist only to play the explosion clip.
                PositionX = position.x + 8;
                PositionY = position.y + 8;
                _objectType = type;
                Width = 16;
                Height = 16;
            }
            else
            {
                // Any other type keeps its raw position; the non-zero default size keeps GetRect
                // from returning an empty box.
                PositionX = position.x;
                PositionY = position.y;
                _objectType = type;
				// At least there must be one
				Width = 16;
				Height = 16;
            }
        }

        /// <summary>
        /// Arbitrary string to know if this object is only one instance per level, so there
        /// can be only one, per example, trigger for opening doors with switches.
        /// </summary>
        public MainGameScript2.StageAndPosition ObjectStageAndPosition
        {
            get { return _stageAndPosition; }
            set { _stageAndPosition = value; }
        }

        /// <summary>
        /// This tells if the object is in normal gravity on the "future" (New Game Plus) dimension.
        /// </summary>
        public bool NormalGravityInTheFuture
        {
            get { return _normalGravityInTheFuture; }
            set { _normalGravityInTheFuture = value; }
        }

        /// <summary>
        /// This is the index of the item that blocked this enemy.
        /// When shot hits an enemy, it stores the index for itself and for the enemy.
        /// Then, next time the enemy calls the function, he checks if he has stored an index, and if so,
        /// goes for that specific one. If not, goes for the closest one.
        /// </summary>
        public int ShotIndexBlocked { get; set; }

        /// <summary>
        /// This is the index of the item that blocked this enemy, in the fairy list.
        /// When shot hits an enemy, it stores the index for itself and for the enemy.
        /// Then, next time the enemy calls the function, he checks if he has stored an index, and if so,
        /// goes for that specific one. If not, goes for the closest one.
        /// </summary>
        public int ShotIndexBlockedFairy { get; set; }

        /// <summary>
        /// Shot objects that this object has already blocked; the list is returned by reference, so
        /// callers change this object's own list.
        /// </summary>
        public List<Shot> AlreadyBlocked
        {
            get { return _alreadyBlocked; }
            set { _alreadyBlocked = value; }
        }

        /// <summary>
        /// Same as AlreadyBlocked, but storing indexes into the fairy shot list.
        /// </summary>
        public List<int> AlreadyBlockedFairy
        {
            get { return _alreadyBlockedFairy; }
            set { _alreadyBlockedFairy = value; }
        }

        /// <summary>
        /// When true, UpdateParallax adds a constant drift to the layer's X position.
        /// </summary>
        public bool MoveClouds { get; set; }

        /// <summary>
        /// Drift speed in world units per second; the offset is _timePast multiplied by this, so a
        /// negative value drifts left.
        /// </summary>
        public float CloudSpeed { get; set; }

        /// <summary>
        /// This function gets the bounding box for collisions.
        /// </summary>
        /// <returns>The rectangle of the bounding box.</returns>
        public Rect GetRect()
        {
            // Zero-initialised rectangle that one of the branches below fills; every branch sets
            // all four fields.
            Rect rect = new Rect();

            // Spikes measure their box from a corner, not the centre; in stage 3 with New Game
            // Plus the box is raised 2 and shortened 3, for example Height 20 gives y + 2 and
            // height 17.
            if (ObjectTypeX == ObjectType.spikes)
            {
                // This stage check uses the static _stageNumberStatic, so the same object yields a
                // different box in other stages.
                if (MainGameScript2._stageNumberStatic == 3 && MainGameScript2.newGamePlusActive)
                {
                    rect.x = PositionX;
                    rect.y = PositionY + 2;
                    rect.width = Width;
                    rect.height = Height - 3;
                }
                else
                {
                    rect.x = PositionX;
                    rect.y = PositionY;
                    rect.width = Width;
                    rect.height = Height;
                }
            }
            else if (ObjectTypeX == ObjectType.lavaElemental)
            {
                // Same corner-based box and stage-3 New Game Plus trim as spikes.
                if (MainGameScript2._stageNumberStatic == 3 && MainGameScript2.newGamePlusActive)
                {
                    rect.x = PositionX;
                    rect.y = PositionY + 2;
                    rect.width = Width;
                    rect.height = Height - 3;
                }
                else
                {
                    rect.x = PositionX;
                    rect.y = PositionY;
                    rect.width = Width;
                    rect.height = Height;
                }
            }
            else if (ObjectTypeX == ObjectType.snowUp || ObjectTypeX == ObjectType.snowDown)
            {
                // Centred in X; for example, Width 8 at PositionX 100 gives x = 96.
                rect.x = PositionX - Width / 2;

                // snowUp outside New Game Plus, or snowDown inside it, is moved 4 down; the other
                // two cases move 4 up. With Height 8 and PositionY 100, that is y = 92 or y = 100.
                if (ObjectTypeX == ObjectType.snowUp && !MainGameScript2.newGamePlusActive 
                    || (ObjectTypeX == ObjectType.snowDown && MainGameScript2.newGamePlusActive))
                {
                    rect.y = PositionY - Height / 2 - 4;
                }
                else
                {
                    rect.y = PositionY - Height / 2 + 4;
                }

                rect.width = Width;
                rect.height = Height;
            }
            else if (ObjectTypeX == ObjectType.bloodUp || ObjectTypeX == ObjectType.bloodDown)
            {
                // Blood uses the same up/down rule as snow, with its 16-unit size; with PositionY
                // 100 the box starts at 88 or 96.
                rect.x = PositionX - Width / 2;

                if (ObjectTypeX == ObjectType.bloodUp && !MainGameScript2.newGamePlusActive
                    || ObjectTypeX == ObjectType.bloodDown && MainGameScript2.newGamePlusActive)
                {
                    rect.y = PositionY - Height / 2 - 4;
                }
                else
                {
                    rect.y = PositionY - Height / 2 + 4;
                }

                rect.width = Width;
                rect.height = Height;
            }
            else if (ObjectTypeX == ObjectType.spikeTrap)
            {
                // The spike trap box is a thin strip 10 wide and 2 high at one edge of the tile,
                // so the player has to stand on the trap to trigger it.
                var spikeTrapReducedWidth = 10f;
                rect.x = PositionX - spikeTrapReducedWidth / 2;

                // The strip lies on the edge that faces the floor in this gravity; with Height 16
                // it starts 8 below the centre in normal gravity, and 8 above it otherwise.
                if (NormalGravity)
                {
                    rect.y = PositionY - (Height / 2);
                }
                else
                {
                    rect.y = PositionY + (Height / 2);
                }

                // With PositionX 100 the strip spans 95 to 105.
                rect.width = spikeTrapReducedWidth;
                rect.height = 2;
            }
            else
            {
                // Default centred box; a 16x16 object at (40, 56) spans 32 to 48 and 48 to 64.
                rect.x = PositionX - Width / 2;
                rect.y = PositionY - Height / 2;
                rect.width = Width;
                rect.height = Height;
            }

            return rect;
        }

        /// <summary>
        /// Second bounding box override; unlike GetRect, it applies no stage-3 trim and no per-type
        /// vertical shift, so it is corner-based for spikes and lavaElemental and centred for
        /// everything else.
        /// </summary>
        public override Rect GetRect2()
        {
            Rect rect = new Rect();

            // Full corner box with no New Game Plus adjustment.
            if (ObjectTypeX == ObjectType.spikes)
            {
                rect.x = PositionX;
                rect.y = PositionY;
                rect.width = Width;
                rect.height = Height;
            }
            else if (ObjectTypeX == ObjectType.lavaElemental)
            {
                rect.x = PositionX;
                rect.y = PositionY;
                rect.width = Width;
                rect.height = Height;
            }
            else
            {
                // All remaining types get the centred box.
                rect.x = PositionX - Width / 2;
                rect.y = PositionY - Height / 2;
                rect.width = Width;
                rect.height = Height;
            }

            return rect;
        }

        /// <summary>
        /// This function activates an object depending on its type. Used when generating an object by crossing
        /// it in the stage, so it doesn't have to be loaded all the time.
        /// </summary>
        private void ActivateObject()
        {
            // Each branch finds a template object in the scene by name, and animated ones also
            // take its tk2dSpriteAnimator; the shared code after the chain copies whichever visual
            // was found.
            GameObject go = null;
            // Cleared first so that branches that set only go fall through to the sprite path
            // below.
            Animator = null;

            // Parallax templates; the X and Y factors set elsewhere control how these copies
            // follow the camera.
            if (ObjectTypeX == ObjectType.smokeParallax)
            {
                go = GameObject.Find("Smoke");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.castle)
            {
                go = GameObject.Find("Castle");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.houseFireClose)
            {
                go = GameObject.Find("HouseClose");
            }
            else if (ObjectTypeX == ObjectType.houseFireFar)
            {
                go = GameObject.Find("HouseFar");
            }
            else if (ObjectTypeX == ObjectType.skyStg1)
            {
                go = GameObject.Find("SkyStg1");
            }
            else if (ObjectTypeX == ObjectType.bushesFar)
            {
                go = GameObject.Find("BushesFar");
            }
            else if (ObjectTypeX == ObjectType.bushesMedium)
            {
                go = GameObject.Find("BushesMedium");
            }
            else if (ObjectTypeX == ObjectType.bushesClose)
            {
                go = GameObject.Find("BushesClose");
            }
            else if (ObjectTypeX == ObjectType.treeFar)
            {
                go = GameObject.Find("TreeFar");
            }
            else if (ObjectTypeX == ObjectType.treeClose)
            {
                go = GameObject.Find("TreeClose");
            }
            else if (ObjectTypeX == ObjectType.underworldRocks)
            {
                go = GameObject.Find("UnderworldRocks");
            }
            else if (ObjectTypeX == ObjectType.underworldTreentaclesMid)
            {
                go = GameObject.Find("UnderworldTreentaclesMid");
            }
            else if (ObjectTypeX == ObjectType.underworldTreentaclesFar)
            {
                go = GameObject.Find("UnderworldTreentaclesFar");
            }
            else if (ObjectTypeX == ObjectType.underworldSky)
            {
                go = GameObject.Find("UnderworldSky");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.explodingHouse)
            {
                go = GameObject.Find("ExplodingHouse");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.meteor)
            {
                go = GameObject.Find("Meteor");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.scrollBackground)
            {
                go = GameObject.Find("ScrollBackground");
            }
            else if (ObjectTypeX == ObjectType.scrollBush1)
            {
                go = GameObject.Find("ScrollBush1");
            }
            else if (ObjectTypeX == ObjectType.scrollBush2)
            {
                go = GameObject.Find("ScrollBush2");
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTop1)
            {
                go = GameObject.Find("ScrollTreeTop1");
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTop2)
            {
                go = GameObject.Find("ScrollTreeTop2");
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTrunk1)
            {
                go = GameObject.Find("ScrollTreeTrunk1");
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTrunk2)
            {
                go = GameObject.Find("ScrollTreeTrunk2");
            }
            else if (ObjectTypeX == ObjectType.scrollBackgroundUnderworld)
            {
                go = GameObject.Find("ScrollBackgroundUnderworld");
            }
            else if (ObjectTypeX == ObjectType.scrollBushUnderworld1)
            {
                go = GameObject.Find("ScrollBushUnderworld1");
            }
            else if (ObjectTypeX == ObjectType.scrollBushUnderworld2)
            {
                go = GameObject.Find("ScrollBushUnderworld2");
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTopUnderworld1)
            {
                go = GameObject.Find("ScrollTreeTopUnderworld1");
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTopUnderworld2)
            {
                go = GameObject.Find("ScrollTreeTopUnderworld2");
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTrunkUnderworld1)
            {
                go = GameObject.Find("ScrollTreeTrunkUnderworld1");
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTrunkUnderworld2)
            {
                go = GameObject.Find("ScrollTreeTrunkUnderworld2");
            }
            else if (ObjectTypeX == ObjectType.moon)
            {
                go = GameObject.Find("Moon");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.skyEclipse)
            {
                go = GameObject.Find("SkyEclipse");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.skyBackgroundStg3)
            {
                go = GameObject.Find("BG01");
            }
            else if (ObjectTypeX == ObjectType.snowingClose)
            {
                go = GameObject.Find("SnowClose");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.snowingFar)
            {
                go = GameObject.Find("SnowFar");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.lavaBackground)
            {
                go = GameObject.Find("Lava");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.underworldLavaBackground)
            {
                go = GameObject.Find("UnderworldLava");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.auroraBoreal)
            {
                go = GameObject.Find("AuroraBoreal");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.mountainsFar)
            {
                go = GameObject.Find("MountainsFar");
            }
            else if (ObjectTypeX == ObjectType.mountainsClose)
            {
                go = GameObject.Find("MountainsClose");
            }
            else if (ObjectTypeX == ObjectType.cloudsFar)
            {
                go = GameObject.Find("CloudsBFar");
            }
            else if (ObjectTypeX == ObjectType.cloudsMid)
            {
                go = GameObject.Find("CloudsBMid");
            }
            else if (ObjectTypeX == ObjectType.cloudsClose)
            {
                go = GameObject.Find("CloudsBClose");
            }
            else if (ObjectTypeX == ObjectType.underworldMountainsFar)
            {
                go = GameObject.Find("UnderworldMountainsFar");
            }
            else if (ObjectTypeX == ObjectType.underworldMountainsClose)
            {
                go = GameObject.Find("UnderworldMountainsClose");
            }
            else if (ObjectTypeX == ObjectType.underworldBackgroundStg3)
            {
                go = GameObject.Find("UnderworldBG01");
            }
            else if (ObjectTypeX == ObjectType.underworldCloudsClose)
            {
                go = GameObject.Find("UnderworldCloudsClose");
            }
            else if (ObjectTypeX == ObjectType.underworldCloudsMid)
            {
                go = GameObject.Find("UnderworldCloudsMid");
            }
            else if (ObjectTypeX == ObjectType.underworldCloudsFar)
            {
                go = GameObject.Find("UnderworldCloudsFar");
            }
            else if (ObjectTypeX == ObjectType.pHeart)
            {
                go = GameObject.Find("PHeart");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.pDioramaA)
            {
                go = GameObject.Find("PDioramaA");
            }
            else if (ObjectTypeX == ObjectType.pDioramaB)
            {
                go = GameObject.Find("PDioramaB");
            }
            else if (ObjectTypeX == ObjectType.pDioramaC)
            {
                go = GameObject.Find("PDioramaC");
            }
            else if (ObjectTypeX == ObjectType.pDioramaD)
            {
                go = GameObject.Find("PDioramaD");
            }
            else if (ObjectTypeX == ObjectType.pBG)
            {
                go = GameObject.Find("PBG");
            }
            else if (ObjectTypeX == ObjectType.pScrollStg4)
            {
                go = GameObject.Find("PScrollStg4");
            }
            else if (ObjectTypeX == ObjectType.pArteriesClose)
            {
                go = GameObject.Find("PArteriesClose");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.pArteriesMid)
            {
                go = GameObject.Find("PArteriesMid");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.pArteriesFar)
            {
                go = GameObject.Find("PArteriesFar");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.stg5Close)
            {
                go = GameObject.Find("Stg5OffClose");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.stg5Far)
            {
                go = GameObject.Find("Stg5OffFar");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.stg5Farthest)
            {
                go = GameObject.Find("Stg5OffFarthest");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.stg5Mid)
            {
                go = GameObject.Find("Stg5OffMid");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.SBBackground)
            {
                go = GameObject.Find("SBBackground");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.SBBlackSun)
            {
                go = GameObject.Find("SBBlackSun");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.SBBlackSunEffect)
            {
                go = GameObject.Find("SBBlackSunEffect");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.checkpoint)
            {
                go = GameObject.Find("Checkpoint");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.core_monk)
            {
                go = GameObject.Find("CoreBossMonk");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.core_cloud)
            {
                go = GameObject.Find("CoreBossCloud");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.core_demon)
            {
                go = GameObject.Find("CoreBossDemoness");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.core_baduk)
            {
                go = GameObject.Find("CoreBossBaduk");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.rupee)
            {
                go = GameObject.Find("ItemCrystal");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.item_chicken)
            {
                go = GameObject.Find("ItemChicken");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.extra_life)
            {
                go = GameObject.Find("ItemExtraLife");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.item_banana)
            {
                go = GameObject.Find("ItemBanana");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.snowUp)
            {
                go = GameObject.Find("SnowUp");
            }
            else if (ObjectTypeX == ObjectType.snowDown)
            {
                go = GameObject.Find("SnowDown");
            }
            else if (ObjectTypeX == ObjectType.switchItem)
            {
                // The heart switch picks one of four templates by SwitchNumber; hearts 2 and 4 get
                // inverted gravity. A number outside 1 to 4 leaves go null, so no visual is made.
                if (SwitchNumber == 1)
                {
                    go = GameObject.Find("HeartA");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (SwitchNumber == 2)
                {
                    go = GameObject.Find("HeartB");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                    // Set here, but the shared block below assigns NormalGravityInTheFuture, so
                    // the final gravity comes from that property.
                    NormalGravity = false;
                }
                else if (SwitchNumber == 3)
                {
                    go = GameObject.Find("HeartC");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (SwitchNumber == 4)
                {
                    go = GameObject.Find("HeartD");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                    NormalGravity = false;
                }

                // Moved to the tile centre here, because the constructor's default branch left the
                // heart at its raw corner.
                PositionX += 8;
                PositionY += 8;
            }
            else if (ObjectTypeX == ObjectType.dragonsDoor)
            {
                // The dragon head is moved from its corner to the centre of its sprite bounds; the
                // corner is kept in _dragonInitX and _dragonInitY.
                go = GameObject.Find("DragonHead");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
                _dragonInitX = PositionX;
                _dragonInitY = PositionY;
                // For example, a sprite 96 wide at PositionX 400 moves the head to 448.
                PositionX += Animator.Sprite.GetBounds().size.x / 2;
                PositionY += Animator.Sprite.GetBounds().size.y / 2;

                // Only those are opposite so that the animation shows in the right direction
                if (HeadNumber == 3 || HeadNumber == 4)
                {
                    // Heads 3 and 4 face left; the collision code also reverses their trigger
                    // direction to match.
                    FacesRight = false;
                }
                else
                {
                    FacesRight = true;
                }
            }
            else if (ObjectTypeX == ObjectType.stg4Item1)
            {
                go = GameObject.Find("Stg4Item1");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.stg4Item2)
            {
                go = GameObject.Find("Stg4Item2");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.stg4Item3)
            {
                go = GameObject.Find("Stg4Item3");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.stg4Item4)
            {
                go = GameObject.Find("Stg4Item4");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.itemHeartContainer)
            {
                go = GameObject.Find("ItemHeartContainer");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.itemInfinityLifes)
            {
                go = GameObject.Find("ItemInfinityLifes");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
                // Records the starting height; Update lets this item fall until it is 16 below it.
                _dragonInitY = PositionY;
            }
            else if (ObjectTypeX == ObjectType.bloodUp)
            {
                go = GameObject.Find("BloodUp");
            }
            else if (ObjectTypeX == ObjectType.bloodDown)
            {
                go = GameObject.Find("BloodDown");
            }
            else if (ObjectTypeX == ObjectType.falling)
            {
                // Falling tiles have no animator, so they take the sprite path; the template is
                // picked by the tile ID, with anything that is not fallingTile1 using the second
                // one.
                if (AnimationTileID == IDEnum.ID.fallingTile1)
                {
                    go = GameObject.Find("FallingTile1");
                }
                else
                {
                    go = GameObject.Find("FallingTile2");
                }
            }
            else if (_isTileWithAnimation)
            {
                // Every animated tile gets its own hidden copy of the explosion animator at its
                // position, shown later by the breakable branch of Update.
                go = GameObject.Find("Effects");
                _effect = go.GetComponent<tk2dSpriteAnimator>();
                _effect = UnityEngine.Object.Instantiate(_effect, new Vector3(
                    PositionX, PositionY, _effect.transform.position.z), _effect.transform.rotation);
                _effect.gameObject.SetActive(false);

                // Reset so that a hidden tile ends with no visual at all; for visible tiles,
                // GetAnimatorForTile returns both the object and the Animator.
                go = null;

                if (!_isTileHidden)
                {
                    go = GetAnimatorForTile();
                }

                // Forces a per-tile copy even in the -1 sentinel case, because many tiles share
                // one template.
                _multipleInstances = true;
            }
            else if (ObjectTypeX == ObjectType.guillotineDoor)
            {
                go = GameObject.Find("GuillotineDoor");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.spikeTrap)
            {
                go = GameObject.Find("SpikeTrap");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.torch)
            {
                if (_lightsOn)
                {
                    go = GameObject.Find("TorchOn");
                }
                else
                {
                    go = GameObject.Find("TorchOff");
                }
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else if (ObjectTypeX == ObjectType.tileExplosion)
            {
                // The explosion object takes the Effects animator, and Update repositions it and
                // plays the explosion clip.
                go = GameObject.Find("Effects");
                Animator = go.GetComponent<tk2dSpriteAnimator>();
            }
            else
            {
                go = null;
            }

            // A null go means no template applies, and the object stays without a visual.
            if (go != null)
            {
                // Animated templates take this path; templates without an animator use the
                // tk2dSprite path further down.
                if (Animator != null)
                {
                    // Gravity comes from the future-dimension setting before any artery reversal
                    // below.
                    NormalGravity = NormalGravityInTheFuture;

                    // A position of -1 on either axis is a sentinel for using the scene template
                    // in place; any other position gets its own copy at that point.
                    if (PositionX != -1 && PositionY != -1)
                    {
                        Animator = UnityEngine.Object.Instantiate(Animator, new Vector3(PositionX, PositionY,
                            Animator.transform.position.z), Animator.transform.rotation);
                        Animator.gameObject.SetActive(true);

                        if (ObjectTypeX == ObjectType.tileAnimation)
                        {
                            // The first animated tile creates one shared synchronicer copy at the
                            // origin and starts it playing; every animated tile then starts its
                            // own default clip at the synchronicer's clip time.
                            if (MainGameScript2._synchronicer == null)
                            {
                                MainGameScript2._synchronicer = UnityEngine.Object.Instantiate(Animator,
                                    new Vector3(0, 0, Animator.transform.position.z), Animator.transform.rotation);
                                MainGameScript2._synchronicer.Play();
                            }

                            // Applies the editor rotation and flip before the clip starts.
                            RotateAndFlip();

                            // We synchronize the animation with our synchronicer
                            Animator.Play(Animator.DefaultClip, MainGameScript2._synchronicer.ClipTimeSeconds, tk2dSpriteAnimator.DefaultFps);

                            // This is to change the direction of the animation for artery tiles based in the gravity we have in the space-time past or future
                            // Should be opposite to match the background gravity directions
                            if (Animator != null && MainGameScript2.newGamePlusActive && AnimationTileID !=
                                IDEnum.ID.TAArtery3Ways && AnimationTileID != IDEnum.ID.TAArtery4Ways
                                && AnimationTileID != IDEnum.ID.TAArteryCurve && AnimationTileID != IDEnum.ID.TAArteryDiagonalA
                                && AnimationTileID != IDEnum.ID.TAArteryDiagonalB && AnimationTileID != IDEnum.ID.TAArteryDiagonalC
                                && AnimationTileID != IDEnum.ID.TAArteryDiagonalD && AnimationTileID != IDEnum.ID.TAArteryVerticalA
                                && AnimationTileID != IDEnum.ID.TAArteryVerticalEnd)
                            {
                                // In New Game Plus, every animated tile whose ID is not one of the
                                // artery IDs gets its gravity inverted; artery tiles keep
                                // NormalGravityInTheFuture.
                                NormalGravity = !NormalGravity;
                            }
                        }
                        else
                        {
                            Animator.Play();
                        }

                        // Parallax base is the centre of the untrimmed sprite; for example, a
                        // frame 64 wide placed at X 100 gives a base of 132.
                        _saveInitialPosX = PositionX + Animator.Sprite.GetUntrimmedBounds().size.x / 2;
                        _saveInitialPosY = PositionY + Animator.Sprite.GetUntrimmedBounds().size.y / 2;
                    }
                    else if (!_multipleInstances)
                    {
                        // Sentinel position: the template itself is shown and played, so only one
                        // object of this type can use it.
                        Animator.gameObject.SetActive(true);
                        Animator.Play();
                    }
                    else
                    {
                        // Tiles that share a template still get a copy, even with the sentinel
                        // position.
                        Animator = UnityEngine.Object.Instantiate(Animator, new Vector3(PositionX, PositionY,
                            Animator.transform.position.z), Animator.transform.rotation);
                        Animator.gameObject.SetActive(true);
                        Animator.Play();
                    }

                    // When special objects are activated, the position is changed
                    ActivateSpecialObjects();
                }
                else
                {
                    // Sprite path: copied at the position and shown, with the centre of the
                    // untrimmed bounds saved as the parallax base.
                    _sprite = go.GetComponent<tk2dSprite>();
                    _sprite = UnityEngine.Object.Instantiate(_sprite, new Vector3(PositionX, PositionY,
                            _sprite.transform.position.z), _sprite.transform.rotation);
                    _sprite.gameObject.SetActive(true);

                    _saveInitialPosX = PositionX + _sprite.GetUntrimmedBounds().size.x / 2;
                    _saveInitialPosY = PositionY + _sprite.GetUntrimmedBounds().size.y / 2;

                    // In New Game Plus, trees and houses are anchored from the opposite edge so
                    // that they sit in the flipped world.
                    if (MainGameScript2.newGamePlusActive)
                    {
                        if (ObjectTypeX == ObjectType.treeClose || ObjectTypeX == ObjectType.treeFar
                            || ObjectTypeX == ObjectType.houseFireClose || ObjectTypeX == ObjectType.houseFireFar)
                        {
                            // For example, a sprite 96 high at Y 200 gets a base of 200 - 48 + 16
                            // = 168 instead of 248.
                            _saveInitialPosY = PositionY - _sprite.GetUntrimmedBounds().size.y / 2 + 16;
                        }
                    }
                }

            }

            // Set even when no template matched, so Update does not retry the lookup every frame.
            _objectActive = true;
        }

        /// <summary>
        /// This function rotates and flips the gameobject making part of the stage to match the flags selected on the editor.
        /// This is basically used for piping tiles.
        /// </summary>
        private void RotateAndFlip()
        {
            // No flips or rotations
            if (!_flippedY && !_flippedX && !_rotated90)
            {
                // Eight combinations of three flags: X mirroring is done only through FacesRight,
                // Y mirroring through Sprite.FlipY, and the 90-degree flag through a Z rotation
                // whose direction depends on the mirrors.
                FacesRight = true;
            }
            // Rotation 90 to the right
            else if (!_flippedY && !_flippedX && _rotated90)
            {
                // A 270-degree turn about Z is a quarter turn clockwise.
                this.Animator.transform.Rotate(0, 0, 270);
                FacesRight = true;
            }
            // Flip X
            else if (!_flippedY && _flippedX && !_rotated90)
            {
                FacesRight = false;
            }
            // Flip X with rotation 90 to the RIGHT
            else if (!_flippedY && _flippedX && _rotated90)
            {
                // With a single mirror, 90 degrees is used instead of 270, because mirroring
                // reverses the apparent direction of rotation.
                this.Animator.transform.Rotate(0, 0, 90);
                FacesRight = false;
            }
            // Flip Y
            else if (_flippedY && !_flippedX && !_rotated90)
            {
                FacesRight = true;
                // FlipY mirrors the sprite itself and leaves the transform alone, so it combines
                // with any rotation above.
                this.Animator.Sprite.FlipY = _flippedY;
            }
            // Flip Y and rotation 90 to the RIGHT
            else if (_flippedY && !_flippedX && _rotated90)
            {
                this.Animator.transform.Rotate(0, 0, 90);
                FacesRight = true;
                this.Animator.Sprite.FlipY = _flippedY;
            }
            // Flip both X and Y
            else if (_flippedY && _flippedX && !_rotated90)
            {
                FacesRight = false;
                this.Animator.Sprite.FlipY = _flippedY;
            }
            // Flip both X and Y and rotation 90 to the RIGHT
            else if (_flippedY && _flippedX && _rotated90)
            {
                this.Animator.transform.Rotate(0, 0, 270);
                FacesRight = false;
                this.Animator.Sprite.FlipY = _flippedY;
            }
        }

        /// <summary>
        /// This gets the appropriate animator for a tile that has animation.
        /// </summary>
        /// <returns>The game object holding the animator for the tile.</returns>
        private GameObject GetAnimatorForTile()
        {
            // Returns the template object and sets Animator for the tile ID; IDs not listed here
            // return null, which leaves the tile with only its explosion copy.
            GameObject go = null;
            // Cleared first so that an unmatched ID leaves no animator from an earlier call.
            Animator = null;

            // This half check uses a 16-unit margin, unlike the 0 or 8 used elsewhere; the result
            // is passed to PixelsEffect for the lava and artery particles.
            bool lowerWorld = false;
            if (PositionY >= MainGameScript2.POS_LOWER_WORLD + 16)
            {
                lowerWorld = true;
            }

            if (_isTileWithAnimation)
            {
                // Each ID maps to the template with the same name, except that the Ice2 variants
                // reuse the plain ice templates and blockStage3 uses TALavaCenter.
                if (_animationTileID == IDEnum.ID.TABreakableIce)
                {
                    go = GameObject.Find("TABreakableIce");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TABreakableRock)
                {
                    go = GameObject.Find("TABreakableRock");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAUWBreakableIce)
                {
                    go = GameObject.Find("TAUWBreakableIce");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAUWBreakableRock)
                {
                    go = GameObject.Find("TAUWBreakableRock");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.blockStage3)
                {
                    // Lava centre tiles, in both worlds, also get a particle emitter; only the
                    // colour differs between the two worlds.
                    _pixelEffect = new PixelsEffect("WhiteBloodSmall", -0.05f, 5, 80, 0.97f, 6, 40,
                    0.98f, 6, 2.2f, lowerWorld, true, true);
                    _pixelEffect.PixelColor = NESColors.DarkOrange2;
                    go = GameObject.Find("TALavaCenter");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TALavaL)
                {
                    go = GameObject.Find("TALavaL");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TALavaR)
                {
                    go = GameObject.Find("TALavaR");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAUWLavaCenter)
                {
                    _pixelEffect = new PixelsEffect("WhiteBloodSmall", -0.05f, 5, 80, 0.97f, 6, 40,
                   0.98f, 6, 2.2f, lowerWorld, true, true);
                    _pixelEffect.PixelColor = NESColors.GreenYellow2;
                    go = GameObject.Find("TAUWLavaCenter");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAUWLavaL)
                {
                    go = GameObject.Find("TAUWLavaL");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAUWLavaR)
                {
                    go = GameObject.Find("TAUWLavaR");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAWallA)
                {
                    go = GameObject.Find("TAWallA");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAWallB)
                {
                    go = GameObject.Find("TAWallB");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAWallC)
                {
                    go = GameObject.Find("TAWallC");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAUWWallA)
                {
                    go = GameObject.Find("TAUWWallA");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAUWWallB)
                {
                    go = GameObject.Find("TAUWWallB");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAUWWallC)
                {
                    go = GameObject.Find("TAUWWallC");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TABreakableFire)
                {
                    go = GameObject.Find("TABreakableFire");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAUWBreakableFire)
                {
                    go = GameObject.Find("TAUWBreakableFire");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TABreakableIce2)
                {
                    // Second ice ID shares the first ice template, so both look alike.
                    go = GameObject.Find("TABreakableIce");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAUWBreakableIce2)
                {
                    go = GameObject.Find("TAUWBreakableIce");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TABreakableLightning)
                {
                    go = GameObject.Find("TABreakableLightning");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAUWBreakableLightning)
                {
                    go = GameObject.Find("TAUWBreakableLightning");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAArtery3Ways)
                {
                    // Every artery piece except VerticalEnd creates its own particle emitter in
                    // the same colour.
                    _pixelEffect = new PixelsEffect("WhiteBloodSmall", 0.05f, 1, 80, 0.97f, 6, 40,
                   0.98f, 6, 2.2f, lowerWorld, true, true);
                    _pixelEffect.PixelColor = NESColors.DarkOrange1;
                    go = GameObject.Find("TAArtery3Ways");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAArtery4Ways)
                {
                    _pixelEffect = new PixelsEffect("WhiteBloodSmall", 0.05f, 1, 80, 0.97f, 6, 40,
                   0.98f, 6, 2.2f, lowerWorld, true, true);
                    _pixelEffect.PixelColor = NESColors.DarkOrange1;
                    go = GameObject.Find("TAArtery4Ways");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAArteryCurve)
                {
                    _pixelEffect = new PixelsEffect("WhiteBloodSmall", 0.05f, 1, 80, 0.97f, 6, 40,
                   0.98f, 6, 2.2f, lowerWorld, true, true);
                    _pixelEffect.PixelColor = NESColors.DarkOrange1;
                    go = GameObject.Find("TAArteryCurve");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAArteryDiagonalA)
                {
                    _pixelEffect = new PixelsEffect("WhiteBloodSmall", 0.05f, 1, 80, 0.97f, 6, 40,
                   0.98f, 6, 2.2f, lowerWorld, true, true);
                    _pixelEffect.PixelColor = NESColors.DarkOrange1;
                    go = GameObject.Find("TAArteryDiagonalA");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAArteryDiagonalB)
                {
                    _pixelEffect = new PixelsEffect("WhiteBloodSmall", 0.05f, 1, 80, 0.97f, 6, 40,
                   0.98f, 6, 2.2f, lowerWorld, true, true);
                    _pixelEffect.PixelColor = NESColors.DarkOrange1;
                    go = GameObject.Find("TAArteryDiagonalB");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAArteryDiagonalC)
                {
                    _pixelEffect = new PixelsEffect("WhiteBloodSmall", 0.05f, 1, 80, 0.97f, 6, 40,
                   0.98f, 6, 2.2f, lowerWorld, true, true);
                    _pixelEffect.PixelColor = NESColors.DarkOrange1;
                    go = GameObject.Find("TAArteryDiagonalC");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAArteryDiagonalD)
                {
                    _pixelEffect = new PixelsEffect("WhiteBloodSmall", 0.05f, 1, 80, 0.97f, 6, 40,
                   0.98f, 6, 2.2f, lowerWorld, true, true);
                    _pixelEffect.PixelColor = NESColors.DarkOrange1;
                    go = GameObject.Find("TAArteryDiagonalD");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAArteryVerticalA)
                {
                    _pixelEffect = new PixelsEffect("WhiteBloodSmall", 0.05f, 1, 80, 0.97f, 6, 40,
                   0.98f, 6, 2.2f, lowerWorld, true, true);
                    _pixelEffect.PixelColor = NESColors.DarkOrange1;
                    go = GameObject.Find("TAArteryVerticalA");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
                else if (_animationTileID == IDEnum.ID.TAArteryVerticalEnd)
                {
                    // Vertical end pieces get no emitter, so the tileAnimation branch of Update
                    // skips particles for them.
                    go = GameObject.Find("TAArteryVerticalEnd");
                    Animator = go.GetComponent<tk2dSpriteAnimator>();
                }
            }

            // Null when the flag is off or the ID is not matched.
            return go;
        }

        /// <summary>
        /// Bring to normal some special objects if needed.
        /// </summary>
        private void ActivateSpecialObjects()
        {
            // Runs after the animator copy exists, so sprite bounds are available for
            // repositioning.
            if (ObjectTypeX == ObjectType.checkpoint)
            {
                // Checkpoint clips play once and stop on the last frame, and do not loop.
                Animator.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Single;
                // For example, bounds 16 wide move X from 100 to 108; Update compares the saved
                // checkpoint with PositionX - 8, which is this shift undone.
                PositionX = PositionX + Animator.Sprite.GetBounds().size.x / 2;

                if (PositionY > MainGameScript2.POS_LOWER_WORLD)
                {
                    // In the lower half, the checkpoint moves up by half its height plus 11.
                    PositionY = PositionY + Animator.Sprite.GetBounds().size.y / 2 + 11;
                }
                else
                {
                    // In the upper half, it moves 9 down and gets inverted gravity.
                    PositionY = PositionY - 9;
                    NormalGravity = false;
                }

                // Final collision size, overriding the constructor default.
                Width = 14;
                Height = 24;

                // The copy's transform is moved to match the adjusted position, because it was
                // instantiated at the old one.
                Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);
            }
            else if (ObjectTypeX == ObjectType.explodingHouse)
            {
                // The exploding house copy is moved to the world origin.
                Animator.transform.position = new Vector3(0, 0, 0);
            }
        }

        /// <summary>
        /// Callback for a completed animation that activates the meteor.
        /// </summary>
        /// <param name="animator">The animator that completed its animation.</param>
        /// <param name="clip">The clip that was completed.</param>
        private void ActivateMeteor(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
        {
            // Its signature matches tk2dSpriteAnimator's completion delegate, so it can be
            // assigned to AnimationCompleted; the flag it sets starts the meteor in ManageMeteor.
            MainGameScript2._activateMeteor = true;
        }

        /// <summary>
        /// This functions updates things related to parallax graphics, so they have a displacement respecting the main camera.
        /// </summary>
        /// <param name="deltaTime">Time passed between frames.</param>
        /// <param name="camera">The camera for getting the difference each frame</param>
        public void UpdateParallax(float deltaTime, tk2dCamera camera, bool cameraNormalGravity)
        {
            // We don't show this parallax
            if (_hideParallax)
            {
                // A hidden layer is deactivated and not moved, so it is exactly where the formula
                // puts it on the frame it becomes visible again.
                if (_sprite != null)
                {
                    _sprite.gameObject.SetActive(false);
                }
                else
                {
                    Animator.gameObject.SetActive(false);
                }
                return;
            }

            // Parallax for normal dimension
            if (_parallaxInNormalWorld)
            {
                // The layer moves with the camera by (1 - factor); for example, a base of 300, a
                // camera 100 past initCameraX and a factor of 0.25 give 300 + 75 = 375. A factor
                // of 1 fixes the layer to the world, and 0 locks it to the camera.
                PositionX = _saveInitialPosX + ((camera.transform.position.x - MainGameScript2.initCameraX) * (1.0f - _parallaxXFactor));
                PositionY = _saveInitialPosY + ((camera.transform.position.y - MainGameScript2.initCameraYUpperWorld) * (1.0f - _parallaxYFactor));

                if (MoveClouds)
                {
                    // Drift is added after the parallax formula, so clouds keep moving while the
                    // camera stands still.
                    _timePast += deltaTime;
                    PositionX += _timePast * CloudSpeed;
                }
            }
            // Parallax for lower dimension
            else
            {
                // The same formula, measured from the lower world's starting camera Y.
                PositionX = _saveInitialPosX + ((camera.transform.position.x - MainGameScript2.initCameraX) * (1.0f - _parallaxXFactor));
                PositionY = _saveInitialPosY + ((camera.transform.position.y - MainGameScript2.initCameraYLowerWorld) * (1.0f - _parallaxYFactor));
               
                if (MoveClouds)
                {
                    _timePast += deltaTime;
                    PositionX += _timePast * CloudSpeed;
                }
            }

            // Make object appear again if is already "too far" in the X axis
            TeleportParallaxIfNeeded(camera);

            // Update for sprites
            if (_sprite != null)
            {
                // A layer is shown only while the camera's gravity matches the world it belongs
                // to.
                if (cameraNormalGravity && _parallaxInNormalWorld)
                {
                    _sprite.gameObject.SetActive(true);
                }
                else if (!cameraNormalGravity && !_parallaxInNormalWorld)
                {
                    _sprite.gameObject.SetActive(true);
                }
                else
                {
                    _sprite.gameObject.SetActive(false);
                }

                // This only ever sets FlipY to true; nothing in this method sets it back to false.
                if (!NormalGravityInTheFuture)
                {
                    _sprite.FlipY = !NormalGravityInTheFuture;
                }

                // The transform is written from the computed position every frame.
                _sprite.transform.position = new Vector3(PositionX, PositionY, _sprite.transform.position.z);
            }
            // Update for animators
            else
            {
                // An animated layer whose template was never found has nothing to move.
                if (Animator == null)
                {
                    return;
                }

                if (cameraNormalGravity && _parallaxInNormalWorld)
                {
                    Animator.gameObject.SetActive(true);
                }
                else if (!cameraNormalGravity && !_parallaxInNormalWorld)
                {
                    Animator.gameObject.SetActive(true);
                }
                else
                {
                    Animator.gameObject.SetActive(false);
                }

                Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);

            }
            
        }

        private void TeleportParallaxIfNeeded(tk2dCamera camera)
        {
            // Wrap-around for looping layers: when an element's far edge leaves the camera by more
            // than 216 horizontally or 120 vertically, its base jumps by one full loop length to
            // the other side.
            if (!_hideParallax)
            {
                // For example, with ScrollWidth 256 and 3 elements, an element whose right edge
                // falls behind camera X - 216 moves 768 ahead.
                if (_loopParallaxInX)
                {
                    // Only one jump per frame, so a camera move larger than the loop length takes
                    // several frames to catch up.
                    if (PositionX + (ScrollWidth / 2) < camera.transform.position.x - 216)
                    {
                        // The shift goes into the base, so the next UpdateParallax computes the
                        // new position from it.
                        _saveInitialPosX += ScrollWidth * ParallaxElementsInX;
                    }
                    else if (PositionX - ScrollWidth / 2 > camera.transform.position.x + 216)
                    {
                        _saveInitialPosX -= ScrollWidth * ParallaxElementsInX;
                    }
                }

                // Same rule vertically, using ScrollHeight and the 120 margin.
                if (_loopParallaxInY)
                {
                    if (PositionY + ScrollHeight / 2 < camera.transform.position.y - 120)
                    {
                        _saveInitialPosY += ScrollHeight * ParallaxElementsInY;
                    }
                    else if (PositionY - ScrollHeight / 2 > camera.transform.position.y + 120)
                    {
                        _saveInitialPosY -= ScrollHeight * ParallaxElementsInY;
                    }
                }
            }
        }

        private void UpdateCore(float deltaTime, Player player)
        {
            // Cores use normal gravity in the normal world and inverted gravity in New Game Plus.
            bool hasNormalGravity = true;
            bool normalWorld = true;
            if (MainGameScript2.newGamePlusActive)
            {
                normalWorld = false;
            }
            NormalGravity = normalWorld;

            // The demon core is the opposite of the other cores, and its particle emitter is
            // created with the opposite gravity flag.
            if (ObjectTypeX == ObjectType.core_demon)
            {
                hasNormalGravity = false;
                NormalGravity = !normalWorld;
            }

            // Created on the first update and tied to the core's Animator.
            if (_pixelEffect == null)
            {
                _pixelEffect = new PixelsEffect("WhitePixel", Animator, 5, 40, 0.97f, 10, 0, 0.98f, 10, 2.2f, hasNormalGravity, true, false);
                _pixelEffect.PixelColor = NESColors.White;
            }

            if (_pixelEffect != null)
            {
                // Particles follow the core's current position each frame.
                _pixelEffect.Update(deltaTime, PositionX, PositionY);
            }

            //  CORE NOT HUNTED
            if (!player.CoreObtained)
            {
                // State 0 gives each axis a speed of 100 toward GoTo; on an axis where the
                // position already equals the target, the velocity is left unchanged.
                if (_coreState == 0)
                {
                    if (PositionY > GoToY)
                    {
                        VelocityY = -100;
                    }
                    else if (PositionY < GoToY)
                    {
                        VelocityY = 100;
                    }

                    if (PositionX > GoToX)
                    {
                        VelocityX = -100;
                    }
                    else if (PositionX < GoToX)
                    {
                        VelocityX = 100;
                    }

                    _coreState = 1;
                }
                else if (_coreState == 1)
                {
                    // Within 20 of the target on an axis, that axis slows by 5% per frame, so the
                    // slowdown depends on frame rate; starting at 100, it takes 45 frames to drop
                    // below 10.
                    if (Math.Abs(PositionY - GoToY) < 20)
                    {
                        VelocityY *= 0.95f;
                    }

                    if (Math.Abs(PositionX - GoToX) < 20)
                    {
                        VelocityX *= 0.95f;
                    }

                    // State 2 starts only when both axes are below 10; outside the 20 band an axis
                    // keeps its full speed.
                    if (Math.Abs(VelocityY) < 10 && Math.Abs(VelocityX) < 10)
                    {
                        _coreState = 2;
                    }
                }
                else if (_coreState == 2)
                {
                    // The hover uses GetSineMovement for a vertical bob with no horizontal motion;
                    // the shared velocity step at the end of Update applies it.
                    VelocityY = GetSineMovement(deltaTime, 10, 2, ref _sineTime);
                    VelocityX = 0;
                }
            }

            // MAKE THE OBJECT UNIQUE, DELETE COLLIDE WITH BOSS
            if (GetRect().Overlaps(player.GetRectForObj()))
            {
                // Touching the core takes it: it is marked for deletion, and the lives before the
                // refill are kept in LifesAfterBoss.
                ToBeDeleted = true;
                SoundAssets.SoundAssets.PlaySound("gainLifePlayer");
                // Store for using on Stage4Boss script
                player.LifesAfterBoss = player.LifeCounter.CurrentLifes;

                // When boss rush is activated, the caracter must not restart his lifebar
                if (!MainGameScript2.bossRushActive)
                {
                    // Outside boss rush, lives are refilled to the static maximum.
                    player.LifeCounter.CurrentLifes = Player.MAX_LIFES;
                }

                // CoreObtained stops the movement states above, so the core stays still until it
                // is deleted.
                player.CoreObtained = true;
                _pixelEffect.HideAll();
            }
        }

        private void DeactivateBlood()
        {
            // Runs from an artery's explosion completion; clearing _switchPaint makes
            // ExplodeArteries do nothing for this tile afterwards.
            Animator.gameObject.SetActive(false);
            ToBeDeleted = true;
            _switchPaint = false;
        }

        /// <summary>
        /// Update function for an stage object. This is called every frame from the main update.
        /// </summary>
        /// <param name="deltaTime">Delta time passed from one frame to another.</param>
        public void Update(float deltaTime, Player player, Bosses.Boss boss, List<StageObject> smallObjectList, List<StageObject> objectListFalling)
        {
            // When we are far from the camera, we don't update
            if (Math.Abs(MainGameScript2.actualCameraX - PositionX) > 276 || Math.Abs(MainGameScript2.actualCameraY - PositionY) > 180)
            {
                // Objects more than 276 from the camera in X or 180 in Y are skipped, unless they
                // are parallax layers, heart switches or dragon doors; for example, a camera at X
                // 1000 skips an ordinary object at 1300.
                if (ParallaxXFactor == -1 && ParallaxYFactor == -1 && ObjectTypeX != ObjectType.switchItem && ObjectTypeX != ObjectType.dragonsDoor)
                {
                    return;
                }
            }

            // Number of the four global switches that are on, 0 to 4; it picks the clip for
            // pArteries layers and pHeart.
            int counter = 0;

            if (MainGameScript2.switch1)
            {
                counter++;
            }
            if (MainGameScript2.switch2)
            {
                counter++;
            }
            if (MainGameScript2.switch3)
            {
                counter++;
            }
            if (MainGameScript2.switch4)
            {
                counter++;
            }

            // If we are in an area that has just been activated, we activate the object
            if (!_objectActive)
            {
                // Activation happens after culling, so objects that are never near the camera
                // never create their copies.
                ActivateObject();
            }

            // Timer shared by the branches below; several of them reset it to time their own
            // phases.
            StateTime += deltaTime;

            // If the object is a checkpoint that is not the current one, we switch its animation back to the normal one
            if (ObjectTypeX == ObjectType.checkpoint
                && (MainGameScript2._checkpoint.x != PositionX - 8 || MainGameScript2._checkpoint.y != PositionY))
            {
                // The saved checkpoint stores PositionX - 8, so a mismatch means another
                // checkpoint is current, and this one returns to its idle clip every frame.
                _checkpointActive = false;
                Animator.Play("CheckPoint");
            }
            else if (ObjectTypeX == ObjectType.checkpoint)
            {
                if (_pixelEffect == null)
                {
                    // The current checkpoint creates its particles once; the half test here uses
                    // POS_LOWER_WORLD with no margin.
                    bool lowerWorld = false;
                    if (PositionY >= MainGameScript2.POS_LOWER_WORLD)
                    {
                        lowerWorld = true;
                    }
                    _pixelEffect = new Effects.PixelsEffect("WhitePixel", Animator, 5, 40, 0.97f, 10, 0, 0.98f, 10, 2.2f, lowerWorld, true, false);
                    _pixelEffect.PixelColor = NESColors.White;
                }

                // Particles run only while this checkpoint is the active one.
                if (_checkpointActive)
                {
                    _pixelEffect.Update(deltaTime, PositionX, PositionY);
                }
                else
                {
                    _pixelEffect.HideAll();
                }
            }
            else if (ObjectTypeX == ObjectType.meteor)
            {
                // The meteor moves itself in ManageMeteor once the static activation flag is set.
                ManageMeteor(deltaTime, player);
            }
            else if (ObjectTypeX == ObjectType.core_monk || ObjectTypeX == ObjectType.core_cloud || ObjectTypeX == ObjectType.core_demon
                || ObjectTypeX == ObjectType.core_baduk)
            {
                UpdateCore(deltaTime, player);
            }
            else if (ObjectTypeX == ObjectType.moon)
            {
                // The moon shows only after the player passes ChangeBackgrounds.x; its animation
                // starts once, when a boss exists, and stays stopped before that.
                if (player.PositionX > player.ChangeBackgrounds.x)
                {
                    _hideParallax = false;
                }
                else
                {
                    _hideParallax = true;
                }

                // Animate if we see the object
                if (!_hideParallax)
                {
                    // _animateObject latches, so Play is called only once and is not restarted
                    // every frame.
                    if (boss != null && !_animateObject)
                    {
                        _animateObject = true;
                        Animator.Play();
                    }
                    else if (!_animateObject)
                    {
                        Animator.Stop();
                    }
                }

                if (!MainGameScript2.newGamePlusActive) { NormalGravity = true; }
                else { NormalGravity = false; }
            }
            else if (ObjectTypeX == ObjectType.skyEclipse)
            {
                // Animate parallax when a boss is active
                if (boss != null && !_animateObject)
                {
                    _animateObject = true;
                    Animator.Play();
                }
                else if (!_animateObject)
                {
                    Animator.Stop();
                }

                if (!MainGameScript2.newGamePlusActive) { NormalGravity = true; }
                else { NormalGravity = false; }
            }
            else if (ObjectTypeX == ObjectType.scrollBackground)
            {
                // Scroll sprites flip vertically in New Game Plus and stay upright otherwise; the
                // same rule repeats for each scroll type below.
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollBush1)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollBush2)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTop1)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTop2)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }

                // Hide when boss activated
                if (boss != null)
                {
                    // Once a boss exists, this tree top is hidden and nothing in this branch shows
                    // it again.
                    _hideParallax = true;
                }


            }
            else if (ObjectTypeX == ObjectType.scrollTreeTrunk1)
            {
                // Destroy after the darkness
                if (player.PositionX > player.ChangeBackgrounds.x)
                {
                    // Trunks are removed for good once the player passes ChangeBackgrounds.x.
                    Sprite.gameObject.SetActive(false);
                    ToBeDeleted = true;
                }

                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTrunk2)
            {
                // Destroy after the darkness
                if (player.PositionX > player.ChangeBackgrounds.x)
                {
                    Sprite.gameObject.SetActive(false);
                    ToBeDeleted = true;
                }

                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollBackgroundUnderworld)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollBushUnderworld1)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollBushUnderworld2)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTopUnderworld1)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTopUnderworld2)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTrunkUnderworld1)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.scrollTreeTrunkUnderworld2)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.item_banana)
            {
                // The banana falls with 600 per second squared until Y 1050, then it is clamped
                // there; after 0.5 s of falling its velocity is -300.
                if (PositionY > 1050)
                {
                    VelocityY -= 600 * deltaTime;
                }
                else
                {
                    PositionY = 1050;
                    VelocityY = 0;
                }
            }
            else if (ObjectTypeX == ObjectType.itemHeartContainer)
            {
                // Same fall, with a floor at Y 1592.
                if (PositionY > 1592)
                {
                    VelocityY -= 600 * deltaTime;
                }
                else
                {
                    PositionY = 1592;
                    VelocityY = 0;
                }
            }
            else if (ObjectTypeX == ObjectType.itemInfinityLifes)
            {
                // The floor here is relative, 16 below the height saved at activation.
                if (PositionY > _dragonInitY - 16)
                {
                    VelocityY -= 600 * deltaTime;
                }
                else
                {
                    PositionY = _dragonInitY - 16;
                    VelocityY = 0;
                }
            }
            else if (ObjectTypeX == ObjectType.snowingFar)
            {
                if (player.PositionX > player.ChangeBackgrounds.x)
                {
                    _hideParallax = false;
                }
                else
                {
                    _hideParallax = true;
                }

                if (!_hideParallax)
                {
                    Animator.Play();
                }
            }
            else if (ObjectTypeX == ObjectType.snowingClose)
            {
                // Close snow is visible only after the player is more than 500 past
                // ChangeBackgrounds.x; both visible branches push the animator to z 0.605.
                if (player.PositionX > player.ChangeBackgrounds.x + 500 && player.PositionX < player.ChangeBackgrounds.x + 600)
                {
                    _hideParallax = false;
                    this.Animator.transform.position = new Vector3(this.Animator.transform.position.x,
                        this.Animator.transform.position.y, 0.605f);
                }
                else if (player.PositionX > player.ChangeBackgrounds.x + 600)
                {
                    _hideParallax = false;
                    this.Animator.transform.position = new Vector3(this.Animator.transform.position.x,
                            this.Animator.transform.position.y, 0.605f);
                }
                else
                {
                    _hideParallax = true;
                }

                if (!_hideParallax)
                {
                    Animator.Play();
                }
            }
            else if (ObjectTypeX == ObjectType.tileAnimation)
            {
                // Animated tiles run their particles, then jump to the synchronicer's clip time
                // each frame, so all copies show the same frame until _synchroActive is cleared.
                if (_pixelEffect != null)
                {
                    _pixelEffect.Update(deltaTime, PositionX, PositionY);
                }

                // This is a special function to synchronize all the animated tiles, so they are all done with the same
                // frame of the animation, or at least, that's what I want.
                if (Animator != null && MainGameScript2._synchronicer != null && _synchroActive)
                {
                    // Play with a start time restarts the default clip at that time, which is why
                    // exploding arteries stop this call first.
                    Animator.Play(Animator.DefaultClip, MainGameScript2._synchronicer.ClipTimeSeconds, tk2dSpriteAnimator.DefaultFps);
                }

                // Artery pieces explode while the global switch for their layer is on;
                // ExplodeArteries decides when each one goes.
                if (AnimationTileID == IDEnum.ID.TAArtery3Ways || AnimationTileID == IDEnum.ID.TAArtery4Ways
                    || AnimationTileID == IDEnum.ID.TAArteryCurve || AnimationTileID == IDEnum.ID.TAArteryDiagonalA
                    || AnimationTileID == IDEnum.ID.TAArteryDiagonalB || AnimationTileID == IDEnum.ID.TAArteryDiagonalC
                    || AnimationTileID == IDEnum.ID.TAArteryDiagonalD || AnimationTileID == IDEnum.ID.TAArteryVerticalA
                    || AnimationTileID == IDEnum.ID.TAArteryVerticalEnd)
                {
                    // When a switch explodes, we appropiately check if this artery belongs on the activated layer, and activate visual effects
                    // on top for the layer, or un-activate for that layer
                    if (MainGameScript2.switch1 && TileLayer == 1)
                    {
                        ExplodeArteries();
                    }
                    else if (MainGameScript2.switch2 && TileLayer == 2)
                    {
                        ExplodeArteries();
                    }
                    else if (MainGameScript2.switch3 && TileLayer == 3)
                    {
                        ExplodeArteries();
                    }
                    else if (MainGameScript2.switch4 && TileLayer == 4)
                    {
                        ExplodeArteries();
                    }
                }
            }
            else if (ObjectTypeX == ObjectType.tileExplosion)
            {
                // Positioned and shown every frame; the completion callback deletes the object
                // after one run of the clip.
                Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);
                Animator.gameObject.SetActive(true);
                Animator.Play("Breakable Tile Explosion");
                // The = assignment replaces any earlier handler, so repeated assignment each frame
                // leaves a single handler.
                Animator.AnimationCompleted = (x, y) =>
                    {
                        ToBeDeleted = true;
                    };
            }
            else if (ObjectTypeX == ObjectType.breakableFire || ObjectTypeX == ObjectType.breakableIce
            || ObjectTypeX == ObjectType.breakableLightning || ObjectTypeX == ObjectType.breakableRun)
            {
                // Breakables add themselves on every updated frame, with no Contains check, unlike
                // the falling-list registrations below.
                smallObjectList.Add(this);

                // AnimateObject is the start signal; the explosion uses the _effect copy made by
                // the animated-tile branch of ActivateObject, so a breakable depends on
                // IsTileWithAnimation having been set.
                if (_animateObject)
                {
                    if (!_alreadyShaked)
                    {
                        _alreadyShaked = true;
                        MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                    }

                    // The effect follows the tile's position, and its completion marks the tile
                    // for deletion.
                    _effect.transform.position = new Vector3(PositionX, PositionY, _effect.transform.position.z);
                    _effect.gameObject.SetActive(true);
                    _effect.Play("Breakable Tile Explosion");
                    _effect.AnimationCompleted = (x, y) =>
                        {
                            ToBeDeleted = true;
                        };
                    // Delete original tile
                    if (Animator != null)
                    {
                        // The tile's own animator is moved to the origin so that only the
                        // explosion shows at the tile.
                        Animator.transform.position = new Vector3(0, 0, Animator.transform.position.z);
                    }
                }
            }
            else if (ObjectTypeX == ObjectType.skyBackgroundStg3)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.snowingClose)
            {
                if (!MainGameScript2.newGamePlusActive) { NormalGravity = true; }
                else { NormalGravity = false; }
            }
            else if (ObjectTypeX == ObjectType.snowingFar)
            {
                if (!MainGameScript2.newGamePlusActive) { NormalGravity = true; }
                else { NormalGravity = false; }
            }
            else if (ObjectTypeX == ObjectType.lavaBackground)
            {
                // Lava shows while the player is between LavaStarts.x and LavaFinishes.x, or
                // within three tiles past the finish while Y is more than four tiles above
                // LavaFinishes.y.
                if (player.PositionX > player.LavaStarts.x && player.PositionX < player.LavaFinishes.x ||
                    (player.PositionX > player.LavaFinishes.x && player.PositionX < player.LavaFinishes.x + LogicHelpers.SIXTEEN_PIXELS * 3 
                    && player.PositionY > player.LavaFinishes.y + LogicHelpers.SIXTEEN_PIXELS * 4))
                {
                    _hideParallax = false;
                }
                else
                {
                    _hideParallax = true;
                }

                if (!MainGameScript2.newGamePlusActive) { NormalGravity = true; }
                else { NormalGravity = false; }
            }
            else if (ObjectTypeX == ObjectType.underworldLavaBackground)
            {
                if (player.PositionX > player.LavaStarts.x && player.PositionX < player.LavaFinishes.x ||
                 (player.PositionX > player.LavaFinishes.x && player.PositionX < player.LavaFinishes.x + LogicHelpers.SIXTEEN_PIXELS * 3 
                    && player.PositionY > player.LavaFinishes.y + LogicHelpers.SIXTEEN_PIXELS * 4))
                {
                    _hideParallax = false;
                }
                else
                {
                    _hideParallax = true;
                }

                if (!MainGameScript2.newGamePlusActive) { NormalGravity = true; }
                else { NormalGravity = false; }
            }
            else if (ObjectTypeX == ObjectType.auroraBoreal)
            {
                if (!MainGameScript2.newGamePlusActive) { NormalGravity = true; }
                else { NormalGravity = false; }
            }
            else if (ObjectTypeX == ObjectType.mountainsFar)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.mountainsClose)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.cloudsFar)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.cloudsMid)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.cloudsClose)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.underworldMountainsFar)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.underworldMountainsClose)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.underworldBackgroundStg3)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.underworldCloudsClose)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.underworldCloudsMid)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.underworldCloudsFar)
            {
                if (!MainGameScript2.newGamePlusActive) { Sprite.FlipY = false; }
                else { Sprite.FlipY = true; }
            }
            else if (ObjectTypeX == ObjectType.switchItem)
            {
                // When the global switch for this heart is on, ExplosionHeart runs every frame,
                // moving from the exploding phase to the exploded phase.
                if (_switchNumber == 1 && MainGameScript2.switch1)
                {
                    ExplosionHeart();
                }
                else if (_switchNumber == 2 && MainGameScript2.switch2)
                {
                    ExplosionHeart();
                }
                else if (_switchNumber == 3 && MainGameScript2.switch3)
                {
                    ExplosionHeart();
                }
                else if (_switchNumber == 4 && MainGameScript2.switch4)
                {
                    ExplosionHeart();
                }

                // Hearts always stay in the small list, so code that checks shots against that
                // list can reach them.
                smallObjectList.Add(this);
            }
            else if (ObjectTypeX == ObjectType.pArteriesClose)
            {
                // The clip letter follows the number of switches on, from A with none to E with
                // all four.
                if (counter == 0)
                {
                    Animator.Play("PArteriesCloseA");
                }
                else if (counter == 1)
                {
                    Animator.Play("PArteriesCloseB");
                }
                else if (counter == 2)
                {
                    Animator.Play("PArteriesCloseC");
                }
                else if (counter == 3)
                {
                    Animator.Play("PArteriesCloseD");
                }
                else if (counter == 4)
                {
                    Animator.Play("PArteriesCloseE");
                }

                if (!MainGameScript2.newGamePlusActive) { NormalGravity = true; }
                else { NormalGravity = false; }
            }
            else if (ObjectTypeX == ObjectType.pArteriesMid)
            {
                if (counter == 0)
                {
                    Animator.Play("PArteriesMidA");
                }
                else if (counter == 1)
                {
                    Animator.Play("PArteriesMidB");
                }
                else if (counter == 2)
                {
                    Animator.Play("PArteriesMidC");
                }
                else if (counter == 3)
                {
                    Animator.Play("PArteriesMidD");
                }
                else if (counter == 4)
                {
                    Animator.Play("PArteriesMidE");
                }

                if (!MainGameScript2.newGamePlusActive) { NormalGravity = true; }
                else { NormalGravity = false; }
            }
            else if (ObjectTypeX == ObjectType.pArteriesFar)
            {
                if (counter == 0)
                {
                    Animator.Play("PArteriesFarA");
                }
                else if (counter == 1)
                {
                    Animator.Play("PArteriesFarB");
                }
                else if (counter == 2)
                {
                    Animator.Play("PArteriesFarC");
                }
                else if (counter == 3)
                {
                    Animator.Play("PArteriesFarD");
                }
                else if (counter == 4)
                {
                    Animator.Play("PArteriesFarE");
                }

                if (!MainGameScript2.newGamePlusActive) { NormalGravity = true; }
                else { NormalGravity = false; }
            }
            else if (ObjectTypeX == ObjectType.dragonsDoor)
            {
                // CLOSES THE MOUTH, ACTIVATES TILES IN STAGE TO OPEN THE WAY
                if ((_keepFalling && StateTime > 0.5f) || (HeadNumber == 1 && MainGameScript2.door1 && !_isInTheFloor)
                    || (HeadNumber == 2 && MainGameScript2.door2 && !_isInTheFloor)
                    || (HeadNumber == 3 && MainGameScript2.door3 && !_isInTheFloor)
                    || (HeadNumber == 4 && MainGameScript2.door4 && !_isInTheFloor))
                {
                    // The head closes after trembling for more than 0.5 s, or at once when its
                    // door flag is already set but the head has not closed; ActivateHead sets
                    // _isInTheFloor, so this fires only once.
                    SoundAssets.SoundAssets.PlaySound("dragonMouthCloses");
                    MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                    // Writes the passage tiles next to the head before the door flag is stored.
                    ActivateHead();

                    // The door flag persists the closed state, so a head that is rebuilt later
                    // closes immediately through the condition above.
                    if (HeadNumber == 1)
                    {
                        MainGameScript2.door1 = true;
                    }
                    else if (HeadNumber == 2)
                    {
                        MainGameScript2.door2 = true;
                    }
                    else if (HeadNumber == 3)
                    {
                        MainGameScript2.door3 = true;
                    }
                    else if (HeadNumber == 4)
                    {
                        MainGameScript2.door4 = true;
                    }
                }
                
                // Heads in the upper half are inverted.
                if (PositionY < MainGameScript2.POS_LOWER_WORLD)
                {
                    NormalGravity = false;
                }

                // THIS GIVES STATE BASED ANIMATION TO THE HEAD
                if (_keepFalling == true)
                {
                    // Clip follows state: trembling while _keepFalling, standing until closed, and
                    // then the falling clip through PlayIfLoop.
                    Animator.Play("DragonHeadTrembling");
                }
                else if (_isInTheFloor == false)
                {
                    Animator.Play("DragonHeadStanding");
                }
                else
                {
                    PlayIfLoop("DragonHeadFalling");
                }
            }
            else if (ObjectTypeX == ObjectType.pHeart)
            {
                // The heart's clip advances with the number of switches on, from PHeart1 with none
                // to PHeart5 with all four.
                if (counter == 0)
                {
                    Animator.Play("PHeart1");
                }
                else if (counter == 1)
                {
                    Animator.Play("PHeart2");
                }
                else if (counter == 2)
                {
                    Animator.Play("PHeart3");
                }
                else if (counter == 3)
                {
                    Animator.Play("PHeart4");
                }
                else if (counter == 4)
                {
                    Animator.Play("PHeart5");
                }

                if (!MainGameScript2.newGamePlusActive) { NormalGravity = true; }
                else { NormalGravity = false; }
            }
            // FUNCTIONS FOR AN OBJECT THAT FALLS DOWN
            else if (ObjectTypeX == ObjectType.falling)
            {
                // Chain reaction: a still tile starts shaking when the falling tile one tile
                // further from its floor, in the same column, is already shaking; in the lower
                // half that is at PositionY + 16, and in the upper half at PositionY - 16.
                for (int i = 0, count = objectListFalling.Count; i < count; i++)
                {
                    var stageObject = objectListFalling[i];

                    if (stageObject.ObjectTypeX != ObjectType.falling)
                    {
                        continue;
                    }

                    // Half is decided with an 8-unit margin above POS_LOWER_WORLD.
                    bool lowerWorld = false;
                    if (PositionY >= MainGameScript2.POS_LOWER_WORLD + LogicHelpers.SIXTEEN_PIXELS / 2)
                    {
                        lowerWorld = true;
                    }


                    // Exact float equality works because falling tiles start on tile centres and
                    // stay in place until they fall.
                    if (lowerWorld && stageObject.PositionY == PositionY + LogicHelpers.SIXTEEN_PIXELS ||
                        !lowerWorld && stageObject.PositionY == PositionY - LogicHelpers.SIXTEEN_PIXELS)
                    {
                        if (stageObject.PositionX == PositionX && stageObject.AnimateObject && !AnimateObject)
                        {
                            PrepareToFall();
                            // For example, a tile triggered by its neighbour reaches the 0.5 s
                            // fall threshold 0.05 s sooner than its own StateTime alone would.
                            StateTime += 0.05f; // THIS IS A HACK TO MAKE THE OBJECTS GO AT THE SAME PACE IN GENERAL
                        }
                    }
                }

                // After 0.5 s of shaking, the tile drops and its cell in the Platfs layer is
                // cleared, so it stops blocking the player.
                if (AnimateObject && !_isInTheFloor && !_keepFalling && StateTime > 0.5f)
                {
                    _keepFalling = true;
                    // Take out from the collisions
                    MainGameScript2.SetTileRange(PositionX, PositionY, 1, 1, "Platfs", -1);
                }

                // MakeObjectFall integrates gravity until the tile stops on something.
                if (_keepFalling && !_isInTheFloor)
                {
                    MakeObjectFall(deltaTime, objectListFalling);
                }

                RenderFallingObject();

                // Added once, so every falling tile and torch that has run Update ends up in this
                // list for chain checks and LightNear.
                if (!objectListFalling.Contains(this))
                {
                    objectListFalling.Add(this);
                }
            }
            else if (ObjectTypeX == ObjectType.guillotineDoor)
            {
                // The guillotine alternates: open for 1.5 s, then closing; while closing, the
                // first frame that sees _animationFinished reopens it and clears the flag.
                if (_keepFalling && _animationFinished)
                {
                    _animationFinished = false;
                    _keepFalling = false;
                    StateTime = 0;
                }
                else if (!_keepFalling && StateTime > 1.5f)
                {
                    // Closing hurts the player through the collision switch while _keepFalling is
                    // true.
                    _keepFalling = true;
                    StateTime = 0;
                }
            }
            else if (ObjectTypeX == ObjectType.spikeTrap)
            {
                // Spike trap cycle: stepped on, then spikes out after 0.55 s, retracting after 1.5
                // s, and back to idle once the retract animation has finished.
                if (_lightsOn)
                {
                    if (_keepFalling && StateTime > 1.5f)
                    {
                        _keepFalling = false;
                        StateTime = 0;
                        _hiding = true;
                    }
                    else if (!_keepFalling && _hiding && _animationFinished)
                    {
                        _animationFinished = false;
                        StateTime = 0;
                        _hiding = false;
                        _lightsOn = false;
                    }
                }
                else
                {
                    // Spikes come out only after a step has set _keepFalling and the trap is not
                    // still retracting.
                    if (StateTime > 0.55f && _keepFalling && !_hiding)
                    {
                        _lightsOn = true;
                        StateTime = 0;
                    }
                }
            }
            else if (ObjectTypeX == ObjectType.torch)
            {
                // Lit torches create their particles once and update them each frame.
                if (LightsOn)
                {
                    if (_pixelEffect == null)
                    {
                        bool lowerWorld = false;
                        if (PositionY >= MainGameScript2.POS_LOWER_WORLD)
                        {
                            lowerWorld = true;
                        }
                        _pixelEffect = new Effects.PixelsEffect("WhitePixel", Animator, 5, 100, 0.97f, 2, 20, 0.98f, 5, 2.2f, lowerWorld, true, true);
                        _pixelEffect.PixelColor = NESColors.DarkOrange3;
                    }

                    if (_pixelEffect != null)
                    {
                        _pixelEffect.Update(deltaTime, PositionX, PositionY);
                    }
                }

                // This is to pass the animation collision to the small list for shots collision, I know, it's a hack
                smallObjectList.Add(this);
                // Put on the back of the tile with fire, in case it's not
                float lowestPossible = 0.1f;
                // A z below 0.1 is raised to 0.1; larger values are left as they are.
                if (Animator.transform.position.z < lowestPossible)
                {
                    Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y,
                        lowestPossible);
                }
                // Torches in the upper half are inverted.
                if (PositionY >= MainGameScript2.POS_LOWER_WORLD)
                {
                    NormalGravity = true;
                }
                else
                {
                    NormalGravity = false;
                }

                // Torches join the falling list so that the stage-5 layers can find lit ones
                // through LightNear.
                if (!objectListFalling.Contains(this))
                {
                    objectListFalling.Add(this);
                }
            }
            else if (ObjectTypeX == ObjectType.stg5Close)
            {
                // Stage-5 layers play their lit clip while any lit torch is within 240 in X and
                // 150 in Y.
                bool lightNear = LightNear(objectListFalling);

                if (lightNear)
                {
                    Animator.Play("Stg5OnClose");
                }
                else
                {
                    Animator.Play("Stg5OffClose");
                }
            }
            else if (ObjectTypeX == ObjectType.stg5Far)
            {
                bool lightNear = LightNear(objectListFalling);

                if (lightNear)
                {
                    Animator.Play("Stg5OnFar");
                }
                else
                {
                    Animator.Play("Stg5OffFar");
                }
            }
            else if (ObjectTypeX == ObjectType.stg5Farthest)
            {
                bool lightNear = LightNear(objectListFalling);

                if (lightNear)
                {
                    Animator.Play("Stg5OnFarthest");
                }
                else
                {
                    Animator.Play("Stg5OffFarthest");
                }
            }
            else if (ObjectTypeX == ObjectType.stg5Mid)
            {
                bool lightNear = LightNear(objectListFalling);

                if (lightNear)
                {
                    Animator.Play("Stg5OnMid");
                }
                else
                {
                    Animator.Play("Stg5OffMid");
                }
            }
            else if (ObjectTypeX == ObjectType.rupee || ObjectTypeX == ObjectType.extra_life || ObjectTypeX == ObjectType.item_chicken)
            {
                // Crystals, extra lives and chickens create a particle emitter once; the collision
                // switch hides it when the item is taken.
                if (_pixelEffect == null)
                {
                    bool lowerWorld = false;
                    if (PositionY >= MainGameScript2.POS_LOWER_WORLD)
                    {
                        lowerWorld = true;
                    }
                    _pixelEffect = new Effects.PixelsEffect("WhitePixel", Animator, 2, 40, 0.97f, 8, 0, 0.98f, 8, 2.2f, lowerWorld, true, false);
                    _pixelEffect.PixelColor = NESColors.White;
                }

                if (_pixelEffect != null)
                {
                    _pixelEffect.Update(deltaTime, PositionX, PositionY);
                }
            }
            else if (ObjectTypeX == ObjectType.snowUp)
            {
                // The sprite faces the floor of its half, and the particle direction follows when
                // an emitter exists; emitters come from jumps in the collision switch.
                if (PositionY >= MainGameScript2.POS_LOWER_WORLD)
                {
                    _sprite.FlipY = false;
                    if (_pixelEffect != null) _pixelEffect.GoUp = true;
                }
                else
                {
                    _sprite.FlipY = true;
                    if (_pixelEffect != null) _pixelEffect.GoUp = false;
                }

                if (_pixelEffect != null)
                {
                    _pixelEffect.Update(deltaTime, PositionX, PositionY);
                }
            }
            else if (ObjectTypeX == ObjectType.snowDown)
            {
                // The opposite flip from snowUp in each half.
                if (PositionY >= MainGameScript2.POS_LOWER_WORLD)
                {
                    _sprite.FlipY = true;
                    if (_pixelEffect != null) _pixelEffect.GoUp = true;
                }
                else
                {
                    _sprite.FlipY = false;
                    if (_pixelEffect != null) _pixelEffect.GoUp = false;
                }

                if (_pixelEffect != null)
                {
                    _pixelEffect.Update(deltaTime, PositionX, PositionY);
                }
            }
            else if (ObjectTypeX == ObjectType.bloodUp)
            {
                // Blood follows the same flip rules as snow, bloodUp matching snowUp and bloodDown
                // matching snowDown.
                if (PositionY >= MainGameScript2.POS_LOWER_WORLD)
                {
                    _sprite.FlipY = false;
                    if (_pixelEffect != null) _pixelEffect.GoUp = true;
                }
                else
                {
                    _sprite.FlipY = true;
                    if (_pixelEffect != null) _pixelEffect.GoUp = false;
                }

                if (_pixelEffect != null)
                {
                    _pixelEffect.Update(deltaTime, PositionX, PositionY);
                }
            }
            else if (ObjectTypeX == ObjectType.bloodDown)
            {
                if (PositionY >= MainGameScript2.POS_LOWER_WORLD)
                {
                    _sprite.FlipY = true;
                    if (_pixelEffect != null) _pixelEffect.GoUp = true;
                }
                else
                {
                    _sprite.FlipY = false;
                    if (_pixelEffect != null) _pixelEffect.GoUp = false;
                }

                if (_pixelEffect != null)
                {
                    _pixelEffect.Update(deltaTime, PositionX, PositionY);
                }
            }

            // THIS MOVES THE OBJECTS, MUST BE THE LAST ONE
            if (VelocityX != 0 || VelocityY != 0)
            {
                // Runs after the per-type branches so that velocities set this frame apply now; it
                // starts from the transform, so any PositionX or PositionY change not written to
                // the transform is replaced. For example, VelocityY -300 with a deltaTime of 0.016
                // moves 4.8 down.
                if (Animator != null)
                {
                    PositionX = Animator.transform.position.x;
                    PositionY = Animator.transform.position.y;
                    PositionX += VelocityX * deltaTime;
                    PositionY += VelocityY * deltaTime;
                    Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);
                }
                else if (Sprite != null)
                {
                    PositionX = Sprite.transform.position.x;
                    PositionY = Sprite.transform.position.y;
                    PositionX += VelocityX * deltaTime;
                    PositionY += VelocityY * deltaTime;
                    Sprite.transform.position = new Vector3(PositionX, PositionY, Sprite.transform.position.z);
                }
            }

            // Runs after movement so that the guillotine, spike trap and torch clips match the
            // final state.
            RenderObject();


            // FUNCTIONS FOR COLLISION WITH THE PLAYER
            if (GetRect().Overlaps(player.GetRectForObj()))
            {
                // This switch runs on every frame of overlap, so one-shot effects are guarded by
                // _gotItem or deletion.
                switch (ObjectTypeX)
                {
                    case ObjectType.item_banana:
                        // Five lives at once, with no check against the maximum here.
                        player.LifeCounter.GainLife(5);
                        SoundAssets.SoundAssets.PlaySound("gainLifePlayer");
                        ToBeDeleted = true;
                        MainGameScript2.bananaObtained = true;
                        break;
                    case ObjectType.item_chicken:
                        // A chicken heals when the player is not at full life and not dead;
                        // otherwise it gives 200 points. Either way the pickup is recorded in
                        // chickenObtained.
                        if (!_gotItem)
                        {
                            if (player.LifeCounter.CurrentLifes < player.LifeCounter.MaxLifes && !player.Dead)
                            {
                                player.LifeCounter.GainLife(1);
                                ToBeDeleted = true;
                                SoundAssets.SoundAssets.PlaySound("gainLifePlayer");
                                _gotItem = true;
                            }
                            else
                            {
                                // At full life, the item is replaced by a points animation whose
                                // completion deletes it; the heal path deletes it directly.
                                _gotItem = true;
                                MainGameScript2._score += 200;
                                // The hidden animator returned here is replaced at once by
                                // MakePoints.
                                Animator = Helpers.HideAnimatorUsingZ(Animator);
                                GameObject go = GameObject.Find("200");
                                MakePoints(go, "200");
                                SoundAssets.SoundAssets.PlaySound("gainLifePlayer");
                            }
                            // Throws if ObjectStageAndPosition was never set to a key the
                            // dictionary accepts.
                            MainGameScript2.chickenObtained[ObjectStageAndPosition] = true;
                            _pixelEffect.HideAll();
                        }
                        break;
                    case ObjectType.extra_life:
                        // Super lives are capped at 10; at the cap, the item stays and can be
                        // taken later.
                        if (player.SuperLifeCounter.CurrentLifes < 10 && !_gotItem)
                        {
                            Animator = Helpers.HideAnimatorUsingZ(Animator);
                            player.SuperLifeCounter.GainLife(1);
                            SoundAssets.SoundAssets.PlaySound("1up");
                            GameObject go = GameObject.Find("200");
                            MakePoints(go, "1up");
                            _gotItem = true;
                            _pixelEffect.HideAll();
                        }
                        break;
                    case ObjectType.stg4Item1:
                        MainGameScript2.item1 = true;
                        ToBeDeleted = true;
                        SoundAssets.SoundAssets.PlaySound("rupee");
                        break;
                    case ObjectType.stg4Item2:
                        MainGameScript2.item2 = true;
                        ToBeDeleted = true;
                        SoundAssets.SoundAssets.PlaySound("rupee");
                        break;
                    case ObjectType.stg4Item3:
                        MainGameScript2.item3 = true;
                        ToBeDeleted = true;
                        SoundAssets.SoundAssets.PlaySound("rupee");
                        break;
                    case ObjectType.stg4Item4:
                        MainGameScript2.item4 = true;
                        ToBeDeleted = true;
                        SoundAssets.SoundAssets.PlaySound("rupee");
                        break;
                    case ObjectType.itemHeartContainer:
                        // Changes the static maximum, so every use of Player.MAX_LIFES afterwards
                        // sees 6, including the core refill in UpdateCore.
                        Player.MAX_LIFES = 6;
                        player.Counter = new Counter(Player.MAX_LIFES);
                        player.LifeCounter.GainLife(6);
                        ToBeDeleted = true;
                        SoundAssets.SoundAssets.PlaySound("gainLifePlayer");
                        MainGameScript2.heartObtained = true;
                        break;
                    case ObjectType.itemInfinityLifes:
                        // Fills super lives to their maximum and turns on infinite lives, both on
                        // the player and in the static flag.
                        player.SuperLifeCounter.CurrentLifes = player.SuperLifeCounter.MaxLifes;
                        player.InfinityLifes = true;
                        ToBeDeleted = true;
                        SoundAssets.SoundAssets.PlaySound("1up");
                        MainGameScript2.infinityLifes = true;
                        break;
                    case ObjectType.rupee:
                        if (!_gotItem)
                        {
                            // A crystal gives 1000 points once and is recorded in
                            // cristalsObtained.
                            MainGameScript2._score += 1000;
                            SoundAssets.SoundAssets.PlaySound("rupee");
                            Animator = Helpers.HideAnimatorUsingZ(Animator);
                            GameObject go = GameObject.Find("200");
                            MakePoints(go, "1000");
                            _gotItem = true;
                            MainGameScript2.cristalsObtained[ObjectStageAndPosition] = true;
                            _pixelEffect.HideAll();
                        }
                        break;
                    case ObjectType.spikes:
                        // BeingHit runs on every frame of overlap; any invulnerability is up to
                        // the player.
                        player.BeingHit(1, true);
                        break;
                    case ObjectType.lavaElemental:
                        player.BeingHit(1, true);
                        // Lava also sets ElementalDamage to 2 on the player.
                        player.ElementalDamage = 2;
                        break;
                    case ObjectType.ice:
                        player.IsInIce = true;
                        break;
                    case ObjectType.snowUp:
                        // While the player jumps on snow, the old emitter is hidden and a new one
                        // is created every frame of overlap.
                        if (player.PlayerState == Player.PlayerStates.Jumping)
                        {
                            if (_pixelEffect != null)
                            {
                                _pixelEffect.HideAll();
                            }
                            _pixelEffect = new Effects.PixelsEffect("WhitePixel", -0.12f, 5, 40, 0.97f, 5, 20, 0.98f, 5, 0.1f, true, false, true);
                            _pixelEffect.PixelColor = NESColors.White;
                        }
                        player.IsInSnow = true;
                        break;
                    case ObjectType.snowDown:
                        if (player.PlayerState == Player.PlayerStates.Jumping)
                        {
                            if (_pixelEffect != null)
                            {
                                _pixelEffect.HideAll();
                            }
                            _pixelEffect = new Effects.PixelsEffect("WhitePixel", -0.12f, 5, 40, 0.97f, 5, 20, 0.98f, 5, 0.1f, true, false, true);
                            _pixelEffect.PixelColor = NESColors.Red4;
                        }
                        player.IsInSnow = true;
                        break;
                    case ObjectType.bloodUp:
                        if (player.PlayerState == Player.PlayerStates.Jumping)
                        {
                            if (_pixelEffect != null)
                            {
                                _pixelEffect.HideAll();
                            }
                            _pixelEffect = new Effects.PixelsEffect("WhitePixel", -0.12f, 5, 120, 0.97f, 5, 20, 0.98f, 2, 0.1f, true, false, true);
                            _pixelEffect.PixelColor = NESColors.Red1;
                        }
                        player.IsInBlood = true;
                        break;
                    case ObjectType.bloodDown:
                        if (player.PlayerState == Player.PlayerStates.Jumping)
                        {
                            if (_pixelEffect != null)
                            {
                                _pixelEffect.HideAll();
                            }
                            _pixelEffect = new Effects.PixelsEffect("WhitePixel", -0.12f, 5, 120, 0.97f, 5, 20, 0.98f, 2, 0.1f, true, false, true);
                            _pixelEffect.PixelColor = NESColors.Red1;
                        }
                        player.IsInBlood = true;
                        break;
                    case ObjectType.slipperyTerrain:
                        player.IsInSlipping = true;
                        break;
                    // Guillotine platf object logic
                    case ObjectType.guillotineDoor:
                        // The guillotine hurts only while closing; an open door is harmless.
                        if (_keepFalling)
                        {
                            player.BeingHit(1, true);
                        }
                        break;
                    case ObjectType.spikeTrap:
                        // The first step arms the trap and restarts its timer; once the spikes are
                        // out, touching it hurts.
                        if (!_keepFalling && !_lightsOn)
                        {
                            _keepFalling = true;
                            StateTime = 0;
                        }
                        else if (_lightsOn)
                        {
                            player.BeingHit(1, true);
                        }
                        break;
                    case ObjectType.dragonsDoor:
                        // Heads 1 and 2 tremble when the player moves left, and heads 3 and 4 when
                        // the player moves right; StateTime is reset on every frame of overlap, so
                        // the 0.5 s close only counts after contact ends with _keepFalling still
                        // set.
                        if (AnimateObject && !_isInTheFloor)
                        {
                            if (_headNumber == 1 || _headNumber == 2)
                            {
                                if (player.VelocityX < 0)
                                {
                                    _keepFalling = true;
                                    StateTime = 0;
                                }
                                else
                                {
                                    _keepFalling = false;
                                    StateTime = 0;
                                }
                            }
                            else if (HeadNumber == 3 || HeadNumber == 4)
                            {
                                if (player.VelocityX > 0)
                                {
                                    _keepFalling = true;
                                    StateTime = 0;
                                }
                                else
                                {
                                    _keepFalling = false;
                                    StateTime = 0;
                                }
                            }
                        }
                        break;
                    case ObjectType.falling:
                        // The player must be grounded and more than 15 units past the tile's
                        // centre on the side away from the floor, meaning standing on top in
                        // either gravity.
                        if (player.NormalGravity)
                        {
                            // Player is in lower world
                            if (player.PositionY > PositionY + LogicHelpers.SIXTEEN_PIXELS - 1 && player.Grounded && !AnimateObject && !_isInTheFloor)
                            {
                                PrepareToFall();
                                SoundAssets.SoundAssets.PlaySound("blockVibrates");
                                MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                            }
                        }
                        // Player is in the upper world
                        else if (!player.NormalGravity && player.PositionY < PositionY - LogicHelpers.SIXTEEN_PIXELS + 1 && player.Grounded && !AnimateObject && !_isInTheFloor)
                        {
                            // Upper half mirror: the player must be more than 15 units below the
                            // centre, with inverted gravity.
                            PrepareToFall();
                            SoundAssets.SoundAssets.PlaySound("blockVibrates");
                            MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                        }

                        break;
                    case ObjectType.checkpoint:
                        // Activates once per visit: it needs the object activated and the player
                        // alive, then stores the position the idle check in Update compares
                        // against, and saves the game.
                        if (!_checkpointActive && _objectActive && player.LifeCounter.CurrentLifes != 0)
                        {
                            _checkpointActive = true;
                            MainGameScript2._checkpoint = new Vector2(PositionX - 8, PositionY);

                            // Lives are copied into the statics before SaveGame, so the save holds
                            // the current counts.
                            UpdateThingsForSaving(player);

                            MainGameScript2.SaveGame();
                            SoundAssets.SoundAssets.PlaySound("checkpoint");
                            Animator.Play("CheckPointActivated");
                        }
                        else if (_checkpointActive) // This is for when the checkpoint object reactivates again if we come back at it later
                        {
                            // A checkpoint that is still active shows its activated clip again on
                            // contact, after Update switched it back to idle.
                            Animator.Play("CheckPointActivated");
                        }

                        break;
                }
            }
        }

        private bool LightNear(List<StageObject> objectListFalling)
        {
            // Scans the list for the first lit torch within 240 in X and 150 in Y; only torches
            // that have run Update are in the list.
            bool result = false;
            foreach (StageObject light in objectListFalling)
            {
                // Stops at the first match, and an empty list gives false.
                if (light.ObjectTypeX == ObjectType.torch && light.LightsOn && Math.Abs(light.PositionX - PositionX) < 240
                    && Math.Abs(light.PositionY - PositionY) < 150)
                {
                    result = true;
                    break;
                }
               
            }

            return result;
        }

        private void RenderObject()
        {
            // Gravity follows the half of the map, and the clip follows the open or closing state;
            // the handler is reassigned each frame.
            if (ObjectTypeX == ObjectType.guillotineDoor)
            {
                if (PositionY >= MainGameScript2.POS_LOWER_WORLD)
                {
                    NormalGravity = true;
                }
                else
                {
                    NormalGravity = false;
                }

                if (_keepFalling)
                {
                    // The closing sound plays once per cycle, and only while the door is within
                    // 216 by 120 of the camera.
                    if (!_alreadySounded && Math.Abs(MainGameScript2.actualCameraX - PositionX) < 216 && Math.Abs(MainGameScript2.actualCameraY - PositionY) < 120)
                    {
                        SoundAssets.SoundAssets.PlaySound("spikesOutGuillotineOut", 0.5f);
                        _alreadySounded = true;
                    }
                    PlayIfLoop("Door A Closing");

                    // _animationFinished is set when any clip finishes, and the guillotine branch
                    // in Update reads it.
                    Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                }
                else
                {
                    _alreadySounded = false;
                    PlayIfLoop("Door A Opening");
                    Animator.AnimationCompleted = (x, y) =>
                        {
                            _animationFinished = true;
                        };
                }
            }
            else if (ObjectTypeX == ObjectType.spikeTrap)
            {
                // The clip depends on two flags: lit and pressed shows spikes appearing, lit and
                // released shows spikes disappearing, unlit and released shows the switch
                // prepared, and unlit and pressed shows the switch pushed.
                if (PositionY >= MainGameScript2.POS_LOWER_WORLD)
                {
                    NormalGravity = true;
                }
                else
                {
                    NormalGravity = false;
                }

                // The sound plays once as the spikes come out, and the flag is cleared while they
                // retract.
                if (_lightsOn)
                {
                    if (_keepFalling)
                    {
                        if (!_alreadySounded)
                        {
                            _alreadySounded = true;
                            SoundAssets.SoundAssets.PlaySound("spikesOutGuillotineOut");
                        }
                        PlayIfLoop("Spikes Appearing");

                        Animator.AnimationCompleted = (x, y) =>
                            {
                                _animationFinished = true;
                            };
                    }
                    else
                    {
                        _alreadySounded = false;
                        PlayIfLoop("Spikes Disappearing");

                        Animator.AnimationCompleted = (x, y) =>
                            {
                                _animationFinished = true;
                            };
                    }
                }
                else
                {
                    if (!_keepFalling)
                    {
                        PlayIfLoop("Switch Prepared");

                        Animator.AnimationCompleted = (x, y) =>
                            {
                                _animationFinished = true;
                            };
                    }
                    else
                    {
                        PlayIfLoop("Switch Pushed");
                        Animator.AnimationCompleted = (x, y) =>
                            {
                                _animationFinished = true;
                            };
                    }
                }
            }
            else if (ObjectTypeX == ObjectType.torch)
            {
                // Plays the lit or unlit clip every frame.
                if (_lightsOn)
                {
                    Animator.Play("Fire A Lights On");
                }
                else
                {
                    Animator.Play("Fire A Lights Off");
                }
            }
        }

        /// <summary>
        /// This makes the lights on when it's a torch.
        /// </summary>
        /// <param name="x">Position x of the torch</param>
        /// <param name="y">Position y of the torch</param>
        public void LightsOnMethod(float x, float y)
        {
            // The area is centred on the torch; the range starts 13 tiles left and 7 tiles below
            // it, with the size given in tiles.
            MainGameScript2.SetTileRange(x - TORCH_TILES_WIDTH_X * LogicHelpers.SIXTEEN_PIXELS, y - TORCH_TILES_WIDTH_Y * LogicHelpers.SIXTEEN_PIXELS,
                        TORCH_TILES_WIDTH_X * 2 + 1, TORCH_TILES_WIDTH_Y * 2 + 1, "MakeUpTorchs", -1);
        }

        private void UpdateThingsForSaving(Player player)
        {
            // Copies both life counters into statics that SaveGame stores.
            MainGameScript2._superLifesStatic = player.SuperLifeCounter.CurrentLifes;
            MainGameScript2.normalLifesInCheckPoint = player.LifeCounter.CurrentLifes;
        }

        private void RenderFallingObject()
        {
            // Until it is triggered, the tile stays invisible but follows its position, so it
            // appears in the right place.
            if (!_animateObject)
            {
                Sprite.gameObject.SetActive(false);
                Sprite.transform.position = new Vector3(PositionX, PositionY, Sprite.transform.position.z);
                return;
            }
            else
            {
                Sprite.gameObject.SetActive(true);
            }

            // Horizontal shake offset added to the drawn position only; the logical position does
            // not change.
            int move = 0;

            // STOP THE STUFTTERING
            if (!_keepFalling)
            {
                // Shaking happens only while waiting to drop; free fall is drawn without the
                // offset.
                move = MoveFalling(StateTime);
            }

            // Our sprite
            Sprite.transform.position = new Vector3(PositionX + move, PositionY, Sprite.transform.position.z);

            // Tiles in the upper half are drawn upside down.
            if (PositionY > MainGameScript2.POS_LOWER_WORLD)
            {
                Sprite.FlipY = false;
            }
            else
            {
                // Flip it if needed
                Sprite.FlipY = true;
            }
        }

        private int MoveFalling(float stateTime)
        {
            // The offset repeats -1, 0, 1, 2, 1, 0 every 6/32 s (about 0.19 s); for example,
            // StateTime 0.1 gives 3.2, truncated to 3, which maps to 2.
            int move = (int)(stateTime * 32) % 6;

            // The branches map the steps 0 to 5 onto that sequence, with 4 and 5 going back down
            // through 5 - move.
            if (move < 1)
            {
                move = -1;
            }
            else if (move >= 1 && move < 3)
            {
                move -= 1;
            }
            else if (move >= 3 && move < 4)
            {
                move = 2;
            }
            else if (move >= 4)
            {
                move = 5 - move;
            }

            return move;
        }

        /// <summary>
        /// This is the falling of the structure, used by the falling floor base for stage, the general one.
        /// </summary>
        private void MakeObjectFall(float deltaTime, List<StageObject> objectList)
        {
            // Gravity of 720 per second squared toward the floor of the tile's half: positive Y in
            // the upper half, and negative in the lower half.
            if (PositionY < MainGameScript2.POS_LOWER_WORLD)
            {
                VelocityY += 720 * deltaTime;
            }
            else
            {
                VelocityY += -720 * deltaTime;
            }

            // The collision helper is expected to zero VelocityY on contact; a zero afterwards is
            // treated as having landed.
            Collisions.CheckCollisionWallsGeneral(deltaTime, this);

            // Landing is checked only on the frame the vertical speed is zero.
            if (VelocityY == 0)
            {
                for (int i = 0, count = objectList.Count; i < count; i++)
                {
                    var stageObject = objectList[i];

                    if (stageObject.ObjectTypeX != ObjectType.falling)
                    {
                        continue;
                    }

                    // The loop goes through falling tiles in list order: one that is not landed
                    // and lies 16 to 32 lower in the same column ends it with _isInTheFloor false;
                    // every falling tile visited before that one sets _isInTheFloor, shakes the
                    // screen and adds dust at this tile.
                    if (stageObject.PositionY <= PositionY - LogicHelpers.SIXTEEN_PIXELS
                        && stageObject.PositionY >= PositionY - LogicHelpers.SIXTEEN_PIXELS * 2 && stageObject.PositionX == PositionX
                        && !stageObject._isInTheFloor)
                    {
                        _isInTheFloor = false;
                        break;
                    }

                    // Collide with floor
                    _isInTheFloor = true;
                    MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                    // Dust sits 8 under the tile, or 8 over it in New Game Plus.
                    float displace = -8;
                    if (MainGameScript2.newGamePlusActive)
                    {
                        displace = 8;
                    }
                    new DustEffect("Dust", PositionX, PositionY + displace, 0.01f, true, !MainGameScript2.newGamePlusActive, true);
                }

                // Falling stops in both cases; a tile resting on an unlanded tile keeps its visual
                // and can be triggered again by the chain check.
                _keepFalling = false;
                _animateObject = false;

                // The tile is written back into Platfs at its new cell, with the stage-specific ID
                // for its kind.
                if (AnimationTileID == IDEnum.ID.fallingTile1)
                {
                    MainGameScript2.SetTileRange(PositionX, PositionY, 1, 1,
                        "Platfs", IDEnum.GetTileID(MainGameScript2._stageNumberStatic, IDEnum.ID.fallingTile1));

                    // In the upper half the written tile also gets FlipY; the cell is found by
                    // integer division of the position by the tile size.
                    if (PositionY < MainGameScript2.POS_LOWER_WORLD)
                    {
                        MainGameScript2.SetTileFlags((int)(PositionX / LogicHelpers.SIXTEEN_PIXELS), (int)(PositionY / LogicHelpers.SIXTEEN_PIXELS),
                            "Platfs", true, tk2dTileFlags.FlipY);
                    }
                }
                else if (AnimationTileID == IDEnum.ID.fallingTile2)
                {
                    MainGameScript2.SetTileRange(PositionX, PositionY, 1, 1,
                        "Platfs", IDEnum.GetTileID(MainGameScript2._stageNumberStatic, IDEnum.ID.fallingTile2));

                    if (PositionY < MainGameScript2.POS_LOWER_WORLD)
                    {
                        MainGameScript2.SetTileFlags((int)(PositionX / LogicHelpers.SIXTEEN_PIXELS), (int)(PositionY / LogicHelpers.SIXTEEN_PIXELS),
                            "Platfs", true, tk2dTileFlags.FlipY);
                    }
                }

                // Only tiles that reached the floor are removed, since the written tile now
                // represents them.
                if (_isInTheFloor)
                {
                    ToBeDeleted = true;
                }
            }
        }

        private void PrepareToFall()
        {
            // Starts the 0.5 s shake that Update counts before the tile drops.
            AnimateObject = true;
            StateTime = 0;
        }

        private void MakePoints(GameObject obj, string animation)
        {
            // Replaces the item's animator with a copy of the points template, playing the given
            // clip at the item's position.
            Animator = obj.GetComponent<tk2dSpriteAnimator>();
            Animator = UnityEngine.Object.Instantiate(Animator, new Vector3(PositionX, PositionY, Animator.transform.position.z),
                Animator.transform.rotation);
            Animator.Play(animation);

            // Drifts at 10 per second, up in the lower half and down in the upper half, through
            // Update's velocity step.
            if (PositionY > MainGameScript2.POS_LOWER_WORLD)
            {
                VelocityY = 10;
            }
            else
            {
                VelocityY = -10;
            }

            // Deletion waits for the points clip to finish; the handler calls HideAll, so it needs
            // _pixelEffect to exist, which the item branches of Update create.
            Animator.AnimationCompleted = (x, y) =>
                {
                    ToBeDeleted = true;
                    _pixelEffect.HideAll();
                };
        }

        /// <summary>
        /// This closes the head we are dealing with at the moment and places the stage tiles
        /// that open the way next to it.
        /// </summary>
        private void ActivateHead()
        {
            // Closes the head so that the trigger in Update does not fire again.
            _keepFalling = false;
            _isInTheFloor = true;
            int finalTile;

            // We add here the new stage tile to be placed
            finalTile = 205;

            // The write starts 32 below the head, or at its level in New Game Plus.
            float displace = -32;
            if (MainGameScript2.newGamePlusActive)
            {
                displace = 0;
            }

            // Heads 3 and 4 write a block 2 wide and 3 high starting two tiles to the left; the
            // others start one tile to the right. For example, at X 400 that is X 400 - 2 tiles or
            // X 400 + 1 tile.
            if (_headNumber == 3 || _headNumber == 4)
            {
                // The setted tiles are two left up
                MainGameScript2.SetTileRange(PositionX - LogicHelpers.SIXTEEN_PIXELS * 2, PositionY + displace,
                    2, 3, "Platfs", finalTile);
            }
            else
            {
                // The setted tiles are two blocks right up
                MainGameScript2.SetTileRange(PositionX + LogicHelpers.SIXTEEN_PIXELS, PositionY + displace,
                    2, 3, "Platfs", finalTile);
            }

        }

        private void ExplodeArteries()
        {
            // First artery pass, second to fourth, activate false and vanish
            if (_switchPaint && (ExplosionNumber == MainGameScript2.explosionNumber || MainGameScript2.superExplosionTime > 100))
            {
                // Plays when the shared counter reaches this tile's number, or when the super
                // timer passes 100, which makes every waiting artery go at once.
                _synchroActive = false; // stop synchronicer
                Animator.Play("EffectArteryExplosion");
                Animator.AnimationCompleted = (x, y) =>
                    {
                        DeactivateBlood();
                    };
            }
            else if (_switchPaint)
            {
                // Super explosions delete all arteries at the same time, this is to avoid crashes and let them reset suddenly
                MainGameScript2.superExplosionTime += 0.01f;

                // Each artery still waiting adds 0.01 per frame, so with 250 of them the timer
                // gains 2.5 per frame, and the counter steps about every frame.
                MainGameScript2.explosionTime += 0.01f;

                // When the step timer passes 2, the shared counter moves one place in the
                // direction ExplosionHeart chose.
                if (MainGameScript2.explosionTime > 2)
                {
                    // On first artery explosion, all of them are reset to be going up
                    if (MainGameScript2.countUp)
                    {
                        // Counting up wraps past NUMBER_OF_ARTERIES to 0.
                        MainGameScript2.explosionNumber++;

                        if (MainGameScript2.explosionNumber > NUMBER_OF_ARTERIES)
                        {
                            MainGameScript2.explosionNumber = 0;
                        }
                    }
                    // And at the beginning of the second set of arteries, all reset to be also going up
                    else
                    {
                        // Counting down wraps below 0 to NUMBER_OF_ARTERIES.
                        MainGameScript2.explosionNumber--;
                        if (MainGameScript2.explosionNumber < 0)
                        {
                            MainGameScript2.explosionNumber = NUMBER_OF_ARTERIES; // AMOUNT OF TILES FOR HEART
                        }
                    }

                    MainGameScript2.explosionTime = 0;
                }
            }
        }

        private void ExplosionHeart()
        {
            // First phase, until the explosion clip completes: shake the screen, play the clip,
            // and set up the artery sequence; the second phase runs while _switchPaint is false.
            if (_switchPaint)
            {
                MainGameScript2.ActivateScreenShake(0.3f, 0.01f);
                Animator.Play("HeartAExplosion"); // start explosion animation

                // Clearing _switchPaint on completion sends later calls to the exploded phase.
                Animator.AnimationCompleted = (x, y) =>
                {
                    _switchPaint = false;
                };

                // Resetting the super timer gives the arteries of this layer a fresh sequence
                // before they all go at once.
                MainGameScript2.superExplosionTime = 0;
                // This are the four hearts
                if (_switchNumber == 1 || _switchNumber == 2)
                {
                    // Hearts 1 and 2 run the sequence up from 0, and hearts 3 and 4 run it down
                    // from the top.
                    MainGameScript2.explosionNumber = 0;
                    MainGameScript2.countUp = true;
                    if (_switchNumber == 1)
                    {
                        HideLayer(0.8f, "Artery1");
                    }
                    else
                    {
                        HideLayer(0.8f, "Artery2");
                    }
                }
                else
                {
                    // Starts at the wrap value, so counting down covers the whole range.
                    MainGameScript2.explosionNumber = NUMBER_OF_ARTERIES; // AMOUNT TOTAL OF TILES IN HEART ARTERY LAYER
                    MainGameScript2.countUp = false;

                    if (_switchNumber == 3)
                    {
                        HideLayer(0.8f, "Artery3");
                    }
                    else
                    {
                        HideLayer(0.8f, "Artery4");
                    }
                }
            }
            else
            {
                // Deletes the heart's blocks and shakes once, then holds the exploded clip.
                if (!_alreadyExploded)
                {
                    MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                    _alreadyExploded = true;

                    // The block deletion is chosen by SwitchNumber.
                    MainGameScript2.DeleteAppropriateBlocks(SwitchNumber);
                }


                Animator.Play("HeartAExploded");
            }
        }

        private static void HideLayer(float distance, string layer)
        {
            // Finds the layer by its GameObject name and sets its transform z to the given
            // distance, then sets the z of the layer's data entry with the same name to 0; both
            // must exist under that name.
            var layerAffected = MainGameScript2.TileMap.Layers
                       .Where(x => x.gameObject.name == layer)
                       .FirstOrDefault();
            layerAffected.gameObject.transform.position = new Vector3(layerAffected.gameObject.transform.position.x,
                layerAffected.gameObject.transform.position.y, distance);
            // The map data copy is changed as well as the transform.
            MainGameScript2.TileMap.data.Layers.Where(x => x.name == layer).FirstOrDefault().z = 0;

        }

        /// <summary>
        /// Meteor for stage 5.
        /// </summary>
        /// <param name="deltaTime"></param>
        /// <param name="player"></param>
        private void ManageMeteor(float deltaTime, Player player)
        {
            // Waits for the static flag; on the first frame after that, it places the meteor 300
            // above the player, so a player at Y 500 puts it at 800.
            if (MainGameScript2._activateMeteor)
            {
                if (_objectState == 0)
                {
                    // Placement follows the player at that one moment; after that, the meteor
                    // falls straight down.
                    PositionX = player.PositionX;
                    PositionY = player.PositionY + 300;
                    Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);
                    // Falls at 200 per second, with no acceleration.
                    VelocityY = -200;
                    _objectState = 1;
                }

                PositionX = Animator.transform.position.x;
                PositionY = Animator.transform.position.y;
                PositionX += VelocityX * deltaTime;
                PositionY += VelocityY * deltaTime;
                Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);
                // FUNCTIONS FOR COLLISION WITH THE PLAYER
                if (GetRect().Overlaps(player.GetRectForGettingHit()))
                {
                    // Uses the player's hit box, and hits on every frame of overlap.
                    player.BeingHit(1, true);
                }

                // Removed once it falls below Y 100.
                if (PositionY < 100)
                {
                    ToBeDeleted = true;
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Set by ActivateObject only for templates without an animator; scroll, cloud, mountain
        /// and falling branches use it without a null check.
        /// </summary>
        public tk2dSprite Sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public tk2dSpriteAnimator Effect
        {
            get { return _effect; }
            set { _effect = value; }
        }

        /// <summary>
        /// Target of the core's approach; it must be set before the first UpdateCore, which reads
        /// it in state 0.
        /// </summary>
        public float GoToX
        {
            get { return _goToX; }
            set { _goToX = value; }
        }

        public float GoToY
        {
            get { return _goToY; }
            set { _goToY = value; }
        }

        /// <summary>
        /// Leave both factors at -1 for non-parallax objects, because Update uses that to decide
        /// culling.
        /// </summary>
        public float ParallaxXFactor
        {
            get { return _parallaxXFactor; }
            set { _parallaxXFactor = value; }
        }

        public float ParallaxYFactor
        {
            get { return _parallaxYFactor; }
            set { _parallaxYFactor = value; }
        }

        /// <summary>
        /// Must match the world the layer is drawn in, because it picks the camera Y reference and
        /// the visible gravity.
        /// </summary>
        public bool ParallaxInNormalWorld
        {
            get { return _parallaxInNormalWorld; }
            set { _parallaxInNormalWorld = value; }
        }

        public bool IsTileWithAnimation
        {
            get { return _isTileWithAnimation; }
            set { _isTileWithAnimation = value; }
        }

        /// <summary>
        /// Read at activation and on every tileAnimation update, so changing it after activation
        /// changes the artery checks but not the template.
        /// </summary>
        public IDEnum.ID AnimationTileID
        {
            get { return _animationTileID; }
            set { _animationTileID = value; }
        }

        public bool Rotated90
        {
            get { return _rotated90; }
            set { _rotated90 = value; }
        }

        public bool FlippedY
        {
            get { return _flippedY; }
            set { _flippedY = value; }
        }

        public bool FlippedX
        {
            get { return _flippedX; }
            set { _flippedX = value; }
        }

        /// <summary>
        /// Read by every per-type branch; changing it after activation leaves the visual copied
        /// from the old template.
        /// </summary>
        public ObjectType ObjectTypeX
        {
            get { return _objectType; }
            set { _objectType = value; }
        }

        /// <summary>
        /// Number between 1-4 standing for each one of the dragon heads of the level.
        /// </summary>
        public int HeadNumber
        {
            get { return _headNumber; }
            set { _headNumber = value; }
        }

        /// <summary>
        /// Number between 1-4 standing for each one the switches of the level.
        /// </summary>
        public int SwitchNumber
        {
            get { return _switchNumber; }
            set { _switchNumber = value; }
        }

        /// <summary>
        /// This is to store which shot hits us, so we don't see the graphic twice.
        /// </summary>
        public Shot WasHitWithThis
        {
            get { return _wasHitWithThis; }
            set { _wasHitWithThis = value; }
        }

        /// <summary>
        /// Writing true starts a breakable explosion, a dragon head check or a falling tile's
        /// shake, depending on the type.
        /// </summary>
        public bool AnimateObject
        {
            get { return _animateObject; }
            set { _animateObject = value; }
        }

        public bool IsTileHidden
        {
            get { return _isTileHidden; }
            set { _isTileHidden = value; }
        }

        /// <summary>
        /// Layer of the tile, matched with the number of the switch that makes it explode.
        /// </summary>
        public int TileLayer
        {
            get { return _tileLayer; }
            set { _tileLayer = value; }
        }

        /// <summary>
        /// This controls the step of the explosion for the objects.
        /// </summary>
        public int ExplosionNumber
        {
            get { return _explosionNumber; }
            set { _explosionNumber = value; }
        }

        /// <summary>
        /// X initial position of the dragon so the up/down animations for picking items play correctly.
        /// </summary>
        public float DragonInitX
        {
            get { return _dragonInitX; }
            set { _dragonInitX = value; }
        }

        /// <summary>
        /// Y initial position of the dragon so the up/down animations for picking items play correctly.
        /// </summary>
        public float DragonInitY
        {
            get { return _dragonInitY; }
            set { _dragonInitY = value; }
        }

        /// <summary>
        /// Must equal the number of copies laid side by side; a wrong count makes the jump leave
        /// gaps or overlaps.
        /// </summary>
        public int ParallaxElementsInX
        {
            get { return _parallaxElementsInX; }
            set { _parallaxElementsInX = value; }
        }

        public int ParallaxElementsInY
        {
            get { return _parallaxElementsInY; }
            set { _parallaxElementsInY = value; }
        }

        /// <summary>
        /// Width of one looping element, used both for the edge test and for the jump size.
        /// </summary>
        public float ScrollWidth
        {
            get { return _scrollWidth; }
            set { _scrollWidth = value; }
        }

        public float ScrollHeight
        {
            get { return _scrollHeight; }
            set { _scrollHeight = value; }
        }

        /// <summary>
        /// Enables wrap-around in X; the matching element count and size must be set too.
        /// </summary>
        public bool LoopParallaxInX
        {
            get { return _loopParallaxInX; }
            set { _loopParallaxInX = value; }
        }
        public bool LoopParallaxInY
        {
            get { return _loopParallaxInY; }
            set { _loopParallaxInY = value; }
        }

        /// <summary>
        /// Besides the torch and spike trap logic, LightNear reads this on torches found in the
        /// falling list.
        /// </summary>
        public bool LightsOn
        {
            get { return _lightsOn; }
            set { _lightsOn = value; }
        }

        #endregion

        /// <summary>
        /// State of the object at the moment.
        /// </summary>
        public enum State
        {
            /// <summary>
            /// The only member; it does not vary.
            /// </summary>
            Object    // It's for debugging
        }

        /// <summary>
        /// ObjectType indicates what kind of object we are using.
        /// </summary>
        public enum ObjectType
        {
            /// <summary>
            /// Values are implicit and assigned by position starting at 0, so inserting a member in
            /// the middle changes the value of every member after it.
            /// </summary>
            item_apple,
            item_banana,
            item_chicken,
            checkpoint,
            item_jump,
            // ITEM CRYSTAL
            rupee,
            race_start,
            race_finish,
            spikes,
            lavaElemental,
            extra_life,
            core_monk,
            ice,
            snowUp,
            snowDown,
            breakableLightning,
            core_cloud,
            lightOfHope,
            bloodUp,
            bloodDown,
            falling,
            switchDoor1,
            switchItem,
            dragonsDoor,
            breakableFire,
            breakableIce,
            breakableRun,
            core_demon,
            bushes,
            torch,
            guillotineDoor,
            spikeTrap,
            slipperyTerrain,
            escapeFromHere,
            fire,
            tileAnimation,
            itemInfinityLifes,
            smokeParallax,
            castle,
            bushesFar,
            bushesMedium,
            bushesClose,
            houseFireFar,
            houseFireClose,
            treeClose,
            treeFar,
            skyStg1,
            underworldRocks,
            underworldTreentaclesMid,
            underworldTreentaclesFar,
            underworldSky,
            explodingHouse,
            meteor,
            scrollTreeTop1,
            scrollTreeTop2,
            scrollTreeTrunk1,
            scrollTreeTrunk2,
            scrollBush1,
            scrollBush2,
            scrollBackground,
            scrollTreeTopUnderworld1,
            scrollTreeTopUnderworld2,
            scrollTreeTrunkUnderworld1,
            scrollTreeTrunkUnderworld2,
            scrollBushUnderworld1,
            scrollBushUnderworld2,
            scrollBackgroundUnderworld,
            moon,
            skyEclipse,
            skyBackgroundStg3,
            auroraBoreal,
            mountainsFar,
            mountainsClose,
            snowingClose,
            snowingFar,
            cloudsFar,
            cloudsMid,
            cloudsClose,
            underworldBackgroundStg3,
            underworldMountainsClose,
            underworldMountainsFar,
            underworldCloudsFar,
            underworldCloudsMid,
            underworldCloudsClose,
            lavaBackground,
            underworldLavaBackground,
            pDioramaA,
            pDioramaB,
            pDioramaC,
            pDioramaD,
            pHeart,
            pBG,
            pArteriesClose,
            pArteriesMid,
            pArteriesFar,
            pScrollStg4,
            stg4Item1,
            stg4Item2,
            stg4Item3,
            stg4Item4,
            itemHeartContainer,
            SBBlackSun,
            SBBlackSunEffect,
            SBBackground,
            stg5Close,
            stg5Mid,
            stg5Far,
            stg5Farthest,
            core_baduk,
            tileExplosion,
        }
    }
}
