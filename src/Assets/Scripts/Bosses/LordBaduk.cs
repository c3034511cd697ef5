/*
 * Runs one boss fight as a pair of state machines: FlowState picks the current attack or scripted
 * sequence, and State picks the phase inside it. FlowBoss advances them each tick. Most phases
 * wait on _animationFinished, which only RenderBoss sets, through the AnimationCompleted callback
 * it attaches to the clip for the current State; FlowBoss and RenderBoss must both keep running or
 * the fight stalls. Damage is gated by a cycling shield: BeingHit moves _auraNumber through bands
 * of remaining lives, and GotHitDependingOnAura accepts only the shot type that matches the
 * current band. On stage 1 the fight opens with a scripted throw of a King and ends in a separate
 * death sequence built from extra scene objects.
 */
using System;
using Assets.Scripts.SoundAssets;
using UnityEngine;

namespace Assets.Scripts.Bosses
{
    /// <summary>
    /// Reuses the scene object named "LordBaduk" as its main animator and clones it for every
    /// overlay (aura, cloak, effect, hitbox reader, thrown King). Every clone is kept on the main
    /// sprite's x and y, with its own small z offset.
    /// </summary>
    public class LordBaduk : Boss
    {
        /// <summary>
        /// GameObject.Find returns null when no active object has that name, so the scene must hold
        /// "LordBaduk", and also "FäyBaduk" and "PriusBaduk" on stage 1. Otherwise the GetComponent
        /// calls that follow throw a NullReferenceException.
        /// </summary>
        public LordBaduk(float startX, float startY, int maxLifes)
        {
            GameObject original = GameObject.Find("LordBaduk");
            Animator = original.GetComponent<tk2dSpriteAnimator>();
            // Start points more than 16 above the lower world line are moved by half the sprite
            // size on both axes. For a 64x80 sprite that is +32 in x and +40 in y. Lower start
            // points get the same x shift but are only lowered by 2.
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
            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");
            // The overlays differ from the main sprite only in z: aura +0.02, cloak +0.01, effect
            // -0.01. FixVelocityEffects and RenderBoss reapply the same offsets every time, so
            // changing one here means changing all three places.
            _aura = UnityEngine.Object.Instantiate<tk2dSpriteAnimator>(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + 0.02f), Animator.transform.rotation);
            _aura.Play("At5Shield1Full");
            _aura.gameObject.SetActive(true);
            _cloak = UnityEngine.Object.Instantiate<tk2dSpriteAnimator>(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + 0.01f), Animator.transform.rotation);
            _cloak.Play("At5Shield1Full");
            // Cloak and effect start hidden. RenderBoss hides them again on every call and turns
            // them on only for the states that use them.
            _cloak.gameObject.SetActive(false);
            _effect = UnityEngine.Object.Instantiate<tk2dSpriteAnimator>(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.01f), Animator.transform.rotation);
            _effect.Play("At5Shield1Full");
            _effect.gameObject.SetActive(false);
            // The King constructor clones its Crown from the animator passed in, so this call has
            // to come before the King's own Animator is swapped for a fresh clone on the next
            // line.
            _king = new King(Animator);
            _king.Animator = UnityEngine.Object.Instantiate<tk2dSpriteAnimator>(Animator, new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.01f), Animator.transform.rotation);
            _king.Animator.Play("TS1KingFalling");
            _king.Animator.gameObject.SetActive(false);
            // Floor height at which King.Update stops the thrown King: half the boss height plus 4
            // below startY. With startY 100 and height 80 this gives 100 - 40 - 4 = 56.
            _king.PositionYToFall = startY - Animator.Sprite.GetBounds().size.y / 2f - 4f;
            // With inverted gravity the King falls upward, so the stop line moves above the start.
            // With startY 100 and height 80 it becomes 100 + 40 + 8 - 16 = 132.
            if (MainGameScript2.newGamePlusActive)
            {
                _king.NormalGravity = false;
                _king.PositionYToFall = startY + Animator.Sprite.GetBounds().size.y / 2f + 8f - 16f;
            }
            // _fairy, _fairyEffect and _prius are assigned only on this branch. IntroStage1 and
            // IntroStage1GamePlus use them, so those flows depend on stage 1 having run this
            // block.
            if (MainGameScript2._stageNumberStatic == 1)
            {
                // Vertical offset of the fairy from the start point. It is negated to -264 in new
                // game plus so the fairy sits on the other side of the inverted arena.
                float fairyOffsetY = 250f;
                if (MainGameScript2.newGamePlusActive)
                {
                    fairyOffsetY = -264f;
                }
                GameObject fairyObject = GameObject.Find("FäyBaduk");
                _fairy = fairyObject.GetComponent<tk2dSpriteAnimator>();
                _fairy = UnityEngine.Object.Instantiate<tk2dSpriteAnimator>(_fairy, new Vector3(startX + 250f, startY + fairyOffsetY, Animator.transform.position.z + 0.01f), Animator.transform.rotation);
                _fairy.gameObject.SetActive(true);
                _fairy.Play("Standing");
                _fairyEffect = fairyObject.GetComponent<tk2dSpriteAnimator>();
                // This is cloned from the _fairy copy just made, not from the scene object, and
                // placed at the same spot. The fairy and its effect therefore start as the same
                // sprite.
                _fairyEffect = UnityEngine.Object.Instantiate<tk2dSpriteAnimator>(_fairy, new Vector3(startX + 250f, startY + fairyOffsetY, Animator.transform.position.z + 0.01f), Animator.transform.rotation);
                _fairyEffect.gameObject.SetActive(true);
                _fairyEffect.Play("Standing");
                // Unlike the other companions, this scene object is moved rather than cloned. It
                // starts 800 to the left of the boss, where IntroStage1GamePlus later drives it in
                // from.
                GameObject priusObject = GameObject.Find("PriusBaduk");
                _prius = priusObject.GetComponent<tk2dSpriteAnimator>();
                _prius.transform.position = new Vector3(startX - 800f, startY, Animator.transform.position.z - 0.01f);
                _prius.gameObject.SetActive(true);
                _prius.Play("5DashRightShield");
            }
            // _boxes stays hidden. GetHitBoxOfBaduk plays collision clips on it and reads its
            // sprite bounds as the hitbox of the current attack frame.
            _boxes = UnityEngine.Object.Instantiate<tk2dSpriteAnimator>(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            _boxes.gameObject.SetActive(false);
            PositionX = startX;
            PositionY = startY;
            // The collision width is the sprite width minus 5, and the height is the full sprite
            // height. Both are measured from the Standing frame played above.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5f;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            // The boss faces right on stage 1, where the scripted intro later turns him around,
            // and faces left on every other stage.
            if (MainGameScript2._stageNumberStatic == 1)
            {
                FacesRight = true;
            }
            else
            {
                FacesRight = false;
            }
            // BeingHit's shield bands cover 26 lives down to 1. Any life count above 26 leaves
            // _auraNumber at its starting 0 until the first hit that lands inside a band.
            LifeCounter = new Counter(maxLifes);
            BossType = BossEnemyType.LordBaduk;
            BigEnemy = false;
        }

        /// <summary>
        /// Runs the stage 1 opening on two tracks. State walks the boss's own clips (threaten,
        /// throw, turn head, turn, Intro). _introState walks the props: 0 waiting to release the
        /// King, 1 King flying, 2 King landed, 3 fairy approaching, 4 fairy carrying him off.
        /// Values 5 to 7 are reached only through the increment in FlowBoss's Transition branch,
        /// and they replay two head turns before the guillotine intro.
        /// </summary>
        private void IntroStage1(float deltaTime)
        {
            if (State == States.TS1ThreateningKing)
            {
                // StateTime is the time accumulated by BeginUpdate since the last reset, so the
                // threatening pose holds for just over 3 seconds.
                if (StateTime > 3f)
                {
                    _animationFinished = false;
                    StateTime = 0f;
                    State = States.TS1ThrowingKing;
                }
            }
            else if (State == States.TS1ThrowingKing)
            {
                if (_animationFinished)
                {
                    _animationFinished = false;
                    StateTime = 0f;
                    State = States.TS1TurningHead;
                    SoundAssets.SoundAssets.PlaySound("activateSwitch");
                }
            }
            else if (State == States.TS1TurningHead)
            {
                if (_animationFinished)
                {
                    _animationFinished = false;
                    StateTime = 0f;
                    State = States.TS1Turning;
                }
            }
            else if (State == States.TS1Turning)
            {
                // A full turn reverses FacesRight only when the clip completes, so the boss faces
                // the other way from the next rendered frame on.
                if (_animationFinished)
                {
                    _animationFinished = false;
                    StateTime = 0f;
                    State = States.Intro;
                    FacesRight = !FacesRight;
                }
            }
            else if (State == States.Intro)
            {
                // Step 5 is entered with State already Intro. It starts the head-turn, turn, Intro
                // chain once more, and when that chain ends back in Intro, step 6 waits one second
                // and starts it a second time.
                if (_introState == 5)
                {
                    SoundAssets.SoundAssets.PlaySound("activateSwitch");
                    State = States.TS1TurningHead;
                    _introState = 6;
                    StateTime = 0f;
                    _animationFinished = false;
                }
                else if (_introState == 6 && StateTime > 1f)
                {
                    SoundAssets.SoundAssets.PlaySound("activateSwitch");
                    State = States.TS1TurningHead;
                    _introState = 7;
                    StateTime = 0f;
                    _animationFinished = false;
                }
                else if (_introState == 7)
                {
                    State = States.GuillotineAPrepareIntro;
                    StateTime = 0f;
                    _animationFinished = false;
                    SoundAssets.SoundAssets.PlaySound("dodge");
                }
            }
            if (State != States.TS1ThreateningKing)
            {
                if (_introState == 0)
                {
                    // The King is released on or after frame 3 of the throw clip. StateTime != 0
                    // skips the tick on which the throw state was entered, when StateTime has just
                    // been reset.
                    if (State == States.TS1ThrowingKing && StateTime != 0f && Animator.CurrentFrame >= 3)
                    {
                        _king.Animator.Sprite.FlipY = Animator.Sprite.FlipY;
                        _king.Animator.gameObject.SetActive(true);
                        // Initial launch of 50 per second on both axes. From here King.Update
                        // integrates it and applies gravity each tick until the King crosses
                        // PositionYToFall.
                        _king.VelocityX = 50f;
                        _king.VelocityY = 50f;
                        _introState = 1;
                        // The King jumps to the boss's x and y but keeps its own z, so the boss's
                        // current z does not change its draw order.
                        _king.Animator.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _king.Animator.transform.position.z);
                    }
                }
                else
                {
                    // Once thrown, the King is updated on every tick of the opening, including
                    // after it has landed, where King.Update keeps it at rest.
                    _king.Update(deltaTime);
                    if (_introState == 1)
                    {
                        if (_king.Grounded)
                        {
                            // The landing is detected from the King's own Grounded flag. All flips
                            // are copied from the boss so that the King and Crown match him when
                            // gravity is inverted.
                            MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                            _king.Animator.Play("TS1KingHittingFloor");
                            _king.Animator.Sprite.FlipY = Animator.Sprite.FlipY;
                            _king.Crown.gameObject.SetActive(true);
                            _king.Crown.transform.position = new Vector3(_king.Animator.transform.position.x, _king.Animator.transform.position.y, _king.Crown.transform.position.z);
                            _king.Crown.Play("TS1KingCrownHittingFloor");
                            _king.Crown.Sprite.FlipY = Animator.Sprite.FlipY;
                            SoundAssets.SoundAssets.PlaySound("stompShort");
                            _introState = 2;
                        }
                    }
                    else if (_introState == 2 && State == States.TS1Turning)
                    {
                        _introState = 3;
                    }
                }
            }
            if (_introState == 3)
            {
                // The fairy moves a fixed 1 left and 1.3 vertically per tick, not scaled by
                // deltaTime. The vertical sign flips in new game plus to match the fairy's start
                // on the other side.
                var y = -1.3f;
                if (MainGameScript2.newGamePlusActive)
                {
                    y = -y;
                }
                _fairy.Sprite.FlipY = Animator.Sprite.FlipY;
                // The target is 10 to the right of the King. With the fairy at x 500 and the King
                // at 300 the gap is |500 - 310| = 190, so about 180 more ticks pass before step 4
                // starts.
                if (Math.Abs(_fairy.transform.position.x - (_king.PositionX + 10f)) > 10f)
                {
                    _fairy.transform.position = new Vector3(_fairy.transform.position.x - 1f, _fairy.transform.position.y + y, _fairy.transform.position.z);
                }
                else
                {
                    _introState = 4;
                    _fairyWaiting = 0f;
                }
            }
            else if (_introState == 4)
            {
                // After a 0.2 second pause the King is hidden and the fairy, with its effect
                // copied onto it every tick, rises away at 1 right and 1.3 vertical per tick. It
                // stops moving 300 from the boss. This step never ends by itself; only the
                // increment in FlowBoss moves _introState on.
                _fairyWaiting += deltaTime;
                if (_fairyWaiting > 0.2f)
                {
                    var y = 1.3f;
                    if (MainGameScript2.newGamePlusActive)
                    {
                        y = -y;
                    }
                    _fairyEffect.gameObject.SetActive(true);
                    _fairyEffect.transform.position = _fairy.transform.position;
                    _fairyEffect.Play("SavingKing");
                    _fairyEffect.Sprite.FlipY = Animator.Sprite.FlipY;
                    _fairy.Sprite.FlipY = Animator.Sprite.FlipY;
                    _king.Animator.gameObject.SetActive(false);
                    if (Math.Abs(_fairy.transform.position.x - PositionX) < 300f)
                    {
                        _fairy.transform.position = new Vector3(_fairy.transform.position.x + 1f, _fairy.transform.position.y + y, _fairy.transform.position.z);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the stage 1 death. While State is Die, the Prius drives in. In DieSecondPart it
        /// passes, then reappears above the boss and descends once the dying clip reaches frame 14.
        /// In DarkCore it comes down to the boss, then rises away. The sequence ends by setting
        /// State Nothing and the global dead flag.
        /// </summary>
        private void IntroStage1GamePlus(float deltaTime, float xMid, float yMid)
        {
            if (State == States.Die)
            {
                // These lines run on every tick while State is Die, so music is stopped and
                // _introState is zeroed each time. That zero is what DarkCore starts counting
                // from.
                FacesRight = false;
                MainGameScript2.letsSeeTheSecretEnding = true;
                SoundAssets.SoundAssets.StopMusic();
                _introState = 0;
                // The Prius moves 5 per tick, not scaled by deltaTime, and is kept at the boss's
                // height. It triggers the next part once its x passes the boss's x.
                _prius.transform.position = new Vector3(_prius.transform.position.x + 5f, PositionY, _prius.transform.position.z);
                _prius.Sprite.FlipY = Animator.Sprite.FlipY;
                if (_prius.transform.position.x > PositionX)
                {
                    State = States.DieSecondPart;
                    // _animationFinished is cleared so that the completion of the DyingPriusA clip
                    // does not count as completion of DyingPriusB.
                    _animationFinished = false;
                }
            }
            else if (State == States.DieSecondPart)
            {
                if (!_priusFinishedpassing)
                {
                    _prius.transform.position = new Vector3(_prius.transform.position.x + 5f, PositionY, _prius.transform.position.z);
                    _prius.Sprite.FlipY = Animator.Sprite.FlipY;

                }
                if (!_priusFinishedpassing)
                {
                    // 400 past the boss, the Prius switches to its flying clip and jumps 300 above
                    // the boss, or 300 below when gravity is inverted. From there it waits for the
                    // boss to be ready.
                    if (_prius.transform.position.x > PositionX + 400f)
                    {
                        _prius.Play("FlyingA");
                        _prius.Sprite.FlipY = Animator.Sprite.FlipY;
                        var y = 300f;
                        if (!NormalGravity)
                        {
                            y = -y;
                        }
                        _prius.transform.position = new Vector3(PositionX, PositionY + y, _prius.transform.position.z);
                        _priusFinishedpassing = true;
                    }
                }
                // The frame number belongs to the DyingPriusB clip that RenderBoss plays for this
                // state. The latch stays true once set.
                if (Animator.CurrentFrame == 14)
                {
                    _badukReadyToDie = true;
                }
                // Both latches must be set before the Prius descends at 2 per tick. Its travel
                // continues in DarkCore until it reaches the boss's height.
                if (_priusFinishedpassing && _badukReadyToDie)
                {
                    var y = -2f;
                    if (!NormalGravity)
                    {
                        y = -y;
                    }
                    _prius.transform.position = new Vector3(_prius.transform.position.x, _prius.transform.position.y + y, _prius.transform.position.z);
                    _prius.Sprite.FlipY = Animator.Sprite.FlipY;
                }
                if (_animationFinished)
                {
                    State = States.DarkCore;
                }
            }
            else if (State == States.DarkCore)
            {
                // In step 0 the Prius keeps descending 2 per tick toward the boss's height, in the
                // direction set by gravity. From 300 above that takes about 150 ticks in total.
                if (_introState == 0)
                {
                    var y = -2f;
                    if (!NormalGravity)
                    {
                        y = -y;
                    }
                    _prius.transform.position = new Vector3(_prius.transform.position.x, _prius.transform.position.y + y, _prius.transform.position.z);
                    _prius.Sprite.FlipY = Animator.Sprite.FlipY;
                    if ((_prius.transform.position.y <= PositionY && NormalGravity) || (_prius.transform.position.y >= PositionY && !NormalGravity))
                    {
                        // On arrival the boss sprite is pushed 9 further in z. Because _introState
                        // moves to 1 on the same tick, this happens only once.
                        Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z+9f);
                        _introState = 1;
                        SoundAssets.SoundAssets.PlaySound("gainLifePlayer");
                    }
                }
                else if (_introState == 1)
                {
                    var y = 2f;
                    if (!NormalGravity)
                    {
                        y = -y;
                    }
                    _prius.transform.position = new Vector3(_prius.transform.position.x, _prius.transform.position.y + y, _prius.transform.position.z);
                    _prius.Sprite.FlipY = Animator.Sprite.FlipY;
                    // Step 1 reverses the Prius. Once it is more than 300 beyond the boss on the
                    // gravity side, the fight is marked finished through State Nothing and the
                    // global flag.
                    if ((_prius.transform.position.y > PositionY + 300f && NormalGravity) || (_prius.transform.position.y < PositionY - 300f && !NormalGravity))
                    {
                        State = States.Nothing;
                        MainGameScript2._normalBadukDead = true;
                    }
                }
            }
        }

        /// <summary>
        /// Applies contact damage to the player according to the current attack. The body rectangle
        /// is checked before any attack hitbox, so one call deals at most one hit. The second
        /// argument of BeingHit is passed true for sword hitboxes, the Shoryuken jump, the two dash
        /// states and the guillotine grab landing.
        /// </summary>
        protected override void BossCollisionBoxes(Player player)
        {
            // _boxes is hidden on every call. It becomes visible again only if GetHitBoxOfBaduk
            // runs with _showCollisionsSword set.
            _boxes.gameObject.SetActive(false);
            if (FlowState == FlowStates.Sword)
            {
                // GetHitBoxOfBaduk plays no collision clip for the second sword swing, so that
                // state uses the diagonal screen-line test instead of a sprite hitbox.
                if (State != States.AttackSwordB)
                {
                    if (player.GetRectForGettingHit().Overlaps(GetRect()))
                    {
                        player.BeingHit(1, false);
                    }
                    else if (player.GetRectForGettingHit().Overlaps(GetHitBoxOfBaduk()))
                    {
                        player.BeingHit(1, true);
                    }
                }
                else if (player.GetRectForGettingHit().Overlaps(GetRect()))
                {
                    player.BeingHit(1, false);
                }
                else if (DiagonalCollisionSword(player))
                {
                    player.BeingHit(1, true);
                }
            }
            else if (FlowState == FlowStates.Shoryuken)
            {
                if (State == States.ShoryukenJump)
                {
                    if (player.GetRectForGettingHit().Overlaps(GetRect()))
                    {
                        player.BeingHit(1, true);
                    }
                }
                else if (player.GetRectForGettingHit().Overlaps(GetRect()))
                {
                    player.BeingHit(1, false);
                }
            }
            else if (FlowState == FlowStates.Guillotine)
            {
                if (State == States.GuillotineAJump)
                {
                    // While the shield is up, touching a living player during the jump starts the
                    // grab. The player is hidden, marked caught and paralysed, and FlowBoss takes
                    // over moving them from the grab states.
                    if (!ShieldDeactivated)
                    {
                        if (player.GetRectForGettingHit().Overlaps(GetRect()) && !player.Dead)
                        {
                            player.Render = false;
                            player.WasCaught = true;
                            player.ActivateParalisis = true;
                            player.ShowGlitter = false;
                            State = States.GuillotineAJumpGrab;
                        }
                    }
                    else if (player.GetRectForGettingHit().Overlaps(GetRectStage1()))
                    {
                        player.FacesRight = true;
                        player.WillFaceRight = true;
                        player.Render = false;
                        player.WasCaught = true;
                        player.ActivateParalisis = true;
                        player.ShowGlitter = false;
                        State = States.GuillotineAJumpGrab;
                        _animationFinished = false;
                    }
                }
                else if (State != States.GuillotineAJumpGrab && State != States.GuillotineCGrabStart && State != States.GuillotineCGrabFinish && player.GetRectForGettingHit().Overlaps(GetRect()))
                {
                    player.BeingHit(1, false);
                }
            }
            else if (FlowState == FlowStates.Dash)
            {
                if (State == States.AttackDashHit)
                {
                    // The wall-hit box is the body widened by 20 on each side. A body at x 100 and
                    // width 50 becomes x 80 and width 90.
                    var rect = GetRect();
                    rect.x -= 20f;
                    rect.width += 40f;
                    if (player.GetRectForGettingHit().Overlaps(rect))
                    {
                        player.BeingHit(1, true);
                    }
                }
                else if (State == States.AttackDash)
                {
                    if (player.GetRectForGettingHit().Overlaps(GetRect()))
                    {
                        player.BeingHit(1, true);
                    }
                }
                else if (player.GetRectForGettingHit().Overlaps(GetRect()))
                {
                    player.BeingHit(1, false);
                }
            }
            else if (FlowState == FlowStates.HeadCrush)
            {
                if (State == States.HeadCrushEnd)
                {
                    if (player.GetRectForGettingHit().Overlaps(GetRect()))
                    {
                        player.BeingHit(1, false);
                    }
                    else if (player.GetRectForGettingHit().Overlaps(GetHitBoxOfBaduk()))
                    {
                        player.BeingHit(1, false);
                    }
                }
                else if (player.GetRectForGettingHit().Overlaps(GetRect()))
                {
                    player.BeingHit(1, false);
                }
            }
            else if (FlowState == FlowStates.AttackGround)
            {
                if (State == States.AttackGroundFinish)
                {
                    if (player.GetRectForGettingHit().Overlaps(GetRect()))
                    {
                        player.BeingHit(1, false);
                    }
                    else if (player.GetRectForGettingHit().Overlaps(GetHitBoxOfBaduk()))
                    {
                        player.BeingHit(1, false);
                    }
                }
                else if (player.GetRectForGettingHit().Overlaps(GetRect()))
                {
                    player.BeingHit(1, false);
                }
            }
            else if (FlowState != FlowStates.Die && player.GetRectForGettingHit().Overlaps(GetRect()))
            {
                player.BeingHit(1, false);
            }
        }

        /// <summary>
        /// Body rectangle grown by 10 on every side. A 50x80 box at (100, 200) becomes 70x100 at
        /// (90, 190).
        /// </summary>
        private Rect GetRectStage1()
        {
            var rect = GetRect();
            rect.x -= 10f;
            rect.y -= 10f;
            rect.width += 20f;
            rect.height += 20f;
            return rect;
        }

        /// <summary>
        /// Tests the player against one of two diagonal lines in screen space, measured from a
        /// point 216 left of and 120 below the camera position. The player is on a line when within
        /// 10 of it.
        /// </summary>
        private bool DiagonalCollisionSword(Player player)
        {
            float cameraLeft = MainGameScript2.actualCameraX - 216f;
            float cameraBottom = MainGameScript2.actualCameraY - 120f;
            float playerScreenX = player.PositionX - cameraLeft;
            float playerScreenY = player.PositionY - cameraBottom;
            // Only the line matching the facing counts.
            bool onFirstLine = !FacesRight && Math.Abs(playerScreenX - playerScreenY * 1.8f) < 10f;
            // When facing right the line is y = 240 - x/1.8. A player at screen (180, 140) gives
            // |140 - 240 + 100| = 0 and is hit.
            bool onSecondLine = FacesRight && Math.Abs(playerScreenY - 240f + playerScreenX / 1.8f) < 10f;
            return onFirstLine || onSecondLine;
        }

        /// <summary>
        /// Builds the current attack's hitbox by playing a matching collision clip on the hidden
        /// _boxes sprite. The clip starts at the same clip time as the main sprite, or as the
        /// effect sprite for effect-driven states, so the hitbox frame matches what is drawn. The
        /// sprite's bounds are then read as offsets from the boss position.
        /// </summary>
        private Rect GetHitBoxOfBaduk()
        {
            if (_showCollisionsSword)
            {
                _boxes.gameObject.SetActive(true);
            }
            _boxes.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, _boxes.transform.position.z);
            // States with no entry here, including AttackSwordB, leave _boxes on whatever clip it
            // was last playing.
            if (State == States.AttackSwordA)
            {
                var clip = _boxes.GetClipByName("At4SwordACol");
                _boxes.Play(clip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
            }
            else if (State == States.AttackSwordB)
            {
            }
            else if (State == States.AttackSwordC)
            {
                var clip = _boxes.GetClipByName("At4SwordCCol");
                _boxes.Play(clip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
            }
            else if (State == States.AttackSwordD)
            {
                var clip = _boxes.GetClipByName("At4SwordDCol");
                _boxes.Play(clip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
            }
            else if (State == States.AttackSwordPrepare)
            {
                var clip = _boxes.GetClipByName("At4SwordPrepareCol");
                _boxes.Play(clip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
            }
            else if (State == States.AttackSwordPickUp)
            {
                var clip = _boxes.GetClipByName("At4SwordEndCol");
                _boxes.Play(clip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
            }
            else if (State == States.HeadCrushEnd)
            {
                var clip = _boxes.GetClipByName("AtGrapepiercerEndEffectCol");
                _boxes.Play(clip, _effect.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
            }
            else if (State == States.AttackGroundFinish)
            {
                var clip = _boxes.GetClipByName("At1DashDComboEffectCol");
                _boxes.Play(clip, _effect.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
            }
            // The hitbox is mirrored like the main sprite, so its bounds follow the facing
            // direction.
            FlipSpriteIfNecessary(_boxes.Sprite);
            var bounds = _boxes.Sprite.GetBounds();
            var result = new Rect()
            {
                x = PositionX + bounds.center.x - bounds.extents.x,
                y = PositionY + bounds.center.y - bounds.extents.y,
                width = bounds.size.x,
                height = bounds.size.y
            };
            // A frame with no real hitbox gives near-zero bounds. The rectangle is moved to 0,0 so
            // that it does not sit on the boss and touch a player standing there.
            if (result.width < 1.1f || result.height < 1.1f)
            {
                result.x = 0f;
                result.y = 0f;
            }
            return result;
        }

        /// <summary>
        /// Every shot that overlaps a boss that is not dying is marked Collided, whether or not the
        /// shield lets it do damage.
        /// </summary>
        public override void CollisionVsBossesByType(Shot shot)
        {
            if (shot.GetRect().Overlaps(GetRect()) && !Dying)
            {
                BeingHit(shot);
                shot.Collided = true;
            }
        }

        /// <summary>
        /// Maps each shield stage to the only shots that hurt: 0 lightning, 1 ice-fire, 2 sonic
        /// boom, 3 melee, fairy dash or a normal dash. For the first three, a player dash counts if
        /// its dash type matches. At stage 4 any shot hurts, and any other _auraNumber value lets
        /// nothing through.
        /// </summary>
        public bool GotHitDependingOnAura(Shot shot)
        {
            bool result = false;
            if (_auraNumber == 0)
            {
                if (shot.ShotType == Shot.Type.LightningPotion || (shot.ShotType == Shot.Type.PlayerDash && shot.TypeOfDashPublic == Shot.TypeOfDash.Lightning))
                {
                    result = true;
                }
            }
            if (_auraNumber == 1)
            {
                if (shot.ShotType == Shot.Type.IceFirePotion || (shot.ShotType == Shot.Type.PlayerDash && shot.TypeOfDashPublic == Shot.TypeOfDash.IceFire))
                {
                    result = true;
                }
            }
            if (_auraNumber == 2)
            {
                if (shot.ShotType == Shot.Type.SonicBoomPlayer || (shot.ShotType == Shot.Type.PlayerDash && shot.TypeOfDashPublic == Shot.TypeOfDash.SonicBoomPlayer))
                {
                    result = true;
                }
            }
            if (_auraNumber == 3)
            {
                if (shot.ShotType == Shot.Type.ColtAndArdanMelee || shot.ShotType == Shot.Type.FairyDash || (shot.ShotType == Shot.Type.PlayerDash && shot.TypeOfDashPublic == Shot.TypeOfDash.Normal))
                {
                    result = true;
                }
            }
            if (_auraNumber == 4)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Gravity is skipped while the head crush hangs in the air and for the whole sweeping
        /// attack. In those states FlowBoss sets VelocityY by hand.
        /// </summary>
        protected override void ApplyGravity(float deltaTime)
        {
            if (State != States.HeadCrushStart && FlowState != FlowStates.SweepingAttack)
            {
                AddGravityToVelocity(deltaTime);
            }
                
        }

        /// <summary>
        /// Advances the three timers the state machines read. When Flicker is on, the sprite is
        /// hidden on one tick out of six: at _toggle 0 it hides and reloads 5, then shows while
        /// counting 5 down to 1. _activateCloak follows visibility so RenderBoss shows the cloak
        /// only when the body shows.
        /// </summary>
        public override void BeginUpdate(float deltaTime)
        {
            StateTime += deltaTime;
            InvincibilityTime += deltaTime;
            TimeOutOfGround += deltaTime;
            if (Flicker)
            {
                if (_toggle <= 0)
                {
                    Animator.gameObject.SetActive(false);
                    _activateCloak = false;
                    _toggle = 5;
                }
                else if (_toggle != 0)
                {
                    Animator.gameObject.SetActive(true);
                    _activateCloak = true;
                    _toggle--;
                }
            }
            else if (Animator != null && Render)
            {
                Animator.gameObject.SetActive(true);
                _activateCloak = true;
            }
        }

        /// <summary>
        /// Does nothing while Invincible, so the shot is not even marked as having collided. A shot
        /// that matches the shield costs one life, or two for a fairy dash when a life is still
        /// left after the first. It also starts invincibility and reassigns the shield stage from
        /// the value LostLife returns. Any other shot only plays the shield sound.
        /// </summary>
        public override void BeingHit(Shot shot)
        {
            if (!Invincible)
            {
                if (GotHitDependingOnAura(shot))
                {
                    SoundAssets.SoundAssets.PlaySound("bossHurt");
                    Invincible = true;
                    int lifesLeft = 0;
                    if (shot.ShotType == Shot.Type.FairyDash)
                    {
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
                    // Bands of that value: 21 to 26 give stage 0, 15 to 20 stage 1, 9 to 14 stage
                    // 2, and 1 to 8 stage 3. A hit leaving 20 switches to stage 1, so ice-fire
                    // shots are needed next. Stage 4 is never left here; only ReactivateShield
                    // resets it.
                    if (_auraNumber < 4)
                    {
                        if (lifesLeft <= 26 && lifesLeft > 20)
                        {
                            _auraNumber = 0;
                        }
                        else if (lifesLeft <= 20 && lifesLeft > 14)
                        {
                            _auraNumber = 1;
                        }
                        else if (lifesLeft <= 14 && lifesLeft > 8)
                        {
                            _auraNumber = 2;
                        }
                        else if (lifesLeft <= 8 && lifesLeft > 0)
                        {
                            _auraNumber = 3;
                        }
                    }
                    // At zero or below the shield is dropped for good, with stage 4 accepting any
                    // shot, and Die is called.
                    if (lifesLeft <= 0)
                    {
                        _auraNumber = 4;
                        Die();
                    }
                    InvincibilityTime = 0f;
                    shot.InflictedDamage = true;
                    shot.CollisionHappenedHere = true;
                    return;
                }
                SoundAssets.SoundAssets.PlaySound("shield");
                shot.InflictedDamage = false;
                shot.CollisionHappenedHere = true;
            }
        }

        /// <summary>
        /// Advances the current flow by one tick. It normally returns 0, but returns 1 when a
        /// Shippuken releases, 2 when a guillotine jump lands, and 3 on each sweeping-attack tick
        /// where a projectile is due, for the caller to act on. When Update is false nothing runs
        /// and FlowTime does not advance.
        /// </summary>
        public override int FlowBoss(float delta, Player player, float xLeftBossWall, float xRightBossWall, float yMid)
        {
            var result = 0;
            if (!Update)
            {
                return result;
            }
            if (FlowState == FlowStates.IntroStage1)
            {
                IntroStage1(delta);
            }
            else if (FlowState == FlowStates.IntroStage1GamePlus)
            {
                // The player is held paralysed and standing on every tick of the stage 1 death
                // sequence.
                player.ActivateParalisis = true;
                player.PlayerState = Player.PlayerStates.Standing;
                IntroStage1GamePlus(delta, xLeftBossWall + (xLeftBossWall - xRightBossWall) / 2f, yMid);
            }
            else if (FlowState == FlowStates.Intro)
            {
                // State is forced to Intro unless it is already Intro or the guillotine intro pose
                // left by the stage 1 opening. StateTime restarts only when it is forced.
                if (State != States.Intro && State != States.GuillotineAPrepareIntro)
                {
                    State = States.Intro;
                    StateTime = 0f;
                }
                if (_shieldDeactivated)
                {
                    // With the shield down and more than 20 lives left, a player within 175
                    // horizontally triggers a guillotine jump at once. It skips the prepare phase
                    // and starts with 200 upward speed, negated under inverted gravity.
                    if (LifeCounter.CurrentLifes > 20)
                    {
                        if (Math.Abs(player.PositionX - PositionX) < 175f)
                        {
                            FlowState = FlowStates.Guillotine;
                            FlowTime = 0f;
                            State = States.GuillotineAJump;
                            StateTime = 0f;
                            _animationFinished = true;
                            VelocityY = 200f;
                            if (!NormalGravity)
                            {
                                VelocityY = -VelocityY;
                            }
                            SoundAssets.SoundAssets.PlaySound("shippuken");
                        }
                    }
                    else if (LifeCounter.CurrentLifes <= 20 && StateTime > 5f)
                    {
                        ReactivateShield();
                    }
                }
                else if (StateTime > 2f)
                {
                    FlowState = FlowStates.Transition;
                }
            }
            else if (FlowState == FlowStates.Dash)
            {
                // Any state outside the dash family starts a new dash at its preparation phase.
                // Follow-up dashes below set AttackDash directly and so skip preparation.
                if (State != States.AttackDash && State != States.AttackDashPreparing && State != States.AttackDashHit && State != States.AttackDashStopping)
                {
                    _animationFinished = false;
                    State = States.AttackDashPreparing;
                    StateTime = 0f;
                }
                else if (State == States.AttackDashPreparing)
                {
                    if (IamToTheRightSideOf(player))
                    {
                        FacesRight = false;
                    }
                    else
                    {
                        FacesRight = true;
                    }
                    if (_animationFinished)
                    {
                        SoundAssets.SoundAssets.PlaySound("dash");
                        State = States.AttackDash;
                        _animationFinished = false;
                    }
                }
                else if (State == States.AttackDash)
                {
                    if (FacesRight)
                    {
                        VelocityX = _dashVelocity;
                    }
                    else
                    {
                        VelocityX = -_dashVelocity;
                    }
                    // Reaching a wall in the direction of travel ends the run with a stomp and the
                    // wall-hit state. Position is only compared, not clamped, so the boss can
                    // stand slightly past the wall.
                    if ((PositionX <= xLeftBossWall && !FacesRight) || (PositionX >= xRightBossWall && FacesRight))
                    {
                        SoundAssets.SoundAssets.PlaySound("stompLong");
                        MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                        State = States.AttackDashHit;
                    }
                    else if (((IamToTheRightSideOf(player) && FacesRight) || (!IamToTheRightSideOf(player) && !FacesRight)) && Math.Abs(PositionX - ((xRightBossWall - xLeftBossWall) / 2f + xLeftBossWall)) < 20f)
                    {
                        State = States.AttackDashStopping;
                    }
                }
                else if (State == States.AttackDashHit)
                {
                    VelocityX = 0f;
                    if (_animationFinished)
                    {
                        _animationFinished = false;
                        // Follow-up after the wall hit: a player within 100 across and 50
                        // vertically gets the ground attack. A player more than 50 above or below
                        // gets a Shoryuken that starts past its charge with facing reversed. A
                        // player more than 300 away gets another dash toward them. Otherwise the
                        // boss returns to Transition.
                        if (Math.Abs(player.PositionX - PositionX) < 100f && Math.Abs(player.PositionY - PositionY) < 50f)
                        {
                            FlowState = FlowStates.AttackGround;
                            StateTime = 0f;
                        }
                        else if (Math.Abs(player.PositionY - PositionY) > 50f)
                        {
                            FlowState = FlowStates.Shoryuken;
                            State = States.ShoryukenStart;
                            FacesRight = !FacesRight;
                        }
                        else if (Math.Abs(PositionX - player.PositionX) > 300f)
                        {
                            if (IamToTheRightSideOf(player))
                            {
                                FacesRight = false;
                            }
                            else
                            {
                                FacesRight = true;
                            }
                            FlowState = FlowStates.Dash;
                            State = States.AttackDash;
                        }
                        else
                        {
                            State = States.Intro;
                            FlowState = FlowStates.Transition;
                        }
                        StateTime = 0f;
                    }
                }
                else if (State == States.AttackDashStopping)
                {
                    // Speed decays by 10% per tick. From 500 it takes 38 ticks to drop below 10,
                    // since 500·0.9^38 ≈ 9.1.
                    VelocityX *= 0.9f;
                    if (Math.Abs(VelocityX) < 10f)
                    {
                        VelocityX = 0f;
                        // Same follow-up choice as after a wall hit, made once the slide has
                        // stopped.
                        if (Math.Abs(player.PositionX - PositionX) < 100f && Math.Abs(player.PositionY - PositionY) < 50f)
                        {
                            FlowState = FlowStates.AttackGround;
                            StateTime = 0f;
                        }
                        else if (Math.Abs(player.PositionY - PositionY) > 50f)
                        {
                            FlowState = FlowStates.Shoryuken;
                            State = States.ShoryukenStart;
                            FacesRight = !FacesRight;
                        }
                        else if (Math.Abs(PositionX - player.PositionX) > 300f)
                        {
                            if (IamToTheRightSideOf(player))
                            {
                                FacesRight = false;
                            }
                            else
                            {
                                FacesRight = true;
                            }
                            FlowState = FlowStates.Dash;
                            State = States.AttackDash;
                        }
                        else
                        {
                            State = States.Intro;
                            FlowState = FlowStates.Transition;
                        }
                    }
                }
            }
            else if (FlowState == FlowStates.AttackGround)
            {
                // Entering the ground attack faces the player. The effect flag is cleared before
                // the finishing state so that RenderBoss starts the effect clip exactly once.
                if (State != States.AttackGround && State != States.AttackGroundFinish)
                {
                    State = States.AttackGround;
                    _animationFinished = false;
                    if (IamToTheRightSideOf(player))
                    {
                        FacesRight = false;
                    }
                    else
                    {
                        FacesRight = true;
                    }
                }
                else if (State == States.AttackGround)
                {
                    if (_animationFinished)
                    {
                        _effectFinished = false;
                        _animationFinished = false;
                        State = States.AttackGroundFinish;
                        SoundAssets.SoundAssets.PlaySound("stompLong");
                        MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                    }
                }
                else if (State == States.AttackGroundFinish && _animationFinished)
                {
                    _animationFinished = false;
                    State = States.Intro;
                    FlowState = FlowStates.Transition;
                }
            }
            else if (FlowState == FlowStates.Shoryuken)
            {
                // Any state outside the Shoryuken family starts at the charge and faces the
                // player. The dash follow-ups enter at ShoryukenStart instead.
                if (State != States.ShoryukenCharge && State != States.ShoryukenStart && State != States.ShoryukenJump && State != States.ShoryukenFall && State != States.ShoryukenLand)
                {
                    State = States.ShoryukenCharge;
                    _animationFinished = false;
                    if (IamToTheRightSideOf(player))
                    {
                        FacesRight = false;
                    }
                    else
                    {
                        FacesRight = true;
                    }
                }
                else if (State == States.ShoryukenCharge)
                {
                    if (_animationFinished)
                    {
                        _animationFinished = false;
                        State = States.ShoryukenStart;
                    }
                }
                else if (State == States.ShoryukenStart)
                {
                    if (_animationFinished)
                    {
                        SoundAssets.SoundAssets.PlaySound("dash");
                        _animationFinished = false;
                        State = States.ShoryukenJump;
                        // Launch speed of 400 upward, negated under inverted gravity. StateTime is
                        // reset so the fall's 0.6 second check counts from here.
                        VelocityY = 400f;
                        if (!NormalGravity)
                        {
                            VelocityY = -VelocityY;
                        }
                        StateTime = 0f;
                    }
                }
                else if (State == States.ShoryukenJump)
                {
                    if (FacesRight)
                    {
                        VelocityX = 100f;
                    }
                    else
                    {
                        VelocityX = -100f;
                    }
                    // Near the top of the jump, with vertical speed within 10 of stopping, the
                    // next move is chosen. A player within 40 across gets a head crush. A player
                    // more than 80 away in front gets a Shippuken. Anything else leads to a plain
                    // fall.
                    if ((VelocityY <= 10f && NormalGravity) || (VelocityY >= -10f && !NormalGravity))
                    {
                        if (Math.Abs(player.PositionX - PositionX) < 40f)
                        {
                            _animationFinished = false;
                            FlowState = FlowStates.HeadCrush;
                            StateTime = 0f;
                        }
                        else if (Math.Abs(player.PositionX - PositionX) > 80f && ((FacesRight && !IamToTheRightSideOf(player)) || (!FacesRight && IamToTheRightSideOf(player))))
                        {
                            _animationFinished = false;
                            FlowState = FlowStates.Shippuken;
                            StateTime = 0f;
                        }
                        else
                        {
                            _animationFinished = false;
                            State = States.ShoryukenFall;
                            StateTime = 0f;
                        }
                    }
                }
                else if (State == States.ShoryukenFall)
                {
                    if (FacesRight)
                    {
                        VelocityX = 50f;
                    }
                    else
                    {
                        VelocityX = -50f;
                    }
                    // While falling the boss drifts 50 per second forward. Passing within 20 of
                    // the player turns the fall into a head crush. Otherwise it lands once
                    // vertical speed is under 10 and more than 0.6 seconds have passed since the
                    // fall began.
                    if (Math.Abs(player.PositionX - PositionX) < 20f)
                    {
                        _animationFinished = false;
                        FlowState = FlowStates.HeadCrush;
                        StateTime = 0f;
                    }
                    else if (Math.Abs(VelocityY) < 10f && StateTime > 0.6f)
                    {
                        _animationFinished = false;
                        State = States.ShoryukenLand;
                    }
                }
                else if (State == States.ShoryukenLand)
                {
                    VelocityX = 0f;
                    if (_animationFinished)
                    {
                        _animationFinished = false;
                        State = States.Intro;
                        FlowState = FlowStates.Transition;
                    }
                }
            }
            else if (FlowState == FlowStates.HeadCrush)
            {
                // Entering from another flow keeps the old State, so this branch is what starts
                // the head crush.
                if (State != States.HeadCrushStart && State != States.HeadCrushLoop && State != States.HeadCrushEnd)
                {
                    State = States.HeadCrushStart;
                    _animationFinished = false;
                }
                else if (State == States.HeadCrushStart)
                {
                    // While the start clip plays, the boss hangs still. Velocity is zeroed here
                    // and gravity is skipped in ApplyGravity for this state.
                    VelocityY = 0f;
                    VelocityX = 0f;
                    if (_animationFinished)
                    {
                        State = States.HeadCrushLoop;
                        _animationFinished = false;
                    }
                }
                else if (State == States.HeadCrushLoop)
                {
                    // The dive is a fixed 700 per second toward the floor, set every tick until
                    // IsOnEarth reports the floor line. The end effect flag is cleared so
                    // RenderBoss plays the impact effect once.
                    if (IsOnEarth(yMid))
                    {
                        _effectFinished = false;
                        SoundAssets.SoundAssets.PlaySound("stompLong");
                        MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                        State = States.HeadCrushEnd;
                        _animationFinished = false;
                    }
                    else
                    {
                        VelocityY = -700f;
                        if (!NormalGravity)
                        {
                            VelocityY = -VelocityY;
                        }
                    }
                }
                else if (State == States.HeadCrushEnd && _animationFinished)
                {
                    _animationFinished = false;
                    State = States.Intro;
                    FlowState = FlowStates.Transition;
                }
            }
            else if (FlowState == FlowStates.Shippuken)
            {
                // Each Shippuken hop starts with 200 upward speed, negated under inverted gravity.
                if (State != States.ShippukenA && State != States.ShippukenB)
                {
                    State = States.ShippukenA;
                    _animationFinished = false;
                    VelocityY = 200f;
                    if (!NormalGravity)
                    {
                        VelocityY = -VelocityY;
                    }
                }
                else if (State == States.ShippukenA)
                {
                    // During the hop the boss drifts 30 per second backwards, against his facing.
                    if (FacesRight)
                    {
                        VelocityX = -30f;
                    }
                    else
                    {
                        VelocityX = 30f;
                    }
                    // The release is signalled once through the return value. _combo then records
                    // the follow-up: 2 for a head crush when the player is within 40 across. When
                    // the player is more than 80 away in front it is 1 for another hop if
                    // MyRandomMovement2 returns 0, or 0 otherwise.
                    if (_animationFinished)
                    {
                        SoundAssets.SoundAssets.PlaySound("shippuken");
                        result = 1;
                        State = States.ShippukenB;
                        StateTime = 0f;
                        if (Math.Abs(player.PositionX - PositionX) < 40f)
                        {
                            _combo = 2;
                        }
                        else if (Math.Abs(player.PositionX - PositionX) > 80f && ((FacesRight && !IamToTheRightSideOf(player)) || (!FacesRight && IamToTheRightSideOf(player))))
                        {
                            if (MyRandomMovement2(2f) == 0)
                            {
                                _combo = 1;
                            }
                            else
                            {
                                _combo = 0;
                            }
                        }
                        else
                        {
                            _combo = 0;
                        }
                    }
                }
                else if (State == States.ShippukenB)
                {
                    VelocityX = 0f;
                    // The boss holds for 0.3 seconds after the release. A combo of 1 hops again
                    // and clears the combo, so at most one extra hop follows each decision. A
                    // combo of 2 dives. Otherwise he waits to touch the floor line before
                    // returning to Transition.
                    if (StateTime > 0.3f)
                    {
                        if (_combo == 1)
                        {
                            State = States.ShippukenA;
                            _animationFinished = false;
                            VelocityY = 200f;
                            if (!NormalGravity)
                            {
                                VelocityY = -VelocityY;
                            }
                            _combo = 0;
                        }
                        else if (_combo == 2)
                        {
                            FlowState = FlowStates.HeadCrush;
                            _animationFinished = false;
                            _combo = 0;
                        }
                        else if (IsOnEarth(yMid))
                        {
                            FlowState = FlowStates.Transition;
                            State = States.Intro;
                        }
                    }
                }
            }
            else if (FlowState == FlowStates.Sword)
            {
                if (State != States.AttackSwordPrepare && State != States.AttackSwordA && State != States.AttackSwordB && State != States.AttackSwordC && State != States.AttackSwordD && State != States.AttackSwordPickUp)
                {
                    // The sword attack always starts at a wall. Within 5 of the right wall he
                    // snaps to it and faces left; from anywhere else he snaps to the left wall and
                    // faces right. With walls at 100 and 500, x 497 goes to 500 and x 300 goes to
                    // 100.
                    if (Math.Abs(PositionX - xRightBossWall) < 5f)
                    {
                        PositionX = xRightBossWall;
                        FacesRight = false;
                    }
                    else
                    {
                        PositionX = xLeftBossWall;
                        FacesRight = true;
                    }
                    State = States.AttackSwordPrepare;
                    _animationFinished = false;
                }
                else if (State == States.AttackSwordPrepare)
                {
                    if (_animationFinished)
                    {
                        State = States.AttackSwordA;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                }
                else if (State == States.AttackSwordA)
                {
                    if (_animationFinished)
                    {
                        State = States.AttackSwordB;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                }
                else if (State == States.AttackSwordB)
                {
                    if (_animationFinished)
                    {
                        State = States.AttackSwordC;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                }
                else if (State == States.AttackSwordC)
                {
                    if (_animationFinished)
                    {
                        State = States.AttackSwordD;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                }
                else if (State == States.AttackSwordD)
                {
                    if (_animationFinished)
                    {
                        State = States.AttackSwordPickUp;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                }
                else if (State == States.AttackSwordPickUp && _animationFinished)
                {
                    FlowState = FlowStates.Transition;
                    State = States.Intro;
                    StateTime = 0f;
                    _animationFinished = false;
                }
            }
            else if (FlowState == FlowStates.Guillotine)
            {
                // Any state outside the guillotine family faces the player and starts the prepare
                // clip. The Intro branch's early jump enters at GuillotineAJump instead.
                if (State != States.GuillotineAPrepare && State != States.GuillotineAJump && State != States.GuillotineAJumpGrab && State != States.GuillotineBLaunchProjectile && State != States.GuillotineCGrabStart && State != States.GuillotineCGrabFinish)
                {
                    if (IamToTheRightSideOf(player))
                    {
                        FacesRight = false;
                    }
                    else
                    {
                        FacesRight = true;
                    }
                    State = States.GuillotineAPrepare;
                    _animationFinished = false;
                }
                else if (State == States.GuillotineAPrepare)
                {
                    if (_animationFinished)
                    {
                        State = States.GuillotineAJump;
                        StateTime = 0f;
                        _animationFinished = false;
                        // Jump speed of 300 upward, negated under inverted gravity.
                        VelocityY = 300f;
                        if (!NormalGravity)
                        {
                            VelocityY = -VelocityY;
                        }
                    }
                }
                else if (State == States.GuillotineAJump)
                {
                    // With the shield up the jump travels 120 per second forward. With it down,
                    // HomingLordBaduk steers instead.
                    if (!ShieldDeactivated)
                    {
                        if (FacesRight)
                        {
                            VelocityX = 120f;
                        }
                        else
                        {
                            VelocityX = -120f;
                        }
                    }
                    else
                    {
                        HomingLordBaduk(player);
                    }
                    // The 0.1 second minimum keeps a Grounded value from before takeoff from
                    // ending the jump on its first ticks. The landing returns 2 to the caller.
                    if (Grounded && StateTime > 0.1f)
                    {
                        SoundAssets.SoundAssets.PlaySound("stompLong");
                        MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                        VelocityX = 0f;
                        result = 2;
                        State = States.GuillotineBLaunchProjectile;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                }
                else if (State == States.GuillotineAJumpGrab)
                {
                    if (!ShieldDeactivated)
                    {
                        if (FacesRight)
                        {
                            VelocityX = 120f;
                        }
                        else
                        {
                            VelocityX = -120f;
                        }
                    }
                    else
                    {
                        HomingLordBaduk(player);
                    }
                    // Landing with the player in his grip deals 1 damage. A player that dies from
                    // it is released 30 in front at once. _justStompedAgainstFloor makes
                    // RenderBoss restart the grab clip from its first frame.
                    if (Grounded && StateTime > 0.1f)
                    {
                        VelocityX = 0f;
                        player.BeingHit(1, true);
                        if (player.Dead)
                        {
                            if (FacesRight)
                            {
                                ReleasePlayer(player, PositionX + 30f, PositionY);
                            }
                            else
                            {
                                ReleasePlayer(player, PositionX - 30f, PositionY);
                            }
                        }
                        SoundAssets.SoundAssets.PlaySound("stompLong");
                        MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                        SoundAssets.SoundAssets.PlaySound("fatality");
                        State = States.GuillotineCGrabStart;
                        StateTime = 0f;
                        _animationFinished = false;
                        _justStompedAgainstFloor = true;
                    }
                }
                else if (State == States.GuillotineBLaunchProjectile)
                {
                    if (_animationFinished)
                    {
                        State = States.Intro;
                        FlowState = FlowStates.Transition;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                }
                else if (State == States.GuillotineCGrabStart)
                {
                    // Facing is corrected only when the boss ends up past a wall, so the held
                    // player is placed back inside the arena.
                    if (PositionX < xLeftBossWall)
                    {
                        FacesRight = true;
                    }
                    else if (PositionX > xRightBossWall)
                    {
                        FacesRight = false;
                    }
                    // Once WasCaught has been cleared, the player is dropped 30 in front and 30
                    // above, or below in new game plus. The fight then returns to Transition.
                    if (!player.WasCaught)
                    {
                        SoundAssets.SoundAssets.StopSounds();
                        var releaseOffsetY = 30f;
                        if (MainGameScript2.newGamePlusActive)
                        {
                            releaseOffsetY = -30f;
                        }
                        if (FacesRight)
                        {
                            ReleasePlayer(player, PositionX + 30f, PositionY + releaseOffsetY);
                        }
                        else
                        {
                            ReleasePlayer(player, PositionX - 30f, PositionY + releaseOffsetY);
                        }
                        State = States.Intro;
                        FlowState = FlowStates.Transition;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                    else
                    {
                        // The held player is pinned 30 in front of and 30 above the boss on every
                        // tick.
                        if (FacesRight)
                        {
                            player.PositionX = PositionX + 30f;
                        }
                        else
                        {
                            player.PositionX = PositionX - 30f;
                        }
                        player.PositionY = PositionY + 30f;
                        // After 3 seconds held, the player takes 6 damage and is released facing
                        // back toward the boss.
                        if (StateTime > 3f)
                        {
                            player.BeingHit(6, true);
                            if (FacesRight)
                            {
                                ReleasePlayer(player, PositionX + 30f, PositionY + 30f);
                                player.FacesRight = false;
                                player.WillFaceRight = false;
                            }
                            else
                            {
                                ReleasePlayer(player, PositionX - 30f, PositionY + 30f);
                                player.FacesRight = true;
                                player.WillFaceRight = true;
                            }
                            State = States.GuillotineCGrabFinish;
                            StateTime = 0f;
                            _animationFinished = false;
                        }
                    }
                }
                else if (State == States.GuillotineCGrabFinish && _animationFinished)
                {
                    State = States.Intro;
                    FlowState = FlowStates.Transition;
                    StateTime = 0f;
                    _animationFinished = false;
                }
            }
            else if (FlowState == FlowStates.SweepingAttack)
            {
                // The sweeping attack always faces right, and ApplyGravity is skipped for this
                // whole flow, so the boss moves only where this code places him.
                if (State != States.SweepingTeleport && State != States.SweepingAppear && State != States.SweepingStart && State != States.SweepingLoop && State != States.SweepingFall)
                {
                    FacesRight = true;
                    State = States.SweepingTeleport;
                    _animationFinished = false;
                    SoundAssets.SoundAssets.PlaySound("teleportBaduk");
                }
                else if (State == States.SweepingTeleport)
                {
                    if (_animationFinished)
                    {
                        // The boss reappears at the arena's horizontal middle, 64 above yMid, or
                        // 64 below it with inverted gravity.
                        PositionX = xLeftBossWall + (xRightBossWall - xLeftBossWall) / 2f;
                        PositionY = yMid + 64f;
                        if (!NormalGravity)
                        {
                            PositionY = yMid - 64f;
                        }
                        State = States.SweepingAppear;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                }
                else if (State == States.SweepingAppear)
                {
                    if (_animationFinished)
                    {
                        State = States.SweepingStart;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                }
                else if (State == States.SweepingStart)
                {
                    if (_animationFinished)
                    {
                        // CountProjectilesToLaunch is set to 30 when the loop starts and to 30
                        // again when it ends, and CountProjectiles is zeroed at the end. This
                        // class makes no other changes to either counter.
                        CountProjectilesToLaunch = 30;
                        State = States.SweepingLoop;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                }
                else if (State == States.SweepingLoop)
                {
                    // While under TOTAL_NUMBER_OF_PROJECTILES, a projectile is requested with
                    // return value 3 whenever StateTime reaches 0.01, and StateTime restarts.
                    if (CountProjectiles < TOTAL_NUMBER_OF_PROJECTILES && StateTime >= 0.01f)
                    {
                        result = 3;
                        StateTime = 0f;
                        // Above 150 to launch, StateTime is set to -1.5, so the next request waits
                        // about 1.51 seconds. Below 30, the loop ends and the boss falls.
                        if (CountProjectilesToLaunch > 150)
                        {
                            StateTime = -1.5f;
                        }
                        else if (CountProjectilesToLaunch < 30)
                        {
                            CountProjectilesToLaunch = 30;
                            CountProjectiles = 0;
                            State = States.SweepingFall;
                            StateTime = 0f;
                            _animationFinished = false;
                        }
                    }
                }
                else if (State == States.SweepingFall)
                {
                    if (IsOnEarth(yMid))
                    {
                        State = States.Intro;
                        FlowState = FlowStates.Transition;
                        StateTime = 0f;
                        _animationFinished = false;
                    }
                    else
                    {
                        // The fall is a fixed 80 per second toward the floor line, because gravity
                        // is off for this flow.
                        VelocityY = -80f;
                        if (!NormalGravity)
                        {
                            VelocityY = -VelocityY;
                        }
                    }
                }
            }
            else if (FlowState == FlowStates.Die)
            {
                // On stage 1 the death is handed to IntroStage1GamePlus. On later ticks FlowState
                // is no longer Die, so this switch happens once.
                if (MainGameScript2._stageNumberStatic == 1)
                {
                    FlowState = FlowStates.IntroStage1GamePlus;
                }
                else if (!_preparedToDie)
                {
                    // Every death here starts in the Tired state with Grounded cleared. That
                    // forces a fresh landing before the dying clip, and it means _diedInAir is
                    // always set by the time State becomes Die.
                    State = States.Tired;
                    StateTime = 0f;
                    Grounded = false;
                    _preparedToDie = true;
                }
                else if (State == States.Tired)
                {
                    _diedInAir = true;
                    if (Grounded)
                    {
                        State = States.Die;
                    }
                }
                else if (State == States.Die && !_soundPlayed)
                {
                    _soundPlayed = true;
                    if (MainGameScript2.continuesUsed == 0)
                    {
                        SoundAssets.SoundAssets.PlaySound("badukDiesShort");
                    }
                    else
                    {
                        SoundAssets.SoundAssets.PlaySound("badukDies");
                    }
                }
            }
            else if (FlowState == FlowStates.Empty)
            {
                if (State != States.Empty)
                {
                    StateTime = 0f;
                    State = States.Empty;
                }
                VelocityX = 0f;
                VelocityY = 0f;
            }
            else if (FlowState == FlowStates.Transition)
            {
                // With the shield down, a player with no lives left sends the fight back into the
                // stage 1 opening. The increment moves _introState to its next scripted step, for
                // example from 4 to 5, which starts the head turns. Any living player instead gets
                // the shield raised again.
                if (ShieldDeactivated)
                {
                    if (player.LifeCounter.CurrentLifes <= 0)
                    {
                        State = States.Intro;
                        FlowState = FlowStates.IntroStage1;
                        _introState++;
                    }
                    else
                    {
                        ReactivateShield();
                    }
                }
                else if (!State.Equals(States.Die) && !NoControl)
                {
                    var nextAttack = -1;
                    // The first time lives drop below 11, the sweeping attack is chosen once.
                    // After that, the value from MyRandomMovement is shifted by one: a return of 0
                    // gives Shoryuken, 1 Guillotine and 2 Dash.
                    if (LifeCounter.CurrentLifes < 11 && !_superAttackDone)
                    {
                        _superAttackDone = true;
                        nextAttack = 4;
                    }
                    else
                    {
                        nextAttack = MyRandomMovement(3f) + 1;
                    }
                    if (nextAttack == 0)
                    {
                        FlowState = FlowStates.Sword;
                    }
                    else if (nextAttack == 1)
                    {
                        FlowState = FlowStates.Shoryuken;
                    }
                    else if (nextAttack == 2)
                    {
                        FlowState = FlowStates.Guillotine;
                    }
                    else if (nextAttack == 3)
                    {
                        FlowState = FlowStates.Dash;
                    }
                    else if (nextAttack == 4)
                    {
                        FlowState = FlowStates.SweepingAttack;
                    }
                    // The chosen FlowState is set but State is left as it was. Each attack branch
                    // sees a foreign State on its next tick and starts from its first phase.
                    if (nextAttack == 0)
                    {
                        _lastAttackWasSword = true;
                    }
                    else
                    {
                        _lastAttackWasSword = false;
                    }
                    FlowTime = 0f;
                }
            }
            // FlowTime is not advanced while NoControl is set.
            if (!NoControl)
            {
                FlowTime += delta;
            }
            return result;
        }

        /// <summary>
        /// Grounded is kept in this class's own field. The guillotine landings and the death
        /// sequence read it, and the death sequence clears it.
        /// </summary>
        public override bool Grounded
        {
            get
            {
                return _grounded;
            }
            set
            {
                _grounded = value;
            }
        }

        /// <summary>
        /// Raises the shield. It restarts the boss music and puts the aura back at its first stage.
        /// The aura object must be shown again here, because PaintDifferentAuras hides it at stage
        /// 4 and never turns it back on.
        /// </summary>
        private void ReactivateShield()
        {
            ShieldDeactivated = false;
            SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.boss;
            SoundAssets.SoundAssets.audioSource.Play();
            _auraNumber = 0;
            _aura.gameObject.SetActive(true);
        }

        /// <summary>
        /// Only ever steers left. When the boss is more than 75 right of the player and _stopping
        /// is false, VelocityX becomes -330; otherwise it is left as it was. Boss at 400 and player
        /// at 300 gives 400 &gt; 375, so he moves; a boss at 350 keeps his current speed.
        /// </summary>
        private void HomingLordBaduk(Player player)
        {
            if (PositionX > player.PositionX + 75f && !_stopping)
            {
                VelocityX = -330f;
            }
        }

        /// <summary>
        /// The floor line is 52 below yMid, or 52 above it with inverted gravity. The boss must be
        /// within 10 of it and have a vertical speed of exactly zero. With yMid 200 the line is
        /// 148, so PositionY 150 counts only once VelocityY has been zeroed.
        /// </summary>
        private bool IsOnEarth(float yMid)
        {
            bool onEarth = VelocityY == 0f && Math.Abs(PositionY - (yMid - 52f)) < 10f;
            if (!NormalGravity)
            {
                onEarth = (VelocityY == 0f && Math.Abs(PositionY - (yMid + 52f)) < 10f);
            }
            return onEarth;
        }

        /// <summary>
        /// Moves the aura, cloak and effect back onto the main sprite with their fixed z offsets
        /// and copies its flips. Their visibility is left unchanged.
        /// </summary>
        public override void FixVelocityEffects()
        {
            _aura.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + 0.02f);
            _aura.Sprite.FlipX = Animator.Sprite.FlipX;
            _aura.Sprite.FlipY = Animator.Sprite.FlipY;
            _cloak.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + 0.01f);
            _cloak.Sprite.FlipX = Animator.Sprite.FlipX;
            _cloak.Sprite.FlipY = Animator.Sprite.FlipY;
            _effect.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.01f);
            _effect.Sprite.FlipX = Animator.Sprite.FlipX;
            _effect.Sprite.FlipY = Animator.Sprite.FlipY;
        }

        /// <summary>
        /// Syncs the overlays, hides the cloak and effect, repaints the aura, and plays the clip
        /// for State. Assigning AnimationCompleted replaces the previous callback, so only the clip
        /// of the current State can set _animationFinished. States that should not advance from
        /// clip completion, such as Tired, assign no callback.
        /// </summary>
        public override void RenderBoss(float delta, Player player)
        {
            _aura.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + 0.02f);
            _aura.Sprite.FlipX = Animator.Sprite.FlipX;
            _aura.Sprite.FlipY = Animator.Sprite.FlipY;
            _cloak.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z + 0.01f);
            _cloak.Sprite.FlipX = Animator.Sprite.FlipX;
            _cloak.Sprite.FlipY = Animator.Sprite.FlipY;
            _cloak.gameObject.SetActive(false);
            _effect.transform.position = new Vector3(Animator.transform.position.x, Animator.transform.position.y, Animator.transform.position.z - 0.01f);
            _effect.Sprite.FlipX = Animator.Sprite.FlipX;
            _effect.Sprite.FlipY = Animator.Sprite.FlipY;
            _effect.gameObject.SetActive(false);
            // With the shield down the aura is forced to stage 4, which PaintDifferentAuras hides.
            if (_shieldDeactivated)
            {
                _auraNumber = 4;
            }
            PaintDifferentAuras();
            switch (State)
            {
                case States.Standing:
                    Animator.Play("Standing");
                    _cloak.Play("StandingCloak");
                    _cloak.gameObject.SetActive(_activateCloak);
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.Intro:
                    Animator.Play("Standing");
                    _cloak.Play("StandingCloak");
                    _cloak.gameObject.SetActive(_activateCloak);
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackDashPreparing:
                    Animator.Play("At1DashAPreparation");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackDash:
                    Animator.Play("At1DashBRun");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackDashHit:
                    Animator.Play("At1DashCHit");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackDashStopping:
                    PlayIfLoop("At1DashCStopRun");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackGround:
                    Animator.Play("At1DashDComboA");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackGroundFinish:
                    // The effect clip is started only until its own completion sets
                    // _effectFinished. After that the effect stays hidden, because it is hidden at
                    // the top of every call.
                    if (!_effectFinished)
                    {
                        _effect.Play("At1DashDComboEffect");
                        _effect.gameObject.SetActive(true);
                        _effect.AnimationCompleted = delegate
                        {
                            _effectFinished = true;
                        };
                    }
                    Animator.Play("At1DashDComboB");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.ShoryukenCharge:
                    Animator.Play("At2ShoryukenCharge");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.ShoryukenStart:
                    Animator.Play("At2ShoryukenStart");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.ShoryukenJump:
                    Animator.Play("At2ShoryukenJump");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.ShoryukenFall:
                    Animator.Play("At2ShoryukenFall");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.ShoryukenLand:
                    Animator.Play("At2ShoryukenLand");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.HeadCrushStart:
                    Animator.Play("AtGrapepiercerStart");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.HeadCrushLoop:
                    Animator.Play("AtGrapepiercerLoop");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.HeadCrushEnd:
                    if (!_effectFinished)
                    {
                        _effect.Play("AtGrapepiercerEndEffect");
                        _effect.gameObject.SetActive(true);
                        _effect.AnimationCompleted = delegate
                        {
                            _effectFinished = true;
                        };
                    }
                    Animator.Play("AtGrapepiercerEnd");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.ShippukenA:
                    Animator.Play("AtShippukenA");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.ShippukenB:
                    Animator.Play("AtShippukenB");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackSwordPrepare:
                    Animator.Play("At4SwordPrepare");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackSwordA:
                    Animator.Play("At4SwordA");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackSwordB:
                    Animator.Play("At4SwordB");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackSwordC:
                    Animator.Play("At4SwordC");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackSwordD:
                    Animator.Play("At4SwordD");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.AttackSwordPickUp:
                    Animator.Play("At4SwordEnd");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.GuillotineAPrepare:
                    Animator.Play("At3GuillotineAPrep");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.GuillotineAJump:
                    PlayIfLoop("At3GuillotineAJump");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.GuillotineAJumpGrab:
                    // While the player's invincibility flicker is in its hidden phase, the plain
                    // jump clip is shown. Otherwise a variant is picked by the player's attack
                    // state. Every variant resumes at the current clip time, so switching variants
                    // mid-jump does not restart the motion, and any other attack state leaves the
                    // clip as it is.
                    if (player.Toggle <= 0 && player.Invincible)
                    {
                        var clip = Animator.GetClipByName("At3GuillotineAJump");
                        Animator.Play(clip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
                        Animator.AnimationCompleted = delegate
                        {
                            _animationFinished = true;
                        };
                    }
                    else if (!_animationFinished)
                    {
                        switch (player.AttackState)
                        {
                            case Player.AttackStates.NormalPotion:
                                var normalPotionClip = Animator.GetClipByName("At3GuillotineAJumpPMA");
                                Animator.Play(normalPotionClip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
                                Animator.AnimationCompleted = delegate
                                {
                                    _animationFinished = true;
                                };
                                break;
                            case Player.AttackStates.Lightning:
                                var lightningClip = Animator.GetClipByName("At3GuillotineAJumpPMB");
                                Animator.Play(lightningClip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
                                Animator.AnimationCompleted = delegate
                                {
                                    _animationFinished = true;
                                };
                                break;
                            case Player.AttackStates.IceFire:
                                var iceFireClip = Animator.GetClipByName("At3GuillotineAJumpPMC");
                                Animator.Play(iceFireClip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
                                Animator.AnimationCompleted = delegate
                                {
                                    _animationFinished = true;
                                };
                                break;
                            case Player.AttackStates.Dash:
                                var dashClip = Animator.GetClipByName("At3GuillotineAJumpPMD");
                                Animator.Play(dashClip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
                                Animator.AnimationCompleted = delegate
                                {
                                    _animationFinished = true;
                                };
                                break;
                        }
                    }
                    break;
                case States.GuillotineBLaunchProjectile:
                    Animator.Play("At3GuillotineBLaunchProjectile");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.GuillotineCGrabStart:
                    // The first render after the landing restarts the grab clip from time 0 and
                    // clears the flag. Later renders resume at the current clip time, choosing
                    // variants the same way as the jump grab, and show the cloak too.
                    if (_justStompedAgainstFloor)
                    {
                        var clip = Animator.GetClipByName("At3GuillotineCGrabStart");
                        Animator.Play(clip, 0f, tk2dAnimatedSprite.DefaultFps);
                        Animator.AnimationCompleted = delegate
                        {
                            _animationFinished = true;
                        };
                        _justStompedAgainstFloor = false;
                    }
                    else if (player.Toggle <= 0 && player.Invincible)
                    {
                        var clip = Animator.GetClipByName("At3GuillotineCGrabStart");
                        Animator.Play(clip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
                        Animator.AnimationCompleted = delegate
                        {
                            _animationFinished = true;
                        };
                        _cloak.Play("At3GuillotineCGrabStartCloak");
                        _cloak.gameObject.SetActive(_activateCloak);
                    }
                    else if (!_animationFinished)
                    {
                        switch (player.AttackState)
                        {
                            case Player.AttackStates.NormalPotion:
                                var normalPotionClip = Animator.GetClipByName("At3GuillotineCGrabStartPMA");
                                _cloak.Play("At3GuillotineCGrabStartCloak");
                                _cloak.gameObject.SetActive(_activateCloak);
                                Animator.Play(normalPotionClip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
                                Animator.AnimationCompleted = delegate
                                {
                                    _animationFinished = true;
                                };
                                break;
                            case Player.AttackStates.Lightning:
                                var lightningClip = Animator.GetClipByName("At3GuillotineCGrabStartPMB");
                                _cloak.Play("At3GuillotineCGrabStartCloak");
                                _cloak.gameObject.SetActive(_activateCloak);
                                Animator.Play(lightningClip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
                                Animator.AnimationCompleted = delegate
                                {
                                    _animationFinished = true;
                                };
                                break;
                            case Player.AttackStates.IceFire:
                                var iceFireClip = Animator.GetClipByName("At3GuillotineCGrabStartPMC");
                                _cloak.Play("At3GuillotineCGrabStartCloak");
                                _cloak.gameObject.SetActive(_activateCloak);
                                Animator.Play(iceFireClip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
                                Animator.AnimationCompleted = delegate
                                {
                                    _animationFinished = true;
                                };
                                break;
                            case Player.AttackStates.Dash:
                                var dashClip = Animator.GetClipByName("At3GuillotineCGrabStartPMD");
                                _cloak.Play("At3GuillotineCGrabStartCloak");
                                _cloak.gameObject.SetActive(_activateCloak);
                                Animator.Play(dashClip, Animator.ClipTimeSeconds, tk2dAnimatedSprite.DefaultFps);
                                Animator.AnimationCompleted = delegate
                                {
                                    _animationFinished = true;
                                };
                                break;
                        }
                    }
                    break;
                case States.GuillotineCGrabFinish:
                    Animator.Play("At3GuillotineCGrabFinish");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.SweepingTeleport:
                    Animator.Play("At6SuperPrepare");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.SweepingAppear:
                    Animator.Play("At6SuperJump");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.SweepingStart:
                    Animator.Play("At6SuperAttackStart");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.SweepingLoop:
                    Animator.Play("At6SuperAttackLoop");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.SweepingFall:
                    PlayIfLoop("At6SuperFalling");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                // No completion callback: FlowBoss leaves Tired when Grounded becomes true, not
                // when the clip ends.
                case States.Tired:
                    Animator.Play("DyingAir");
                    break;
                case States.Die:
                    // Outside stage 1 the clip depends on whether the boss died in the air and on
                    // whether any continue was used. Its completion ends the fight directly
                    // through the callback, not through FlowBoss.
                    if (MainGameScript2._stageNumberStatic != 1)
                    {
                        if (_diedInAir)
                        {
                            if (MainGameScript2.continuesUsed == 0)
                            {
                                Animator.Play("DyingTransformingFromAir");
                            }
                            else
                            {
                                Animator.Play("DyingFromAir");
                            }
                        }
                        else if (MainGameScript2.continuesUsed == 0)
                        {
                            Animator.Play("DyingTransforming");
                        }
                        else
                        {
                            Animator.Play("Dying");
                        }
                        Animator.AnimationCompleted = delegate
                        {
                            State = States.Nothing;
                            MainGameScript2._normalBadukDead = true;
                        };
                    }
                    else
                    {
                        Animator.Play("DyingPriusA");
                        Animator.AnimationCompleted = delegate
                        {
                            _animationFinished = true;
                        };
                    }
                    break;
                case States.DieSecondPart:
                    // The second Prius clip is replayed only until it finishes. FlowBoss moves to
                    // DarkCore on the same flag.
                    if (!_animationFinished)
                    {
                        Animator.Play("DyingPriusB");
                        Animator.AnimationCompleted = delegate
                        {
                            _animationFinished = true;
                        };
                    }
                    break;
                case States.DarkCore:
                    Animator.Play("DarkCore");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.TS1ThreateningKing:
                    Animator.Play("TS1ThreateningKing");
                    _cloak.Play("StandingCloak");
                    _cloak.gameObject.SetActive(_activateCloak);
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.TS1ThrowingKing:
                    Animator.Play("TS1ThrowingKing");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.TS1Turning:
                    Animator.Play("TS1Turning");
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.TS1TurningHead:
                    Animator.Play("TS1TurningHead");
                    _cloak.Play("TS1TurningHeadCloak");
                    _cloak.gameObject.SetActive(_activateCloak);
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
                case States.GuillotineAPrepareIntro:
                    Animator.Play("TS1GuillotineAPrepIntro");
                    _cloak.Play("StandingCloak");
                    _cloak.gameObject.SetActive(_activateCloak);
                    Animator.AnimationCompleted = delegate
                    {
                        _animationFinished = true;
                    };
                    break;
            }
        }

        /// <summary>
        /// Builds the aura clip name from a base that depends on State, with the digit 1 to 4
        /// appended for shield stages 0 to 3. For example, AttackDash at stage 2 plays
        /// "At5SDashBRunSB3". At stage 4 the aura is hidden instead of played.
        /// </summary>
        private void PaintDifferentAuras()
        {
            var text = string.Empty;
            if (State == States.AttackDashPreparing)
            {
                text = "At5SDashAPrepSB";
            }
            else if (State == States.AttackDash)
            {
                text = "At5SDashBRunSB";
            }
            else if (State == States.AttackDashHit)
            {
                text = "At5SDashCHitSB";
            }
            else if (State == States.AttackDashStopping)
            {
                text = "At5SDashCStopSB";
            }
            else if (State == States.AttackGround || State == States.AttackGroundFinish)
            {
                text = "At5SDashDComboSB";
            }
            else if (State == States.GuillotineAPrepare)
            {
                text = "At5SGuillotineAprepSB";
            }
            else if (State == States.GuillotineBLaunchProjectile)
            {
                text = "At5SGuillotineBLaunchProjSB";
            }
            else
            {
                text = "At5ShieldBoss";
            }
            switch (_auraNumber)
            {
                case 0:
                    text += "1";
                    break;
                case 1:
                    text += "2";
                    break;
                case 2:
                    text += "3";
                    break;
                case 3:
                    text += "4";
                    break;
            }
            if (_auraNumber != 4)
            {
                _aura.Play(text);
            }
            else
            {
                _aura.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// FlowBoss, BossCollisionBoxes and RenderBoss all branch on this. Setting it true makes
        /// RenderBoss force the aura to stage 4 on its next call.
        /// </summary>
        public bool ShieldDeactivated
        {
            get
            {
                return _shieldDeactivated;
            }
            set
            {
                _shieldDeactivated = value;
            }
        }

        /// <summary>
        /// The same flag that the clip callbacks set and FlowBoss clears when it changes phase.
        /// Setting it from outside can move a waiting phase on.
        /// </summary>
        public bool AnimationFinished
        {
            get
            {
                return _animationFinished;
            }
            set
            {
                _animationFinished = value;
            }
        }

        private bool _alreadySound;

        /// <summary>
        /// Set only by AnimationCompleted callbacks from RenderBoss, and read and cleared by
        /// FlowBoss and the intro methods. Each phase change should clear it so that the previous
        /// clip's completion is not counted.
        /// </summary>
        private bool _animationFinished;

        /// <summary>
        /// Main shield overlay. PaintDifferentAuras picks its clip, and only ReactivateShield shows
        /// it again once hidden.
        /// </summary>
        private tk2dSpriteAnimator _aura;

        private tk2dSpriteAnimator _cloak;

        private tk2dSpriteAnimator _effect;

        /// <summary>
        /// Cleared by FlowBoss on entering an impact state, and set by the effect clip's completion
        /// so that the effect plays once.
        /// </summary>
        private bool _effectFinished;

        private tk2dSpriteAnimator _fairy;

        private tk2dSpriteAnimator _fairyEffect;

        private King _king;

        private bool _lastAttackWasSword;

        private bool _justStompedAgainstFloor;

        private tk2dSpriteAnimator _prius;

        /// <summary>
        /// Shield stage 0 to 4. It chooses which shots hurt in GotHitDependingOnAura and which aura
        /// clip is shown; at 4 the aura is hidden and every shot hurts.
        /// </summary>
        private int _auraNumber;

        /// <summary>
        /// Hidden clone whose collision clips give the attack hitboxes in GetHitBoxOfBaduk.
        /// </summary>
        private tk2dSpriteAnimator _boxes;

        /// <summary>
        /// When true, GetHitBoxOfBaduk makes the hitbox sprite visible for that call.
        /// </summary>
        private bool _showCollisionsSword;

        /// <summary>
        /// Makes the sweeping attack happen at most once per fight. There is no reset in this
        /// class.
        /// </summary>
        private bool _superAttackDone;

        private bool _shieldDeactivated;

        private bool _stopping;

        private bool _grounded;

        /// <summary>
        /// Step counter for the scripted stage 1 sequences. IntroStage1 uses 0 to 7, and
        /// IntroStage1GamePlus reuses 0 and 1 after zeroing it.
        /// </summary>
        private int _introState = 0;

        /// <summary>
        /// Horizontal speed of the dash run, applied in the facing direction on every AttackDash
        /// tick.
        /// </summary>
        private float _dashVelocity = 500f;

        /// <summary>
        /// Follow-up chosen at a Shippuken release: 0 none, 1 another hop, 2 head crush.
        /// </summary>
        private int _combo;

        private bool _soundPlayed;

        /// <summary>
        /// Countdown for the flicker pattern in BeginUpdate.
        /// </summary>
        private int _toggle;

        /// <summary>
        /// True while the body is visible. RenderBoss uses it as the cloak's visibility in the
        /// states that draw the cloak.
        /// </summary>
        private bool _activateCloak;

        private bool _preparedToDie;

        private bool _diedInAir;

        private bool _priusFinishedpassing;

        private bool _badukReadyToDie;

        private float _fairyWaiting = 0f;

        /// <summary>
        /// Character driven only by IntroStage1 during the stage 1 opening: it is thrown by the
        /// boss, falls to a fixed line, and shows a Crown on impact.
        /// </summary>
        public class King : Character
        {
            /// <summary>
            /// The Crown is cloned from the animator passed in, which is the boss's sprite, and
            /// placed 0.02 further in z. It stays hidden until the King lands.
            /// </summary>
            public King(tk2dSpriteAnimator animator)
            {
                Crown = UnityEngine.Object.Instantiate<tk2dSpriteAnimator>(animator, new Vector3(animator.transform.position.x, animator.transform.position.y, animator.transform.position.z + 0.02f), animator.transform.rotation);
                Crown.gameObject.SetActive(false);
            }

            /// <summary>
            /// Reads its position back from the transform each tick, so moving the transform
            /// directly, as IntroStage1 does at the throw, takes effect. Gravity stays on until the
            /// King has crossed PositionYToFall; then velocity is zeroed and Grounded set.
            /// </summary>
            public void Update(float deltaTime)
            {
                PositionX = Animator.transform.position.x;
                PositionY = Animator.transform.position.y;
                if (_applyGravity)
                {
                    ApplyGravity(deltaTime);
                }
                // The crossing is checked before this tick's move, so the King can end one step
                // past the line. With the line at 56, from y 60 and a speed of about -100 at 0.05
                // seconds per tick, he moves to 55 and then stops there.
                if ((PositionY <= PositionYToFall && NormalGravity) || (PositionY >= PositionYToFall && !NormalGravity))
                {
                    _applyGravity = false;
                    VelocityY = 0f;
                    VelocityX = 0f;
                    Grounded = true;
                }
                else
                {
                    _applyGravity = true;
                    Grounded = false;
                }
                PositionX += VelocityX * deltaTime;
                PositionY += VelocityY * deltaTime;
                Animator.transform.position = new Vector3(PositionX, PositionY, Animator.transform.position.z);
            }

            /// <summary>
            /// Box centred on the position, as for the other characters.
            /// </summary>
            public override Rect GetRect2()
            {
                // A King at (100, 200) with width 40 and height 60 gives a rectangle at (80, 170)
                // of size 40x60.
                return new Rect(PositionX - Width / 2, PositionY - Height / 2, Width, Height);
            }

            /// <summary>
            /// Height at which Update stops the fall. The comparison direction follows
            /// NormalGravity.
            /// </summary>
            public float PositionYToFall { get; set; }

            public tk2dSpriteAnimator Crown { get; set; }

            /// <summary>
            /// Starts true so the thrown King falls from the first Update. It is cleared and set
            /// again on every tick by the crossing check.
            /// </summary>
            private bool _applyGravity = true;
        }
    }
}
