/*
 * Runs a boss fight built from cloned tk2d sprite animators: a body, two arms, a head, fins, two
 * tails drawn as Bézier curves, and five jewels that act as weak points. BeginUpdate ticks the
 * timers and the jewel flicker. FlowBoss is the per-frame logic: it runs TailsMovement and one
 * FlowState branch, moves the tails, and returns an integer signal from 1 to 4 for the caller to
 * act on. CollisionVsBossesByType and BeingHit turn matching shots into jewel damage and life
 * loss, and BossCollisionBoxes hurts the player. RenderBoss reads the same State and flags, and
 * its animation-complete callbacks set the flags FlowBoss waits on.
 */
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;
using UnityEngine;
namespace Assets.Scripts.Bosses
{
    /// <summary>
    /// All boss state lives in fields shared by the logic methods (FlowBoss, TailsMovement, the
    /// collision methods) and the render methods. Many bool fields are handshake flags: a render
    /// callback sets them when a clip ends, and FlowBoss reads and clears them.
    /// </summary>
    public class SuperBaduk : Boss
    {
        /// <summary>
        /// The five jewel weak points. A hit jewel flickers and is immune for 1.8 s. Fire, ice,
        /// blood and lightning break on one hit and decide which attacks Transition can pick. The
        /// dark jewel can only be hit during the laser, or while _keepBlackJewelActivated is set.
        /// </summary>
        private Jewel _lightningJewel;
        private Jewel _fireJewel;
        private Jewel _iceJewel;
        private Jewel _bloodJewel;
        private Jewel _darkJewel;
        /// <summary>
        /// Index of the next recorded position that the Explosion flow replays; it is reset to 0
        /// before each replay.
        /// </summary>
        private int _tilesCounter;
        /// <summary>
        /// Counts 2-second ticks in LaserPrepare. The laser can only fire once the count reaches 3,
        /// and the count stops growing after 4.
        /// </summary>
        private int _homingBallsCounter;
        /// <summary>
        /// While set, the dark jewel flickers, renders and can be hit outside the Laser flow.
        /// LaserPrepare clears it once the laser starts charging.
        /// </summary>
        private bool _keepBlackJewelActivated;
        /// <summary>
        /// Makes the charge sound of a hand attack play once per attack; it is cleared when the
        /// attack moves to its After state.
        /// </summary>
        private bool _soundPlayed;
        /// <summary>
        /// Phase clock for the wobble in DoTheater. It advances half a unit per second, so the sine
        /// repeats every 2 seconds.
        /// </summary>
        private float _sineTime;
        float _dashVelocity = 500.0f;
        /// <summary>
        /// Set when a fairy dash damages the dark jewel. LaserPrepare reads it before clearing it,
        /// so a dash that just landed a hit does not also start the cutscene.
        /// </summary>
        private bool _fairyJustDamagedMe;
        bool _alreadySound;
        /// <summary>
        /// Number of balls in each tail strip. Every tail array is created with this length, and
        /// DrawBalls spreads the balls over the whole curve, so changing it changes ball spacing,
        /// not curve shape.
        /// </summary>
        int _tailLength = 20;
        /// <summary>
        /// Curve data for the two tails. The constructor places both tips relative to the back
        /// tail's base.
        /// </summary>
        Tail _backTail = new Tail();
        Tail _frontTail = new Tail();
        /// <summary>
        /// Offsets from the boss position to each tail's fixed base. The front base sits _origX to
        /// the right and the back base _origX to the left, both _origY below the boss (above in new
        /// game plus).
        /// </summary>
        float _origX = 49.0f;
        float _origY = 124.0f;
        /// <summary>
        /// Set by the Intro clip's completion callback in RenderBoss; FlowBoss leaves the intro
        /// once it is set.
        /// </summary>
        private bool _animationFinished;
        /// <summary>
        /// Depth of each hand. The arm, forearm and jewel of that side are placed a thousandth or
        /// two on either side of it, so each side keeps a fixed layering.
        /// </summary>
        private float _zOfRightHand = 0.407f;
        private float _zOfLeftHand = -0.594f;
        /// <summary>
        /// Shared sprite for the hand explosions, the laser charge and beam, and the eye effects;
        /// RenderEffect picks the clip from State.
        /// </summary>
        tk2dSpriteAnimator _effect;
        /// <summary>
        /// The three pieces of the laser-clash cutscene; ChangePositionLaser lays them out from
        /// TheaterSceneMoveInX.
        /// </summary>
        tk2dSpriteAnimator _effectLaserIntro1, _effectLaserIntro2, _effectLaserIntro3;
        tk2dSpriteAnimator _tailEffect;
        tk2dSpriteAnimator _gemEffect;
        tk2dSpriteAnimator _head;
        tk2dSpriteAnimator _rightArm;
        tk2dSpriteAnimator _rightForeArm;
        tk2dSpriteAnimator _rightHand;
        tk2dSpriteAnimator _leftArm;
        tk2dSpriteAnimator _leftForeArm;
        tk2dSpriteAnimator _leftHand;
        tk2dSpriteAnimator _lowerBody;
        tk2dSpriteAnimator _fin;
        /// <summary>
        /// Ball strips for each tail, a filled copy and an outline copy. All four arrays have
        /// _tailLength entries and are indexed together.
        /// </summary>
        tk2dSpriteAnimator[] _tailBallsBlackFront;
        tk2dSpriteAnimator[] _tailBallsWhiteFront;
        tk2dSpriteAnimator _tailSpadeFront;
        tk2dSpriteAnimator[] _tailBallsBlackBack;
        tk2dSpriteAnimator[] _tailBallsWhiteBack;
        tk2dSpriteAnimator _tailSpadeBack;
        /// <summary>
        /// Set after the tail balls have been turned on once. TurnEverythingOff never touches them,
        /// so they stay active from then on.
        /// </summary>
        bool _tailsActivated;
        /// <summary>
        /// Step 0 to 4 of AttackWithTail. It is shared by both tails, so only one strike cycle runs
        /// at a time.
        /// </summary>
        int _tailAttackState;
        /// <summary>
        /// Selects a tail in TailsMovement. In phase 1 the selected tail strikes while the other
        /// sways. In phases 2 and 3 it hovers and charges while the other strikes. It flips at each
        /// phase change.
        /// </summary>
        bool _useBackTail;
        bool _attackWithTails;
        /// <summary>
        /// Sway direction shared by both tails in DancingTail.
        /// </summary>
        bool _danceToTheRight;
        /// <summary>
        /// TailsMovement phase: 0 settle and sway, 1 single strikes, 2 hover over the player, 3
        /// charge and fire. It is reset to 0 on every call in which the player is on the boss's own
        /// gravity side.
        /// </summary>
        int _tailGeneralState;
        /// <summary>
        /// Requests the spade charge clip. It is set on entering phase 3 and cleared by that clip's
        /// completion callback.
        /// </summary>
        bool _tailActivateEffect;
        /// <summary>
        /// Marks that the current phase-3 charge has already sent signal 4, so the signal fires
        /// once per charge.
        /// </summary>
        bool _goToNextLightning;
        /// <summary>
        /// Seconds the player has stayed on the gravity side opposite the boss. The TailsMovement
        /// phase timers run on it and reset it at each phase change.
        /// </summary>
        float _timeInLowerWorld;
        /// <summary>
        /// Handshake flags. The hand sprites' AnimationCompleted callbacks set them, FlowBoss reads
        /// them to end attack stages and clears them, and the arm render methods read them to pick
        /// clips.
        /// </summary>
        bool _leftHandAnimationComplete;
        bool _rightHandAnimationComplete;
        bool _bothHandsAnimationComplete;
        /// <summary>
        /// While set, RenderEffect shows _effect, and BossCollisionBoxes counts the effect as a hit
        /// box during hand attacks. It is cleared when the clip ends, or when a jewel breaks
        /// mid-attack.
        /// </summary>
        bool _activateEffect;
        /// <summary>
        /// Makes the two-hand attack send signal 1 once per attack.
        /// </summary>
        bool _alreadyAttacked;
        /// <summary>
        /// Set when the dark jewel's appearing clip ends; LaserPrepare waits for it before charging
        /// the laser.
        /// </summary>
        bool _darkJewelProducesAChange;
        /// <summary>
        /// Set by completion callbacks: the eye clips on _effect during Explosion and Implosion
        /// preparation, and the head's breaking or recovering clips once the blood jewel is broken.
        /// </summary>
        bool _eyeAnimationComplete;
        /// <summary>
        /// Set when the tail charge clip ends; phase 3 of TailsMovement fires its lightning signal
        /// on it.
        /// </summary>
        bool _effectAnimationComplete;
        bool _effectAnimationCompleteTail;
        /// <summary>
        /// Number of tail lightning signals sent so far. Once it is above 3, phase 3 returns the
        /// tails to phase 0 instead of phase 2.
        /// </summary>
        int _tailLightningCount;
        /// <summary>
        /// Timer for the sway flip in DancingTail. It advances at the top of every FlowBoss call,
        /// even when Update is false.
        /// </summary>
        float _stateTimeOtherTail;
        /// <summary>
        /// Timer for the timed steps of AttackWithTail.
        /// </summary>
        float _stateTimeAttackTail;
        /// <summary>
        /// Makes the strike sound play once per strike.
        /// </summary>
        bool _spikeSounded;
        /// <summary>
        /// Rebuilt on each Transition with the attack codes that the intact jewels allow.
        /// </summary>
        List<int> _possibleAttacks = new List<int>();
        /// <summary>
        /// Player positions recorded during Implosion, one every 0.2 s. Explosion then replays them
        /// in order, sending signal 2 with each one.
        /// </summary>
        List<Vector2> _tilesToBreak = new List<Vector2>();
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public SuperBaduk(float startX, float startY, int maxLifes)
        {
            // Clears the cutscene flag and lets the fairy dash do damage again. Both are static,
            // so each new boss starts from a known state.
            MainGameScript2.fairyStopDashing = false;
            MainGameScript2.fairyDoesDamage = true;
            // GameObject.Find only returns active objects, so an active object named SuperBaduk
            // must exist in the scene. Its animator becomes the body and the template that every
            // part is cloned from.
            GameObject auxiliarMonsterObject = GameObject.Find("SuperBaduk");
            Animator = auxiliarMonsterObject.GetComponent<tk2dSpriteAnimator>();
            Animator.gameObject.SetActive(true);
            Animator.Play("Appearing");
            // New game plus flips the vertical sense: the boss does not use normal gravity, and
            // every vertical tail offset below uses + where the base game uses -.
            if (MainGameScript2.newGamePlusActive)
            {
                NormalGravity = false;
            }
            // The jewels must exist before CreatePartsSuperBaduk(ref Jewel) runs, since that
            // overload writes into jewel.Animator.
            _lightningJewel = new Jewel();
            _fireJewel = new Jewel();
            _iceJewel = new Jewel();
            _darkJewel = new Jewel();
            _bloodJewel = new Jewel();
            // Each part is a clone of the body at the same x and y. The z offset is the only
            // difference, and it fixes the part's layering relative to the body and the other
            // parts.
            CreatePartsSuperBaduk(ref _head, -0.001f);

            CreatePartsSuperBaduk(ref _rightArm, 0.409f);
            CreatePartsSuperBaduk(ref _rightForeArm, 0.408f);
            CreatePartsSuperBaduk(ref _rightHand, _zOfRightHand);
            CreatePartsSuperBaduk(ref _fireJewel, _zOfRightHand - 0.001f);

            // Be responsible of the attack effects
            CreatePartsSuperBaduk(ref _effect, -0.105f);
            CreatePartsSuperBaduk(ref _effectLaserIntro1, -0.105f);
            CreatePartsSuperBaduk(ref _effectLaserIntro2, -0.104f);
            CreatePartsSuperBaduk(ref _effectLaserIntro3, -0.106f);
            CreatePartsSuperBaduk(ref _gemEffect, -0.106f);
            CreatePartsSuperBaduk(ref _tailEffect, -0.105f);

            CreatePartsSuperBaduk(ref _leftArm, _zOfLeftHand + 0.002f);
            CreatePartsSuperBaduk(ref _leftForeArm, _zOfLeftHand + 0.001f);
            CreatePartsSuperBaduk(ref _leftHand, _zOfLeftHand);
            CreatePartsSuperBaduk(ref _iceJewel, _zOfLeftHand - 0.001f);
            CreatePartsSuperBaduk(ref _lowerBody, 0.002f);
            CreatePartsSuperBaduk(ref _fin, 0.001f);
            CreatePartsSuperBaduk(ref _lightningJewel, 0.0016f);
            CreatePartsSuperBaduk(ref _darkJewel, -0.001f);
            CreatePartsSuperBaduk(ref _bloodJewel, -0.09f);

            // Tail strips of 20 balls each, stepped in z. Each spade gets a z just below its own
            // strip's balls.
            CreateTail(ref _tailBallsBlackBack, 0.004f);
            CreateTail(ref _tailBallsWhiteBack, 0.005f);
            CreatePartsSuperBaduk(ref _tailSpadeBack, 0.003f);
            CreateTail(ref _tailBallsBlackFront, 0.0014f);
            CreateTail(ref _tailBallsWhiteFront, 0.0015f);
            CreatePartsSuperBaduk(ref _tailSpadeFront, 0.0013f);

            // Position and size are read from the body after it has started the Appearing clip;
            // the width is trimmed by 5.
            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5.0f;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = false;
            // Example in the base game with the boss at (1000, 500): front base (1049, 376), back
            // base (951, 376), back tip (851, 316), front tip (961, 336), back start tangent (971,
            // 346), back end tangent (871, 286). Both tips are offset from the back base.
            if (!MainGameScript2.newGamePlusActive)
            {

                _frontTail.OriginalPositionX = PositionX + _origX;
                _frontTail.OriginalPositionY = PositionY - _origY;
                _backTail.OriginalPositionX = PositionX - _origX;
                _backTail.OriginalPositionY = PositionY - _origY;
                _backTail.PositionX = _backTail.OriginalPositionX - 100.0f;
                _backTail.PositionY = _backTail.OriginalPositionY - 60.0f;
                _frontTail.PositionX = _backTail.OriginalPositionX + 10.0f;
                _frontTail.PositionY = _backTail.OriginalPositionY - 40.0f;
                _backTail.StartTangentX = _backTail.OriginalPositionX + 20.0f;
                _backTail.StartTangentY = _backTail.OriginalPositionY - 30.0f;
                _frontTail.StartTangentX = _frontTail.OriginalPositionX + 20.0f;
                _frontTail.StartTangentY = _frontTail.OriginalPositionY - 30.0f;
                _backTail.EndTangentX = _backTail.PositionX + 20.0f;
                _backTail.EndTangentY = _backTail.PositionY - 30.0f;
                _frontTail.EndTangentX = _frontTail.PositionX + 20.0f;
                _frontTail.EndTangentY = _frontTail.PositionY - 30.0f;

            }
            else
            {


                _frontTail.OriginalPositionX = PositionX + _origX;
                _frontTail.OriginalPositionY = PositionY + _origY;
                _backTail.OriginalPositionX = PositionX - _origX;
                _backTail.OriginalPositionY = PositionY + _origY;
                _backTail.PositionX = _backTail.OriginalPositionX - 100.0f;
                _backTail.PositionY = _backTail.OriginalPositionY + 60.0f;
                _frontTail.PositionX = _backTail.OriginalPositionX + 10.0f;
                _frontTail.PositionY = _backTail.OriginalPositionY + 40.0f;
                _backTail.StartTangentX = _backTail.OriginalPositionX + 20.0f;
                _backTail.StartTangentY = _backTail.OriginalPositionY + 30.0f;
                _frontTail.StartTangentX = _frontTail.OriginalPositionX + 20.0f;
                _frontTail.StartTangentY = _frontTail.OriginalPositionY + 30.0f;
                _backTail.EndTangentX = _backTail.PositionX + 20.0f;
                _backTail.EndTangentY = _backTail.PositionY + 30.0f;
                _frontTail.EndTangentX = _frontTail.PositionX + 20.0f;
                _frontTail.EndTangentY = _frontTail.PositionY + 30.0f;
            }
            // LifeCounter feeds BeingHit, the CurrentLifes checks in the collision code, and the
            // cutscene trigger in LaserPrepare.
            LifeCounter = new Counter(maxLifes);
            BossType = BossEnemyType.SuperBaduk;
            BigEnemy = true;
        }

