/*
 * Runs a large, stationary enemy that cycles between standing, a sustained stream attack and a
 * single-volley attack, chosen at random. UpdateEnemy advances the state machine. It returns a
 * nonzero code on the updates that should produce a shot. It relies on RenderEnemyByType to
 * install the AnimationCompleted callbacks that set _animationFinished. A hidden clone, _boxes, is
 * switched between box clips so that three state-dependent hitboxes can be read from its sprite
 * bounds; these serve for both shots and player contact. On death, a second hidden clone steers
 * six blood clones through AnimateDying. Meanwhile a pixel effect runs until 600 of its pixels
 * have disappeared, and then the enemy is marked for deletion.
 */
using static Assets.Scripts.Effects;
using Assets.Scripts.SoundAssets;
using System;
using Rewired;

namespace Assets.Scripts.enemies
{
    public class HellHorse : Enemy
    {
        /// <summary>
        /// Set once the AttackingB volley is emitted and cleared in Standing, so each AttackingB
        /// cycle fires only once.
        /// </summary>
        private bool _alreadyShot = false;

        /// <summary>
        /// Time since the last stream shot during Attacking. It restarts when the stream attack is
        /// chosen.
        /// </summary>
        private float _attackTime = 0;

        private int _explosions = 0;

        // Blood
        private float _bloodStateTime = 0;
        private float _extraOffsetBloodX;
        private float _extraOffsetBloodY;
        /// <summary>
        /// Hidden clone that only holds box clips. The sprite bounds of its current clip are read
        /// as hitboxes.
        /// </summary>
        tk2dSpriteAnimator _boxes;
        /// <summary>
        /// Clone whose current frame index chooses which blood clone appears. Its sprite bounds
        /// give that clone's position.
        /// </summary>
        tk2dSpriteAnimator _bloodReference;
        /// <summary>
        /// Six blood-explosion clones, one for each of frames 0 to 5 of the location clip.
        /// </summary>
        tk2dSpriteAnimator[] _blood = new tk2dSpriteAnimator[6];
        /// <summary>
        /// Chooses the AttackingB code: true returns 4 and false returns 3.
        /// </summary>
        private bool _shot4 = true;
        /// <summary>
        /// Per-call flag shared by the hitbox methods. A state without a box sets it false, and
        /// each method resets it to true before returning.
        /// </summary>
        private bool _takeBox = true;
        private bool _animationFinished = false;
        /// <summary>
        /// True until the first call of AnimateDying, which starts the death clips exactly once.
        /// </summary>
        private bool _startDying = true;
        Effects.PixelsEffect _pixelEffect;

        public HellHorse(float startX,
                         float startY,
                         bool facesRight,
                         bool gravity,
                         bool dark)
        {
            UnityEngine.GameObject template;
            // dark chooses which scene template is cloned. Both templates must have the clip names
            // used below.
            if (dark)
            {
                template = UnityEngine.GameObject.Find("DarkHorse");
            }
            else
            {
                template = UnityEngine.GameObject.Find("HellHorse");
            }

            Animator = template.GetComponent<tk2dSpriteAnimator>();
            Animator.Play("Standing");

            // A spawn above the lower-world line plus 16 is shifted by half the sprite size, less
            // 8 in height. A lower spawn moves down 26 instead. Example: a sprite 64 wide and 48
            // tall spawned high moves right 32 and up 16.
            if (startY > MainGameScript2.POS_LOWER_WORLD + 16f)
            {
                startX += (Animator.Sprite.GetBounds().size.x / 2);
                startY += (Animator.Sprite.GetBounds().size.y / 2) - 8;
            }
            else
            {
                startX += (Animator.Sprite.GetBounds().size.x / 2);
                startY -= 26;
            }

            Animator = UnityEngine.Object.Instantiate(Animator,
                                                        new UnityEngine.Vector3(startX, startY, Animator.transform.position.z),
                                                        Animator.transform.rotation);
            Animator.gameObject.SetActive(true);
            Animator.Play("Standing");

            // The helper clones copy the already-posed main animator. They stay inactive until
            // needed and exist to hold their own clips.
            _boxes = UnityEngine.Object.Instantiate(Animator,
                                            new UnityEngine.Vector3(startX, startY, Animator.transform.position.z),
                                            Animator.transform.rotation);
            _boxes.gameObject.SetActive(false);
            _boxes.Play("ZBoxBase");

            for (int i = 0; i < _blood.Length; i++)
            {
                // Blood sits 0.1 lower in z than the horse, so it is drawn at a separate depth
                // from the body.
                _blood[i] = UnityEngine.Object.Instantiate(Animator,
                                                            new UnityEngine.Vector3(startX, startY, Animator.transform.position.z - 0.1f),
                                                            Animator.transform.rotation);
                _blood[i].gameObject.SetActive(false);
                _blood[i].Play("DyingExplosion");
            }

            _bloodReference = UnityEngine.Object.Instantiate(Animator,
                                                        new UnityEngine.Vector3(startX, startY, 10f),
                                                        Animator.transform.rotation);
            _bloodReference.gameObject.SetActive(false);
            _bloodReference.Play("DyingExplosionLocations");

            PositionX = startX;
            PositionY = startY;
            // Width is trimmed by 5, while height keeps the full sprite size.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = facesRight;
            BigEnemy = true;

            _pixelEffect = new PixelsEffect("WhiteBlood", Animator, 600,
                            120.0f, 0.97f, 30, 80, 0.98f, 40, 1.5f, gravity,
                            false, true);
        }

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive(false);
        }

