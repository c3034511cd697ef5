/*
 * Drives one zombie enemy: it clones the scene object named "Zombie" into a body animator and a
 * second overlay animator, then runs a per-frame state machine and draws the matching animation.
 * UpdateEnemy moves the zombie through Standing, StartWalking, Walking, Attacking and Frozen, and
 * returns a shot code (7 when a vomit zombie spits, otherwise 0). RenderEnemyByType picks a clip
 * for the current type and state and installs AnimationCompleted callbacks that set
 * _animationFinished, which UpdateEnemy reads and clears on later updates, so the two methods must
 * both run every frame. Hit handling can turn a zombie into a fire zombie; fire zombies ignite
 * nearby zombies and burn out after ten seconds near the camera.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.SoundAssets;
using UnityEngine;

namespace Assets.Scripts.enemies
{
    /// <summary>
    /// One class serves the ZombieRun, ZombieHard, ZombieVomit, ZombieFire and ZombieScorched
    /// types; CharacterType can change at runtime (fire, thaw to scorched), and movement speed, hit
    /// rules and animation names are all chosen from it.
    /// </summary>
    public class Zombie : Enemy
    {
        private const float ATTACK_DISTANCE_SHADOW = 60f;
        private const float ATTACK_SHADOW = 100f;


        private float _diffInitialPos;
        private float _attackHereX;
        /// <summary>
        /// Set true by the AnimationCompleted callbacks installed in RenderEnemyByType; UpdateEnemy
        /// uses it to leave StartWalking, Standing and Attacking, and clears it when it does.
        /// </summary>
        private bool _animationFinished;
        private int _animationTimes;
        /// <summary>
        /// True from the constructor onward, so a Standing zombie moves to StartWalking once its
        /// animation ends instead of waiting to spot the player.
        /// </summary>
        private bool _zombieStartsMoving;
        /// <summary>
        /// Chase mode: set by zombieSee when the player is in the sight box, cleared by
        /// zombieDontSee when the player leaves the range ahead.
        /// </summary>
        private bool _zombieFollowsYou;
        /// <summary>
        /// Frame 7 of the spit animation can last several updates; this flag lets shot code 7 be
        /// returned only once per attack and is reset when the attack ends.
        /// </summary>
        private bool _alreadyVomit;
        private float _initialX;
        /// <summary>
        /// Seconds since spawn, counted only up to about 1; patrol turn-arounds are suppressed
        /// until it passes 0.9.
        /// </summary>
        private float _justAppeared;

        /// <summary>
        /// Second animator drawn over or under the body, playing "AFlies" and switched to "DFlames"
        /// for fire zombies.
        /// </summary>
        private tk2dSpriteAnimator _effect;

        public Zombie( float startX, float startY, bool facesRight, bool gravity )
        {
            // The scene template is only a source for cloning; its animator is played on
            // "AStanding" first so the bounds read below come from that sprite.
            var template = GameObject.Find( "Zombie" );
            Animator = template.GetComponent< tk2dSpriteAnimator >();
            Animator.Play( "AStanding" );

            //some zombies are in second floor - thus we must correct their position
            if( startY > MainGameScript2.POS_LOWER_WORLD + 16 )
            {
                // Placements above the lower world get a half-sprite shift in both axes; a 32 by
                // 48 sprite moves 16 right and 24 up. Lower placements only shift X by half the
                // width and Y by 2.
                startX += Animator.Sprite.GetBounds().size.x/ 2;
                startY += Animator.Sprite.GetBounds().size.y/ 2;
            }
            else
            {
                startX += Animator.Sprite.GetBounds().size.x/ 2;
                startY += 2;
            }

            // The clone, not the template, becomes this zombie's animator from here on, placed at
            // the corrected position.
            Animator = UnityEngine.Object.Instantiate( Animator, new Vector3( startX, startY, Animator.transform.position.z ), Animator.transform.rotation );
            Animator.gameObject.SetActive( true );
            Animator.Play( "AWalking" );

            // The overlay is cloned from the new body clone and sits 0.1 lower on Z;
            // RenderEnemyByType moves it to +0.1 when the zombie is on fire.
            _effect = UnityEngine.Object.Instantiate( Animator, new Vector3( startX, startY, Animator.transform.position.z - 0.1f ), Animator.transform.rotation );
            _effect.gameObject.SetActive( true );
            _effect.Play( "AFlies" );

            PositionX = startX;
            PositionY = startY;
            // The width is taken 5 units narrower than the sprite so contact with the player is
            // more forgiving; the height is the full sprite.
            Width = Animator.Sprite.CurrentSprite.GetBounds().size.x - 5; // use a smaller hitbox for the player
            Height = Animator.Sprite.CurrentSprite.GetBounds().size.y;
            FacesRight = facesRight;

            _zombieStartsMoving = true;
        }

        protected override void HideAllElements()
        {
            Animator.gameObject.SetActive( false );
            _effect.gameObject.SetActive( false );
        }

        /// <summary>
        /// Returns 0 for no shot and 7 on the update the vomit zombie spits. Speed is picked by
        /// type, then only the branch for the current EnemyState runs.
        /// </summary>
        public override int UpdateEnemy( float deltaTime, Player player )
        {
            MarkToBeDeleted();
            // Dying, immobile or summoned zombies are held still and skip all AI; a dying fire
            // zombie that is still Walking is set to Nothing.
            if( Dying || !CanMove || BeingInvoked )
            {
                VelocityX = 0;
                VelocityY = 0;

                if( Dying && CharacterType == Type.ZombieFire )
                {
                    if( EnemyState == State.Walking )
                        EnemyState = State.Nothing;
                }
                return 0;
            }
            var enemyShoot = 0;
            float velocity = 0;

            // Base speeds: 40 for runners, 20 for hard and vomit, 15 for the rest. Chasing doubles
            // them, so a chasing runner moves at 80.
            if( CharacterType == Type.ZombieRun )
            {
                velocity = 40;
            }
            else if( CharacterType == Type.ZombieHard || CharacterType == Type.ZombieVomit )
            {
                velocity = 20;
            }
            else
            {
                velocity = 15;
            }

            // deactivate invincibility
            if( InvincibilityTime > 1.8f )
            {
                Invincible = false;
            }

            if( _justAppeared < 1 )
            {
                _justAppeared += deltaTime;
            }

            // A fire zombie's burn timer only advances while it is within 216 horizontally and 120
            // vertically of the camera; after 10 seconds of that it dies with Die(false, false).
            if( CharacterType == Type.ZombieFire )
            {
                if( Math.Abs( MainGameScript2.actualCameraX - PositionX ) < 216 && Math.Abs( MainGameScript2.actualCameraY - PositionY ) < 120 )
                {
                    TimeInThisState += deltaTime;
                }
                if( TimeInThisState > 10 )
                {
                    Die( false, false );
                }
            }
            // Frozen zombies stand still for 8 seconds, then thaw into Walking with their timers
            // reset; a fire zombie thaws as a scorched one.
            if( EnemyState == State.Frozen )
            {
                VelocityX = 0;
                TimeInThisState += deltaTime;
                if( TimeInThisState > 8 )
                {
                    if( CharacterType == Type.ZombieFire )
                        CharacterType = Type.ZombieScorched;
                    EnemyState = State.Walking;
                    StateTime = 0;
                    TimeInThisState = 0;
                }
            }
            else if( EnemyState == State.Attacking )
            {
                VelocityX = 0;
                // The shot is emitted on frame 7 of the spit animation. The finished check is an
                // else branch, so it is not tested while frame 7 is showing.
                if( Animator.CurrentFrame == 7 )
                {
                    if( !_alreadyVomit )
                    {
                        enemyShoot = 7;
                        _alreadyVomit = true;
                        SoundAssets.SoundAssets.PlaySound( "zombieVomit" );
                    }
                }
                else if( _animationFinished )
                {
                    _animationFinished = false;
                    EnemyState = State.Walking;
                    StateTime = 0;
                    _alreadyVomit = false;
                }
            }
            else if( EnemyState == State.Walking )
            {
                // actual behavior : simple automata

                if( _zombieFollowsYou )
                {
                    // A 5-unit dead zone around the player's X stops the zombie flipping back and
                    // forth each frame; inside it VelocityX is not assigned here.
                    if( PositionX - player.PositionX > 5 )
                    {
                        VelocityX = -velocity*2;
                        FacesRight = false;
                    }
                    else if( PositionX - player.PositionX < -5 )
                    {
                        VelocityX = velocity*2;
                        FacesRight = true;
                    }

                    // A hole just ahead stops the chase rather than letting the zombie walk off
                    // the edge.
                    if( _foundAHole4PixelsAhead )
                    {
                        VelocityX = 0;
                    }


                    // The vomit zombie attacks when the player is 90 to 128 units ahead in its
                    // facing direction; at X 300 facing right with the player at 400 the
                    // difference is -100, so it attacks.
                    if( CharacterType == Type.ZombieVomit )
                    {
                        if( FacesRight && PositionX - player.PositionX > -128 && PositionX - player.PositionX < -90 )
                        {
                            EnemyState = State.Attacking;
                            StateTime = 0;
                        }
                        else if( !FacesRight && PositionX - player.PositionX < 128 && PositionX - player.PositionX > 90 )
                        {
                            EnemyState = State.Attacking;
                            StateTime = 0;
                        }
                    }

                    // Runs after the chase step, so the facing it tests is the one just set toward
                    // the player.
                    zombieDontSee( player );
                }
                else if( _zombieStartsMoving && !_zombieFollowsYou )
                {
                    // If the player is seen here, the chase branch takes over from the next
                    // update.
                    zombieSee( player );
                    // Zero speed or a hole ahead turns the patrolling zombie around, but only
                    // after 0.9 seconds since spawn; the hole flag is cleared so it does not flip
                    // again on the next update.
                    if( VelocityX == 0 || _foundAHole4PixelsAhead )
                    {
                        if( _justAppeared > 0.9f )
                        {
                            _foundAHole4PixelsAhead = false;
                            FacesRight = FacesRight ? false : true;
                        }

                    }
                    // Patrol speed is the base speed, half the chase speed, in the facing
                    // direction.
                    VelocityX = FacesRight ? velocity : -velocity;
                }
            }
            else if( EnemyState == State.StartWalking )
            {
                VelocityX = 0;
                // The start-walking animation must finish and the player must be more than 5 units
                // away horizontally before walking begins; the groan plays once at that switch.
                if( _animationFinished && Math.Abs( PositionX - player.PositionX ) > 5 )
                {
                    _animationFinished = false;
                    EnemyState = State.Walking;
                    StateTime = 0;
                    SoundAssets.SoundAssets.PlaySound( "zombie" );
                }
            }
            else if( EnemyState == State.Standing )
            {
                VelocityX = 0;
                // A zombie that has not been told to move waits until zombieSee spots the player;
                // after that the branch below moves it to StartWalking once the standing animation
                // completes.
                if( !_zombieStartsMoving )
                {
                    zombieSee( player );
                }
                else if( _animationFinished && Math.Abs( PositionX - player.PositionX ) > 5 )
                {
                    _animationFinished = false;
                    EnemyState = State.StartWalking;
                    StateTime = 0;
                }
            }

            return enemyShoot;
        }

        /// <summary>
        /// The sight box runs up to 128 units strictly ahead of the zombie and 32 units above or
        /// below it; a left-facing zombie at X 200 sees a player at X 100 but not one at X 250.
        /// </summary>
        private void zombieSee( Player player )
        {
            if( !FacesRight )
            {
                if( PositionX - player.PositionX > 0 && PositionX - player.PositionX < 128 && PositionY - player.PositionY > -32 && PositionY - player.PositionY < 32)
                {
                    _zombieStartsMoving = true;
                    _zombieFollowsYou = true;
                }
            }
            else
            {
                if( player.PositionX - PositionX > 0 && player.PositionX - PositionX < 128 && player.PositionY - PositionY > -32 && player.PositionY - PositionY < 32 )
                {
                    _zombieStartsMoving = true;
                    _zombieFollowsYou = true;
                }
            }
        }

        /// <summary>
        /// Chasing stops when the player is behind the zombie or more than 128 ahead; unlike
        /// zombieSee there is no vertical test, so height difference alone does not end the chase.
        /// The current X is saved in _initialX at that moment.
        /// </summary>
        private void zombieDontSee( Player player )
        {
            if( !FacesRight )
            {
                if( PositionX - player.PositionX < 0 || PositionX - player.PositionX > 128 )
                {
                    _zombieFollowsYou = false;
                    _initialX = PositionX;
                }
            }
            if( FacesRight )
            {
                if( player.PositionX - PositionX < 0 || player.PositionX - PositionX > 128 )
                {
                    _zombieFollowsYou = false;
                    _initialX = PositionX;
                }
            }
        }

        /// <summary>
        /// Centres a box of GetActualWidth by GetActualHeight on the sprite bounds centre, offset
        /// from the zombie position.
        /// </summary>
        public override Rect GetRect()
        {
            return new Rect
            {
                x = PositionX + Animator.Sprite.GetBounds().center.x - GetActualWidth()/2,
                y = PositionY + Animator.Sprite.GetBounds().center.y - GetActualHeight()/2,
                width = GetActualWidth(),
                height = GetActualHeight()
            };
        }
        /// <summary>
        /// Shrinks the GetRect box by 3 units on every side for player contact; a 30 by 40 box
        /// becomes 24 by 34.
        /// </summary>
        public override Rect GetVsPlayerHitBox()
        {
            var voidMargin = 3;
            return new Rect
            {
                x = PositionX + Animator.Sprite.GetBounds().center.x - GetActualWidth()/2 + voidMargin,
                y = PositionY + Animator.Sprite.GetBounds().center.y - GetActualHeight()/2 + voidMargin,
                width = GetActualWidth() - (voidMargin*2),
                height = GetActualHeight() - (voidMargin*2)
            };
        }

        /// <summary>
        /// An IceFirePotion that is moving or exploding sets the zombie on fire. Any other shot
        /// counts hits when HitsToDie is above 1, or kills outright otherwise.
        /// </summary>
        protected override void BeingHitProType( Shot shot, bool bossActive )
        {
            if( shot.ShotType == Shot.Type.IceFirePotion && ( shot.ShotState == Shot.State.Moving || shot.ShotState == Shot.State.Exploding ) )
            {
                // Non-hard zombies, and hard zombies that have already taken one hit, become fire
                // zombies and die at once.
                if( CharacterType != Type.ZombieHard || (CharacterType == Type.ZombieHard && HitsTaken == 1))
                {
                    if( !Invincible )
                    {
                        CharacterType = Type.ZombieFire;
                        HitsToDie = 1;
                        EnemyState = State.Walking;
                        _zombieStartsMoving = true;
                        Die( false, true );
                        shot.Collided = true;
                        shot.CollisionHappenedHere = true;
                    }
                }
                else
                {
                    // A hard zombie hit by the potion with a hit count other than 1 survives as a
                    // fire zombie that has one hit left and is briefly invincible.
                    if( !Invincible )
                    {
                        CharacterType = Type.ZombieFire;
                        HitsToDie = 1;
                        EnemyState = State.Walking;
                        _zombieStartsMoving = true;
                        Invincible = true;
                        InvincibilityTime = 0;
                        SoundAssets.SoundAssets.PlaySound( "bossHurt" );
                        shot.Collided = true;
                        shot.CollisionHappenedHere = true;
                    }
                }
            }
            else if( HitsToDie > 1 )
            {
                // The hit that would make HitsTaken reach HitsToDie kills: with HitsToDie 3, the
                // first two hits raise HitsTaken to 1 and 2, and the third dies.
                if( HitsTaken >= ( HitsToDie - 1 ) && !Invincible )
                {
                    Die( bossActive, true );
                    shot.Collided = true;
                    shot.CollisionHappenedHere = true;
                }
                else if( !Invincible && EnemyState != State.BeingInvoked )
                {
                    shot.Collided = damageDependingOnShot( shot, bossActive );
                    shot.CollisionHappenedHere = true;
                }
                else if( EnemyState != State.BeingInvoked )
                {
                    shot.Collided = true;
                }
            }
            else
            {
                // With one hit to die, a shot during invincibility is neither absorbed nor marked
                // as having hit.
                if( !Invincible )
                {
                    Die( bossActive, true );
                    shot.Collided = true;
                    shot.CollisionHappenedHere = true;
                }
            }

            // InflictedDamage follows Collided, so an absorbed shot counts as damaging even when
            // the zombie was invincible.
            if( shot.Collided )
            {
                shot.InflictedDamage = true;
            }
        }

        /// <summary>
        /// Always returns true. A FairyDash kills regardless of hits remaining; any other shot adds
        /// one hit and starts the invincibility window that UpdateEnemy ends after 1.8.
        /// </summary>
        private bool damageDependingOnShot( Shot shot, bool bossActive )
        {
            bool collided;

            if( shot.ShotType == Shot.Type.FairyDash )
            {
                Die( bossActive, true );
                collided = true;
            }
            else
            {
                HitsTaken += 1;
                Invincible = true;
                InvincibilityTime = 0;
                SoundAssets.SoundAssets.PlaySound( "bossHurt" );
                collided = true;
            }

            return collided;
        }

        protected override void ApplyGravityByType( float deltaTime )
        {
            ApplyGravity( deltaTime );
        }

        protected override bool[] DetectCollisionByType( float deltaTime )
        {
            return Collisions.CheckCollisionWallsGeneral( deltaTime, this );
        }

        /// <summary>
        /// Contact damage uses the shrunken hit box and is skipped while frozen; a frozen zombie
        /// instead lets StepOnFrozenEnemies act when the full rectangles overlap.
        /// </summary>
        protected override void EnemyVSPlayerByType( Player player, List< Shot > shotList, List< Enemy > enemyList )
        {
            if( !Dying )
            {
                if( ( player.GetRectForGettingHit().Overlaps( GetVsPlayerHitBox() ) && EnemyState != State.Frozen ) )
                {
                    // The Invisible and Shadow tests are generic enemy rules; the zombie types
                    // handled here pass them and deal one point of damage.
                    if( CharacterType != Type.Invisible || EnemyState == State.Die || EnemyState == State.Attacking )
                    {
                        if( !( EnemyState == State.BeingInvoked && CharacterType == Type.Shadow ) )
                        {
                            player.BeingHit( 1, false );

                            if( CharacterType == Type.ZombieFire )
                            {
                                // Touching a fire zombie also sets the player's elemental damage
                                // to 2.
                                player.ElementalDamage = 2;
                            }
                        }
                    }
                }

                if( player.GetRect().Overlaps( GetRect() ) && EnemyState == State.Frozen )
                {
                    StepOnFrozenEnemies( player );
                }


                //AURA
                if( CharacterType == Type.ZombieFire )
                {
                    // ZombieFire is not in the list below, so the burning zombie skips itself and
                    // zombies already on fire are not ignited again.
                    for( int x = 0; x < enemyList.Count; x++ )
                    {
                        var enemy = enemyList[ x ];

                        if( enemy.CharacterType == Type.ZombieHard ||
                            enemy.CharacterType == Type.ZombieRun ||
                            enemy.CharacterType == Type.ZombieScorched ||
                            enemy.CharacterType == Type.ZombieVomit )
                        {
                            // Ignites zombies within 16 units horizontally and 32 vertically;
                            // scorched zombies are included, so they can catch fire again.
                            if( Math.Abs( PositionX - enemy.PositionX ) > 16 )
                                continue;
                            if( Math.Abs( PositionY - enemy.PositionY ) > 32 )
                                continue;

                            // The cast below expects every enemy of these four types to be a
                            // Zombie; a cast to another class would throw.
                            enemy.CharacterType = Type.ZombieFire;
                            enemy.HitsToDie = 1;
                            enemy.EnemyState = State.Walking;
                            ( ( Zombie )enemy )._zombieStartsMoving = true;
                            SoundAssets.SoundAssets.PlaySound( "zombieFire" );
                        }
                    }                    
                }
            }
        }

        protected override void RenderEnemyByType()
        {
            // Nothing is drawn while the zombie is off screen, so no animation is played and no
            // completion callbacks are installed.
            if( !_visibleRightNow )
                return;

            //effect
            if( _effect != null )
            {
                // The overlay copies the zombie's vertical flip from the gravity direction and its
                // horizontal flip from its facing.
                if( NormalGravity == true )
                {
                    _effect.Sprite.FlipY = false;
                }
                else
                {
                    _effect.Sprite.FlipY = true;
                }
                if( FacesRight == true )
                {
                    _effect.Sprite.FlipX = false;
                }
                else
                {
                    _effect.Sprite.FlipX = true;
                }
                if( CharacterType == Type.ZombieFire )
                {
                    _effect.Play( "DFlames" );
                    // Flames sit 0.1 behind the body on Z, the opposite side from where the flies
                    // are placed below.
                    _effect.transform.position = new Vector3( PositionX, PositionY, Animator.transform.position.z + 0.1f);
                }
                else
                {
                    _effect.transform.position = new Vector3( PositionX, PositionY, Animator.transform.position.z - 0.1f );  
                }
            }
            // The overlay is hidden by default each frame and only the branches below that want it
            // turn it back on; Hurting and BeingInvoked leave it hidden, scorched zombies never
            // show it, and frozen fire zombies hide it.
            _effect.gameObject.SetActive(false);
            if( CharacterType == Type.ZombieRun )
            {
                if( EnemyState == State.Standing )
                {
                    Animator.Play( "AStanding" );
                    // Each branch reinstalls its completion callback every frame so the flag
                    // matches the clip now playing.
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.Hurting )
                {
                    Animator.Play( "ADying" );
                    // When the dying clip ends, the state becomes Nothing instead of setting the
                    // finished flag.
                    Animator.AnimationCompleted = ( x, y ) => EnemyState = State.Nothing;
                }
                else if( EnemyState == State.StartWalking )
                {
                    Animator.Play( "AStartWalking" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.Walking )
                {
                    Animator.Play( "AWalking" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }

                else if( EnemyState == State.Frozen )
                {
                    PlayIfLoop( "DFrozen" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.BeingInvoked )
                {
                    // A summoned zombie shows its standing pose for one frame, then is released
                    // into Walking with BeingInvoked cleared, which ends the early return in
                    // UpdateEnemy.
                    Animator.Play( "AStanding" );
                    EnemyState = State.Walking;
                    BeingInvoked = false;
                }
            }
            else if( CharacterType == Type.ZombieHard )
            {
                if( EnemyState == State.Standing )
                {
                    // Hard zombies use the "B" clips with the same state-to-clip rules as runners.
                    Animator.Play( "BStanding" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.Hurting )
                {
                    Animator.Play( "BDying" );
                    Animator.AnimationCompleted = ( x, y ) => EnemyState = State.Nothing;
                }
                else if( EnemyState == State.StartWalking )
                {
                    Animator.Play( "BStartWalking" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.Walking )
                {
                    Animator.Play( "BWalking" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }

                else if( EnemyState == State.Frozen )
                {
                    PlayIfLoop( "DFrozen" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.BeingInvoked )
                {
                    Animator.Play( "BStanding" );
                    EnemyState = State.Walking;
                    BeingInvoked = false;
                }
            }
            else if( CharacterType == Type.ZombieVomit )
            {
                if( EnemyState == State.Standing )
                {
                    // Vomit zombies use the "C" clips and also have the spit attack, whose
                    // completion ends the Attacking state in UpdateEnemy.
                    Animator.Play( "CStanding" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.Hurting )
                {
                    Animator.Play( "CDying" );
                    Animator.AnimationCompleted = ( x, y ) => EnemyState = State.Nothing;
                }
                else if( EnemyState == State.StartWalking )
                {
                    Animator.Play( "CStartWalking" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.Walking )
                {
                    Animator.Play( "CWalking" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.Attacking )
                {
                    Animator.Play( "CAttackingSpit" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }

                else if( EnemyState == State.Frozen )
                {
                    PlayIfLoop( "DFrozen" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.BeingInvoked )
                {
                    Animator.Play( "CStanding" );
                    EnemyState = State.Walking;
                    BeingInvoked = false;
                }
            }

            // Fire zombies use the incandescent "D" clips; the type set by the branches above
            // cannot also be this one, so at most one block plays a clip.
            if( CharacterType == Type.ZombieFire )
            {
                if( EnemyState == State.Standing )
                {
                    Animator.Play( "DIncandescentStanding" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.Hurting )
                {
                    Animator.Play( "DIncandescentDying" );
                    Animator.AnimationCompleted = ( x, y ) => EnemyState = State.Nothing;
                }
                else if( EnemyState == State.StartWalking )
                {
                    Animator.Play( "DIncandescentStartWalking" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }
                else if( EnemyState == State.Walking )
                {
                    Animator.Play( "DIncandescentWalking" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( true );
                }

                else if( EnemyState == State.Frozen )
                {
                    PlayIfLoop( "DFrozen" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                    _effect.gameObject.SetActive( false );
                }
                else if( EnemyState == State.BeingInvoked )
                {
                    Animator.Play( "DIncandescentStanding" );
                    EnemyState = State.Walking;
                    BeingInvoked = false;
                }
            }

            // Scorched zombies use the scorched "D" clips and never turn the overlay back on, so
            // it stays hidden.
            if( CharacterType == Type.ZombieScorched)
            {
                if( EnemyState == State.Standing )
                {
                    Animator.Play( "DScorchedStanding" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                }
                else if( EnemyState == State.Hurting )
                {
                    Animator.Play( "DScorchedDying" );
                    Animator.AnimationCompleted = ( x, y ) => EnemyState = State.Nothing;
                }
                else if( EnemyState == State.StartWalking )
                {
                    Animator.Play( "DScorchedStartWalking" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                }
                else if( EnemyState == State.Walking )
                {
                    Animator.Play( "DScorchedWalking" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                }

                else if( EnemyState == State.Frozen )
                {
                    PlayIfLoop( "DFrozen" );
                    Animator.AnimationCompleted = ( x, y ) => _animationFinished = true;
                }
                else if( EnemyState == State.BeingInvoked )
                {
                    Animator.Play( "DScorchedStanding" );
                    EnemyState = State.Walking;
                    BeingInvoked = false;
                }
            }
        }
    }
}
