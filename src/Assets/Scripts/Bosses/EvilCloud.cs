/*
 * Drives a tk2d-animated cloud boss. The constructor places it and clones its animator into
 * overlay sprites and two hidden collision-box sprites. FlowBoss advances a timed flow state
 * machine each frame and returns an attack code, and RenderBoss maps the resulting State to clips.
 * The two share _animationFinished: RenderBoss installs AnimationCompleted callbacks that set it,
 * and FlowBoss consumes it to end wind-ups and the angry hit. Transition is the hub that picks the
 * next flow from a random roll, distances to the player and remaining lives, while
 * CollisionVsBossesByType routes shots to BeingHit and CollisionBoxesOfEvilCloud damages the
 * player.
 */
using System;
using Assets.Scripts.SoundAssets;
using UnityEngine;

namespace Assets.Scripts.Bosses
{
    public class EvilCloud : Boss
    {
        /// <summary>
        /// Per-axis speed used by the Floating flow. Both axes can be set at once, so a diagonal
        /// approach moves at about 56.6 (40 times the square root of 2).
        /// </summary>
        private const float MAX_VELOCITY_CORRUPTMONK = 40;
        /// <summary>
        /// Set by AnimationCompleted callbacks from RenderBoss and read and cleared in FlowBoss. A
        /// callback stays assigned until another replaces it, so later clip completions can also
        /// set this flag.
        /// </summary>
        private bool _animationFinished;
        /// <summary>
        /// Number of finished explosion sequences. Transition compares it with the remaining lives
        /// to decide when the next Angry phase starts.
        /// </summary>
        private int _countExplosion;

        /// <summary>
        /// Face overlay drawn over the body during wind-ups; in the dying sequence it shows the
        /// fire face.
        /// </summary>
        private tk2dSpriteAnimator _mouth;
        /// <summary>
        /// Only shown during the dying sequence, where it carries the ice face and drifts away from
        /// the body.
        /// </summary>
        private tk2dSpriteAnimator _mouth2;
        /// <summary>
        /// Ice half of the body during the dying sequence. It drifts away together with _mouth2.
        /// </summary>
        private tk2dSpriteAnimator _animator2;
        /// <summary>
        /// Kept inactive. Only its sprite bounds are read, to build the first player-damaging
        /// rectangle.
        /// </summary>
        private tk2dSpriteAnimator _boxA;
        private tk2dSpriteAnimator _boxB;

        /// <summary>
        /// Spawn point after the world-specific offsets. The explosion flow returns the cloud to 16
        /// above this point.
        /// </summary>
        private float _origX;
        private float _origY;

        public EvilCloud(float startX, float startY, int maxLifes)
        {
            // Uses the single scene object named EvilCloud, so every instance drives that same
            // animator.
            GameObject g = GameObject.Find("EvilCloud");
            Animator = g.GetComponent<tk2dSpriteAnimator>();

            // The threshold decides which arena offsets apply. For example, if POS_LOWER_WORLD is
            // 0, a startY of 17 counts as the upper world and a startY of 16 as the lower world.
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16)
            {
                // It's a boss fight in the upper world.
                startX += 20;
                startY -= 54;

                _origX = startX;
                _origY = startY;

            }
            else
            {
                // It's a boss fight in the lower world.

                startX += Animator.Sprite.GetBounds().size.x / 2;
                // In the lower world, x moves right by half the current sprite width, so a
                // 100-wide sprite shifts 50.
                startY -= 2;

                _origX = startX;
                _origY = startY;
            }

            // The object must be active and playing before it is cloned, so each clone copies an
            // active, animating animator.
            Animator.gameObject.SetActive(true);
            Animator.Play("Moving");