        public override int UpdateEnemy(float deltaTime, Player player)
        {
            MarkToBeDeleted();

            int newShot = 0;
            if (Dying || !CanMove || BeingInvoked)
            {
                if (Dying)
                {
                    //when dying an explosion appears
                    float sum = -16.0f;
                    // The effect is anchored 16 below the position and rises under normal gravity.
                    // With gravity reversed, the anchor moves 16 above and the pixels fall.
                    _pixelEffect.GoUp = true;
                    if (!NormalGravity)
                    {
                        sum = 16.0f;
                        _pixelEffect.GoUp = false;
                    }

                    // Stage 4 uses a dark scarlet for the pixels; every other stage uses a dark
                    // blue.
                    if (MainGameScript2._stageNumberStatic == 4)
                    {
                        _pixelEffect.PixelColor = NESColors.XtraDarkScarlet;
                    }
                    else
                    {
                        _pixelEffect.PixelColor = NESColors.XtraMidnightBlue;
                    }

                    _pixelEffect.Update(deltaTime, PositionX, (PositionY + sum));
                    // Deletion waits for the pixel effect, using the same 600 that was passed to
                    // its constructor.
                    if (_pixelEffect.DisappearedCounter >= 600)
                    {
                        ToBeDeleted = true;
                    }
                }

                VelocityX = 0;
                VelocityY = 0;

                _bloodStateTime += deltaTime;
                return 0;
            }

            // These timers advance only outside the dying or blocked branch, so no attack timing
            // runs while the horse is dying, blocked or being summoned.
            _attackTime += deltaTime;

            _bloodStateTime = 0;

            // Unlike the ghost, the horse keeps acting while invincible; only the flag is cleared
            // once 1.8 has passed.
            if (InvincibilityTime > 1.8f)
                Invincible = false;


            if (EnemyState == State.Attacking)
            {
                MainGameScript2.ActivateScreenShake(0.1f, 0.01f);

                // Emits code 5 once more than 0.05 seconds have built up. The stream therefore
                // fires at most once per update, roughly every third or fourth frame at 60 updates
                // a second.
                if (_attackTime > 0.05f)
                {
                    newShot = 5;
                    _attackTime = 0;
                }

                // StateTime is zeroed on each state change here, so the stream lasts just over 0.7
                // seconds before the horse returns to Standing.
                if (StateTime > 0.7f)
                {
                    EnemyState = State.Standing;
                    StateTime = 0;
                }
            }
            else if (EnemyState == State.PreparingAttack)
            {
                // PreparingAttack waits for the AttackingAStart clip to complete. The flag is set
                // by the callback installed in RenderEnemyByType and cleared here so it is
                // consumed once.
                if (_animationFinished)
                {
                    _animationFinished = false;

                    EnemyState = State.Attacking;
                    StateTime = 0;

                    SoundAssets.SoundAssets.PlaySound("hellHorseGreenCloud");
                }
            }
            else if (EnemyState == State.AttackingB)
            {
                // The volley is tied to frame 5 of the AttackingB clip. _alreadyShot keeps it to
                // one shot even though that frame spans several updates.
                if (Animator.CurrentFrame == 5 && !_alreadyShot)
                {
                    if (_shot4)
                    {
                        newShot = 4;
                    }
                    else
                    {
                        newShot = 3;
                    }
                    _alreadyShot = true;

                    SoundAssets.SoundAssets.PlaySound("hellHorseBloodAndBones");

                }

                if (_animationFinished)
                {
                    _animationFinished = false;
                    EnemyState = State.Standing;
                    StateTime = 0;
                }
            }
            else if (EnemyState == State.Standing)
            {
                _alreadyShot = false;

                if (_animationFinished)
                {
                    _animationFinished = false;
                    // MyRandomMovement(3f) picks one of three branches: 0 starts the stream
                    // attack, 1 the volley with code 4, and any other value the volley with code
                    // 3.
                    int whatToDo = MyRandomMovement(3f);
                    if (whatToDo == 0)
                    {
                        EnemyState = State.PreparingAttack;
                        StateTime = 0;
                        _attackTime = 0;
                    }
                    else if (whatToDo == 1)
                    {
                        EnemyState = State.AttackingB;
                        _shot4 = true;
                        StateTime = 0;
                    }
                    else
                    {
                        EnemyState = State.AttackingB;
                        _shot4 = false;
                        StateTime = 0;
                    }
                }
            }

            return newShot;
        }

