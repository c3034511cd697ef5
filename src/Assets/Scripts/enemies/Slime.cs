/*
 * Drives a crawling enemy that sticks to floors, ceilings and walls. Its surface orientation is
 * kept in _slimeGravity, which sets the axis it walks along, the way it lunges and how its sprite
 * is rotated. Each frame UpdateEnemy picks velocities from EnemyState. DetectCollisionByType then
 * resolves walls, probes a point ahead for the platform's end and turns the slime around outer or
 * inner corners, and RenderEnemyByType plays the clip for the state. Animator callbacks set
 * _animationFinished, which UpdateEnemy consumes to go from PreparingAttack to Attacking and from
 * the corner clips back to Walking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.enemies {
    public class Slime : Enemy {
        private const float ATTACK_DISTANCE_SHADOW = 60f;
        private const float ATTACK_SHADOW = 100f;

        /// <summary>
        /// Speed reasserted every frame while Attacking, along the axis pointing away from the
        /// current surface; only the first frame of a lunge uses 150, set in the PreparingAttack
        /// branch.
        /// </summary>
        private float _attackVelocity = 200f;
        private float _diffInitialPos;
        private float _attackHereX;

        /// <summary>
        /// Set by the AnimationCompleted callbacks assigned in RenderEnemyByType and cleared by
        /// UpdateEnemy when it acts on it, so each finished clip advances the state at most once.
        /// </summary>
        private bool _animationFinished;

        private int _animationTimes;

        /// <summary>
        /// Surface the slime is stuck to; it selects the walking and lunge axes and the probe
        /// offsets, and, cast to int and multiplied by 90, the sprite's rotation in degrees.
        /// </summary>
        private Gravity _slimeGravity = Gravity.Normal;

        /// <summary>
        /// Single-point probe placed ahead of the slime and into its surface by GetPseudoPosition,
        /// then tested against the tile map to find where the platform ends.
        /// </summary>
        private Vector2 _pseudoPosition = new Vector2();

        /// <summary>
        /// Turn point stored when the platform end is found; changeGravitySlime turns the slime
        /// once its position along the walking axis is within one unit of it, then sets it to (-1,
        /// -1).
        /// </summary>
        private Vector2 _nextChange = new Vector2();

        /// <summary>
        /// Stops further probing once a turn point is stored; cleared when a corner clip finishes
        /// or a lunge lands, so the next stretch of surface gets probed.
        /// </summary>
        private bool _alreadyStoredNextChange;

        /// <summary>
        /// Takes sprite bounds from the scene object named Slime after starting its walking clip,
        /// clones that object at the shifted start point and keeps the clone as this enemy's
        /// animator. The collision width is five units narrower than the sprite.
        /// </summary>
        public Slime(float startX, float startY, bool facesRight, bool gravity) {
            var originalAnimator = GameObject.Find("Slime");
            Animator = originalAnimator.GetComponent<tk2dSpriteAnimator>();
            Animator.Play("SlimeWalking");
            // Shifting by half the sprite size puts the sprite's centre half a sprite right of and
            // above the given point; a 20 by 16 sprite with start (100, 40) is placed at (110,
            // 48).
            startX += Animator.Sprite.GetBounds().size.x / 2;
            startY += Animator.Sprite.GetBounds().size.y / 2;
            Animator = UnityEngine.Object.Instantiate(Animator, new Vector3(startX, startY, Animator.transform.position.z), Animator.transform.rotation);
            Animator.gameObject.SetActive(true);
            Animator.Play("SlimeWalking");
            PositionX = startX;
            PositionY = startY;
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5;
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = facesRight;
        }

        protected override void HideAllElements() {
            Animator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets velocities from the state and orientation and advances the state machine; the
        /// actual move happens later in DetectCollisionByType. Dying, blocked or being-invoked
        /// slimes get zero velocity and skip everything else, including ControlFrozenState. Always
        /// returns 0.
        /// </summary>
        public override int UpdateEnemy(float deltaTime, Player player) {
            MarkToBeDeleted();
            if (Dying || !CanMove || BeingInvoked) {
                VelocityX = 0;
                VelocityY = 0;
                return 0;
            }

            ControlFrozenState(deltaTime);

            // While lunging the velocity points away from the surface: up for Normal, down for
            // Inverse, +X for TowardsLeft, -X for TowardsRight. Only a wall flag in
            // changeGravitySlime ends this state.
            if (EnemyState == State.Attacking) {
                if (_slimeGravity == Gravity.Normal) {
                    VelocityY = _attackVelocity;
                    VelocityX = 0;
                } else if (_slimeGravity == Gravity.Inverse) {
                    VelocityY = -_attackVelocity;
                    VelocityX = 0;
                } else if (_slimeGravity == Gravity.TowardsLeft) {
                    VelocityY = 0;
                    VelocityX = _attackVelocity;
                } else if (_slimeGravity == Gravity.TowardsRight) {
                    VelocityY = 0;
                    VelocityX = -_attackVelocity;
                }
            } else if (EnemyState == State.PreparingAttack && _animationFinished) {
                EnemyState = State.Attacking;
                StateTime = 0;
                _animationFinished = false;

                // Sound
                if (Math.Abs(player.PositionX - PositionX) < 324f &&
                    Math.Abs(player.PositionY - PositionY) < 180f) {
                    Assets.Scripts.SoundAssets.SoundAssets.PlaySound("slimeJumping");
                }

                if (_slimeGravity == Gravity.Normal) {
                    VelocityY = 150;
                    VelocityX = 0;
                } else if (_slimeGravity == Gravity.Inverse) {
                    VelocityY = -150;
                    VelocityX = 0;
                } else if (_slimeGravity == Gravity.TowardsLeft) {
                    VelocityY = 0;
                    VelocityX = 150;
                } else if (_slimeGravity == Gravity.TowardsRight) {
                    VelocityY = 0;
                    VelocityX = -150;
                }
            } else if (EnemyState == State.Walking) {
                // Detection window is narrow (10) along the walking axis and wide (200) along the
                // axis away from the surface. Example on a floor: a player 8 units to the side and
                // 150 above starts the attack, one 12 units to the side does not.
                var horizontalThreshold = 0;
                var verticalThreshold = 0;

                if (_slimeGravity == Gravity.Normal) {
                    if (!FacesRight) {
                        VelocityX = -20;
                    } else {
                        VelocityX = 20;
                    }

                    VelocityY = 0;
                    horizontalThreshold = 10;
                    verticalThreshold = 200;
                } else if (_slimeGravity == Gravity.Inverse) {
                    if (!FacesRight) {
                        VelocityX = 20;
                    } else if (FacesRight) {
                        VelocityX = -20;
                    }

                    VelocityY = 0;
                    horizontalThreshold = 10;
                    verticalThreshold = 200;
                } else if (_slimeGravity == Gravity.TowardsLeft) {
                    if (!FacesRight) {
                        VelocityY = 20;
                    } else if (FacesRight) {
                        VelocityY = -20;
                    }

                    VelocityX = 0;
                    horizontalThreshold = 200;
                    verticalThreshold = 10;
                } else if (_slimeGravity == Gravity.TowardsRight) {
                    if (!FacesRight) {
                        VelocityY = -20;
                    } else if (FacesRight) {
                        VelocityY = 20;
                    }

                    VelocityX = 0;
                    horizontalThreshold = 200;
                    verticalThreshold = 10;
                }

                // EasyVersion slimes never leave Walking this way, which matches the B clip set in
                // RenderEnemyByType having no attack clips.
                if (Math.Abs(PositionX - player.PositionX) < horizontalThreshold &&
                    Math.Abs(PositionY - player.PositionY) < verticalThreshold &&
                    !EasyVersion) {

                    EnemyState = State.PreparingAttack;
                    StateTime = 0;
                    VelocityX = 0;
                    VelocityY = 0;
                }
            } else if (EnemyState == State.EmptyTriangle) {
                if (_animationFinished) {
                    EnemyState = State.Walking;
                    StateTime = 0;
                    _alreadyStoredNextChange = false;
                    _animationFinished = false;
                }
            } else if (EnemyState == State.FullTriangle && _animationFinished) {
                EnemyState = State.Walking;
                StateTime = 0;
                _alreadyStoredNextChange = false;
                _animationFinished = false;
            }

            return 0;
        }

        /// <summary>
        /// Box of the actual size centred on the sprite bounds' centre offset from PositionX/Y, so
        /// it follows the sprite's drawn position rather than treating PositionX/Y as the centre.
        /// </summary>
        public override Rect GetRect() {
            return new Rect {
                x = PositionX + Animator.Sprite.GetBounds().center.x - GetActualWidth() / 2,
                y = PositionY + Animator.Sprite.GetBounds().center.y - GetActualHeight() / 2,
                width = GetActualWidth(),
                height = GetActualHeight()
            };
        }

        /// <summary>
        /// GetRect inset by 3 on every side; a 20 by 16 box gives a 14 by 10 hitbox used against
        /// the player.
        /// </summary>
        public override Rect GetVsPlayerHitBox() {
            return new Rect {
                x = PositionX + Animator.Sprite.GetBounds().center.x - GetActualWidth() / 2 + 3,
                y = PositionY + Animator.Sprite.GetBounds().center.y - GetActualHeight() / 2 + 3,
                width = GetActualWidth() - 6,
                height = GetActualHeight() - 6
            };
        }

        /// <summary>
        /// A lunging slime blocks every shot: the shot is marked collided with no damage. Otherwise
        /// it dies only when one hit suffices, it is not invincible and not being invoked; in any
        /// other case this method leaves the shot unmarked.
        /// </summary>
        protected override void BeingHitProType(Shot shot, bool bossActive) {
            if (EnemyState == State.Attacking) {
                SoundAssets.SoundAssets.PlaySound("shield");
                shot.Collided = true;
                shot.CollisionHappenedHere = true;
            } else if (HitsToDie == 1 && !Invincible && EnemyState != State.BeingInvoked) {
                Die(bossActive, true);
                shot.Collided = true;
                shot.InflictedDamage = true;
                shot.CollisionHappenedHere = true;
            }
        }
        /// <summary>
        /// FairyDash shots kill outright; any other shot counts one hit, restarts the invincibility
        /// timer from zero and plays the hurt sound. Both paths return true.
        /// </summary>
        private bool damageDependingOnShot(Shot shot, bool bossActive) {
            if (shot.ShotType == Shot.Type.FairyDash) {
                Die(bossActive, true);
                return true;
            }
            HitsTaken ++;
            Invincible = true;
            InvincibilityTime = 0;
            SoundAssets.SoundAssets.PlaySound("bossHurt");
            return true;
        }

        /// <summary>
        /// No gravity pull is applied; the slime's motion on all four surfaces comes only from the
        /// velocities set in UpdateEnemy and changeGravitySlime.
        /// </summary>
        protected override void ApplyGravityByType(float deltaTime) {

        }
        /// <summary>
        /// Contact costs the player one hit unless the slime is frozen. An Invisible-type slime
        /// hurts only while dying or lunging, and a Shadow-type slime that is being invoked is
        /// passed through. A frozen slime overlapping the player's full rect lets the player stand
        /// on it instead.
        /// </summary>
        protected override void EnemyVSPlayerByType(Player player, List<Shot> shotList, List<Enemy> enemyList) {
            if (!Dying) {
                if (player.GetRectForGettingHit().Overlaps(GetVsPlayerHitBox()) && EnemyState != State.Frozen) {
                    if (CharacterType != Character.Type.Invisible ||
                        EnemyState == State.Die ||
                        EnemyState == State.Attacking) {
                        if (EnemyState != State.BeingInvoked || CharacterType != Character.Type.Shadow) { // Go through
                            player.BeingHit(1, false);
                        }
                    } else {
                        // Ignore an invisible enemy
                    }
                } else if (player.GetRect().Overlaps(GetRect()) && EnemyState == State.Frozen) {
                    StepOnFrozenEnemies(player);
                }
            }
        }

        /// <summary>
        /// Angle is (orientation + extra) times 90 degrees. Corner clips add quarter turns:
        /// EmptyTriangle uses -1 facing right or +1 facing left, FullTriangle +1 or +3, so
        /// FullTriangle facing left adds 270 degrees. FlipY is reset only on the Normal orientation
        /// outside the corner states.
        /// </summary>
        private void FlipAndOffsets() {
            float extraAngle = 0;
            if (EnemyState == State.EmptyTriangle) {
                extraAngle = -1;
                if (!FacesRight) extraAngle += 2;
            } else if (EnemyState == State.FullTriangle) {
                extraAngle = 1;
                if (!FacesRight) extraAngle += 2;
            } else if (_slimeGravity == Gravity.Normal) {
                Animator.Sprite.FlipY = false;
            }
            Animator.transform.eulerAngles = new Vector3(0, 0, ((int) _slimeGravity + extraAngle) * 90);

        }

        /// <summary>
        /// Plays the clip for the current state every frame and reassigns the completion callback
        /// feeding _animationFinished; Hurting's callback sets State.Nothing instead. BeingInvoked
        /// is resolved here by switching to Walking and clearing the flag, which lets UpdateEnemy
        /// move the slime again. EasyVersion uses the B clip set.
        /// </summary>
        protected override void RenderEnemyByType() {
            FlipAndOffsets();
            if (!EasyVersion) {
                switch (EnemyState) {
                    case State.Walking:
                        Animator.Play("SlimeWalking");
                        Animator.AnimationCompleted = delegate { _animationFinished = true; };
                        break;
                    case State.Standing:
                        Animator.Play("SlimeWalking");
                        Animator.AnimationCompleted = delegate { _animationFinished = true; };
                        break;
                    case State.Attacking:
                        Animator.Play("Attacking");
                        Animator.AnimationCompleted = delegate { _animationFinished = true; };
                        break;
                    case State.PreparingAttack:
                        Animator.Play("PreparingAttack");
                        Animator.AnimationCompleted = delegate { _animationFinished = true; };
                        break;
                    case State.Hurting:
                        Animator.Play("Dying");
                        Animator.AnimationCompleted = delegate { EnemyState = State.Nothing; };
                        break;
                    case State.BeingInvoked:
                        Animator.Play("SlimeWalking");
                        EnemyState = State.Walking;
                        BeingInvoked = false;
                        break;
                    case State.EmptyTriangle:
                        Animator.Play("EmptyTriangle");
                        Animator.AnimationCompleted = delegate { _animationFinished = true; };
                        break;
                    case State.FullTriangle:
                        Animator.Play("FullTriangle");
                        Animator.AnimationCompleted = delegate { _animationFinished = true; };
                        break;
                    case State.Frozen:
                        // With _specialPoseFrozen set, the frozen slime shows the attack pose
                        // instead of the plain one.
                        if (_specialPoseFrozen) {
                            PlayIfLoop("FrozenAttack");
                        } else {
                            PlayIfLoop("Frozen");
                        }
                        break;
                }
            } else {
                switch (EnemyState) {
                    case State.Walking:
                        Animator.Play("SlimeWalkingB");
                        Animator.AnimationCompleted = delegate { _animationFinished = true; };
                        break;
                    case State.Standing:
                        Animator.Play("SlimeWalkingB");
                        Animator.AnimationCompleted = delegate { _animationFinished = true; };
                        break;
                    case State.Hurting:
                        Animator.Play("DyingB");
                        Animator.AnimationCompleted = delegate { EnemyState = State.Nothing; };
                        break;
                    case State.BeingInvoked:
                        Animator.Play("SlimeWalkingB");
                        EnemyState = State.Walking;
                        BeingInvoked = false;
                        break;
                    case State.EmptyTriangle:
                        Animator.Play("EmptyTriangleB");
                        Animator.AnimationCompleted = delegate { _animationFinished = true; };
                        break;
                    case State.FullTriangle:
                        Animator.Play("FullTriangleB");
                        Animator.AnimationCompleted = delegate { _animationFinished = true; };
                        break;
                    case State.Frozen:
                        PlayIfLoop("Frozen");
                        break;
                }
            }
        }

        /// <summary>
        /// Order matters: walls are resolved and flags gathered first, then the edge probe may
        /// store a turn point, then changeGravitySlime uses both the flags and that point to land a
        /// lunge or turn a corner. The same flags go back to the caller.
        /// </summary>
        protected override bool[] DetectCollisionByType(float deltaTime) {
            var collisionsDetected = Collisions.CheckCollisionWallsGeneral(deltaTime, this);

            slimeCollisionDetection(deltaTime);

            changeGravitySlime(collisionsDetected);

            return collisionsDetected;
        }
        /// <summary>
        /// A 1 by 1 rect, so the tile test checks a single point.
        /// </summary>
        private Rect GetPseudoSlimeRect() {
            return new Rect {
                x = _pseudoPosition.x,
                y = _pseudoPosition.y,
                width = 1,
                height = 1
            };
        }

        /// <summary>
        /// Probes only while Walking with no turn point stored, and only after more than one unit
        /// of movement on either axis since the last probe. The same column and row are passed as
        /// both bounds, so one tile is tested.
        /// </summary>
        private void slimeCollisionDetection(float deltaTime) {
            if (!_alreadyStoredNextChange && EnemyState == State.Walking) {
                if (Math.Abs(_lastPositionX - PositionX) > 1f || Math.Abs(_lastPositionY - PositionY) > 1f) {
                    GetPseudoPosition();

                    var tileMap = MainGameScript2.TileMap;
                    var collisionsDetected = new bool[4];
                    var level = MainGameScript2.platfIntGlobal;
                    var myRectPseudo = GetPseudoSlimeRect();
                    var collisionPoint = Collisions.checkThisTilesGeneral(
                        tileMap,
                        (int) (_pseudoPosition.x / MainGameScript2.TILE_SIZE),
                        (int) (_pseudoPosition.x / MainGameScript2.TILE_SIZE),
                        (int) (_pseudoPosition.y / MainGameScript2.TILE_SIZE),
                        (int) (_pseudoPosition.y / MainGameScript2.TILE_SIZE),
                        myRectPseudo,
                        deltaTime,
                        level
                    );
                    // The (-1, -1) result is treated as the end of the platform: the probe is
                    // nudged further and kept as the turn point. Example: on a floor facing right
                    // at (100, 50) the probe is (110, 42), nudged to (114, 42), and the turn fires
                    // once PositionX is within one unit of 114.
                    if (collisionPoint == new Vector2(-1, -1)) {
                        modifyPseudoPosition();
                        _nextChange = _pseudoPosition;
                        _alreadyStoredNextChange = true;
                    }
                    // Updated whether or not an edge was found, so the next probe waits for
                    // another unit of movement.
                    _lastPositionX = PositionX;
                    _lastPositionY = PositionY;
                }
            }
        }

        /// <summary>
        /// Shifts the probe 4 to 6 units further in the walking direction, setting how far past the
        /// probe point the slime travels before it turns.
        /// </summary>
        private void modifyPseudoPosition() {
            if (_slimeGravity == Gravity.Normal) {
                if (!FacesRight) {
                    _pseudoPosition.x -= 5;
                } else if (FacesRight) {
                    _pseudoPosition.x += 4;
                }
            } else if (_slimeGravity == Gravity.Inverse) {
                if (!FacesRight) {
                    _pseudoPosition.x += 4;
                } else if (FacesRight) {
                    _pseudoPosition.x -= 6;
                }
            } else if (_slimeGravity == Gravity.TowardsLeft) {
                if (!FacesRight) {
                    _pseudoPosition.y += 4;
                } else if (FacesRight) {
                    _pseudoPosition.y -= 5;
                }
            } else if (_slimeGravity == Gravity.TowardsRight) {
                if (!FacesRight) {
                    _pseudoPosition.y -= 5;
                } else if (FacesRight) {
                    _pseudoPosition.y += 4;
                }
            }
        }

        /// <summary>
        /// Landing: any wall flag during a lunge makes that wall the new surface and returns to
        /// Walking. Flag 0 gives TowardsRight, 1 TowardsLeft, 2 Inverse and 3 Normal, and when
        /// several are set the last one checked wins. The Walking block below runs in the same
        /// call, so a fresh landing can also start a corner turn at once.
        /// </summary>
        private void changeGravitySlime(bool[] collisionsDetected) {
            if (collisionsDetected[0] || collisionsDetected[1] || collisionsDetected[2] || collisionsDetected[3]) {
                if (EnemyState == State.Attacking) {
                    if (collisionsDetected[0]) {
                        _slimeGravity = Gravity.TowardsRight;
                        EnemyState = State.Walking;
                        StateTime = 0;
                        _alreadyStoredNextChange = false;
                    }
                    if (collisionsDetected[1]) {
                        _slimeGravity = Gravity.TowardsLeft;
                        EnemyState = State.Walking;
                        StateTime = 0;
                        _alreadyStoredNextChange = false;
                    }
                    if (collisionsDetected[2]) {
                        _slimeGravity = Gravity.Inverse;
                        EnemyState = State.Walking;
                        StateTime = 0;
                        _alreadyStoredNextChange = false;
                    }
                    if (collisionsDetected[3]) {
                        _slimeGravity = Gravity.Normal;
                        EnemyState = State.Walking;
                        StateTime = 0;
                        _alreadyStoredNextChange = false;
                    }
                }
            }
            // Reaching the turn point starts an outer-corner turn (FullTriangle) onto the face
            // beyond the edge; a wall flag ahead starts an inner-corner turn (EmptyTriangle) onto
            // that wall. Small velocities of 1, or 5 in the TowardsRight inner-corner cases, move
            // it while the corner clip plays.
            if (EnemyState == State.Walking) {
                if (_slimeGravity == Gravity.Normal) {
                    // Example: facing right on a floor, passing the turn point makes the slime
                    // TowardsLeft, moving down the right-hand face of the edge at VelocityY -1.
                    if (Math.Abs(_nextChange.x - PositionX) < 1) {
                        // End of the platform
                        _nextChange = new Vector2(-1, -1);
                        if (FacesRight) {
                            _slimeGravity = Gravity.TowardsLeft;
                            VelocityY = -1;
                            VelocityX = 0;
                            EnemyState = State.FullTriangle;
                            StateTime = 0;
                        } else if (!FacesRight) {
                            _slimeGravity = Gravity.TowardsRight;
                            VelocityY = -1;
                            VelocityX = 0;
                            EnemyState = State.FullTriangle;
                            StateTime = 0;
                        }
                    } else if (collisionsDetected[1]) {
                        _slimeGravity = Gravity.TowardsLeft;
                        VelocityY = 1;
                        VelocityX = 0;
                        EnemyState = State.EmptyTriangle;
                        StateTime = 0;
                    } else if (collisionsDetected[0]) {
                        _slimeGravity = Gravity.TowardsRight;
                        VelocityY = 1;
                        VelocityX = 0;
                        EnemyState = State.EmptyTriangle;
                        StateTime = 0;
                    }
                } else if (_slimeGravity == Gravity.Inverse) {
                    if (Math.Abs(_nextChange.x - PositionX) < 1) {
                        // End of the platform
                        _nextChange = new Vector2(-1, -1);
                        if (FacesRight) {
                            _slimeGravity = Gravity.TowardsRight;
                            VelocityY = 1;
                            VelocityX = 0;
                            EnemyState = State.FullTriangle;
                            StateTime = 0;
                        } else if (!FacesRight) {
                            _slimeGravity = Gravity.TowardsLeft;
                            VelocityY = 1;
                            VelocityX = 0;
                            EnemyState = State.FullTriangle;
                            StateTime = 0;
                        }
                    } else if (collisionsDetected[0]) {
                        _slimeGravity = Gravity.TowardsRight;
                        VelocityY = -1;
                        VelocityX = 0;
                        EnemyState = State.EmptyTriangle;
                        StateTime = 0;
                    } else if (collisionsDetected[1]) {
                        _slimeGravity = Gravity.TowardsLeft;
                        VelocityY = -1;
                        VelocityX = 0;
                        EnemyState = State.EmptyTriangle;
                        StateTime = 0;
                    }
                } else if (_slimeGravity == Gravity.TowardsLeft) {
                    if (Math.Abs(_nextChange.y - PositionY) < 1) {
                        // End of the platform
                        _nextChange = new Vector2(-1, -1);
                        if (FacesRight) {
                            _slimeGravity = Gravity.Inverse;
                            VelocityY = 0;
                            VelocityX = -1;
                            EnemyState = State.FullTriangle;
                            StateTime = 0;
                        } else if (!FacesRight) {
                            _slimeGravity = Gravity.Normal;
                            VelocityY = 0;
                            VelocityX = -1;
                            EnemyState = State.FullTriangle;
                            StateTime = 0;
                        }
                    } else if (collisionsDetected[2]) {
                        _slimeGravity = Gravity.Inverse;
                        VelocityY = 0;
                        VelocityX = 1;
                        EnemyState = State.EmptyTriangle;
                        StateTime = 0;
                    } else if (collisionsDetected[3]) {
                        _slimeGravity = Gravity.Normal;
                        VelocityY = 0;
                        VelocityX = 1;
                        EnemyState = State.EmptyTriangle;
                        StateTime = 0;
                    }
                } else if (_slimeGravity == Gravity.TowardsRight) {
                    if (Math.Abs(_nextChange.y - PositionY) < 1) {
                        // End of the platform
                        _nextChange = new Vector2(-1, -1);
                        if (FacesRight) {
                            _slimeGravity = Gravity.Normal;
                            VelocityY = 0;
                            VelocityX = 1;
                            EnemyState = State.FullTriangle;
                            StateTime = 0;
                        } else if (!FacesRight) {
                            _slimeGravity = Gravity.Inverse;
                            VelocityY = 0;
                            VelocityX = 1;
                            EnemyState = State.FullTriangle;
                            StateTime = 0;
                        }
                    } else if (collisionsDetected[2]) {
                        _slimeGravity = Gravity.Inverse;
                        VelocityY = 0;
                        VelocityX = -5;
                        EnemyState = State.EmptyTriangle;
                        StateTime = 0;
                    } else if (collisionsDetected[3]) {
                        _slimeGravity = Gravity.Normal;
                        VelocityY = 0;
                        VelocityX = -5;
                        EnemyState = State.EmptyTriangle;
                        StateTime = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Places the probe 8 to 12 units ahead in the facing direction and 8 to 16 units into the
        /// surface it stands on, per orientation. Example: Normal facing left at (100, 50) gives
        /// (92, 42).
        /// </summary>
        public void GetPseudoPosition() {
            _pseudoPosition.x = PositionX;
            _pseudoPosition.y = PositionY;
            if (_slimeGravity == Gravity.Normal) {
                if (!FacesRight) {
                    _pseudoPosition.x -= 8;
                } else if (FacesRight) {
                    _pseudoPosition.x += 10;
                }
                _pseudoPosition.y -= 8;
            } else if (_slimeGravity == Gravity.Inverse) {
                if (!FacesRight) {
                    _pseudoPosition.x += 12;
                } else if (FacesRight) {
                    _pseudoPosition.x -= 12;
                }
                _pseudoPosition.y += 12;
            } else if (_slimeGravity == Gravity.TowardsLeft) {
                if (!FacesRight) {
                    _pseudoPosition.y += 8;
                } else if (FacesRight) {
                    _pseudoPosition.y -= 8;
                }
                _pseudoPosition.x -= 8;
            } else if (_slimeGravity == Gravity.TowardsRight) {
                if (!FacesRight) {
                    _pseudoPosition.y -= 8;
                } else if (FacesRight) {
                    _pseudoPosition.y += 8;
                }
                _pseudoPosition.x += 16;
            }
        }

        /// <summary>
        /// Setting this changes only the orientation; EnemyState and the stored turn point stay as
        /// they are, and the sprite's rotation follows at the next render.
        /// </summary>
        public Gravity SlimeGravity {
            get { return _slimeGravity; }
            set { _slimeGravity = value; }
        }
    }
}