        /// <summary>
        /// Position handed to the caller with signals 2 and 3: either the player position just
        /// recorded, or the recorded position being replayed.
        /// </summary>
        public Vector2 PlayerPositionImplosion { get; set; }

        /// <summary>
        /// Advances the timers every frame and runs the jewel flicker. The dark jewel only flickers
        /// while it can be hit; otherwise its damage mark is cleared every frame, so it reappears
        /// without one.
        /// </summary>
        public override void BeginUpdate(float deltaTime)
        {
            StateTime += deltaTime;
            InvincibilityTime += deltaTime;
            TimeOutOfGround += deltaTime;
            FlickerAJewel(_lightningJewel, deltaTime);
            FlickerAJewel(_fireJewel, deltaTime);
            FlickerAJewel(_iceJewel, deltaTime);
            FlickerAJewel(_bloodJewel, deltaTime);
            if (FlowState == FlowStates.Laser || _keepBlackJewelActivated)
            {
                FlickerAJewel(_darkJewel, deltaTime);
            }
            else
            {
                _darkJewel.GotDamage = false;
            }
            TimeDebug += deltaTime;
        }

        /// <summary>
        /// After a hit, GotDamage stays set for 1.8 s and the jewel blinks. Toggle starts at 1, so
        /// the jewel shows, hides for one call, then shows for the next five calls as Toggle counts
        /// 5 down to 0; one call in six is hidden. With no damage, Toggle is reset to 1 and the
        /// jewel is shown if the boss is rendering. RenderJewels also reads Toggle.
        /// </summary>
        void FlickerAJewel(Jewel jewel, float deltaTime)
        {
            jewel.Timer += deltaTime;
            // The 1.8 s window is also the jewel's immunity: CheckIfJewelReceivesDamage refuses
            // hits while GotDamage is set.
            if (jewel.Timer > 1.8f)
            {
                jewel.GotDamage = false;
            }
            if (jewel.GotDamage)
            {
                if (jewel.Toggle <= 0)
                {
                    jewel.Animator.gameObject.SetActive(false);
                    jewel.Toggle = 5;
                }
                else
                {
                    jewel.Animator.gameObject.SetActive(true);
                    jewel.Toggle--;
                }
            }
            else if (Animator != null && Render)
            {
                jewel.Toggle = 1;
                jewel.Animator.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Clones the body animator at the body's x and y with a z offset, starts the Appearing
        /// clip, and hides the clone until a render method activates it.
        /// </summary>
        void CreatePartsSuperBaduk(ref tk2dSpriteAnimator animator, float zRelativePosition)
        {
            animator = Object.Instantiate(Animator,
                new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + zRelativePosition),
                Animator.transform.rotation);
            animator.Play("Appearing");
            animator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Same as above, but stores the clone in the jewel's Animator; the Jewel object must
        /// already exist.
        /// </summary>
        void CreatePartsSuperBaduk(ref Jewel jewel, float zRelativePosition)
        {
            jewel.Animator = Object.Instantiate(Animator,
                new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + zRelativePosition),
                Animator.transform.rotation);
            jewel.Animator.Play("Appearing");
            jewel.Animator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Builds a strip of _tailLength clones. Ball i gets an extra -0.0000001 × i in z, so every
        /// ball has its own depth and the strip keeps a stable order.
        /// </summary>
        void CreateTail(ref tk2dSpriteAnimator[] animator, float zRelativePosition)
        {
            animator = new tk2dSpriteAnimator[_tailLength];
            for (int i = 0; i < animator.Length; i++)
            {
                animator[i] = Object.Instantiate(Animator,
                    new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + zRelativePosition - 0.0000001f * i),
                    Animator.transform.rotation);
                animator[i].Play("Appearing");
                animator[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Starts the 1.8 s flicker and immunity and takes one point of Life, never going below 0;
        /// reaching 0 marks the jewel destroyed. A jewel with Life 1 breaks on its first hit. A
        /// jewel restored by the laser still has Life 0, so it breaks again on its next hit.
        /// </summary>
        void JewelBeingHit(Shot shot, Jewel jewel)
        {
            jewel.GotDamage = true;
            jewel.Timer = 0;
            if (jewel.Life > 0)
            {
                jewel.Life--;
            }
            if (jewel.Life == 0)
            {
                jewel.Destroyed = true;
            }
        }

        /// <summary>
        /// A hit counts only if the shot's rect overlaps the jewel sprite's full bounds and the
        /// jewel is neither in its damage window nor destroyed.
        /// </summary>
        bool CheckIfJewelReceivesDamage(Shot shot, Jewel jewel)
        {
            return shot.GetRect().Overlaps(GetRectForAnimator(jewel.Animator)) && !jewel.GotDamage && !jewel.Destroyed;
        }

        /// <summary>
        /// Routes a player shot to the one jewel its type can damage: sonic boom to blood,
        /// lightning potion to lightning, fairy dash to dark, and the ice-fire potion to fire or
        /// ice depending on its state. The branches form an else-if chain, so a shot damages at
        /// most one jewel per call. Nothing happens while the boss is dying.
        /// </summary>
        public override void CollisionVsBossesByType(Shot shot)
        {
            if (Dying) return;

            // Ordinary jewel hits take a life only while more than one remains, so the last life
            // can only go to a fairy dash on the dark jewel, whose branch calls BeingHit without
            // that check. Example: at 2 lives, a sonic boom on the blood jewel leaves 1; later
            // jewel hits still break jewels but leave that 1 life.
            if (shot.ShotType == Shot.Type.SonicBoomPlayer && CheckIfJewelReceivesDamage(shot, _bloodJewel) && FlowState != FlowStates.Laser)
            {
                shot.Collided = true;
                shot.CollisionHappenedHere = true;
                shot.InflictedDamage = true;
                JewelBeingHit(shot, _bloodJewel);
                if (LifeCounter.CurrentLifes > 1)
                {
                    BeingHit(shot);
                }
                // A broken blood jewel restarts the head's breaking clip through
                // _eyeAnimationComplete. If it breaks mid-implosion or mid-explosion, the eye
                // effect is also switched off.
                if (_bloodJewel.Destroyed)
                {
                    _eyeAnimationComplete = false;
                    if (FlowState == FlowStates.Implosion || FlowState == FlowStates.Explosion)
                    {
                        _activateEffect = false;
                    }
                }
            }
            else if (shot.ShotType == Shot.Type.LightningPotion && CheckIfJewelReceivesDamage(shot, _lightningJewel) && FlowState != FlowStates.Laser)
            {
                shot.Collided = true;
                shot.CollisionHappenedHere = true;
                shot.InflictedDamage = true;
                JewelBeingHit(shot, _lightningJewel);
                if (LifeCounter.CurrentLifes > 1)
                {
                    BeingHit(shot);
                }
            }
            else if (shot.ShotType == Shot.Type.FairyDash && CheckIfJewelReceivesDamage(shot, _darkJewel) &&
                     (FlowState == FlowStates.Laser || _keepBlackJewelActivated))
            {
                // fairyDoesDamage is a static switch. The dark jewel is revived with 5 Life right
                // after each hit, so it never stays destroyed, and only its 1.8 s immunity limits
                // how often the dash can land.
                if (MainGameScript2.fairyDoesDamage)
                {
                    shot.Collided = true;
                    shot.CollisionHappenedHere = true;
                    shot.InflictedDamage = true;
                    JewelBeingHit(shot, _darkJewel);
                    _darkJewel.Destroyed = false;
                    _darkJewel.Life = 5;
                    BeingHit(shot);
                    _fairyJustDamagedMe = true;
                }
            }
            else if (shot.ShotType == Shot.Type.IceFirePotion &&
                     (shot.ShotState == Shot.State.NormalFire ||
                      (shot.ShotState == Shot.State.Changing && shot.PreviousState == Shot.State.NormalIce && FlowState != FlowStates.Laser)) &&
                     CheckIfJewelReceivesDamage(shot, _fireJewel))
            {
                // A fire-state shot hits the fire jewel. Outside the laser, a shot that is
                // changing away from ice also counts as fire; the ice branch below mirrors this.
                shot.Collided = true;
                shot.CollisionHappenedHere = true;
                shot.InflictedDamage = true;
                JewelBeingHit(shot, _fireJewel);
                if (LifeCounter.CurrentLifes > 1)
                {
                    BeingHit(shot);
                }
                // Breaking the fire jewel sets the right-hand flag to whether a HandFire attack is
                // running. It sets the two-hand flag so HandsFireIce can leave its attack state,
                // and stops the explosion effect of any fire attack.
                if (_fireJewel.Destroyed)
                {
                    _rightHandAnimationComplete = FlowState == FlowStates.HandFire && State == States.HandFireAttack;
                    _bothHandsAnimationComplete = true;
                    if (FlowState == FlowStates.HandFire || FlowState == FlowStates.HandsFireIce)
                    {
                        _activateEffect = false;
                    }
                }
            }
            else if (shot.ShotType == Shot.Type.IceFirePotion &&
                     (shot.ShotState == Shot.State.NormalIce ||
                      (shot.ShotState == Shot.State.Changing && shot.PreviousState == Shot.State.NormalFire && FlowState != FlowStates.Laser)) &&
                     CheckIfJewelReceivesDamage(shot, _iceJewel))
            {
                shot.Collided = true;
                shot.CollisionHappenedHere = true;
                shot.InflictedDamage = true;
                JewelBeingHit(shot, _iceJewel);
                if (LifeCounter.CurrentLifes > 1)
                {
                    BeingHit(shot);
                }
                // Mirror of the fire case for the ice jewel and the left hand.
                if (_iceJewel.Destroyed)
                {
                    _leftHandAnimationComplete = FlowState == FlowStates.HandIce && State == States.HandIceAttack;
                    _bothHandsAnimationComplete = true;
                    if (FlowState == FlowStates.HandIce || FlowState == FlowStates.HandsFireIce)
                    {
                        _activateEffect = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a sprite's world rect from its transform position plus its sprite bounds, which
        /// are relative to it. Example: position (100, 50), bounds center (0, 20), extents (30, 20)
        /// gives x 70, y 50, size 60 × 40.
        /// </summary>
        Rect GetRectForAnimator(tk2dSpriteAnimator jewel)
        {
            Vector3 position = jewel.transform.position;
            Bounds bounds = jewel.Sprite.GetBounds();
            Rect rect = new Rect();
            rect.x = position.x + bounds.center.x - bounds.extents.x;
            rect.y = position.y + bounds.center.y - bounds.extents.y;
            rect.width = bounds.size.x;
            rect.height = bounds.size.y;
            return rect;
        }

        /// <summary>
        /// Same rect shrunk by 10 on every side, used for the hand and effect hit boxes. Example:
        /// 120 × 80 bounds give 100 × 60.
        /// </summary>
        Rect GetRectForAnimator2(tk2dSpriteAnimator jewel)
        {
            Vector3 position = jewel.transform.position;
            Bounds bounds = jewel.Sprite.GetBounds();
            Rect rect = new Rect();
            rect.x = position.x + bounds.center.x - bounds.extents.x + 10.0f;
            rect.y = position.y + bounds.center.y - bounds.extents.y + 10.0f;
            rect.width = bounds.size.x - 20.0f;
            rect.height = bounds.size.y - 20.0f;
            return rect;
        }

        /// <summary>
        /// Shrunk by 10 at left and right and by 42 at top and bottom, giving a thinner box for the
        /// laser beam. Example: 300 × 120 bounds give 280 × 36.
        /// </summary>
        Rect GetRectForAnimator3(tk2dSpriteAnimator jewel)
        {
            Vector3 position = jewel.transform.position;
            Bounds bounds = jewel.Sprite.GetBounds();
            Rect rect = new Rect();
            rect.x = position.x + bounds.center.x - bounds.extents.x + 10.0f;
            rect.y = position.y + bounds.center.y - bounds.extents.y + 42.0f;
            rect.width = bounds.size.x - 20.0f;
            rect.height = bounds.size.y - 84.0f;
            return rect;
        }

        /// <summary>
        /// Shrunk by 20 on every side, used for the tail spades. Example: 64 × 64 bounds give 24 ×
        /// 24.
        /// </summary>
        Rect GetRectForAnimator4(tk2dSpriteAnimator jewel)
        {
            Vector3 position = jewel.transform.position;
            Bounds bounds = jewel.Sprite.GetBounds();
            Rect rect = new Rect();
            rect.x = position.x + bounds.center.x - bounds.extents.x + 20.0f;
            rect.y = position.y + bounds.center.y - bounds.extents.y + 20.0f;
            rect.width = bounds.size.x - 40.0f;
            rect.height = bounds.size.y - 40.0f;
            return rect;
        }

        /// <summary>
        /// Plays the hurt sound and takes one life, or two for a fairy dash, the second only if any
        /// remain. The value LostLife returns decides death. Example: at 3 lives a dash leaves 1;
        /// at 1 life a dash takes the last one, skips the second, and Die runs.
        /// </summary>
        public override void BeingHit(Shot shot)
        {
            SoundAssets.SoundAssets.PlaySound("bossHurt");
            int lifesLeft = 0;
            if (shot.ShotType == Shot.Type.FairyDash)
            {
                // The fairy takes two lifes
                lifesLeft = LifeCounter.LostLife();
                if (LifeCounter.CurrentLifes > 0)
                {
                    lifesLeft = LifeCounter.LostLife();
                }
            }
            else
            {
                lifesLeft = LifeCounter.LostLife();
            }
            if (lifesLeft <= 0)
            {
                Die();
            }
        }

        /// <summary>
        /// Hurts the player on contact, except during the intro. The hands, effect and laser only
        /// hurt while the player is on the boss's gravity side (normal gravity in the base game,
        /// the other side in new game plus). The spades hurt on either side.
        /// </summary>
        protected override void BossCollisionBoxes(Player player)
        {
            if (State == States.Intro) return;

            Rect playerRect = player.GetRectForGettingHit();
            // A living player more than 215 units left of the camera X takes the 6-point hit with
            // extra flags, whatever the state.
            if (player.PositionX < MainGameScript2.actualCameraX - 215.0f && !player.Dead)
            {
                player.BeingHit(6, false, true);
            }
            if ((player.NormalGravity && !MainGameScript2.newGamePlusActive) || (!player.NormalGravity && MainGameScript2.newGamePlusActive))
            {
                if (State == States.HandFireAttack)
                {
                    // The hand itself only hurts on its clip's last frame, index Length - 1 (frame
                    // 7 of an 8-frame clip); otherwise the explosion effect hurts while it is
                    // shown. ElementalDamage is 2 for fire and 3 for ice.
                    if (playerRect.Overlaps(GetRectForAnimator2(_rightHand)) && _rightHand.CurrentFrame == _rightHand.CurrentClip.frames.Length - 1)
                    {
                        player.BeingHit(1, false);
                        player.ElementalDamage = 2;
                    }
                    else if (playerRect.Overlaps(GetRectForAnimator2(_effect)) && _activateEffect)
                    {
                        player.BeingHit(1, false);
                        player.ElementalDamage = 2;
                    }
                }
                else if (State == States.HandIceAttack)
                {
                    if (playerRect.Overlaps(GetRectForAnimator2(_leftHand)) && _leftHand.CurrentFrame == _leftHand.CurrentClip.frames.Length - 1)
                    {
                        player.BeingHit(1, false);
                        player.ElementalDamage = 3;
                    }
                    else if (playerRect.Overlaps(GetRectForAnimator2(_effect)) && _activateEffect)
                    {
                        player.BeingHit(1, false);
                        player.ElementalDamage = 3;
                    }
                }
                else if (State == States.LaserDoing && playerRect.Overlaps(GetRectForAnimator3(_effect)))
                {
                    // The laser hits for 6 and turns the player to face right.
                    player.FacesRight = true;
                    player.WillFaceRight = true;
                    player.BeingHit(6, false);
                }
            }
            // Spades use the box inset by 20. Because of the else-if, at most one spade hit lands
            // per call.
            if (playerRect.Overlaps(GetRectForAnimator4(_tailSpadeBack)))
            {
                player.BeingHit(1, false);
            }
            else if (playerRect.Overlaps(GetRectForAnimator4(_tailSpadeFront)))
            {
                player.BeingHit(1, false);
            }
        }

        /// <summary>
        /// Moves each tail's tip, and the control point next to it, by its velocity. The base and
        /// its tangent stay put, so the curve bends from a fixed root. It runs at the end of
        /// FlowBoss after the tail logic has set velocities, and is skipped while the cutscene
        /// runs.
        /// </summary>
        void UpdateTails(float deltaTime)
        {
            _frontTail.PositionX += _frontTail.VelocityX * deltaTime;
            _frontTail.PositionY += _frontTail.VelocityY * deltaTime;
            _frontTail.EndTangentX += _frontTail.VelocityX * deltaTime;
            _frontTail.EndTangentY += _frontTail.VelocityY * deltaTime;
            _backTail.PositionX += _backTail.VelocityX * deltaTime;
            _backTail.PositionY += _backTail.VelocityY * deltaTime;
            _backTail.EndTangentX += _backTail.VelocityX * deltaTime;
            _backTail.EndTangentY += _backTail.VelocityY * deltaTime;
        }

        // ------------------------------------ Attack Methods --------------------------------------------

        void AttackWithTail(Player player, Tail tail, float deltaTime)
        {
            // Five-step strike. Step 0 locks the player's position as the target. Step 1 runs
            // MoveTowardsAndStopUsingTail with its flag set for 0.2 s. Step 2 plays the spike
            // sound once and keeps moving with the flag cleared until both velocity parts are
            // zero. Step 3 returns to a rest point 30 left of and 90 below the base (above in new
            // game plus). Step 4 holds still for 0.5 s, then goes back to step 0. The step and
            // timer are shared fields, so the tail passed in can change between calls.
            _stateTimeAttackTail += deltaTime;
            if (_tailAttackState == 0)
            {
                _spikeSounded = false;
                tail.ObjectiveX = player.PositionX;
                tail.ObjectiveY = player.PositionY;
                _tailAttackState++;
                _stateTimeAttackTail = 0;
            }
            else if (_tailAttackState == 1)
            {
                MoveTowardsAndStopUsingTail(tail, tail.ObjectiveX, tail.ObjectiveY, true, 400f, Align.center);
                if (_stateTimeAttackTail > 0.2f)
                {
                    _tailAttackState++;
                }
            }

            else if (_tailAttackState == 2)
            {
                if (!_spikeSounded)
                {
                    SoundAssets.SoundAssets.PlaySound("spikesOutGuillotineOut");
                    _spikeSounded = true;
                }
                MoveTowardsAndStopUsingTail(tail, tail.ObjectiveX, tail.ObjectiveY, false, 400f, Align.center);
                // Zero velocity on both axes is treated as arrival.
                if (tail.VelocityX == 0 && tail.VelocityY == 0)
                {
                    _tailAttackState++;
                }
            }
            else if (_tailAttackState == 3)
            {
                if (!MainGameScript2.newGamePlusActive)
                {
                    MoveTowardsAndStopUsingTail(tail, tail.OriginalPositionX - 30, tail.OriginalPositionY - 90, false, 400f, Align.center);
                }
                else
                {
                    MoveTowardsAndStopUsingTail(tail, tail.OriginalPositionX - 30, tail.OriginalPositionY + 90, false, 400f, Align.center);
                }
                if (tail.VelocityX == 0 && tail.VelocityY == 0)
                {
                    _tailAttackState++;
                    _stateTimeAttackTail = 0;
                }
            }
            else if (_tailAttackState == 4)
            {
                tail.VelocityX = 0;
                tail.VelocityY = 0;
                if (_stateTimeAttackTail > 0.5f)
                {
                    _tailAttackState = 0;
                }
            }
        }

        /// <summary>
        /// Sways a tail horizontally at 100 units per second, flipping direction each time the
        /// shared timer passes 1 s. Both tails share the direction and the timer, so they sway
        /// together.
        /// </summary>
        void DancingTail(Tail tail)
        {
            if (_stateTimeOtherTail > 1)
            {
                _danceToTheRight = !_danceToTheRight;
                _stateTimeOtherTail = 0;
            }

            if (_danceToTheRight)
            {
                tail.VelocityX = 100.0f; tail.VelocityY = 0;
            }
            else
            {
                tail.VelocityX = -100.0f; tail.VelocityY = 0;
            }
        }

        /// <summary>
        /// Runs the tails' cycle while the player is on the gravity side opposite the boss, and
        /// resets it to phase 0 on the boss's side. Phase 0 settles the tails and sways them for 2
        /// s. Phase 1 lets one tail strike for 2 more seconds. Phase 2 hovers the other tail over
        /// the player for 3 s while the first keeps striking. Phase 3 holds it still and sends
        /// signal 4 when its charge clip ends, then goes back to phase 2 or, after more than 3
        /// charges, to phase 0. Returns 4 or 0.
        /// </summary>
        int TailsMovement(Player player, float delta)
        {
            int sendSignal = 0;
            // This is the reverse of the side check in BossCollisionBoxes: the tails only act
            // while the player is away from the boss's side.
            if ((!player.NormalGravity && !MainGameScript2.newGamePlusActive) || (player.NormalGravity && MainGameScript2.newGamePlusActive))
            {
                _timeInLowerWorld += delta;
            }
            else
            {
                _timeInLowerWorld = 0;
                _attackWithTails = false;
                _tailGeneralState = 0;
                _tailAttackState = 0;
            }
            if (_tailGeneralState == 0)
            {
                bool backGoesToTheLeft = false;
                bool frontGoesToTheLeft = false;
                if (!MainGameScript2.newGamePlusActive)
                {
                    // Settling: a tail more than 20 units above its rest point, which is 90 below
                    // its base, is pulled toward that point; in new game plus the check and the
                    // target are mirrored. A tail that is not being pulled sways instead.
                    if (_backTail.PositionY > _backTail.OriginalPositionY - 90 + 20)
                    {
                        MoveTowardsAndStopUsingTail(_backTail, _backTail.OriginalPositionX - 30, _backTail.OriginalPositionY - 90, false, 400f, Align.center);
                        backGoesToTheLeft = true;
                    }
                    if (_frontTail.PositionY > _frontTail.OriginalPositionY - 90 + 20)
                    {
                        MoveTowardsAndStopUsingTail(_frontTail, _frontTail.OriginalPositionX - 30, _frontTail.OriginalPositionY - 90, false, 400f, Align.center);
                        frontGoesToTheLeft = true;
                    }
                }
                else
                {
                    if (_backTail.PositionY < _backTail.OriginalPositionY + 90 - 20)
                    {
                        MoveTowardsAndStopUsingTail(_backTail, _backTail.OriginalPositionX - 30, _backTail.OriginalPositionY + 90, false, 400f, Align.center);
                        backGoesToTheLeft = true;
                    }
                    if (_frontTail.PositionY < _frontTail.OriginalPositionY + 90 - 20)
                    {
                        MoveTowardsAndStopUsingTail(_frontTail, _frontTail.OriginalPositionX - 30, _frontTail.OriginalPositionY + 90, false, 400f, Align.center);
                        frontGoesToTheLeft = true;
                    }
                }

                Tail attackingTail;
                if (_useBackTail)
                {
                    attackingTail = _backTail;
                }
                else
                {
                    attackingTail = _frontTail;
                }
                if (!frontGoesToTheLeft)
                {
                    DancingTail(_frontTail);
                }
                if (!backGoesToTheLeft)
                {
                    DancingTail(_backTail);
                }
                // After 2 s on that side, strikes begin, and the timer restarts for the next
                // phase.
                if (_timeInLowerWorld > 2)
                {
                    _tailGeneralState = 1; _timeInLowerWorld = 0;
                }
            }
            else if (_tailGeneralState == 1)
            {
                Tail attackingTail;
                if (_useBackTail)
                {
                    attackingTail = _backTail;
                }
                else
                {
                    attackingTail = _frontTail;
                }
                // The unselected tail sways while the selected one strikes. The phase only ends
                // between strikes, when _tailAttackState is back at 0, so a strike in progress
                // finishes first.
                DancingTail(_useBackTail ? _frontTail : _backTail);
                AttackWithTail(player, attackingTail, delta);
                if (_timeInLowerWorld > 2 && _tailAttackState == 0)
                {
                    _tailGeneralState = 2;
                    _timeInLowerWorld = 0;
                    _useBackTail = !_useBackTail;
                }
            }
            else if (_tailGeneralState == 2)
            {
                Tail attackingTail;
                if (_useBackTail)
                {
                    attackingTail = _backTail;
                }
                else
                {
                    attackingTail = _frontTail;
                }
                // The roles swap here: the tail that struck in phase 1 keeps striking, while the
                // newly selected tail follows a point 150 below the player (above in new game
                // plus) at speed 130.
                AttackWithTail(player, _useBackTail ? _frontTail : _backTail, delta);
                // After 3 s the selected tail starts its charge clip and phase 3 begins.
                if (_timeInLowerWorld > 3)
                {
                    SoundAssets.SoundAssets.PlaySound("evilCloudChargeIceFire");
                    _tailGeneralState = 3;
                    _effectAnimationComplete = false;
                    _tailActivateEffect = true;
                }
                else
                {
                    if (!MainGameScript2.newGamePlusActive)
                    {
                        MoveTowardsAndStopUsingTail(attackingTail, player.PositionX, player.PositionY - 150.0f, false, 130.0f, Align.center);
                    }
                    else
                    {
                        MoveTowardsAndStopUsingTail(attackingTail, player.PositionX, player.PositionY + 150.0f, false, 130.0f, Align.center);
                    }
                }
            }
            else if (_tailGeneralState == 3)
            {
                Tail attackingTail;
                if (_useBackTail)
                {
                    attackingTail = _backTail;
                }
                else
                {
                    attackingTail = _frontTail;
                }
                // The charging tail is pinned in place by zeroing its velocity on every call,
                // while the other tail keeps striking.
                AttackWithTail(player, _useBackTail ? _frontTail : _backTail, delta);
                attackingTail.VelocityX = 0;
                attackingTail.VelocityY = 0;

                // Signal 4 is sent once per charge, when the charge clip has finished. A later
                // assignment in FlowBoss during the same call can replace it.
                if (_effectAnimationComplete && !_goToNextLightning)
                {
                    SoundAssets.SoundAssets.PlaySound("ballDraco");
                    sendSignal = 4;
                    _tailLightningCount++;
                    _goToNextLightning = true;
                }

                // Both exits wait for the striking tail to finish its cycle. Example: charges 1 to
                // 3 return to phase 2 with the tails swapped; on the 4th charge the count reaches
                // 4 and the tails go back to phase 0.
                if (_tailLightningCount > 3 && _tailAttackState == 0 && _goToNextLightning)
                {
                    _tailGeneralState = 0;
                    _timeInLowerWorld = 0;
                    _useBackTail = !_useBackTail;
                    _goToNextLightning = false;
                }
                else if (_tailAttackState == 0 && _goToNextLightning)
                {
                    _tailGeneralState = 2;
                    _timeInLowerWorld = 0;
                    _useBackTail = !_useBackTail;
                    _tailAttackState = 0;
                    _goToNextLightning = false;
                }
            }
            return sendSignal;
        }

        /// <summary>
        /// Per-frame logic. Returns a signal for the caller: 1 when the two-hand attack lands, 2
        /// for each position replayed by Explosion, 3 for each position recorded by Implosion, 4
        /// from the tails, and 0 otherwise. Tail logic runs first, and the active FlowState branch
        /// can overwrite its value. Several branches wait on flags set by RenderBoss callbacks, so
        /// they advance only as fast as the clips play. FlowTime and the tails move at the end.
        /// </summary>
        public override int FlowBoss(float delta, Player player, float xLeftBossWall, float xRightBossWall, float yMid)
        {
            int sendSignal = 0;
            // This timer advances before the Update check, so the sway timing keeps running even
            // when Update is false.
            _stateTimeOtherTail += delta;
            //If boss doesn't have to be updated
            if (!Update) return sendSignal;

            // In this state, the player can't do damage. You are covering or protecting you from the fairy's dash.
            if (MainGameScript2.fairyStopDashing)
            {
                // While the fairy cutscene runs, only DoTheater advances. The tail logic, FlowTime
                // and UpdateTails are all skipped until DoTheater clears the flag.
                DoTheater(delta);
                return 0;
            }
            else
            {

                sendSignal = TailsMovement(player, delta);

                // Intro: the first call switches to the Intro state and plays the transform sound.
                // The body's Appearing clip callback in RenderBoss sets _animationFinished, which
                // moves the flow on to Transition.
                if (FlowState == FlowStates.Intro)
                {
                    if (State != States.Intro)
                    {
                        if (!_soundPlayed)
                        {
                            SoundAssets.SoundAssets.PlaySound("superBadukTransforms");
                        }
                        State = States.Intro;
                        StateTime = 0;
                    }
                    else
                    {
                        if (_animationFinished)
                        {
                            _soundPlayed = false;
                            FlowState = FlowStates.Transition;
                        }
                    }
                }
                else if (FlowState == FlowStates.Standing)
                {

                }
                else if (FlowState == FlowStates.TailLightningAttack)
                {

                }
                else if (FlowState == FlowStates.HandFire)
                {
                    // HandFire: enters the attack state once, then watches for the jewel breaking,
                    // the clip's last frame, and the clip's end.
                    if (State != States.HandFireAttack && State != States.HandFireAttackAfter)
                    {
                        State = States.HandFireAttack;
                        StateTime = 0;
                        _rightHandAnimationComplete = false;
                    }
                    else if (State == States.HandFireAttack)
                    {
                        // Breaking the fire jewel mid-attack ends the attack at once and stops the
                        // screen shake.
                        if (_fireJewel.Destroyed)
                        {
                            _rightHandAnimationComplete = false;
                            State = States.Standing;
                            StateTime = 0;
                            FlowState = FlowStates.Transition;
                            MainGameScript2._screenShake = false;
                        }
                        if (!_soundPlayed)
                        {
                            SoundAssets.SoundAssets.PlaySound("evilCloudChargeIceFire");
                            _soundPlayed = true;
                        }

                        // Actual attack. Depends on the frame of the animation and play sound effect
                        if (_rightHand.CurrentFrame == _rightHand.CurrentClip.frames.Length - 1 && !_activateEffect)
                        {
                            // The impact happens on the hand clip's last frame. It shows the
                            // explosion effect and restarts StateTime, so the 1 s shake and the
                            // 1.5 s wait below count from the impact.
                            _activateEffect = true;
                            StateTime = 0;
                            SoundAssets.SoundAssets.PlaySound("stompLong");
                            MainGameScript2._screenShake = true;
                        }
                        if (MainGameScript2._screenShake && StateTime > 1f)
                        {
                            MainGameScript2._screenShake = false;
                        }
                        // Moves to the follow-up pose once the hand clip has ended and 1.5 s have
                        // passed since the impact.
                        if (_rightHandAnimationComplete && StateTime > 1.5f)
                        {
                            _soundPlayed = false;
                            State = States.HandFireAttackAfter;
                            _rightHandAnimationComplete = false;
                        }
                    }
                    else if (State == States.HandFireAttackAfter)
                    {
                        // The follow-up clip gets no callback of its own, but the one attached to
                        // the hand during the attack is still set. Its end sets the flag again and
                        // returns the flow to Transition.
                        if (_rightHandAnimationComplete)
                        {
                            _rightHandAnimationComplete = false;
                            State = States.Standing;
                            StateTime = 0;
                            FlowState = FlowStates.Transition;
                        }
                    }
                }
                else if (FlowState == FlowStates.HandIce)
                {
                    // HandIce mirrors HandFire, using the left hand and the ice jewel.
                    if (State != States.HandIceAttack && State != States.HandIceAttackAfter)
                    {
                        State = States.HandIceAttack;
                        StateTime = 0;
                        _leftHandAnimationComplete = false;
                    }
                    else if (State == States.HandIceAttack)
                    {
                        if (_iceJewel.Destroyed)
                        {
                            _leftHandAnimationComplete = false;
                            State = States.Standing;
                            StateTime = 0;
                            FlowState = FlowStates.Transition;
                            MainGameScript2._screenShake = false;
                        }
                        if (!_soundPlayed)
                        {
                            _soundPlayed = true;
                            SoundAssets.SoundAssets.PlaySound("evilCloudChargeIceFire");
                        }
                        // Actual attack. Depends on the frame of the animation and play sound effect
                        if (_leftHand.CurrentFrame == _leftHand.CurrentClip.frames.Length - 1 && !_activateEffect)
                        {
                            _activateEffect = true;
                            StateTime = 0;
                            SoundAssets.SoundAssets.PlaySound("stompLong");
                            MainGameScript2._screenShake = true;
                        }
                        if (MainGameScript2._screenShake && StateTime > 1f)
                        {
                            MainGameScript2._screenShake = false;
                        }
                        if (_leftHandAnimationComplete && StateTime > 1.5f)
                        {
                            _soundPlayed = false;
                            State = States.HandIceAttackAfter;
                            _leftHandAnimationComplete = false;
                        }
                    }
                    else if (State == States.HandIceAttackAfter)
                    {
                        if (_leftHandAnimationComplete)
                        {
                            _leftHandAnimationComplete = false;
                            State = States.Standing;
                            StateTime = 0;
                            FlowState = FlowStates.Transition;
                        }
                    }
                }
                else if (FlowState == FlowStates.HandsFireIce)
                {
                    // HandsFireIce: the attack lands on the left hand's last frame and sends
                    // signal 1 once. It ends early only when both jewels are broken.
                    if (State != States.HandsFireIceAttack && State != States.HandsFireIceAttackAfter)
                    {
                        State = States.HandsFireIceAttack;
                        StateTime = 0;
                        _bothHandsAnimationComplete = false;
                    }
                    else if (State == States.HandsFireIceAttack)
                    {
                        if (_iceJewel.Destroyed && _fireJewel.Destroyed)
                        {
                            _alreadyAttacked = false;
                            _bothHandsAnimationComplete = false;
                            State = States.Standing;
                            StateTime = 0;
                            FlowState = FlowStates.Transition;
                        }
                        // Actual attack. Depends on the frame of the animation and play sound effect
                        if (_leftHand.CurrentFrame == _leftHand.CurrentClip.frames.Length - 1 && !_alreadyAttacked)
                        {
                            SoundAssets.SoundAssets.PlaySound("fireSkullDies");
                            _alreadyAttacked = true;
                            sendSignal = 1;
                            StateTime = 0;
                        }
                        // Both hands' callbacks set the same flag, so whichever clip ends first
                        // counts. The After state waits for that flag again, set by the callbacks
                        // that are still attached.
                        if (_bothHandsAnimationComplete && StateTime > 1.5f)
                        {
                            State = States.HandsFireIceAttackAfter;
                            _bothHandsAnimationComplete = false;
                        }
                    }
                    else if (State == States.HandsFireIceAttackAfter)
                    {
                        if (_bothHandsAnimationComplete)
                        {
                            _alreadyAttacked = false;
                            _bothHandsAnimationComplete = false;
                            State = States.Standing;
                            StateTime = 0;
                            FlowState = FlowStates.Transition;
                        }
                    }
                }
                else if (FlowState == FlowStates.Laser)
                {
                    // Laser: entering resets the flags that the laser stages rely on.
                    if (State != States.LaserPrePrepare && State != States.LaserPrepare && State != States.LaserDoing && State != States.LaserAfter)
                    {
                        State = States.LaserPrePrepare;
                        StateTime = 0;
                        _eyeAnimationComplete = false;
                        _rightHandAnimationComplete = false;
                        _leftHandAnimationComplete = false;
                        _homingBallsCounter = 0;
                        _darkJewelProducesAChange = false;
                        _activateEffect = false;
                    }
                    else if (State == States.LaserPrePrepare)
                    {
                        // The laser only starts charging while the player is on the boss's gravity
                        // side. It then stops the music and places a 3 × 1 tile range 294 units
                        // left of the boss, 16 lower in new game plus.
                        if ((player.NormalGravity && !MainGameScript2.newGamePlusActive) || (!player.NormalGravity && MainGameScript2.newGamePlusActive))
                        {
                            Assets.Scripts.SoundAssets.SoundAssets.StopMusic();
                            Assets.Scripts.SoundAssets.SoundAssets.PlaySound("dragonMouthCloses", 0.5f);
                            SoundAssets.SoundAssets.PlaySound("chargingSuperLaser");
                            if (!MainGameScript2.newGamePlusActive)
                            {
                                MainGameScript2.SetTileRange(PositionX - 294, PositionY, 3, 1, "Platfs", 752);
                            }
                            else
                            {
                                MainGameScript2.SetTileRange(PositionX - 294, PositionY - 16, 3, 1, "Platfs", 752);
                            }
                            State = States.LaserPrepare;
                            StateTime = 0;
                        }
                    }
                    else if (State == States.LaserPrepare)
                    {
                        // With exactly 2 lives left, a fairy dash while facing right starts the
                        // cutscene, unless a dash damaged the dark jewel since the last check.
                        if (LifeCounter.CurrentLifes == 2 && player.FairyIsDashing && !_fairyJustDamagedMe && player.FacesRight)
                        {
                            MainGameScript2.fairyStopDashing = true;
                        }

                        _fairyJustDamagedMe = false;
                        // One tick every 2 s, up to a count of 4. Example: ticks at 2, 4 and 6 s
                        // reach 3. If the dark jewel's appearing clip has ended by then, the
                        // charge effect shows, and the laser fires 1.5 s after the third tick,
                        // about 7.5 s after entering.
                        if (StateTime > 2.0f && _homingBallsCounter <= 3)
                        {
                            StateTime = 0;
                            _homingBallsCounter++;
                        }
                        if (_darkJewelProducesAChange && _homingBallsCounter >= 3)
                        {
                            _activateEffect = true;
                            _keepBlackJewelActivated = false;
                            if (StateTime > 1.5)
                            {
                                ActivateLaser();
                            }

                        }
                    }
                    else if (State == States.LaserDoing)
                    {
                        // The beam lasts 3 s; LaserAfter then hands back to Transition on its next
                        // call.
                        if (StateTime > 3.0f)
                        {
                            State = States.LaserAfter;
                            StateTime = 0;
                            _activateEffect = false;
                            SoundAssets.SoundAssets.StopSounds();
                        }
                    }
                    else if (State == States.LaserAfter)
                    {
                        _darkJewelProducesAChange = false;
                        FlowState = FlowStates.Transition;
                        State = States.Standing;
                    }
                }
                else if (FlowState == FlowStates.Explosion)
                {
                    // Explosion replays the positions stored by Implosion, sending signal 2 with
                    // each one. If the blood jewel is broken, it skips the eye clip and replays
                    // fast, one position every 0.01 s; the Count check lets an empty list end at
                    // once.
                    if (_bloodJewel.Destroyed)
                    {
                        if (StateTime > 0.01f && _tilesToBreak.Count > 0)
                        {
                            // The stored position goes out through PlayerPositionImplosion
                            // together with signal 2.
                            PlayerPositionImplosion = new Vector2(_tilesToBreak[_tilesCounter].x, _tilesToBreak[_tilesCounter].y);
                            sendSignal = 2;
                            StateTime = 0;
                            _tilesCounter++;
                        }
                        // Once the counter passes the last entry, the flow returns to Transition.
                        // The list is kept until the next implosion replaces it.
                        if (_tilesCounter >= _tilesToBreak.Count)
                        {
                            State = States.Standing;
                            StateTime = 0;
                            FlowState = FlowStates.Transition;
                        }
                    }
                    else if (State != States.ExplosionPreparation && State != States.Explosion)
                    {
                        // Otherwise the eye clip plays first, and its completion callback on
                        // _effect switches the state to Explosion.
                        State = States.ExplosionPreparation;
                        StateTime = 0;
                        _activateEffect = true;
                        _eyeAnimationComplete = false;
                        _tilesCounter = 0;
                    }
                    else if (State == States.ExplosionPreparation)
                    {
                        if (_eyeAnimationComplete)
                        {
                            _activateEffect = false;
                            _eyeAnimationComplete = false;
                            StateTime = 0;
                            State = States.Explosion;
                        }
                    }
                    else if (State == States.Explosion)
                    {
                        // One replayed position every 0.05 s. Example: 21 stored positions take
                        // about 1.05 s.
                        if (StateTime > 0.05f)
                        {
                            PlayerPositionImplosion = new Vector2(_tilesToBreak[_tilesCounter].x, _tilesToBreak[_tilesCounter].y);
                            sendSignal = 2;
                            StateTime = 0;
                            _tilesCounter++;
                        }
                        if (_tilesCounter >= _tilesToBreak.Count)
                        {
                            State = States.Standing;
                            StateTime = 0;
                            FlowState = FlowStates.Transition;
                        }
                    }
                }
                else if (FlowState == FlowStates.Implosion)
                {
                    // A broken blood jewel cuts the implosion short and goes straight to replaying
                    // what was recorded.
                    if (_bloodJewel.Destroyed)
                    {
                        FlowState = FlowStates.Explosion;
                        _eyeAnimationComplete = false;
                        _activateEffect = false;
                        _tilesCounter = 0;
                    }
                    else
                    {
                        if (State != States.ImplosionPreparation && State != States.Implosion)
                        {
                            // Each implosion starts with a fresh list.
                            SoundAssets.SoundAssets.PlaySound("evilCloudChargeIceFire");
                            _tilesToBreak = new List<Vector2>();
                            State = States.ImplosionPreparation;
                            StateTime = 0;
                            _activateEffect = true;
                            _eyeAnimationComplete = false;
                        }
                        else if (State == States.ImplosionPreparation)
                        {
                            if (_eyeAnimationComplete)
                            {
                                _activateEffect = false;
                                _eyeAnimationComplete = false;
                                StateTime = 0;
                                State = States.Implosion;
                            }
                        }
                        else if (State == States.Implosion)
                        {
                            // Every 0.2 s the player's position is stored and signal 3 is sent.
                            // After the 21st entry the flow switches to Explosion, about 4.2 s in.
                            if (StateTime > 0.2f)
                            {
                                PlayerPositionImplosion = new Vector2(player.PositionX, player.PositionY);
                                _tilesToBreak.Add(PlayerPositionImplosion);
                                sendSignal = 3;
                                StateTime = 0;
                            }
                            if (_tilesToBreak.Count > 20)
                            {
                                FlowState = FlowStates.Explosion;
                            }
                        }
                    }
                }
                else if (FlowState == FlowStates.Die)
                {
                    // Sounds are stopped on every call while dying.
                    SoundAssets.SoundAssets.StopSounds();
                }
                else if (FlowState == FlowStates.Empty)
                {
                    // Empty is a 2 s pause before the next attack choice.
                    if (FlowTime > 2.0f)
                    {
                        FlowState = FlowStates.Transition;
                    }
                }
                else if (FlowState == FlowStates.Transition)
                {
                    // Transition picks the next attack from the jewels still intact: 0 HandFire
                    // needs fire, 1 HandIce needs ice, 2 HandsFireIce needs both, 3 Implosion
                    // needs blood. Example: with fire broken and ice and blood intact, the list is
                    // [1, 3]. No candidates gives Empty. Ice, fire, lightning and blood all broken
                    // forces Laser, which restores them when it fires.
                    if (!State.Equals(States.Die) && !NoControl)
                    {
                        int attack = -1;
                        // Idea, we have to add first all possible attacks
                        // States 0-3
                        _possibleAttacks.Clear();
                        if (!_fireJewel.Destroyed)
                        {
                            _possibleAttacks.Add(0);
                        }
                        if (!_iceJewel.Destroyed)
                        {
                            _possibleAttacks.Add(1);
                        }
                        // Code 2 needs both hand jewels, so it drops out as soon as either one
                        // breaks.
                        if (!_fireJewel.Destroyed && !_iceJewel.Destroyed)
                        {
                            _possibleAttacks.Add(2);
                        }
                        if (!_bloodJewel.Destroyed)
                        {
                            _possibleAttacks.Add(3);
                        }
                        if (_possibleAttacks.Count > 0)
                        {
                            // The result of MyRandomMovement is used as an index into the list, so
                            // it has to lie below Count.
                            attack = _possibleAttacks[MyRandomMovement(_possibleAttacks.Count)];
                        }
                        else
                        {
                            // Code 16 maps to the Empty pause below.
                            attack = 16;
                        }
                        // With fire, ice and blood broken but lightning intact, the list is empty.
                        // The boss then idles in Empty and retries every 2 s until the lightning
                        // jewel breaks.
                        if (AllJewelsAreBroken())
                        {
                            attack = 20;
                        }

                        if (attack == 0)
                        {
                            FlowState = FlowStates.HandFire;
                        }
                        else if (attack == 1)
                        {
                            FlowState = FlowStates.HandIce;
                        }
                        else if (attack == 2)
                        {
                            FlowState = FlowStates.HandsFireIce;
                        }
                        else if (attack == 3)
                        {
                            FlowState = FlowStates.Implosion;
                        }
                        if (attack == 10)
                        {
                            FlowState = FlowStates.TailLightningAttack;
                        }




                        else if (attack == 15)
                        {
                            FlowState = FlowStates.Standing;
                        }
                        else if (attack == 16)
                        {
                            FlowState = FlowStates.Empty;
                        }
                        if (attack == 20)
                        {
                            FlowState = FlowStates.Laser;
                        }
                        FlowTime = 0;
                    }
                }
            }
            // FlowTime does not advance while NoControl is set.
            if (!NoControl)
            {
                FlowTime += delta;
            }
            UpdateTails(delta);
            return sendSignal;
        }

        /// <summary>
        /// Scripted laser-clash cutscene that runs while fairyStopDashing is set. Scene 0 restores
        /// the jewels and starts the intro laser. Scenes 1 to 4 move TheaterSceneMoveInX past 100,
        /// back below 30, below 0, and finally below -100, with a small sine wobble. Scene 4 hides
        /// the sprites and clears the flag. FlowState is still Laser and State is LaserDoingIntro,
        /// so FlowBoss restarts the laser from LaserPrePrepare on its next call.
        /// </summary>
        void DoTheater(float deltaTime)
        {
            TheaterSceneTime += deltaTime;
            if (TheaterScene == 0)
            {
                _lightningJewel.Destroyed = false;
                _bloodJewel.Destroyed = false;
                _fireJewel.Destroyed = false;
                _iceJewel.Destroyed = false;
                _darkJewelProducesAChange = false;
                _activateEffect = true;
                State = States.LaserDoingIntro;
                Assets.Scripts.SoundAssets.SoundAssets.StopSounds();
                SoundAssets.SoundAssets.PlaySound("superLaser");
                StateTime = 0;
                TheaterSceneTime = 0;
                TheaterScene = 1;
            }
            else if (TheaterScene == 1)
            {
                // sineVal2 equals 5 × sine, a wobble of ±5 units, and it repeats every 2 s.
                // Ignoring the wobble, the push reaches 100 in about 3.1 s (100 / 32).
                float sineVal = (float)System.Math.Sin(2 * System.Math.PI * _sineTime);
                _sineTime += deltaTime / 2f;
                float sineVal2 = 20f * sineVal - 15f * sineVal;
                TheaterSceneMoveInX = TheaterSceneTime * 32.0f + sineVal2;
                ChangePositionLaser();
                if (TheaterSceneMoveInX > 100.0f)
                {
                    TheaterScene = 2;
                    TheaterSceneTime = 0;
                }
            }
            else if (TheaterScene == 2)
            {

                float sineVal = (float)System.Math.Sin(2 * System.Math.PI * _sineTime);
                _sineTime += deltaTime / 2f;
                float sineVal2 = 20f * sineVal - 15f * sineVal;
                // Pushes back from 100 to below 30 at 32 units per second, which takes about 2.2
                // s.
                TheaterSceneMoveInX = 100 - TheaterSceneTime * 32.0f + sineVal2;
                ChangePositionLaser();
                if (TheaterSceneMoveInX < 30.0f)
                {
                    TheaterScene = 3;
                    TheaterSceneTime = 0;
                }
            }
            else if (TheaterScene == 3)
            {

                float sineVal = (float)System.Math.Sin(2 * System.Math.PI * _sineTime);
                _sineTime += deltaTime / 2f;
                float sineVal2 = 20f * sineVal - 15f * sineVal;
                // Goes from 30 to below 0 at 40 units per second, about 0.75 s. TheaterSceneTime
                // is not reset when scene 4 starts.
                TheaterSceneMoveInX = 30 - TheaterSceneTime * 40.0f + sineVal2;
                ChangePositionLaser();
                if (TheaterSceneMoveInX < 0.0f)
                {
                    TheaterScene = 4;
                }

            }
            else if (TheaterScene == 4)
            {
                float sineVal = (float)System.Math.Sin(2 * System.Math.PI * _sineTime);
                _sineTime += deltaTime / 2f;
                float sineVal2 = 20f * sineVal - 15f * sineVal;
                // Because the time carries over from scene 3, the value starts near -0.75 × 80 =
                // -60 and drops below -100 about half a second later.
                TheaterSceneMoveInX = -TheaterSceneTime * 80.0f + sineVal2;
                ChangePositionLaser();
                if (TheaterSceneMoveInX < -100.0f)
                {
                    TheaterScene = 5;
                    _effect.gameObject.SetActive(false);
                    _effectLaserIntro1.gameObject.SetActive(false);
                    _effectLaserIntro2.gameObject.SetActive(false);
                    _effectLaserIntro3.gameObject.SetActive(false);
                    MainGameScript2.fairyStopDashing = false;
                }
            }
        }

        /// <summary>
        /// Anchors the three intro sprites 48 left of the body and 32 above it (below in new game
        /// plus). Piece 2 is stretched to TheaterSceneMoveInX + 30 and shifted left by an eighth of
        /// that value; piece 3 moves left by the full value. Example: at 100, piece 2 has x scale
        /// 130 and sits 12.5 further left, and piece 3 sits 100 further left.
        /// </summary>
        private void ChangePositionLaser()
        {
            float aux = Animator.transform.position.y + 32;
            float x = Animator.transform.position.x - 48;
            if (MainGameScript2.newGamePlusActive)
            {
                aux = Animator.transform.position.y - 32;
            }
            _effectLaserIntro2.transform.localScale = new Vector3(TheaterSceneMoveInX + 30.0f, 1, 1);
            _effectLaserIntro2.transform.position = new Vector3(x - TheaterSceneMoveInX / 8.0f,
                            aux, _effectLaserIntro2.transform.position.z);
            _effectLaserIntro3.transform.position = new Vector3(x - TheaterSceneMoveInX,
                aux, _effectLaserIntro3.transform.position.z);

            _effectLaserIntro1.transform.position = new Vector3(x,
                aux, _effectLaserIntro1.transform.position.z);
        }

        /// <summary>
        /// Fires the beam. The four breakable jewels are made whole again, so Transition can choose
        /// their attacks after the laser, and the dark jewel handshake is cleared for the next
        /// laser.
        /// </summary>
        void ActivateLaser()
        {
            _lightningJewel.Destroyed = false;
            _bloodJewel.Destroyed = false;
            _fireJewel.Destroyed = false;
            _iceJewel.Destroyed = false;
            _darkJewelProducesAChange = false;
            _activateEffect = true;
            State = States.LaserDoing;
            Assets.Scripts.SoundAssets.SoundAssets.StopSounds();
            SoundAssets.SoundAssets.PlaySound("superLaser");
            StateTime = 0;
        }

        /// <summary>
        /// The dark jewel is not part of this check.
        /// </summary>
        bool AllJewelsAreBroken()
        {
            return _iceJewel.Destroyed && _fireJewel.Destroyed && _lightningJewel.Destroyed && _bloodJewel.Destroyed;
        }

        /// <summary>
        /// Left empty, so no gravity is applied to this boss through this method.
        /// </summary>
        protected override void ApplyGravity(float deltaTime)
        {

        }

        /// <summary>
        /// Hides every part, including the tail balls and spades that TurnEverythingOff leaves on.
        /// The loop uses one array's length for all four arrays, which works because each is
        /// created with _tailLength entries.
        /// </summary>
        public override void DeleteAllEffects()
        {
            _head.gameObject.SetActive(false);
            _lowerBody.gameObject.SetActive(false);
            _fin.gameObject.SetActive(false);
            _leftArm.gameObject.SetActive(false);
            _leftForeArm.gameObject.SetActive(false);
            _leftHand.gameObject.SetActive(false);
            _rightArm.gameObject.SetActive(false);
            _rightForeArm.gameObject.SetActive(false);
            _rightHand.gameObject.SetActive(false);
            _effect.gameObject.SetActive(false);
            _tailEffect.gameObject.SetActive(false);
            for (int i = 0; i < _tailBallsBlackBack.Length; i++)
            {
                _tailBallsBlackFront[i].gameObject.SetActive(false);
                _tailBallsWhiteFront[i].gameObject.SetActive(false);
                _tailBallsBlackBack[i].gameObject.SetActive(false);
                _tailBallsWhiteBack[i].gameObject.SetActive(false);
            }
            _tailSpadeFront.gameObject.SetActive(false);
            _tailSpadeBack.gameObject.SetActive(false);
            _lightningJewel.Animator.gameObject.SetActive(false);
            _bloodJewel.Animator.gameObject.SetActive(false);
            _darkJewel.Animator.gameObject.SetActive(false);
            _fireJewel.Animator.gameObject.SetActive(false);
            _iceJewel.Animator.gameObject.SetActive(false);
        }
        /// <summary>
        /// Called at the start of each RenderBoss, so only the parts the current state turns back
        /// on stay visible. The tails, gem effect and laser intro sprites are handled by their own
        /// code.
        /// </summary>
        void TurnEverythingOff()
        {
            _head.gameObject.SetActive(false);
            _lowerBody.gameObject.SetActive(false);
            _fin.gameObject.SetActive(false);
            _leftArm.gameObject.SetActive(false);
            _leftForeArm.gameObject.SetActive(false);
            _leftHand.gameObject.SetActive(false);
            _rightArm.gameObject.SetActive(false);
            _rightForeArm.gameObject.SetActive(false);
            _rightHand.gameObject.SetActive(false);
            _effect.gameObject.SetActive(false);
            _tailEffect.gameObject.SetActive(false);
            _lightningJewel.Animator.gameObject.SetActive(false);
            _bloodJewel.Animator.gameObject.SetActive(false);
            _darkJewel.Animator.gameObject.SetActive(false);
            _fireJewel.Animator.gameObject.SetActive(false);
            _iceJewel.Animator.gameObject.SetActive(false);
        }
        /// <summary>
        /// Places the balls along a cubic Bézier curve from the tip (Position) through EndTangent
        /// and StartTangent to the base (OriginalPosition). Ball i uses t = i / 19, so ball 0 sits
        /// on the tip and ball 19 on the base. At t = 0.5 the four weights are 0.125, 0.375, 0.375
        /// and 0.125. Each ball keeps its own z.
        /// </summary>
        void DrawBalls(tk2dSpriteAnimator[] tailBalls, Tail tail)
        {
            int cont = 0;
            int length = _tailLength;
            double[] x = new double[length];
            double[] y = new double[length];
            for (cont = 0; cont < length; cont++)
            {
                double t = (float)cont / (float)(length - 1);
                x[cont] = System.Math.Pow((1 - t), 3) * (tail.PositionX) +
                          (3 * System.Math.Pow((1 - t), 2)) * t * (tail.EndTangentX) +
                          (3 * (1 - t) * System.Math.Pow(t, 2) * (tail.StartTangentX)) +
                          System.Math.Pow(t, 3) * tail.OriginalPositionX;
                y[cont] = System.Math.Pow((1 - t), 3) * (tail.PositionY) +
                          (3 * System.Math.Pow((1 - t), 2)) * t * (tail.EndTangentY) +
                          (3 * (1 - t) * System.Math.Pow(t, 2) * (tail.StartTangentY)) +
                          System.Math.Pow(t, 3) * tail.OriginalPositionY;

                tailBalls[cont].transform.position = new Vector3((float)x[cont], (float)y[cont], tailBalls[cont].transform.position.z);
            }
        }
        /// <summary>
        /// Sets five rectangles of the tile held in tile, with spikes, placed relative to the boss
        /// position. It runs from the Intro clip's completion callback.
        /// </summary>
        void CreateWallTiles()
        {
            int tile = 553;
            MainGameScript2.SetTileRangeAndCreateSpikes(PositionX - 32, PositionY + 16, 8, 11, "Platfs", tile);
            MainGameScript2.SetTileRangeAndCreateSpikes(PositionX - 16, PositionY, 8, 1, "Platfs", tile);
            MainGameScript2.SetTileRangeAndCreateSpikes(PositionX - 16, PositionY - 250, 4, 16, "Platfs", tile);
            MainGameScript2.SetTileRangeAndCreateSpikes(PositionX + 16, PositionY - 128, 4, 8, "Platfs", tile);
            MainGameScript2.SetTileRangeAndCreateSpikes(PositionX + 48, PositionY - 48, 4, 3, "Platfs", tile);
        }


        /// <summary>
        /// Turns the parts off, then redraws for the current state. Every state not listed,
        /// Standing and all attack states included, draws the full body, tails, jewels and effects,
        /// and those render methods attach the callbacks FlowBoss waits on. Intro and Die only play
        /// clips on the body, so the other parts stay off.
        /// </summary>
        public override void RenderBoss(float delta, Player player)
        {
            TurnEverythingOff();
            switch (State)
            {
                case States.Standing:
                default:

                    RenderRightArm(State);
                    RenderRightForeArm(State);
                    RenderRightHand(State);
                    RenderLeftArm(State);
                    RenderLeftForeArm(State);
                    RenderLeftHand(State);
                    RenderBody(State);
                    RenderLowerBody(State);
                    RenderHead(State);
                    RenderFins(State);
                    RenderTailBack(State);
                    RenderTailFront(State);
                    RenderJewels(State);
                    RenderEffect(State);
                    RenderGemEffect(State);

                    break;
                // The callback is reassigned on every intro frame; it records the clip's end and
                // builds the wall tiles. RenderBody replaces it with null once a full-body state
                // is drawn.
                case States.Intro:
                    PlayIfLoop("Appearing");
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        _animationFinished = true;
                        CreateWallTiles();
                    };
                    break;
                // The dying clip's end sets State to Nothing, which the switch treats as the
                // default case, and raises the game's dead flag.
                case States.Die:
                    Animator.Play("DyingB");
                    Animator.AnimationCompleted = (x, y) =>
                    {
                        State = States.Nothing;
                        MainGameScript2._superBadukDead = true;
                    };
                    break;

            }
        }

        /// <summary>
        /// Shows the eye loop over the body only during Explosion and Implosion; otherwise it stays
        /// hidden at the body's position.
        /// </summary>
        void RenderGemEffect(States state)
        {
            _gemEffect.gameObject.SetActive(false);
            _gemEffect.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _gemEffect.transform.position.z);
            _gemEffect.Sprite.FlipX = Animator.Sprite.FlipX;
            switch (state)
            {
                case States.Explosion:
                    _gemEffect.gameObject.SetActive(true);
                    _gemEffect.Play("HeadEyesExplosionLoop");
                    break;
                case States.Implosion:
                    _gemEffect.gameObject.SetActive(true);
                    _gemEffect.Play("HeadEyesImplosionLoop");
                    break;
            }
        }
        /// <summary>
        /// Shows _effect on the body while _activateEffect is set, with a clip picked by State. The
        /// completion callbacks either clear _activateEffect (hand and laser clips) or set
        /// _eyeAnimationComplete, which lets the Explosion and Implosion flows leave their
        /// preparation stage.
        /// </summary>
        void RenderEffect(States state)
        {

            if (_activateEffect)
            {
                ActivatePart(_effect);
                switch (state)
                {
                    case States.HandFireAttack:
                        _effect.Play("FireExplosion");
                        _effect.AnimationCompleted = (x, y) =>
                        {
                            _activateEffect = false;
                        };
                        break;
                    case States.HandIceAttack:
                        _effect.Play("IceExplosion");
                        _effect.AnimationCompleted = (x, y) =>
                        {
                            _activateEffect = false;
                        };
                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:
                        _effect.Play("LaserCharging");
                        _effect.AnimationCompleted = (x, y) =>
                        {
                            _activateEffect = false;
                        };
                        break;
                    case States.LaserDoing:
                        _effect.Play("LaserShooting");
                        _effect.AnimationCompleted = (x, y) =>
                        {
                            _activateEffect = false;
                        };
                        break;
                    case States.LaserDoingIntro:

                        // The cutscene draws its own sprites instead of _effect.
                        PaintLaserIntro();
                        break;
                    case States.LaserAfter:
                        break;
                    case States.ExplosionPreparation:
                        _effect.Play("HeadEyesExplosion");
                        _effect.AnimationCompleted = (x, y) =>
                        {
                            _eyeAnimationComplete = true;
                        };
                        break;
                    case States.ImplosionPreparation:
                        _effect.Play("HeadEyesImplosion");
                        _effect.AnimationCompleted = (x, y) =>
                        {
                            _eyeAnimationComplete = true;
                        };
                        break;
                }
            }
            // In tail phases 2 and 3, while requested, the tail charge clip is shown on the
            // selected tail's spade. Its end sets the flag that lets phase 3 fire and clears the
            // request.
            if (_tailGeneralState == 2 || _tailGeneralState == 3)
            {
                if (_tailActivateEffect)
                {
                    ActivatePart(_tailEffect);
                    if (_useBackTail)
                    {
                        _tailEffect.transform.position = new Vector3(_tailSpadeBack.transform.position.x, _tailSpadeBack.transform.position.y, _tailSpadeBack.transform.position.z);
                    }
                    else
                    {
                        _tailEffect.transform.position = new Vector3(_tailSpadeFront.transform.position.x, _tailSpadeFront.transform.position.y, _tailSpadeFront.transform.position.z);
                    }
                    _tailEffect.Play("TailSpadeChargingBeam");
                    _tailEffect.AnimationCompleted = (x, y) =>
                    {
                        _effectAnimationComplete = true;
                        _tailActivateEffect = false;
                    };
                }
            }
        }

        /// <summary>
        /// Shows the three intro sprites according to the cutscene scene: laid out on the body at
        /// scene 0, hidden at scene 4, and otherwise playing their clips at the positions
        /// ChangePositionLaser sets.
        /// </summary>
        private void PaintLaserIntro()
        {
            if (TheaterScene == 0)
            {
                ActivateLaserIntroElements();
            }
            else if (TheaterScene == 4)
            {
                _effect.gameObject.SetActive(false);
                _effectLaserIntro1.gameObject.SetActive(false);
                _effectLaserIntro2.gameObject.SetActive(false);
                _effectLaserIntro3.gameObject.SetActive(false);

            }
            else
            {
                _effect.gameObject.SetActive(false);
                _effectLaserIntro1.gameObject.SetActive(true);
                _effectLaserIntro2.gameObject.SetActive(true);
                _effectLaserIntro3.gameObject.SetActive(true);

                _effectLaserIntro1.Play("LaserDBZA");
                _effectLaserIntro2.Play("LaserDBZB");
                _effectLaserIntro3.Play("LaserDBZCColliding");
            }
        }
        private void ActivateLaserIntroElements()
        {
            _effect.gameObject.SetActive(false);

            // They start 64 above the body; ChangePositionLaser moves them on each cutscene frame
            // from scene 1 onward.
            ActivatePart(_effectLaserIntro1, Animator.transform.position.x, Animator.transform.position.y + 64);
            ActivatePart(_effectLaserIntro2, Animator.transform.position.x, Animator.transform.position.y + 64);
            ActivatePart(_effectLaserIntro3, Animator.transform.position.x, Animator.transform.position.y + 64);

            _effectLaserIntro1.Play("LaserDBZA");
            _effectLaserIntro2.Play("LaserDBZB");
            _effectLaserIntro3.Play("LaserDBZCColliding");
        }
        /// <summary>
        /// Turns a ball strip on with the filled clip. The count comes from the back filled array,
        /// and every strip has the same length.
        /// </summary>
        void ActivatePartForTailBlack(tk2dSpriteAnimator[] animator)
        {
            for (int i = 0; i < _tailBallsBlackBack.Length; i++)
            {
                animator[i].gameObject.SetActive(true);
                animator[i].Play("TailBallAColor");
            }
        }
        void ActivatePartForTailWhite(tk2dSpriteAnimator[] animator)
        {
            for (int i = 0; i < _tailBallsBlackBack.Length; i++)
            {
                animator[i].gameObject.SetActive(true);
                animator[i].Play("TailBallAOutline");
            }
        }
        /// <summary>
        /// Places a spade on its tail's tip and shows it, mirrored like the body.
        /// </summary>
        void ActivateTail(tk2dSpriteAnimator animator, Tail tail)
        {
            animator.transform.position = new Vector3(tail.PositionX, tail.PositionY, animator.transform.position.z);
            animator.Sprite.FlipX = Animator.Sprite.FlipX;
            animator.gameObject.SetActive(true);
        }
        void ActivatePart(tk2dSpriteAnimator animator, float posx, float posy)
        {
            animator.transform.position = new Vector3(posx, posy, animator.transform.position.z);
            animator.Sprite.FlipX = Animator.Sprite.FlipX;
            animator.gameObject.SetActive(true);
        }
        /// <summary>
        /// Snaps a part onto the body's x and y and copies its mirroring. The part keeps its own z,
        /// so the layering set at creation stays.
        /// </summary>
        void ActivatePart(tk2dSpriteAnimator animator)
        {
            animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, animator.transform.position.z);
            animator.Sprite.FlipX = Animator.Sprite.FlipX;
            animator.gameObject.SetActive(true);
        }
        /// <summary>
        /// Flicker-aware version: the part is only shown while toggle is above 0, which is how
        /// FlickerAJewel's Toggle hides a jewel.
        /// </summary>
        void ActivatePart(tk2dSpriteAnimator animator, int toggle)
        {
            animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, animator.transform.position.z);
            animator.Sprite.FlipX = Animator.Sprite.FlipX;
            if (toggle > 0)
            {
                animator.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Unlike the other helpers, this uses the body's z. With a toggle of 0 or less the part is
        /// still shown, but placed at world x 0 instead of on the body.
        /// </summary>
        void ActivatePartForDifficultStuff(tk2dSpriteAnimator animator, int toggle)
        {
            if (toggle > 0)
            {
                animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z);
            }
            else
            {
                animator.transform.position = new Vector3(0, Animator.transform.position.y, Animator.transform.position.z);
            }
            animator.Sprite.FlipX = Animator.Sprite.FlipX;
            animator.gameObject.SetActive(true);
        }

        void RenderFins(States state)
        {
            ActivatePart(_fin);
            _fin.Play("LowerFinsOk");
        }

        /// <summary>
        /// With the blood jewel intact, the head clip follows State. Once it is broken, the head
        /// plays its breaking clip until the callback sets _eyeAnimationComplete, then shows the
        /// broken clip. In the laser's charge stages it plays the recovering clip once.
        /// </summary>
        void RenderHead(States state)
        {
            ActivatePart(_head);
            if (!_bloodJewel.Destroyed)
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        _head.Play("HeadOk");
                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:
                    case States.LaserDoing:
                    case States.LaserAfter:
                    case States.LaserDoingIntro:
                        _head.Play("HeadLaserAttack");
                        break;
                    case States.Explosion:
                    case States.ExplosionPreparation:
                        _head.Play("HeadDemonessAttack");
                        break;

                    case States.Implosion:
                    case States.ImplosionPreparation:
                        _head.Play("HeadDemonessAttack");
                        break;
                }
            }
            else
            {
                switch (State)
                {
                    case States.Standing:
                    default:
                        if (!_eyeAnimationComplete)
                        {
                            _head.Play("HeadBreaking");
                            _head.AnimationCompleted = (x, y) =>
                            {
                                _eyeAnimationComplete = true;
                            };
                        }
                        else
                        {
                            _head.Play("HeadBroken");
                        }
                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:
                        if (!_eyeAnimationComplete)
                        {
                            _head.Play("HeadRecovering");
                            _head.AnimationCompleted = (x, y) =>
                            {
                                _eyeAnimationComplete = true;
                            };
                        }
                        break;
                }
            }

        }

        void RenderLowerBody(States state)
        {
            ActivatePart(_lowerBody);
            _lowerBody.Play("LowerBodyOk");
        }
        /// <summary>
        /// Clearing the callback stops the Intro and Die handlers from running again on the body's
        /// later clips.
        /// </summary>
        void RenderBody(States state)
        {
            Animator.Play("UpperBodyOk");
            Animator.AnimationCompleted = null;
        }
        /// <summary>
        /// Picks the left hand clip from State and the ice jewel. Only the hand sprite gets
        /// callbacks; they set _leftHandAnimationComplete or _bothHandsAnimationComplete, which
        /// FlowBoss reads to end its stages. Once the flag is set, the attack clip is not started
        /// again.
        /// </summary>
        void RenderLeftHand(States state)
        {
            ActivatePart(_leftHand);
            if (!_iceJewel.Destroyed)
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        _leftHand.Play("LeftHandOk");
                        break;
                    case States.HandIceAttack:
                        if (!_leftHandAnimationComplete)
                        {
                            _leftHand.Play("LeftHandIceAttack");
                            _leftHand.AnimationCompleted = (x, y) =>
                            {
                                _leftHandAnimationComplete = true;
                            };
                        }
                        break;
                    case States.HandIceAttackAfter:

                        _leftHand.Play("LeftHandIceAttackAfter");

                        break;
                    case States.HandsFireIceAttack:
                        if (!_bothHandsAnimationComplete)
                        {
                            _leftHand.Play("LeftHandFireiceAttack");
                            _leftHand.AnimationCompleted = (x, y) =>
                            {
                                _bothHandsAnimationComplete = true;
                            };
                        }

                        break;
                    case States.HandsFireIceAttackAfter:

                        _leftHand.Play("LeftHandFireiceAttackAfter");

                        break;

                    case States.LaserPrePrepare:
                    case States.LaserPrepare:
                    case States.LaserDoing:
                    case States.LaserAfter:
                    case States.LaserDoingIntro:
                        _leftHand.Play("LeftHandLaserAttack");
                        break;
                }
            }
            else
            {
                // With the ice jewel broken, the hand plays its breaking clip until its callback
                // sets the flag, then the broken clip. The laser charge stages play the recovering
                // clip once.
                switch (state)
                {
                    case States.Standing:
                    default:
                        if (!_leftHandAnimationComplete)
                        {

                            _leftHand.Play("LeftHandBreaking");
                            _leftHand.AnimationCompleted = (x, y) =>
                            {
                                _leftHandAnimationComplete = true;
                            };
                        }
                        else
                        {
                            _leftHand.Play("LeftHandBroken");
                        }
                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:

                        if (!_leftHandAnimationComplete)
                        {
                            _leftHand.Play("LeftHandRecovering");
                            _leftHand.AnimationCompleted = (x, y) =>
                            {
                                _leftHandAnimationComplete = true;
                            };
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Follows the same table as the left hand but attaches no callbacks. It reads the flags
        /// the hand's callbacks set, so the forearm and hand switch clips together.
        /// </summary>
        void RenderLeftForeArm(States state)
        {
            ActivatePart(_leftForeArm);
            if (!_iceJewel.Destroyed)
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        _leftForeArm.Play("LeftForearmOk");
                        break;
                    case States.HandIceAttack:
                        if (!_leftHandAnimationComplete)
                        {
                            _leftForeArm.Play("LeftForearmIceAttack");
                        }
                        break;
                    case States.HandIceAttackAfter:
                        _leftForeArm.Play("LeftForearmIceAttackAfter");

                        break;
                    case States.HandsFireIceAttack:
                        if (!_bothHandsAnimationComplete)
                        {
                            _leftForeArm.Play("LeftForearmFireiceAttack");
                        }
                        break;
                    case States.HandsFireIceAttackAfter:
                        _leftForeArm.Play("LeftForearmFireiceAttackAfter");

                        break;

                    case States.LaserPrePrepare:
                    case States.LaserPrepare:
                    case States.LaserDoing:
                    case States.LaserAfter:
                    case States.LaserDoingIntro:
                        _leftForeArm.Play("LeftForearmLaserAttack");
                        break;
                }
            }
            else
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        if (!_leftHandAnimationComplete)
                        {
                            _leftForeArm.Play("LeftForearmBreaking");
                        }
                        else
                        {
                            _leftForeArm.Play("LeftForearmBroken");
                        }
                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:

                        if (!_leftHandAnimationComplete)
                        {
                            _leftForeArm.Play("LeftForearmRecovering");
                        }
                        break;
                }
            }

        }
        /// <summary>
        /// Same pattern for the upper left arm.
        /// </summary>
        void RenderLeftArm(States state)
        {
            ActivatePart(_leftArm);
            if (!_iceJewel.Destroyed)
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        _leftArm.Play("LeftArmOk");
                        break;
                    case States.HandIceAttack:
                        if (!_leftHandAnimationComplete)
                        {
                            _leftArm.Play("LeftArmIceAttack");
                        }
                        break;
                    case States.HandIceAttackAfter:
                        _leftArm.Play("LeftArmIceAttackAfter");

                        break;
                    case States.HandsFireIceAttack:
                        if (!_bothHandsAnimationComplete)
                        {
                            _leftArm.Play("LeftArmFireiceAttack");
                        }
                        break;
                    case States.HandsFireIceAttackAfter:
                        _leftArm.Play("LeftArmFireiceAttackAfter");

                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:
                    case States.LaserDoing:
                    case States.LaserAfter:
                    case States.LaserDoingIntro:
                        _leftArm.Play("LeftArmLaserAttack");
                        break;
                }
            }
            else
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        if (!_leftHandAnimationComplete)
                        {
                            _leftArm.Play("LeftArmBreaking");
                        }
                        else
                        {
                            _leftArm.Play("LeftArmBroken");
                        }
                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:

                        if (!_leftHandAnimationComplete)
                        {
                            _leftArm.Play("LeftArmRecovering");
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Mirror of RenderLeftHand for the right hand and the fire jewel.
        /// </summary>
        void RenderRightHand(States state)
        {
            ActivatePart(_rightHand);
            if (!_fireJewel.Destroyed)
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        _rightHand.Play("RightHandOk");
                        break;
                    case States.HandFireAttack:
                        if (!_rightHandAnimationComplete)
                        {
                            _rightHand.Play("RightHandFireAttack");
                            _rightHand.AnimationCompleted = (x, y) =>
                            {
                                _rightHandAnimationComplete = true;
                            };
                        }

                        break;
                    case States.HandFireAttackAfter:

                        _rightHand.Play("RightHandFireAttackAfter");

                        break;
                    case States.HandsFireIceAttack:
                        if (!_bothHandsAnimationComplete)
                        {
                            _rightHand.Play("RightHandFireiceAttack");
                            _rightHand.AnimationCompleted = (x, y) =>
                            {
                                _bothHandsAnimationComplete = true;
                            };
                        }

                        break;
                    case States.HandsFireIceAttackAfter:

                        _rightHand.Play("RightHandFireiceAttackAfter");

                        break;

                    case States.LaserPrePrepare:
                    case States.LaserPrepare:
                    case States.LaserDoing:
                    case States.LaserAfter:
                    case States.LaserDoingIntro:
                        _rightHand.Play("RightHandLaserAttack");
                        break;
                }
            }
            else
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        if (!_rightHandAnimationComplete)
                        {
                            _rightHand.Play("RightHandBreaking");
                            _rightHand.AnimationCompleted = (x, y) =>
                            {
                                _rightHandAnimationComplete = true;
                            };
                        }
                        else
                        {
                            _rightHand.Play("RightHandBroken");
                        }

                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:

                        if (!_rightHandAnimationComplete)
                        {
                            _rightHand.Play("RightHandRecovering");
                            _rightHand.AnimationCompleted = (x, y) =>
                            {
                                _rightHandAnimationComplete = true;
                            };
                        }
                        break;
                }
            }


        }
        /// <summary>
        /// Mirror of RenderLeftForeArm for the right side.
        /// </summary>
        void RenderRightForeArm(States state)
        {
            ActivatePart(_rightForeArm);
            if (!_fireJewel.Destroyed)
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        _rightForeArm.Play("RightForearmOk");
                        break;
                    case States.HandFireAttack:
                        if (!_rightHandAnimationComplete)
                        {
                            _rightForeArm.Play("RightForearmFireAttack");
                        }

                        break;
                    case States.HandFireAttackAfter:
                        _rightForeArm.Play("RightForearmFireAttackAfter");

                        break;
                    case States.HandsFireIceAttack:
                        if (!_bothHandsAnimationComplete)
                        {
                            _rightForeArm.Play("RightForearmFireiceAttack");
                        }

                        break;
                    case States.HandsFireIceAttackAfter:
                        _rightForeArm.Play("RightForearmFireiceAttackAfter");

                        break;

                    case States.LaserPrePrepare:
                    case States.LaserPrepare:
                    case States.LaserDoing:
                    case States.LaserAfter:
                    case States.LaserDoingIntro:
                        _rightForeArm.Play("RightForearmLaserAttack");
                        break;
                }
            }
            else
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        if (!_rightHandAnimationComplete)
                        {
                            _rightForeArm.Play("RightForearmBreaking");
                        }
                        else
                        {
                            _rightForeArm.Play("RightForearmBroken");
                        }

                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:

                        if (!_rightHandAnimationComplete)
                        {
                            _rightForeArm.Play("RightForearmRecovering");
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Mirror of RenderLeftArm for the right side.
        /// </summary>
        void RenderRightArm(States state)
        {
            ActivatePart(_rightArm);
            if (!_fireJewel.Destroyed)
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        _rightArm.Play("RightArmOk");
                        break;
                    case States.HandFireAttack:
                        if (!_rightHandAnimationComplete)
                        {
                            _rightArm.Play("RightArmFireAttack");
                        }

                        break;
                    case States.HandFireAttackAfter:
                        _rightArm.Play("RightArmFireAttackAfter");

                        break;
                    case States.HandsFireIceAttack:
                        if (!_bothHandsAnimationComplete)
                        {
                            _rightArm.Play("RightArmFireiceAttack");
                        }

                        break;
                    case States.HandsFireIceAttackAfter:
                        _rightArm.Play("RightArmFireiceAttackAfter");

                        break;

                    case States.LaserPrePrepare:
                    case States.LaserPrepare:
                    case States.LaserDoing:
                    case States.LaserAfter:
                    case States.LaserDoingIntro:
                        _rightArm.Play("RightArmLaserAttack");
                        break;
                }
            }
            else
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        if (!_rightHandAnimationComplete)
                        {
                            _rightArm.Play("RightArmBreaking");
                        }
                        else
                        {
                            _rightArm.Play("RightArmBroken");
                        }

                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:

                        if (!_rightHandAnimationComplete)
                        {
                            _rightArm.Play("RightArmRecovering");
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Shows the ice jewel with a clip that matches the left hand's. It is hidden during every
        /// laser stage and once it is broken.
        /// </summary>
        void RenderIceJewel(States state)
        {
            if (!_iceJewel.Destroyed)
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        ActivatePart(_iceJewel.Animator);
                        _iceJewel.Animator.Play("GemLeftHandOk");

                        break;
                    case States.HandIceAttack:
                        ActivatePart(_iceJewel.Animator);
                        if (!_leftHandAnimationComplete)
                        {
                            _iceJewel.Animator.Play("GemLeftHandIceAttack");
                        }

                        break;
                    case States.HandIceAttackAfter:
                        ActivatePart(_iceJewel.Animator);
                        _iceJewel.Animator.Play("GemLeftHandIceAttackAfter");

                        break;
                    case States.HandsFireIceAttack:
                        ActivatePart(_iceJewel.Animator);
                        if (!_bothHandsAnimationComplete)
                        {
                            _iceJewel.Animator.Play("GemLeftHandFireiceAttack");
                        }

                        break;
                    case States.HandsFireIceAttackAfter:
                        ActivatePart(_iceJewel.Animator);
                        _iceJewel.Animator.Play("GemLeftHandFireiceAttackAfter");

                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:
                    case States.LaserDoing:
                    case States.LaserAfter:
                    case States.LaserDoingIntro:
                        //Be naked! NO Jewels
                        _iceJewel.Animator.gameObject.SetActive(false);
                        break;
                }
            }
            else
            {
                _iceJewel.Animator.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Mirror of RenderIceJewel for the fire jewel and the right hand.
        /// </summary>
        void RenderFireJewel(States state)
        {
            if (!_fireJewel.Destroyed)
            {
                switch (state)
                {
                    case States.Standing:
                    default:
                        ActivatePart(_fireJewel.Animator);
                        _fireJewel.Animator.Play("GemRightHandOk");
                        break;
                    case States.HandFireAttack:
                        ActivatePart(_fireJewel.Animator);
                        if (!_rightHandAnimationComplete)
                        {
                            _fireJewel.Animator.Play("GemRightHandFireAttack");
                        }
                        break;
                    case States.HandFireAttackAfter:
                        ActivatePart(_fireJewel.Animator);
                        _fireJewel.Animator.Play("GemRightHandFireAttackAfter");

                        break;
                    case States.HandsFireIceAttack:
                        ActivatePart(_fireJewel.Animator);
                        if (!_bothHandsAnimationComplete)
                        {
                            _fireJewel.Animator.Play("GemRightHandFireiceAttack");
                        }
                        break;
                    case States.HandsFireIceAttackAfter:
                        ActivatePart(_fireJewel.Animator);
                        _fireJewel.Animator.Play("GemRightHandFireiceAttackAfter");

                        break;
                    case States.LaserPrePrepare:
                    case States.LaserPrepare:
                    case States.LaserDoing:
                    case States.LaserAfter:
                    case States.LaserDoingIntro:
                        //Be naked! NO Jewels
                        _fireJewel.Animator.gameObject.SetActive(false);
                        break;
                }
            }
            else
            {
                _fireJewel.Animator.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Shows the four breakable jewels through the flicker toggle, and the dark one only while
        /// it can be hit, then picks clips. In the laser charge stages the dark jewel plays its
        /// appearing clip until the callback sets _darkJewelProducesAChange, which LaserPrepare
        /// waits for. In LaserAfter it plays its disappearing clip unless it is kept active.
        /// </summary>
        void RenderJewels(States state)
        {
            ActivatePart(_lightningJewel.Animator, _lightningJewel.Toggle);
            ActivatePart(_bloodJewel.Animator, _bloodJewel.Toggle);
            ActivatePart(_fireJewel.Animator, _fireJewel.Toggle);
            ActivatePart(_iceJewel.Animator, _iceJewel.Toggle);
            if (FlowState == FlowStates.Laser || _keepBlackJewelActivated)
            {
                ActivatePartForDifficultStuff(_darkJewel.Animator, _darkJewel.Toggle);
            }
            RenderBloodJewel(state);

            // The lightning jewel's clip only shows whether it is broken; it also counts toward
            // AllJewelsAreBroken.
            if (!_lightningJewel.Destroyed)
            {
                _lightningJewel.Animator.Play("GemLowerBodyOk");
            }
            else
            {
                _lightningJewel.Animator.Play("GemLowerBodyBroken");
            }
            RenderIceJewel(state);
            RenderFireJewel(state);
            switch (state)
            {
                case States.Standing:
                default:
                    _darkJewel.Animator.Play("GemUpperBodyOk");
                    break;

                case States.LaserPrePrepare:
                case States.LaserPrepare:
                    if (_keepBlackJewelActivated)
                    {
                        _darkJewel.Animator.Play("GemUpperBodyOk");
                    }
                    else if (!_darkJewelProducesAChange)
                    {
                        _darkJewel.Animator.Play("GemUpperBodyAppearing");
                        _darkJewel.Animator.AnimationCompleted = (x, y) =>
                        {
                            _darkJewelProducesAChange = true;
                        };
                    }
                    else
                    {
                        _darkJewel.Animator.Play("GemUpperBodyOk");
                    }
                    break;
                case States.LaserDoing:
                    _darkJewel.Animator.Play("GemUpperBodyOk");
                    break;
                case States.LaserDoingIntro:
                    _darkJewel.Animator.Play("GemUpperBodyOk");
                    break;
                case States.LaserAfter:

                    if (_keepBlackJewelActivated)
                    {
                        _darkJewel.Animator.Play("GemUpperBodyOk");
                    }
                    else
                    {
                        _darkJewel.Animator.Play("GemUpperBodyDisappearing");
                    }
                    break;
            }
        }

        /// <summary>
        /// The explosion and implosion stages use the attack clip whether or not the jewel is
        /// broken; other states show it whole or broken.
        /// </summary>
        void RenderBloodJewel(States state)
        {
            switch (state)
            {
                case States.Standing:
                default:
                    if (!_bloodJewel.Destroyed)
                    {
                        _bloodJewel.Animator.Play("GemHeadOk");
                    }
                    else
                    {
                        _bloodJewel.Animator.Play("GemHeadBroken");
                    }

                    break;

                case States.Explosion:
                case States.ExplosionPreparation:
                    _bloodJewel.Animator.Play("GemHeadDemonessAttackOk");
                    break;

                case States.Implosion:
                case States.ImplosionPreparation:
                    _bloodJewel.Animator.Play("GemHeadDemonessAttackOk");
                    break;
            }
        }

        /// <summary>
        /// Positions the front spade and both front ball strips along the front curve. On the first
        /// call it also turns on all four ball strips, which then stay on because TurnEverythingOff
        /// skips them. The spade turns vertical when the front tail is the charging one in tail
        /// phases 2 and 3.
        /// </summary>
        void RenderTailFront(States state)
        {
            // Turn for ever this tail on


            if (!_tailsActivated)
            {
                ActivatePartForTailBlack(_tailBallsBlackBack);
                ActivatePartForTailBlack(_tailBallsBlackFront);
                ActivatePartForTailWhite(_tailBallsWhiteBack);
                ActivatePartForTailWhite(_tailBallsWhiteFront);
                _tailsActivated = true;
            }
            ActivateTail(_tailSpadeFront, _frontTail);
            DrawBalls(_tailBallsBlackFront, _frontTail);
            DrawBalls(_tailBallsWhiteFront, _frontTail);

            if ((_tailGeneralState == 2 || _tailGeneralState == 3) && !_useBackTail)
            {
                // VERTICAL TAIL SPADE
                _tailSpadeFront.Play("TailSpadeVert");
            }
            else
            {
                // DIAGONAL TAIL SPADE
                _tailSpadeFront.Play("TailSpadeDiag");
            }
        }

        /// <summary>
        /// Same for the back tail. Its balls are turned on by RenderTailFront, which runs after
        /// this in RenderBoss.
        /// </summary>
        void RenderTailBack(States state)
        {
            ActivateTail(_tailSpadeBack, _backTail);
            DrawBalls(_tailBallsBlackBack, _backTail);
            DrawBalls(_tailBallsWhiteBack, _backTail);
            if ((_tailGeneralState == 2 || _tailGeneralState == 3) && _useBackTail)
            {
                // VERTICAL TAIL SPADE
                _tailSpadeBack.Play("TailSpadeVert");
            }
            else
            {
                // DIAGONAL TAIL SPADE
                _tailSpadeBack.Play("TailSpadeDiag");
            }

        }

        /// <summary>
        /// Exposes the back spade animator; it sits on the back tail's tip.
        /// </summary>
        public tk2dSpriteAnimator TailBack
        {
            get { return _tailSpadeBack; }
            set { _tailSpadeBack = value; }
        }

        public tk2dSpriteAnimator TailFront
        {
            get { return _tailSpadeFront; }
            set { _tailSpadeFront = value; }
        }

        /// <summary>
        /// Exposes the tail selection used by TailsMovement and the spade clips.
        /// </summary>
        public bool UseBackTail
        {
            get { return _useBackTail; }
            set { _useBackTail = value; }
        }

        /// <summary>
        /// Control points and motion of one tail's cubic curve. Position is the moving tip,
        /// EndTangent the control point beside it, StartTangent the one near the base, and
        /// OriginalPosition the fixed base. UpdateTails moves the tip and EndTangent by Velocity,
        /// and Objective holds the strike target locked by AttackWithTail.
        /// </summary>
        public class Tail
        {
            public Tail()
            {
            }
            public float PositionX { get; set; }
            public float PositionY { get; set; }
            public float OriginalPositionX { get; set; }
            public float OriginalPositionY { get; set; }
            public float StartTangentX { get; set; }
            public float StartTangentY { get; set; }
            public float EndTangentX { get; set; }
            public float EndTangentY { get; set; }
            public float VelocityX { get; set; }
            public float VelocityY { get; set; }
            public float ObjectiveX { get; set; }
            public float ObjectiveY { get; set; }
        }
        /// <summary>
        /// State of one weak point: its sprite, the 1.8 s damage window (GotDamage and Timer), the
        /// flicker counter Toggle, and the Life that breaks it at 0. The defaults are 1 Life and
        /// Toggle 1, so it breaks on the first hit and renders when not flickering.
        /// </summary>
        public class Jewel
        {
            public Jewel()
            {
                Animator = null;
                GotDamage = false;
                Timer = 0;
                Toggle = 1;
                Life = 1;
                Destroyed = false;
            }
            public tk2dSpriteAnimator Animator { get; set; }
            public bool GotDamage { get; set; }
            public bool Destroyed { get; set; }
            public float Timer { get; set; }
            public int Toggle { get; set; }
            public int Life { get; set; }
        }
    }
}