        protected override void BeingHitProType(Shot shot, bool bossActive)
        {
            // A shot counts only if it overlaps one of the three state-dependent boxes; otherwise
            // this method does nothing with it.
            if (shot.GetRect().Overlaps(GetVsPlayerHitBox1()) ||
                shot.GetRect().Overlaps(GetVsPlayerHitBox2()) ||
                shot.GetRect().Overlaps(GetVsPlayerHitBox3()))
            {
                if (HitsToDie > 1)
                {
                    // Example with HitsToDie 8: a hit at HitsTaken 7 kills unless the horse is
                    // invincible. An invincible horse absorbs the shot as Collided without
                    // CollisionHappenedHere, and InflictedDamage still follows Collided.
                    if (HitsTaken >= HitsToDie - 1 && !Invincible)
                    {
                        Die(bossActive, true);
                        shot.Collided = true;
                        shot.CollisionHappenedHere = true;
                    }
                    else if (!Invincible && EnemyState != State.BeingInvoked)
                    {
                        shot.Collided = damageDependingOnShot(shot, bossActive);
                        shot.CollisionHappenedHere = true;
                    }
                    else if (EnemyState != State.BeingInvoked)
                    {
                        shot.Collided = true;
                    }

                    if (shot.Collided)
                    {
                        shot.InflictedDamage = true;
                    }
                }
            }
        }

        /// <summary>
        /// The base box exists in every state. _boxes plays ZBoxBase and is flipped to the facing
        /// direction, and its bounds, offset by the position, become the rect.
        /// </summary>
        UnityEngine.Rect GetVsPlayerHitBox1()
        {
            _boxes.Play("ZBoxBase");
            FlipSpriteIfNecessary(_boxes.Sprite);
            UnityEngine.Bounds bounds = _boxes.Sprite.GetBounds();
            // Bounds are local to the sprite, so centre minus extents gives the lower-left corner.
            // Example: centre (0,10) and extents (12,6) at position (100,50) give x 88, y 54 and a
            // size of 24 by 12.
            return new UnityEngine.Rect
            {
                x = PositionX + bounds.center.x - bounds.extents.x,
                y = PositionY + bounds.center.y - bounds.extents.y,
                width = bounds.size.x,
                height = bounds.size.y
            };
        }
        UnityEngine.Rect GetVsPlayerHitBox2()
        {
            UnityEngine.Bounds bounds = new UnityEngine.Bounds();
            // Body box by state. Attacking uses ZBoxAttackAHeadBody, and any state without a case
            // yields an empty Rect.
            switch (EnemyState)
            {
                case State.Standing:
                    _boxes.Play("ZBoxBody");
                    break;
                case State.Walking:
                    _boxes.Play("ZBoxBody");
                    break;
                case State.Attacking:
                    _boxes.Play("ZBoxAttackAHeadBody");
                    break;
                case State.AttackingB:
                    _boxes.Play("ZBoxBody");
                    break;
                case State.PreparingAttack:
                    _boxes.Play("ZBoxBody");
                    break;
                default:
                    _takeBox = false;
                    break;
            }
            // Bounds are read even when no box is taken; in that case they come from whatever clip
            // _boxes last held and are ignored.
            FlipSpriteIfNecessary(_boxes.Sprite);
            bounds = _boxes.Sprite.GetBounds();

            UnityEngine.Rect rect = new UnityEngine.Rect();
            if (_takeBox)
            {
                rect.x = PositionX + bounds.center.x - bounds.extents.x;
                rect.y = PositionY + bounds.center.y - bounds.extents.y;
                rect.width = bounds.size.x;
                rect.height = bounds.size.y;
            }
            // Restored so that the next hitbox call starts from true.
            _takeBox = true;

            return rect;
        }