            // Each clone is parented to the body so it follows it. A z offset of 0.1 less
            // separates it from the body for draw sorting, and it is deactivated until RenderBoss
            // needs it.
            _mouth = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x,
                Animator.transform.position.y, Animator.transform.position.z - 0.1f), Animator.transform.rotation);
            _mouth.transform.parent = Animator.transform;
            _mouth.gameObject.SetActive(false);

            _mouth2 = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x,
                Animator.transform.position.y, Animator.transform.position.z - 0.1f), Animator.transform.rotation);
            _mouth2.transform.parent = Animator.transform;
            _mouth2.gameObject.SetActive(false);

            _animator2 = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x,
                Animator.transform.position.y, Animator.transform.position.z - 0.1f), Animator.transform.rotation);
            _animator2.transform.parent = Animator.transform;
            _animator2.gameObject.SetActive(false);

            // The collision-box clones play their own clips only so their sprite bounds take those
            // shapes. They stay inactive and never render.
            _boxA = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x,
                Animator.transform.position.y, Animator.transform.position.z - 0.1f), Animator.transform.rotation);
            _boxA.transform.parent = Animator.transform;
            _boxA.Play("CollisionBoxA");
            _boxA.gameObject.SetActive(false);

            _boxB = UnityEngine.Object.Instantiate(Animator, new Vector3(Animator.transform.position.x,
                Animator.transform.position.y, Animator.transform.position.z - 0.1f), Animator.transform.rotation);
            _boxB.transform.parent = Animator.transform;
            _boxB.Play("CollisionBoxB");
            _boxB.gameObject.SetActive(false);

            PositionX = startX;
            PositionY = startY;

            // The hit width is 5 narrower than the sprite's bounds; the height matches the bounds.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;

            FacesRight = false;

            // Counter starts at maxLifes. Transition's angry thresholds of 15, 10 and 5 are
            // absolute life counts.
            LifeCounter = new Counter(maxLifes);

            BossType = BossEnemyType.EvilCloud;

            BigEnemy = true;

            // In new game plus the cloud is flagged to not use normal gravity.
            if (MainGameScript2.newGamePlusActive)
                NormalGravity = false;

        }

        /// <summary>
        /// Ignored while Invincible. Otherwise it plays a sound, sets Invincible, removes lives and
        /// zeroes InvincibilityTime.
        /// </summary>
        public override void BeingHit(Shot shot)
        {
            if (!Invincible)
            {
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                Invincible = true;

                int damageInflicted = 0;

                // The second LostLife call only happens if a life remains after the first.
                // damageInflicted then holds the second call's result, and that result decides
                // Die.
                if (shot.ShotType == Shot.Type.FairyDash)
                {
                    // The fairy dash takes two lives.
                    damageInflicted = LifeCounter.LostLife();

                    if (LifeCounter.CurrentLifes > 0)
                    {
                        damageInflicted = LifeCounter.LostLife();
                    }

                }
                else
                {
                    damageInflicted = LifeCounter.LostLife();
                }

                // When the value returned by the last LostLife call is zero or less, the boss
                // dies.
                if (damageInflicted <= 0)
                    Die();

                InvincibilityTime = 0;

                // Marks that this shot has already hit something here, including on the fairy-dash
                // path.
                shot.CollisionHappenedHere = true;
            }
        }

        /// <summary>
        /// Tests the player against both halves of the cloud, and a single call can hit the player
        /// twice. The first half is returned through firstHalfBox and the second half as the return value.
        /// </summary>
        public Rect CollisionBoxesOfEvilCloud(Player player, out Rect firstHalfBox)
        {
            // Collision A

            if (FacesRight)
            {
                // Mirroring both box sprites with the facing mirrors their bounds centers, so the
                // hit rectangles follow the cloud's orientation.
                _boxA.Sprite.FlipX = false;
                _boxB.Sprite.FlipX = false;
            }
            else
            {
                _boxA.Sprite.FlipX = true;
                _boxB.Sprite.FlipX = true;
            }

            float width = _boxA.Sprite.GetBounds().size.x;
            float height = _boxA.Sprite.GetBounds().size.y;

            Rect firstHalfCloud = new Rect();
            // Each rectangle is the box sprite's bounds moved to the boss position and shrunk by 6
            // on every side. For example, bounds 60 wide centered at 10 give x = PositionX - 14
            // and width 48.
            firstHalfCloud.x = PositionX + _boxA.Sprite.GetBounds().center.x - width / 2 + 6;
            firstHalfCloud.y = PositionY + _boxA.Sprite.GetBounds().center.y - height / 2 + 6;
            firstHalfCloud.width = width - 12;
            firstHalfCloud.height = height - 12;

            firstHalfBox = firstHalfCloud;

            if (player.GetRectForGettingHit().Overlaps(firstHalfCloud))
            {
                player.BeingHit(1, false);

                // The elemental value set after the hit is 3 when the player is in the part picked
                // by IsIcePart, and 2 otherwise.
                if (IsIcePart(player))
                    player.ElementalDamage = 3;
                else
                    player.ElementalDamage = 2;
            }

            // Collision B

            width = _boxB.Sprite.GetBounds().size.x;
            height = _boxB.Sprite.GetBounds().size.y;

            Rect secondHalfCloud = new Rect();
            secondHalfCloud.x = PositionX + _boxB.Sprite.GetBounds().center.x - width / 2 + 6;
            secondHalfCloud.y = PositionY + _boxB.Sprite.GetBounds().center.y - height / 2 + 6;
            secondHalfCloud.width = width - 12;
            secondHalfCloud.height = height - 12;

            if (player.GetRectForGettingHit().Overlaps(secondHalfCloud))
            {
                player.BeingHit(1, false);

                if (IsIcePart(player))
                    player.ElementalDamage = 3;
                else
                    player.ElementalDamage = 2;
            }

            return secondHalfCloud;
        }

        /// <summary>
        /// True when the character stands more than 5 units past the center on the side the cloud
        /// faces. For example, with PositionX 100 facing left, x 94 is true and x 96 is false.
        /// </summary>
        private bool IsIcePart(Character character)
        {
            return (character.PositionX < PositionX - 5 && !FacesRight) || (character.PositionX > PositionX + 5 && FacesRight);
        }

        public override void CollisionVsBossesByType(Shot shot)
        {
            // Only shots overlapping the boss rectangle while it is not Dying are handled, and
            // every such shot ends with Collided set.
            if (shot.GetRect().Overlaps(GetRect()) && !Dying)
            {
                // While Angry, only a lightning potion or a lightning player dash gets through.
                // Such a hit switches to AngryGetHit, whose clip completion starts the explosion
                // in FlowBoss.
                if (State == States.Angry &&
                    (shot.ShotType == Shot.Type.LightningPotion ||
                     (shot.ShotType == Shot.Type.PlayerDash && shot.TypeOfDashPublic == Shot.TypeOfDash.Lightning)))
                {
                    BeingHit(shot);

                    shot.InflictedDamage = true;

                    // BeingHit may have killed the boss. The hit state is only set if State is not
                    // already Die.
                    if (State != States.Die)
                    {
                        State = States.AngryGetHit;
                        StateTime = 0;
                        _animationFinished = false;
                    }
                }
                else if (State == States.Angry && shot.ShotType != Shot.Type.LightningPotion &&
                         shot.TypeOfDashPublic != Shot.TypeOfDash.Lightning)
                {
                    // The shield blocks the shot: the shot is consumed, but no damage is dealt.
                    SoundAssets.SoundAssets.PlaySound("shield");
                    // The boss cannot get hurt because he's angry and the shield is on.

                    shot.InflictedDamage = false;
                    shot.CollisionHappenedHere = true;

                }
                else if (State != States.Angry)
                {
                    // Outside the Angry state, any overlapping shot deals damage.
                    BeingHit(shot);

                    shot.InflictedDamage = true;
                }

                shot.Collided = true;
            }
        }

        /// <summary>
        /// Runs once per frame and returns 0, or an attack code for the caller: 1 fire, 2 ice, 3
        /// ball, 4 each summon, and 5 on every explosion frame. FlowTime is increased by delta at
        /// the end of every call, including calls that just reset it.
        /// </summary>
        public override int FlowBoss(float delta, Player player, float xLeftBossWall, float xRightBossWall, float yMid)
        {
            int bossAttack = 0;

            if (FlowState.Equals(FlowStates.Floating))
            {
                // A dead zone of 2 on each axis avoids jitter. Velocity is set only once, and
                // FlowTime was zeroed by Transition, so the cloud drifts this way for Transition's
                // 2-second wait.
                if (PositionX < player.PositionX - 2)
                {
                    VelocityX = MAX_VELOCITY_CORRUPTMONK;
                }
                else if (PositionX > player.PositionX + 2)
                {
                    VelocityX = -MAX_VELOCITY_CORRUPTMONK;
                }
                else
                {
                    VelocityX = 0;
                }

                if (PositionY < player.PositionY - 2)
                {
                    VelocityY = MAX_VELOCITY_CORRUPTMONK;
                }
                else if (PositionY > player.PositionY + 2)
                {
                    VelocityY = -MAX_VELOCITY_CORRUPTMONK;
                }
                else
                {
                    VelocityY = 0;
                }

                // A VelocityX of zero counts as facing left.
                if (VelocityX > 0)
                    FacesRight = true;
                else
                    FacesRight = false;

                FlowState = FlowStates.Transition;
                State = States.Walking;
            }
            else if (FlowState.Equals(FlowStates.Standing))
            {
                VelocityX = 0;
                VelocityY = 0;
                // Starting at 1.2 shortens Transition's 2-second wait to about 0.8 seconds of
                // standing.
                FlowTime = 1.2f;
                FlowState = FlowStates.Transition;
                State = States.Standing;
            }
            else if (FlowState.Equals(FlowStates.PrepareAttackFire))
            {
                VelocityX = 0;
                VelocityY = 0;

                // Set-up happens only on the first frame of the wind-up. Later frames just wait
                // for the clip to complete.
                if (!State.Equals(States.PrepareAttackFire))
                {
                    State = States.PrepareAttackFire;
                    StateTime = 0;
                    _animationFinished = false;

                    SoundAssets.SoundAssets.PlaySound("evilCloudChargeIceFire");

                    // The cloud turns toward the player when the wind-up starts, and keeps that
                    // facing through the attack.
                    if (player.PositionX < PositionX)
                        FacesRight = false;
                    else
                        FacesRight = true;
                }

                // _animationFinished is set from the AttackingFireIceA completion callback in
                // RenderBoss. It is cleared on entering the wind-up, so that a completion left
                // from an earlier clip cannot skip it.
                if (_animationFinished)
                {
                    _animationFinished = false;
                    FlowState = FlowStates.Attack;

                    bossAttack = 1;

                    SoundAssets.SoundAssets.PlaySound("evilCloudFlameThrower");

                    State = States.Attack;
                    StateTime = 0;
                    // FlowTime 0 makes the fire attack last Transition's full 2-second wait. The
                    // ice attack starts at 1.05 and so lasts about 0.95 seconds.
                    FlowTime = 0;
                }
            }
            else if (FlowState.Equals(FlowStates.AttackBall))
            {
                VelocityX = 0;
                VelocityY = 0;

                if (!State.Equals(States.PrepareBall))
                {
                    State = States.PrepareBall;
                    StateTime = 0;

                    SoundAssets.SoundAssets.PlaySound("evilCloudSwallow");

                    if (player.PositionX < PositionX)
                        FacesRight = false;
                    else
                        FacesRight = true;
                }

                // The ball wind-up lasts 2 seconds of StateTime. RenderBoss switches the charging
                // clip at 1 second.
                if (StateTime > 2)
                {
                    FlowState = FlowStates.Transition;

                    SoundAssets.SoundAssets.PlaySound("evilCloudSpite");

                    bossAttack = 3;

                    State = States.AttackBall;
                    StateTime = 0;
                    FlowTime = 0;
                }
            }
            else if (FlowState.Equals(FlowStates.PrepareAttackIce))
            {
                VelocityX = 0;
                VelocityY = 0;

                if (!State.Equals(States.PrepareAttackIce))
                {
                    State = States.PrepareAttackIce;
                    StateTime = 0;
                    _animationFinished = false;

                    SoundAssets.SoundAssets.PlaySound("evilCloudChargeIceFire");

                    if (player.PositionX < PositionX)
                        FacesRight = false;
                    else
                        FacesRight = true;
                }

                if (_animationFinished)
                {
                    _animationFinished = false;
                    FlowState = FlowStates.Attack;

                    bossAttack = 2;

                    SoundAssets.SoundAssets.PlaySound("evilCloudIceThrower");

                    State = States.Attack;
                    StateTime = 0;
                    FlowTime = 1.05f;
                }

            }
            else if (FlowState.Equals(FlowStates.Attack))
            {
                // Attack only holds the cloud still for one frame. The actual duration comes from
                // the FlowTime left for Transition.
                VelocityX = 0;
                VelocityY = 0;

                FlowState = FlowStates.Transition;
            }
            else if (FlowState.Equals(FlowStates.Angry))
            {
                // Angry lasts until a lightning hit sets AngryGetHit. No timer ends it.
                if (!State.Equals(States.AngryGetHit))
                {
                    if (!State.Equals(States.Angry))
                    {
                        State = States.Angry;
                        StateTime = 0;
                        SoundAssets.SoundAssets.PlaySound("evilCloudAngry");
                        // On entering Angry, InvincibilityTime is set to 0.8.
                        InvincibilityTime = 0.8f;
                    }

                    // Change position if the player is far away.

                    if (Math.Abs(player.PositionX - PositionX) > 200 || Math.Abs(player.PositionY - PositionY) > 200 ||
                        VelocityX == 0)
                        MoveTowards(player.PositionX, player.PositionY, false, 96, Align.center);

                    if (VelocityX > 0)
                        FacesRight = true;
                    else
                        FacesRight = false;
                }
                else
                {
                    VelocityX = 0;
                    VelocityY = 0;

                    // Waits for the AngryGetHit clip to complete, then starts the explosion with a
                    // fresh FlowTime.
                    if (State.Equals(States.AngryGetHit) && _animationFinished)
                    {
                        _animationFinished = false;
                        FlowState = FlowStates.Explosion;
                        FlowTime = 0;
                    }
                }
            }
            else if (FlowState.Equals(FlowStates.Explosion))
            {
                // For the first second, the cloud moves back to 16 above its spawn point. From 1
                // to 5 seconds it stays in place, shaking the screen and returning 5 on every
                // frame.
                if (FlowTime < 1)
                {
                    if (!State.Equals(States.ExplosionPreparation))
                    {
                        State = States.ExplosionPreparation;
                        StateTime = 0;
                    }

                    MoveTowardsAndStopStrict(_origX, _origY + 16, false, 160, Align.center, 2);

                    if (VelocityX > 0)
                        FacesRight = true;
                    else
                        FacesRight = false;
                }
                else if (FlowTime < 5)
                {
                    if (!State.Equals(States.Explosion))
                    {
                        State = States.Explosion;
                        StateTime = 0;
                        VelocityX = 0;
                        VelocityY = 0;
                    }

                    FacesRight = true;

                    bossAttack = 5;

                    MainGameScript2.ActivateScreenShake(0.1f, 0.01f);
                }
                else
                {
                    // FlowTime is not reset here and is already above 5. Transition therefore
                    // picks its next flow on the following frame, with _countExplosion now one
                    // higher.
                    FlowState = FlowStates.Transition;
                    _countExplosion++;
                }
            }
            else if (FlowState.Equals(FlowStates.Summon))
            {
                // The summon is a timed loop. It moves right, summons, moves left, summons, moves
                // up, summons, moves down, and summons, with each step taking 0.5 seconds at speed
                // 80.
                if (FlowTime < 0.5f)
                {
                    VelocityX = 80;
                    VelocityY = 0;
                    State = States.Walking;
                    FacesRight = true;
                }
                else if (FlowTime < 1)
                {
                    // Setting State to Walking in between lets each summon window pass this check
                    // once. The result is four summons, each returning 4 once with a sound.
                    if (!State.Equals(States.Summon))
                    {
                        State = States.Summon;
                        StateTime = 0;
                        bossAttack = 4;

                        SoundAssets.SoundAssets.PlaySound("evilCloudSpite");

                        VelocityX = 0;
                        VelocityY = 0;
                    }
                }
                else if (FlowTime < 1.5f)
                {
                    VelocityX = -80;
                    VelocityY = 0;
                    State = States.Walking;
                    FacesRight = false;
                }
                else if (FlowTime < 2)
                {
                    if (!State.Equals(States.Summon))
                    {
                        State = States.Summon;
                        StateTime = 0;
                        bossAttack = 4;

                        SoundAssets.SoundAssets.PlaySound("evilCloudSpite");

                        VelocityX = 0;
                        VelocityY = 0;
                    }
                }
                else if (FlowTime < 2.5f)
                {
                    VelocityX = 0;
                    VelocityY = 80;
                    State = States.Walking;
                }
                else if (FlowTime < 3)
                {
                    if (!State.Equals(States.Summon))
                    {
                        State = States.Summon;
                        StateTime = 0;
                        bossAttack = 4;

                        SoundAssets.SoundAssets.PlaySound("evilCloudSpite");

                        VelocityX = 0;
                        VelocityY = 0;
                    }
                }
                else if (FlowTime < 3.5f)
                {
                    VelocityX = 0;
                    VelocityY = -80f;
                    State = States.Walking;
                }
                else if (FlowTime < 4)
                {
                    if (!State.Equals(States.Summon))
                    {
                        State = States.Summon;
                        StateTime = 0;
                        bossAttack = 4;

                        SoundAssets.SoundAssets.PlaySound("evilCloudSpite");

                        VelocityX = 0;
                        VelocityY = 0;
                    }
                }
                else
                {
                    // FlowTime is above 4 here, so Transition chooses again on the next frame
                    // without waiting.
                    FlowState = FlowStates.Transition;
                }
            }
            else if (FlowState.Equals(FlowStates.Die))
            {
                VelocityX = 0;
                VelocityY = 0;

                // FlowTime is not reset on entering Die. The 3-second wait counts from its last
                // reset.
                if (FlowTime > 3)
                {
                    FlowState = FlowStates.DieSecondPart;
                }
            }
            else if (FlowState.Equals(FlowStates.DieSecondPart))
            {
                if (!State.Equals(States.DieSecondPart))
                {
                    StateTime = 0;
                    State = States.DieSecondPart;
                }

                VelocityX = 0;
                VelocityY = 0;
            }
            else if (FlowState.Equals(FlowStates.Empty))
            {
                if (!State.Equals(States.Empty))
                {
                    StateTime = 0;
                    State = States.Empty;
                }

                VelocityX = 0;
                VelocityY = 0;
            }
            else if (FlowState.Equals(FlowStates.Intro))
            {
                // The intro ends after 5 seconds of StateTime.
                if (StateTime > 5)
                    FlowState = FlowStates.Transition;
            }
            else if (FlowState.Equals(FlowStates.Transition))
            {
                // When State is Die, the flow goes to Die instead of choosing a new action.
                if (!State.Equals(States.Die))
                {
                    if (FlowTime > 2.0f)
                    {
                        // The branches below handle rolls from 0 through 6. Any other value keeps
                        // Transition but still zeroes FlowTime.
                        int nextFlow = MyRandomMovement(7);

                        // Angry starts once lives reach 15 with no explosions, 10 after one, or 5
                        // after two. For example, 14 lives after one explosion do not qualify, and
                        // after three explosions Angry never starts again.
                        if ((LifeCounter.CurrentLifes <= 15 && _countExplosion == 0) ||
                            (LifeCounter.CurrentLifes <= 10 && _countExplosion == 1) ||
                            (LifeCounter.CurrentLifes <= 5 && _countExplosion == 2))
                        {
                            FlowState = FlowStates.Angry;
                        }
                        else if(Math.Abs(PositionX - player.PositionX) < 270 && Math.Abs(PositionY - player.PositionY) < 80 && (nextFlow % 2 == 0))
                        {
                            bool backgroundIsNear = false;
                            bool backgroundIsNearX = false;

                            // True when PositionY exceeds the player's by more than 10 and less
                            // than 60.
                            if (PositionY - player.PositionY > 10 && PositionY - player.PositionY < 60)
                            {
                                backgroundIsNear = true;
                            }

                            if (Math.Abs(PositionX - player.PositionX) < 200)
                            {
                                backgroundIsNearX = true;
                            }

                            // Both conditions true: a roll of 0 or 2 picks fire, and a roll of 4
                            // or 6 picks ice. Only the vertical condition picks fire, only the
                            // horizontal one picks ice, and neither picks floating. For example,
                            // dx 150 and dy 30 with roll 2 gives fire, while dx 150 and dy 5 gives
                            // ice.
                            if (backgroundIsNear && backgroundIsNearX)
                            {
                                // Prepare toward *evilcloud* attack.
                                if (nextFlow < 4)
                                {
                                    FlowState = FlowStates.PrepareAttackFire;
                                }
                                else
                                {
                                    FlowState = FlowStates.PrepareAttackIce;
                                }
                            }
                            else if (backgroundIsNear)
                            {
                                // Prepare to *evilcloud* attack.
                                FlowState = FlowStates.PrepareAttackFire;
                            }
                            else if (backgroundIsNearX)
                            {
                                // Prepare to *evilcloud* attack.
                                FlowState = FlowStates.PrepareAttackIce;
                            }
                            else
                            {
                                // Just go to the player position.
                                FlowState = FlowStates.Floating;
                            }
                        }
                        else if (nextFlow == 0 || nextFlow == 1)
                        {
                            FlowState = FlowStates.AttackBall;
                        }
                        else if (nextFlow == 2 || nextFlow == 3)
                        {
                            FlowState = FlowStates.Floating;
                        }
                        else if (nextFlow == 4)
                        {
                            FlowState = FlowStates.Standing;
                        }
                        else if (nextFlow == 5 || nextFlow == 6)
                        {
                            FlowState = FlowStates.Summon;
                        }

                        FlowTime = 0;
                    }
                }
                else
                {
                    FlowState = FlowStates.Die;
                }
            }

            FlowTime += delta;

            return bossAttack;
        }

        /// <summary>
        /// Sets a horizontal speed of 400 toward the given x. An equal x counts as moving left.
        /// </summary>
        private void SetupTeleportX(float nextXForMonk)
        {
            if (PositionX < nextXForMonk)
                VelocityX = 400;
            else
                VelocityX = -400;
        }

        /// <summary>
        /// Called each frame; plays the clip for the current State and manages the overlay sprites.
        /// Wind-up and AngryGetHit cases reassign AnimationCompleted, which is what lets FlowBoss
        /// leave those states.
        /// </summary>
        public override void RenderBoss(float delta, Player player)
        {
            // The face overlay copies the body's flips so it lines up with it. _mouth2 and
            // _animator2 copy only FlipY, because the Die case sets their FlipX itself.
            _mouth.Sprite.FlipX = Animator.Sprite.FlipX;
            _mouth.Sprite.FlipY = Animator.Sprite.FlipY;

            _mouth2.Sprite.FlipY = Animator.Sprite.FlipY;
            _animator2.Sprite.FlipY = Animator.Sprite.FlipY;

            switch (State)
            {
                case States.Standing:
                    Animator.Play("Floating");
                    _mouth.gameObject.SetActive(false);
                    break;
                case States.Walking:
                    Animator.Play("Moving");
                    _mouth.gameObject.SetActive(false);
                    break;
                case States.PrepareAttackFire:
                    Animator.Play("AttackingFireIceA");

                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
                    {
                        _animationFinished = true;
                    };

                    _mouth.gameObject.SetActive(true);
                    _mouth.Play("AttackingFire");
                    break;
                case States.PrepareAttackIce:
                    Animator.Play("AttackingFireIceA");

                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
                    {
                        _animationFinished = true;
                    };

                    _mouth.gameObject.SetActive(true);
                    _mouth.Play("AttackingIce");
                    break;
                case States.Attack:
                    Animator.Play("AttackingFireIceB");
                    _mouth.gameObject.SetActive(false);
                    break;
                case States.PrepareBall:
                    Animator.Play("AttackingReboundA");
                    _mouth.gameObject.SetActive(true);
                    // The charging projectile clip changes after the first second of the 2-second
                    // ball wind-up.
                    if (StateTime < 1)
                        _mouth.Play("AttackingReboundProjectileChargingA");
                    else
                        _mouth.Play("AttackingReboundProjectileChargingB");
                    break;
                case States.AttackBall:
                    Animator.Play("AttackingReboundB");
                    _mouth.gameObject.SetActive(false);
                    break;
                case States.Summon:
                    Animator.Play("Spawning");
                    _mouth.gameObject.SetActive(false);
                    break;
                case States.Angry:
                    Animator.Play("Angry");
                    _mouth.gameObject.SetActive(false);
                    break;
                case States.AngryGetHit:
                    Animator.Play("AngryGethit");

                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
                    {
                        _animationFinished = true;
                    };
                    _mouth.gameObject.SetActive(false);
                    break;
                case States.ExplosionPreparation:
                    Animator.Play("AttackingExplosionPreparation");
                    _mouth.gameObject.SetActive(false);
                    break;
                case States.Explosion:
                    Animator.Play("AttackingExplosion");
                    _mouth.gameObject.SetActive(false);
                    break;
                case States.Die:
                    // Layers the dying sprites in z around the body: the fire face 0.01 in front
                    // of it, then the ice face and ice body at 0.01 and 0.02 behind.
                    _mouth.gameObject.SetActive(true);
                    _mouth2.gameObject.SetActive(true);
                    _animator2.gameObject.SetActive(true);
                    _mouth.transform.position = new Vector3(Animator.transform.position.x,
                        Animator.transform.position.y, Animator.transform.position.z - 0.01f);
                    _mouth2.transform.position = new Vector3(Animator.transform.position.x,
                        Animator.transform.position.y, Animator.transform.position.z + 0.01f);
                    _animator2.transform.position = new Vector3(Animator.transform.position.x,
                        Animator.transform.position.y, Animator.transform.position.z + 0.02f);

                    if (FacesRight)
                    {
                        _mouth.Sprite.FlipX = false;
                        _mouth2.Sprite.FlipX = false;
                        _animator2.Sprite.FlipX = false;
                    }
                    else
                    {
                        _mouth.Sprite.FlipX = true;
                        _mouth2.Sprite.FlipX = true;
                        _animator2.Sprite.FlipX = true;
                    }

                    Animator.Play("DyingFireA");
                    _animator2.Play("DyingIceA");
                    _mouth.Play("DyingFireFace");
                    _mouth2.Play("DyingIceFace");
                    // The ice face and ice body move away down-left from the body by 6 per unit of
                    // FlowTime. For example, at FlowTime 2 they are 12 left and 12 down.
                    _mouth2.transform.position = new Vector3(Animator.transform.position.x - FlowTime * 6,
                        Animator.transform.position.y - FlowTime * 6, _mouth2.transform.position.z);
                    _animator2.transform.position = new Vector3(Animator.transform.position.x - FlowTime * 6,
                        Animator.transform.position.y - FlowTime * 6, _animator2.transform.position.z);

                    // The logical position follows the rendered body, plus a small drift of 0.01
                    // per unit of FlowTime.
                    PositionX = Animator.transform.position.x + FlowTime * 0.01f;
                    PositionY = Animator.transform.position.y + FlowTime * 0.01f;

                    break;
                case States.DieSecondPart:
                    Animator.Play("DyingFireB");
                    _animator2.Play("DyingIceB");
                    // When the second dying clip completes, State becomes Nothing. No case handles
                    // Nothing, so RenderBoss stops changing clips.
                    Animator.AnimationCompleted = delegate (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
                    {
                        State = States.Nothing;
                    };

                    _mouth.gameObject.SetActive(false);
                    _mouth2.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Lets outside code read or set the explosion count. Setting it changes which life
        /// threshold triggers the next Angry phase.
        /// </summary>
        public int CountExplosion
        {
            get { return _countExplosion; }

            set { _countExplosion = value; }
        }
    }
}
