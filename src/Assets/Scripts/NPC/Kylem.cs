/*
 * Drives a scripted character across three sprite animators (a far background swing, a running
 * figure chased by a cloned spider, and a near banana swing) through a forward-only chain of
 * states advanced on each UpdateNPC call. The active sprite is swapped by reassigning the
 * inherited Animator, so the base movement step always reads and writes whichever sprite is
 * current. The far swing follows the camera with parallax until the player's gravity stops being
 * normal. The run ends when a shot hits the spider, or when the player gets far away. The last
 * swing reports a one-time 1 to the caller before flagging the NPC for deletion.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;
using UnityEngine;

namespace Assets.Scripts.NPC
{
    public class Kylem : NPC
    {        
        /// <summary>
        /// _animator2 is the running sprite and _animator3 the near banana swing; both are looked
        /// up once in the constructor and later assigned to Animator in turn.
        /// </summary>
        private tk2dSpriteAnimator _animator2;
        private tk2dSpriteAnimator _animator3;
        /// <summary>
        /// _spider ends up holding a clone of the scene's Spider animator; _cat and _catTail stay
        /// null until the Standing state creates them, and ListeningToCat rendering plays clips on
        /// them.
        /// </summary>
        private tk2dSpriteAnimator _spider;
        private tk2dSpriteAnimator _cat;
        private tk2dSpriteAnimator _catTail;

        // initial values for Kylem animator
        private float _saveInitialPosX = 0;
        /// <summary>
        /// The X value is not fixed: MoveWithTheFlow adds 35 to it after each completed far swing,
        /// so the parallax origin creeps right one swing at a time.
        /// </summary>
        private float _saveInitialPosY = 0;

        // the more this factor is, the lower the real movement (sky)
        private const float _parallaxXFactor = 0.2f;
        private const float _parallaxYFactor = 0.2f;

        /// <summary>
        /// Latches that make one-shot steps fire once: _alreadyRunning for the escape start,
        /// _activateSwingingNear for the near swing and _banana for the single return of 1;
        /// _playAgain starts true so the first render starts the far swing clip.
        /// </summary>
        private bool _swingingFarOver;
        private bool _alreadyRunning;
        private bool _activateSwingingNear;
        private bool _banana;
        private bool _playAgain = true;

        // pseudo-random variable
        private System.Random random = new System.Random();

        public Kylem()
        {
            var animatorObj = GameObject.Find("KylemBackGround");
            Animator = animatorObj.GetComponent<tk2dSpriteAnimator>();

            var animatorObj2 = GameObject.Find("KylemRunning");
            _animator2 = animatorObj2.GetComponent<tk2dSpriteAnimator>();

            var animatorObj3 = GameObject.Find("KylemBanana");
            _animator3 = animatorObj3.GetComponent<tk2dSpriteAnimator>();

            var spider = GameObject.Find("Spider");
            _spider = spider.GetComponent<tk2dSpriteAnimator>();

            // Replaces the reference with a clone placed 30 left, 14 below and one z unit along
            // from the running sprite; every later move and parenting of the spider acts on this
            // clone.
            _spider = UnityEngine.Object.Instantiate(_spider, new Vector3(_animator2.transform.position.x - 30, _animator2.transform.position.y - 14, _animator2.transform.position.z + 1), _animator2.transform.rotation);
            _spider.Play("Attack");

            Animator.gameObject.SetActive(true);
            Animator.Play("SwingingFar");

            NPCState = State.SwingingFar;

            // Shifts the banana sprite one unit along z; SwingingNear undoes this unit when it
            // activates.
            _animator3.transform.position = new Vector3(_animator3.transform.position.x, _animator3.transform.position.y, _animator3.transform.position.z + 1);

            PositionX = Animator.transform.position.x;
            PositionY = Animator.transform.position.y;

            // Saved after PositionX/Y are read, so SwingingFar measures parallax from the sprite's
            // placed position.
            _saveInitialPosX = PositionX;
            _saveInitialPosY = PositionY;
        }

        /// <summary>
        /// The hand-over happens once, guarded by _swingingFarOver, when the player's gravity is no
        /// longer normal; until then only X is recomputed and Y keeps its starting value.
        /// </summary>
        private void SwingingFar(Player player)
        {
            if (!_swingingFarOver)
            {
                if (!player.NormalGravity)
                {
                    _swingingFarOver = true;
                    Animator.gameObject.SetActive(false);
                    Animator.Stop();

                    // Parks the hidden background sprite at its last position, one z unit further
                    // along, before Animator is repointed.
                    Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z + 1);

                    NPCState = State.Running;
                    Animator = _animator2;
                    Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + 1);

                    // From here PositionX/Y come from the running sprite, so the write below and
                    // the base movement step act on it.
                    PositionX = Animator.transform.position.x;
                    PositionY = Animator.transform.position.y;
                }
                else
                {
                    // The sprite moves by 1 - 0.2 = 80% of the camera's travel from its start, so
                    // a camera shift of 100 moves it 80 and it lags 20 behind on screen.
                    PositionX = _saveInitialPosX + (MainGameScript2.actualCameraX - MainGameScript2.initCameraX) * (1 - _parallaxXFactor);
                }
                // Writing the transform matters because NPCCollisionsAndMovements reloads
                // PositionX/Y from the transform once UpdateNPC returns.
                Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);
            }
        }

        /// <summary>
        /// Keeps its own StateTime clock. RenderNPCByType resets that clock every 2 seconds while
        /// running, so StateTime cycles from 0 to 2 and drives both the spider's jitter and its
        /// repeated attack.
        /// </summary>
        private void EscapeFromSpider(float deltaTime, Player player, List<Shot> shotList)
        {
            StateTime += deltaTime;

            // Starts the run once, and only when the player is more than 220 units to the right
            // and more than 50 above or below; with Kylem at x 1000, the player must be past 1220.
            if (player.PositionX > PositionX + 220 && (Math.Abs(player.PositionY - PositionY) > 50) && !_alreadyRunning)
            {
                VelocityX = 220;
                Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 1);
                _alreadyRunning = true;

                _spider.transform.position = new Vector3(_spider.transform.position.x, _spider.transform.position.y, _spider.transform.position.z - 1);
                // Parenting makes the spider follow the running sprite; the matching z shifts on
                // both keep their relative depth.
                _spider.transform.parent = Animator.transform;

                StateTime = 0;

                // Obtained flag 7 is set only if the run starts under normal gravity.
                if (player.NormalGravity)
                {
                    MainGameScript2.NPCObtained[7] = true;
                }
            }

            if (_alreadyRunning)
            {
                // Nudges the spider along world X on each call: right by StateTime*0.8 in the
                // first second (0.4 at StateTime 0.5), then left by StateTime*0.3, on top of the
                // parent's motion.
                if (StateTime < 1f)
                    _spider.transform.position = new Vector3(_spider.transform.position.x + StateTime * 0.8f, _spider.transform.position.y, _spider.transform.position.z);
                else
                    _spider.transform.position = new Vector3(_spider.transform.position.x - StateTime * 0.3f, _spider.transform.position.y, _spider.transform.position.z);

                // Past 500 units of horizontal distance from the player, the NPC sleeps and is
                // flagged for deletion.
                if (Math.Abs(PositionX - player.PositionX) > 500)
                {
                    NPCState = State.Sleeping;
                    ToBeDeleted = true;
                }

                CheckIfSpiderKill(shotList);
            }
        }

        /// <summary>
        /// Dispatches on NPCState and returns 0, except on the single call where SwingingNear
        /// reports 1.
        /// </summary>
        public override int UpdateNPC(float deltaTime, Player player, List<Shot> shotList)
        {
            var state = 0;
            if (NPCState == State.SwingingFar)
            {
                SwingingFar(player);
            }
            else if (NPCState == State.Running)
            {
                EscapeFromSpider(deltaTime, player, shotList);
            }
            else if (NPCState == State.Stopping)
            {
                // Decrements by 1 per call, not per second, so stopping from the running speed of
                // 220 takes 220 updates.
                VelocityX--;

                if (VelocityX <= 0)
                {
                    VelocityX = 0;
                    NPCState = State.Standing;
                }
            }

            else if (NPCState == State.Standing)
            {
                // Leaves Standing once the player is more than 244 units away on either side.
                if (player.PositionX > PositionX + 244 || player.PositionX + 244 < PositionX)
                {
                    NPCState = State.ListeningToCat;
                    // Both cat sprites are built from the KylemRunning object at the running
                    // sprite's position; RenderNPCByType gives each its own clip.
                    _cat = InstantiateAnimator("KylemRunning", _animator2.transform.position.x, _animator2.transform.position.y, _animator2.transform.position.z);
                    _catTail = InstantiateAnimator("KylemRunning", _animator2.transform.position.x, _animator2.transform.position.y, _animator2.transform.position.z);
                }
            }
            else if (NPCState == State.ListeningToCat)
            {
                // A wider gap of 330 units on either side ends the cat scene.
                if (player.PositionX > PositionX + 330 || player.PositionX + 330 < PositionX)
                {
                    _animator2.transform.position = new Vector3(_animator2.transform.position.x, _animator2.transform.position.y, _animator2.transform.position.z + 1);
                    if (_cat != null)
                    {
                        // change z position so that animator is above Kylem's cat
                        _cat.transform.position = new Vector3(_cat.transform.position.x, _cat.transform.position.y, _cat.transform.position.z + 1);
                        _catTail.transform.position = new Vector3(_catTail.transform.position.x, _catTail.transform.position.y, _catTail.transform.position.z + 1);
                    }
                    NPCState = State.SwingingNear;
                    // From here PositionX/Y track the banana sprite, since the base step reads the
                    // current Animator.
                    Animator = _animator3;
                    StateTime = 0;              
                    // Play then Stop loads the clip but halts it; RenderNPCByType replays it only
                    // after SwingingNear activates.
                    Animator.Play("Swinging");
                    Animator.Stop();
                }
            }
            else if (NPCState == State.SwingingNear)
            {
                state = SwingingNear(deltaTime, player);
            }

            return state;
        }

        /// <summary>
        /// Waits for the player to pass 150 units right of the banana sprite, then drives its
        /// motion from the clip's own time rather than from StateTime.
        /// </summary>
        private int SwingingNear(float deltaTime, Player player)
        {
            if (player.PositionX > PositionX + 150 && !_activateSwingingNear)
            {
                _activateSwingingNear = true;
                StateTime = 0;
                _animator3.transform.position = new Vector3(_animator3.transform.position.x, _animator3.transform.position.y, _animator3.transform.position.z - 1);
            }

            if (_activateSwingingNear)
            {
                StateTime += deltaTime;
                // One cosine cycle spans 1.5 s of clip time: VelocityY is -300 at 0 s, 0 at 0.375
                // s and +300 at 0.75 s, while X moves at a steady 300.
                float cosineTime = (float)Math.Cos(2 * Math.PI * (Animator.ClipTimeSeconds / 1.5f));               
                VelocityY = -cosineTime * 300;
                VelocityX = 300;

                // Returns 1 on the first call after 0.5 s of clip time; _banana blocks every later
                // return of 1.
                if (Animator.ClipTimeSeconds > 0.5 && !_banana)
                {
                    _banana = true;
                    return 1;
                }

                // After one full 1.5 s cycle, the NPC is flagged for deletion.
                if (Animator.ClipTimeSeconds >= 1.5)
                    ToBeDeleted = true;
            }

            return 0;
        }

        /// <summary>
        /// Checks shots in order and stops at the first hit. One hit ends the run, plays the
        /// spider's death clip and adds 100 to the score. The switch to Stopping keeps
        /// EscapeFromSpider, and with it this check, from running again.
        /// </summary>
        private void CheckIfSpiderKill(List<Shot> shotList)
        {
            for (var i = 0; i < shotList.Count; i++)
            {
                var shot = shotList[i];
                if (shot.GetRect().Overlaps(GetSpiderRect()))
                {
                    NPCState = State.Stopping;
                    _spider.Play("Dying");
                    // When the death clip finishes, the spider moves one unit along z.
                    _spider.AnimationCompleted = (x, y) => _spider.transform.position = new Vector3(_spider.transform.position.x, _spider.transform.position.y, _spider.transform.position.z - 1);
                    
                    MainGameScript2._score += 100;
                    SoundAssets.SoundAssets.PlaySound("enemyDead");
                    break;
                }
            }
        }

        /// <summary>
        /// Builds a box centred on the spider's transform from the current sprite's bounds size; a
        /// 40x20 sprite at (100, 50) gives x 80, y 40, width 40, height 20.
        /// </summary>
        private Rect GetSpiderRect()
        {
            return new Rect
            {
                x = _spider.transform.position.x - _spider.Sprite.CurrentSprite.GetBounds().size.x / 2,
                y = _spider.transform.position.y - _spider.Sprite.CurrentSprite.GetBounds().size.y / 2,
                width = _spider.Sprite.CurrentSprite.GetBounds().size.x,
                height = _spider.Sprite.CurrentSprite.GetBounds().size.y
            };
        }

        /// <summary>
        /// Gravity is not applied, so VelocityY changes only where SwingingNear sets it.
        /// </summary>
        protected override void ApplyGravityByType(float deltaTime)
        {
            return;
        }

        /// <summary>
        /// Returns four false entries.
        /// </summary>
        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return new bool[4];
        }

        protected override void RenderNPCByType()
        {
            switch (NPCState)
            {
                case State.SwingingFar:
                    // Starting the far clip only when _playAgain is set keeps it from restarting
                    // every frame; MoveWithTheFlow sets the flag again when the clip ends.
                    if (_playAgain)
                    {
                        Animator.Play("SwingingFar");
                        Animator.AnimationCompleted = MoveWithTheFlow;
                        _playAgain = false;
                    }
                    break;
                case State.Running:
                    Animator.Play("Running");

                    // Every 2 s of running, the spider attacks again with a sound; resetting
                    // StateTime also restarts the jitter cycle in EscapeFromSpider.
                    if (StateTime > 2 && _alreadyRunning)
                    {
                        StateTime = 0;
                        _spider.Play("Attack");
                        SoundAssets.SoundAssets.PlaySound("spider");
                        
                    }
                    break;
                case State.Stopping:
                    Animator.Play("Stopping");
                    break;
                case State.Standing:
                    Animator.Play("StandingA");
                    break;
                case State.ListeningToCat:
                    Animator.Play("StandingC");
                    _cat.Play("StandingCCat");
                    _catTail.Play("StandingCCatTail");
                    break;
                case State.SwingingNear:
                    if (_activateSwingingNear)
                    {
                        Animator.Play("Swinging");                        
                    }
                    break;
            }
        }

        /// <summary>
        /// Completion callback for the far swing: it shifts the parallax origin 35 to the right and
        /// lets the next render replay the clip.
        /// </summary>
        private void MoveWithTheFlow(tk2dSpriteAnimator x, tk2dSpriteAnimationClip y)
        {
            _saveInitialPosX += (float)35.0;
            _playAgain = true;
        }
    }
}