        UnityEngine.Rect GetVsPlayerHitBox3()
        {
            UnityEngine.Bounds bounds = new UnityEngine.Bounds();
            // A head box exists only in Standing, Walking and AttackingB. Attacking,
            // PreparingAttack and every other state return an empty Rect.
            switch (EnemyState)
            {
                case State.Standing:
                    _boxes.Play("ZBoxStandingHead");
                    break;
                case State.Walking:
                    _boxes.Play("ZBoxStandingHead");
                    break;
                case State.Attacking:
                    _takeBox = false;
                    break;
                case State.AttackingB:
                    _boxes.Play("ZBoxAttackBHead");
                    break;
                case State.PreparingAttack:
                    _takeBox = false;
                    break;
                default:
                    _takeBox = false;
                    break;
            }
            FlipSpriteIfNecessary(_boxes.Sprite);
            bounds = _boxes.Sprite.GetBounds();

            UnityEngine.Rect rect = new UnityEngine.Rect();
            if (_takeBox)
            {
                rect.x = PositionX + bounds.center.x - bounds.extents.x;
                rect.y = PositionY + bounds.center.y - bounds.extents.y;
                rect.width = bounds.size.x;
                rect.height = bounds.size.y;
            }
            _takeBox = true;

            return rect;
        }

        private bool damageDependingOnShot(Shot shot, bool bossActive)
        {
            if (shot.ShotType == Shot.Type.FairyDash ||
                (shot.ShotType == Shot.Type.IceArrow))
            {
                // FairyDash and IceArrow add two hits and kill once HitsTaken reaches HitsToDie
                // minus 2. Other shots add one. All paths return true, and the paths that do not
                // kill restart InvincibilityTime and play the hurt sound.
                if (HitsTaken >= HitsToDie - 2)
                {
                    Die(bossActive, true);
                    return true;
                }
                else
                {
                    HitsTaken++;
                    HitsTaken++;
                    Invincible = true;
                    InvincibilityTime = 0;
                    SoundAssets.SoundAssets.PlaySound("bossHurt");
                    return true;
                }
            }
            else
            {
                HitsTaken++;
                Invincible = true;
                InvincibilityTime = 0;
                SoundAssets.SoundAssets.PlaySound("bossHurt");
                return true;
            }
        }

        protected override void ApplyGravityByType(float deltaTime)
        {
        }

        protected override bool[] DetectCollisionByType(float deltaTime)
        {
            return new bool[4];
        }

        protected override void EnemyVSPlayerByType (Player player,
                                                     System.Collections.Generic.List<Shot> shotList,
                                                     System.Collections.Generic.List<Enemy> enemyList)
        {
            if (!Dying)
            {
                // Player contact tests the same three boxes, and a frozen horse deals no contact
                // damage.
                if ((player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox1()) ||
                    player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox2()) ||
                    player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox3()))
                  && EnemyState != State.Frozen)
                {
                    // An Invisible type hurts on contact only while dying or attacking, and a
                    // Shadow type does no harm while being invoked.
                    if (CharacterType != Character.Type.Invisible ||
                        EnemyState == State.Die ||
                        EnemyState == State.Attacking)
                    {
                        if (EnemyState != State.BeingInvoked ||
                            CharacterType != Character.Type.Shadow)
                        {
                            player.BeingHit(1, false);
                        }
                    }
                }
            }
        }

        private void AnimateDying()
        {
            // Runs on the first call only. It starts the Dying clip and shows the location clone
            // at z 10 playing its location clip.
            if (_startDying)
            {
                Animator.Play("Dying");
                _startDying = false;

                _bloodReference.transform.position = new UnityEngine.Vector3(_bloodReference.transform.position.x,
                                                                _bloodReference.transform.position.y,
                                                                10);
                _bloodReference.gameObject.SetActive(true);
                _bloodReference.Play("DyingExplosionLocations");
            }

            // The reference is flipped before its bounds are read, so the blood lands on the side
            // the horse faces.
            FlipSpriteIfNecessary(_bloodReference.Sprite);
            for (int i = 0; i < _blood.Length; i++)
            {
                // Frame i of the location clip shows blood clone i at that frame's sprite centre.
                // Nothing here hides a clone once it is shown, so earlier bursts stay visible as
                // later ones appear. Frames past 5 show none.
                if (_bloodReference.CurrentFrame == i)
                {
                    _blood[i].gameObject.SetActive(true);
                    _blood[i].Play("DyingExplosion");

                    UnityEngine.Bounds bounds = _bloodReference.Sprite.GetBounds();
                    _blood[i].transform.position = new UnityEngine.Vector3(PositionX + bounds.center.x,
                                                                            PositionY + bounds.center.y,
                                                                            _blood[i].transform.position.z);
                }
            }
        }

        /// <summary>
        /// Tears down the death visuals: the location clone and each blood clone are hidden and
        /// passed to DeleteThis, and the pixel effect is hidden.
        /// </summary>
        public override void DeleteAllEffects()
        {
            _bloodReference.gameObject.SetActive(false);
            DeleteThis(_bloodReference.gameObject);
            _pixelEffect.HideAll();
            for (int i = 0; i < _blood.Length; i++)
            {
                _blood[i].gameObject.SetActive(false);
                DeleteThis(_blood[i].gameObject);
            }
        }

        protected override void RenderEnemyByType()
        {
            // Both branches pick the same clip for each state. They differ only in whether
            // Standing sets its callback before or after playing.
            if (HardVersion)
            {
                switch (EnemyState)
                {
                    case State.Standing:
                    {
                        Animator.Play("Standing");
                        // Each state reinstalls the completion callback, which sets the
                        // _animationFinished flag that UpdateEnemy consumes and clears.
                        Animator.AnimationCompleted =
                            (x, y) =>
                            {
                                _animationFinished = true;
                            };
                        break;
                    }
                    case State.Walking:
                    {
                        Animator.Play("Standing");
                        Animator.AnimationCompleted =
                            (x, y) =>
                            {
                                _animationFinished = true;
                            };

                        break;
                    }
                    case State.Attacking:
                    {
                         PlayIfLoop("AttackingALoop");

                        Animator.AnimationCompleted =
                           (x, y) =>
                           {
                               _animationFinished = true;
                           };
                        break;
                    }
                    case State.AttackingB:
                    {
                        PlayIfLoop("AttackingB");
                        Animator.AnimationCompleted =
                            (x, y) =>
                            {
                                _animationFinished = true;
                            };
                        break;
                    }
                    case State.PreparingAttack:
                    {
                        Animator.Play("AttackingAStart");
                        Animator.AnimationCompleted =
                                (x, y) =>
                                {
                                    _animationFinished = true;
                                };
                        break;
                    }
                    case State.Hurting:
                    {
                        // Hurting runs the death sequence, while the dying branch of UpdateEnemy
                        // drives the pixel effect alongside it.
                        AnimateDying();
                        break;
                    }
                    case State.BeingInvoked:
                    {
                        // A summon ends after one render: BeingInvoked is cleared and the state
                        // set to Standing, so UpdateEnemy resumes the cycle on the next update.
                        Animator.Play("Standing");
                        BeingInvoked = false;
                        EnemyState = State.Standing;
                        Animator.AnimationCompleted =
                            (x, y) =>
                            {
                                _animationFinished = true;
                            };
                        break;
                    }
                }
            } else
            {
                switch (EnemyState)
                {
                    case State.Standing:
                    {
                        Animator.AnimationCompleted =
                        (x, y) =>
                        {
                            _animationFinished = true;
                        };

                        Animator.Play("Standing");
                        break;
                    }
                    case State.Walking:
                    {
                        Animator.Play("Standing");
                        Animator.AnimationCompleted =
                            (x, y) =>
                            {
                                _animationFinished = true;
                            };

                        break;
                    }
                    case State.Attacking:
                    {
                        PlayIfLoop("AttackingALoop");

                        Animator.AnimationCompleted =
                           (x, y) =>
                           {
                               _animationFinished = true;
                           };
                        break;
                    }
                    case State.AttackingB:
                    {
                        PlayIfLoop("AttackingB");
                        Animator.AnimationCompleted =
                            (x, y) =>
                            {
                                _animationFinished = true;
                            };
                        break;
                    }
                    case State.PreparingAttack:
                    {
                        Animator.Play("AttackingAStart");
                        Animator.AnimationCompleted =
                                (x, y) =>
                                {
                                    _animationFinished = true;
                                };
                        break;
                    }
                    case State.Hurting:
                    {
                        AnimateDying();
                        break;
                    }
                    case State.BeingInvoked:
                    {
                        Animator.Play("Standing");
                        BeingInvoked = false;
                        EnemyState = State.Standing;
                        Animator.AnimationCompleted =
                            (x, y) =>
                            {
                                _animationFinished = true;
                            };
                        break;
                    }
                }
            }
        }
    }
}
