/*
 * Provides three sprite-based visual effects built on tk2d animators. ShadowEffect keeps a fixed
 * ring of cloned sprites that record a followed animator's frame and position at intervals,
 * producing trailing afterimages that blink or persist as they age. DustEffect needs no further
 * calls: its constructor spawns one or two PixelEffect prefab instances, plays an animation once
 * and tears each down when it completes. PixelsEffect releases particles gradually over a set
 * time, moves each with a per-call velocity multiplier and retires or respawns them; callers drive
 * it each frame through Update or UpdateAndShowPixelEffect, with HideAll and ShowAll toggling
 * visibility.
 */
using System;
using System.Linq;
using UnityEngine;


namespace Assets.Scripts
{
    public static class Effects
    {
        public class ShadowEffect
        {
            /// <summary>
            /// Added to the followed sprite's z for each captured copy, so afterimages sit at a
            /// different depth than the sprite they copy.
            /// </summary>
            private const float ZOffset = 0.05f;

            /// <summary>
            /// Seconds since the last capture; compared with _distanceInTime to decide when the
            /// next slot records the sprite.
            /// </summary>
            private float _stateTime;
            private tk2dSprite[] _extensions;
            private float[] _saveX;
            private float[] _saveY;
            private float[] _saveZ;
            /// <summary>
            /// Per-slot age in seconds since that slot was last captured; drives blinking and
            /// expiry.
            /// </summary>
            private float[] _saveTimes;
            private float _distanceInTime;
            private float _timeToDisappear;
            /// <summary>
            /// Index of the slot the next capture overwrites; cycles through 0..number-1 so the
            /// oldest copy is reused first.
            /// </summary>
            private int _nextUpdate;
            private bool _black;
            private Material _material;
            private tk2dSpriteCollectionData _collection;

            public ShadowEffect(tk2dSpriteAnimator animator, float distanceInTime, int number, float timeToDisappear, bool black)
            {
                if (this._extensions == null)
                {
                    this._extensions = new tk2dSprite[number];
                    this._saveX = new float[number];
                    this._saveY = new float[number];
                    this._saveZ = new float[number];
                    this._saveTimes = new float[number];
                    this._distanceInTime = distanceInTime;
                    this._timeToDisappear = timeToDisappear;
                    this._black = black;

                    for (var i = 0; i < this._extensions.Length; i++)
                    {
                        // Each copy is cloned from the animator's sprite with a small per-index z
                        // step; its position is then overwritten from the saved arrays on every
                        // Update.
                        this._extensions[i] = UnityEngine.Object.Instantiate(animator.Sprite, new Vector3(animator.transform.position.x, animator.transform.position.y, animator.transform.position.z + 0.2f + 0.01f * i), animator.transform.rotation) as tk2dSprite;
                        this._extensions[i].gameObject.SetActive(true);

                        if (this._black)
                        {
                            this._extensions[i].color = Color.black;
                        }

                        this._saveX[i] = 0;
                        this._saveY[i] = 0;
                        // Saved x and y start at 0, so copies not yet captured are placed at the
                        // origin by Update.
                        this._saveZ[i] = animator.transform.position.z + ZOffset + 0.01f * i;
                    }
                }
            }

            /// <summary>
            /// When true, no new captures happen, but existing copies keep aging and blinking;
            /// _stateTime keeps growing, so clearing it captures on the next Update.
            /// </summary>
            public bool StopUpdate { get; set; }

            public void Update(float deltaTime, tk2dSpriteAnimator animator)
            {
                this._stateTime += deltaTime;
                
                for (var i = 0; i < this._saveTimes.Length; i++)
                {
                    this._saveTimes[i] += deltaTime;
                    // Non-black copies blink by age, e.g. with _timeToDisappear 0.4: shown under
                    // 0.1 s, hidden from 0.1 to 0.3 s, shown again until 0.4 s, then hidden.
                    if (!_black)
                    {
                        if (this._saveTimes[i] < this._timeToDisappear / 4)
                        {
                            this._extensions[i].gameObject.SetActive(true);
                        }
                        else if (this._saveTimes[i] < this._timeToDisappear / 2)
                        {
                            this._extensions[i].gameObject.SetActive(false);
                        }
                        else if (this._saveTimes[i] < 3 * this._timeToDisappear / 4)
                        {
                            this._extensions[i].gameObject.SetActive(false);
                        }
                        else if (this._saveTimes[i] < this._timeToDisappear)
                        {
                            this._extensions[i].gameObject.SetActive(true);
                        }
                        else if (this._saveTimes[i] > this._timeToDisappear)
                            this._extensions[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        this._extensions[i].gameObject.SetActive(true);

                        // Black copies are never deactivated here; once expired they are moved to
                        // x 0, y 0 instead.
                        if (this._saveTimes[i] > this._timeToDisappear)
                        {
                            this._saveX[i] = 0;
                            this._saveY[i] = 0;
                        }
                    }
                }

                // At most one capture happens per Update, once the time since the last capture
                // exceeds _distanceInTime, so a long frame spanning several intervals still
                // produces only one copy.
                if (this._stateTime > this._distanceInTime && !StopUpdate)
                {
                    this._saveTimes[this._nextUpdate] = 0;
                    this._saveX[this._nextUpdate] = animator.transform.position.x;
                    this._saveY[this._nextUpdate] = animator.transform.position.y;
                    this._saveZ[this._nextUpdate] = animator.transform.position.z + ZOffset;
                    this._extensions[this._nextUpdate].Collection = animator.Sprite.Collection;
                    // The sprite id is looked up by the current sprite's name in the collection
                    // just assigned, so the copy shows the exact frame being displayed.
                    this._extensions[this._nextUpdate].spriteId = animator.Sprite.GetSpriteIdByName(animator.Sprite.CurrentSprite.name);
                    this._extensions[this._nextUpdate].FlipX = animator.Sprite.FlipX;
                    this._extensions[this._nextUpdate].FlipY = animator.Sprite.FlipY;

                    for (var i = 0; i < this._extensions.Length; i++)
                    {
                        if (i == this._nextUpdate)
                            continue;

                        // Every other copy moves 0.01 further in z on each capture, so their depth
                        // order follows age, with the newest at the base offset.
                        this._saveZ[i] += 0.01f;
                    }
                    
                    this._nextUpdate++;
                    this._stateTime = 0;
                }

                for (var i = 0; i < this._extensions.Length; i++)
                {
                    // Positions are reapplied for every slot on each call, including slots not
                    // captured this frame.
                    this._extensions[i].transform.position = new Vector3(this._saveX[i], this._saveY[i], this._saveZ[i]);
                }

                // The wrap happens after the capture block, so _nextUpdate is always a valid index
                // when the next capture uses it.
                if (this._nextUpdate >= this._extensions.Length)
                {
                    this._nextUpdate = 0;
                }
            }

            public void HideAll()
            {
                // Resets capture timing and every slot's age and position, and deactivates every
                // copy.
                this._nextUpdate = 0;
                for (var i = 0; i < this._extensions.Length; i++)
                {
                    this._stateTime = 0;
                    this._saveX[i] = 0;
                    this._saveY[i] = 0;
                    this._saveTimes[i] = 0;

                    this._extensions[i].gameObject.SetActive(false);
                }
            }
        }

        public class DustEffect
        {

            private tk2dSpriteAnimator _animator;
            private tk2dSpriteAnimator _animator2;
            private string _animationName = string.Empty;

            /// <summary>
            /// Spawns one dust sprite 5 units behind the facing direction (facesRight at posX 100
            /// gives x 95), plays animationName tinted Grey1, mirrors it when facing left and flips
            /// it vertically under reversed gravity.
            /// </summary>
            public DustEffect(string animationName, float posX, float posY, float posZ, bool facesRight, bool normalGravity, bool twoDusts)
            {

                this._animationName = animationName;
                var prefab = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PixelEffect")) as GameObject;
                this._animator = prefab.GetComponent<tk2dSpriteAnimator>();
                this._animator.transform.position = new Vector3(facesRight ? posX - 5 : posX + 5, posY, posZ);
                this._animator.gameObject.SetActive(true);

                this._animator.Play(this._animationName);
                this._animator.Sprite.color = NESColors.Grey1;
                this._animator.Sprite.FlipX = !facesRight;
                this._animator.Sprite.FlipY = !normalGravity;
                
                // When the animation finishes, the object is deactivated and its animator
                // component destroyed.
                this._animator.AnimationCompleted =
                    (animator, animation) =>
                    {
                        this._animator.gameObject.SetActive(false);
                        UnityEngine.Object.Destroy(this._animator);
                    };

                if (twoDusts)
                {
                    prefab = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PixelEffect")) as GameObject;
                    this._animator2 = prefab.GetComponent<tk2dSpriteAnimator>();
                    // With two dusts, the first is moved 15 units behind and the second placed 15
                    // units ahead with the opposite flip, so they spread to both sides: facesRight
                    // at posX 100 gives 85 and 115.
                    this._animator.transform.position = new Vector3(facesRight ? posX - 15 : posX + 15, posY, posZ);
                    this._animator2.transform.position = new Vector3(facesRight ? posX + 15 : posX - 15, posY, posZ);
                    this._animator2.gameObject.SetActive(true);

                    this._animator2.Play(this._animationName);
                    this._animator2.Sprite.color = NESColors.Grey1;
                    this._animator.Sprite.FlipX = !facesRight;
                    this._animator2.Sprite.FlipX = facesRight;
                    this._animator2.Sprite.FlipY = !normalGravity;

                    this._animator2.AnimationCompleted =
                        (animator, animation) =>
                        {
                            this._animator2.gameObject.SetActive(false);
                            UnityEngine.Object.Destroy(this._animator2);
                        };
                }

            }

            public bool FaceRight { get; set; }

        }

        public class PixelsEffect
        {
            /// <summary>
            /// Index 0 first holds the prefab instance used as the template; the other slots are
            /// filled with clones as Update releases them.
            /// </summary>
            private tk2dSpriteAnimator[] _animatorArray;
            private float _refZ;
            /// <summary>
            /// Marks which slots have been cloned and placed; unmarked slots get no movement or
            /// retirement handling.
            /// </summary>
            private bool[] _alreadyInstantiatedParticles;
            
            private float _initialVelocityY;
            private float _accelerationY;
            private float[] _velocityY;
            private float _pixelYRange;
            
            private float _initialVelocityX;
            private float _accelerationX;
            private float[] _velocityX;
            private float _pixelXRange;

            /// <summary>
            /// Per-particle flag set when the particle slows down or drifts too far; acted on
            /// during the following Update.
            /// </summary>
            private bool[] _disappear;
            private float _particleTime;
            private float _totalTimeParticleEffect;
            private bool _loop;
            public int NumberOfParticles;

            private bool _randomFactor;

            private string _animationName = string.Empty;

            /// <summary>
            /// Uses the reference animator's z as the depth for all particles; otherwise the same
            /// as the overload that takes a z value.
            /// </summary>
            public PixelsEffect(string animationName, tk2dSpriteAnimator refAnimation, int numberOfParticles, float initialVelocityY, float accelerationY, float pixelYRange,  float initialVelocityX, float accelerationX, float pixelXRange, float totalTime, bool goUp, bool loop, bool randomFactor)
            {
                // Create the first pixel animator object and set all the parameters related with the particles movement 
                this.InstantiateEffect(animationName, refAnimation.transform.position.z, numberOfParticles, initialVelocityY, accelerationY, pixelYRange, initialVelocityX, accelerationX, pixelXRange, totalTime, goUp, loop, randomFactor);
            }

            public PixelsEffect(string animationName, float animationZ, int numberOfParticles, float initialVelocityY, float accelerationY, float pixelYRange, float initialVelocityX, float accelerationX, float pixelXRange, float totalTime, bool goUp, bool loop, bool randomFactor)
            {
                // Create the first pixel animator object and set all the parameters related with the particles movement 
                this.InstantiateEffect(animationName, animationZ, numberOfParticles, initialVelocityY, accelerationY, pixelYRange, initialVelocityX, accelerationX, pixelXRange, totalTime, goUp, loop, randomFactor);
            }

            public bool GoUp { get; set; }

            /// <summary>
            /// Incremented every time any particle is retired, including repeated retirements of
            /// the same looping particle.
            /// </summary>
            public int DisappearedCounter { get; set; }

            public Color PixelColor { get; set; }

            public bool ResetIfOutOfScreen { get; set; }

            public bool DontResetIfVelocityLow { get; set; }

            public bool ChangeFacing { get; set; }

            public bool ChangeFlipY { get; set; }

            public bool AllHidden { get; set; }

            private void InstantiateEffect(string animationName, float animationZ, int numberOfParticles, float initialVelocityY, float accelerationY, float pixelYRange, float initialVelocityX, float accelerationX, float pixelXRange, float totalTime, bool goUp, bool loop, bool randomFactor)
            {
                this._animationName = animationName;

                // Create the first pixel animator object and set all the parameters related with the particles movement 
                var prefab = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/PixelEffect")) as GameObject;

                // Only the template exists at this point; numberOfParticles must be at least 1 or
                // index 0 is out of range.
                this._animatorArray = new tk2dSpriteAnimator[numberOfParticles];
                this._animatorArray[0] = prefab.GetComponent<tk2dSpriteAnimator>();
                this.NumberOfParticles = numberOfParticles;

                this._refZ = animationZ;

                this._initialVelocityX = initialVelocityX;
                this._initialVelocityY = initialVelocityY;

                this._accelerationX = accelerationX;
                this._accelerationY = accelerationY;

                this._totalTimeParticleEffect = totalTime;

                this._alreadyInstantiatedParticles = new bool[numberOfParticles];
                this._velocityY = new float[numberOfParticles];
                this._velocityX = new float[numberOfParticles];

                this._disappear = new bool[numberOfParticles];

                this._pixelYRange = pixelYRange;
                this._pixelXRange = pixelXRange;

                this.GoUp = goUp;
                this._loop = loop;
                // White acts as "no tint": SetParticles only recolors a particle when PixelColor
                // differs from it.
                this.PixelColor = NESColors.White;

                this._randomFactor = randomFactor;
            }

            public void Update(float deltaTime, float posX, float posY)
            {
                this._particleTime += deltaTime;
                
                // Particles are released in proportion to elapsed time, clamped at the total: with
                // 8 particles over 2 s, 0.5 s in gives (0.25 * 8) = 2, so slots 0 and 1 run; from
                // 2 s on, all 8 do.
                var numberToIterate = Math.Min((int)((this._particleTime / this._totalTimeParticleEffect) * this.NumberOfParticles), this.NumberOfParticles);

                for (var j = 0; j < numberToIterate; j++)
                {
                    // If this is the first time, this instance of pixel is going to be used, duplicate it from the original pixel
                    if (this._alreadyInstantiatedParticles[j] == false)
                    {
                        // For j = 0 the template is cloned and the slot then holds the clone, so
                        // later particles are cloned from that clone.
                        this._animatorArray[j] = UnityEngine.Object.Instantiate(this._animatorArray[0]);
                        this._alreadyInstantiatedParticles[j] = true;
                        SetParticles(posX, posY, j);
                    }
                    else
                    {
                        // A retired particle is hidden. If looping, it is respawned around the
                        // current position in the same call; otherwise it stays hidden, since
                        // _disappear stays set.
                        if (_disappear[j])
                        {
                            this._animatorArray[j].gameObject.SetActive(false);

                            if (this._loop)
                            {
                                SetParticles(posX, posY, j);
                                this._disappear[j] = false;
                            }
                        }
                        else
                        {
                            //Movement with acceleration
                            var newPosX = 0f;
                            var newPosY = 0f;
                            var currentPosX = _animatorArray[j].transform.position.x;
                            var currentPosY = _animatorArray[j].transform.position.y;

                            // Velocity is multiplied by the acceleration factor once per Update
                            // call, independent of deltaTime: vy 100 with factor 0.9 falls below 5
                            // on the 29th call (about 4.71).
                            _velocityX[j] *= _accelerationX;
                            _velocityY[j] *= _accelerationY;

                            //Increment position using velocity
                            newPosX = currentPosX + deltaTime * _velocityX[j];
                            newPosY = currentPosY + deltaTime * _velocityY[j];

                            // A particle retires when its vertical speed drops under 5 (unless
                            // DontResetIfVelocityLow is set) or, with ResetIfOutOfScreen, when it
                            // is more than 240 units vertically from posY. It is still moved this
                            // call and hidden on the next.
                            if ((Math.Abs(_velocityY[j]) < 5f && !this.DontResetIfVelocityLow) || (ResetIfOutOfScreen && Math.Abs(posY - newPosY) > 240))
                            {
                                this._disappear[j] = true;
                                this.DisappearedCounter++;
                            }

                            // All particles share one depth just in front of the reference z.
                            this._animatorArray[j].transform.position = new Vector3(newPosX, newPosY, _refZ - 0.01f);                            
                        }
                    }
                }
            }

            /// <summary>
            /// Places particle i uniformly within ±range of the given point: posX 100 with range 8
            /// gives x between 92 and 108.
            /// </summary>
            private void SetParticles(float posX, float posY, int i)
            {
                var rangeY = this._pixelYRange;
                var cameraY = posY - rangeY;
                var rangeX = this._pixelXRange;
                var cameraX = posX - rangeX;

                // Set the position of the pixel based on the movement and position of the camera
                this._animatorArray[i].transform.position = new Vector3(cameraX + rangeX * 2 * UnityEngine.Random.value, cameraY + rangeY * 2 * UnityEngine.Random.value, this._refZ - 0.01f);
                this._animatorArray[i].gameObject.SetActive(true);

                this._animatorArray[i].Sprite.FlipX = ChangeFacing;
                this._animatorArray[i].Sprite.FlipY = ChangeFlipY;
                this._animatorArray[i].Play(this._animationName);

                if (this.PixelColor != NESColors.White)
                    this._animatorArray[i].Sprite.color = this.PixelColor;

                //Initial horizontal velocity is negative direction or positive direction
                this._velocityX[i] = -this._initialVelocityX + 2 * this._initialVelocityX * (this._randomFactor ? UnityEngine.Random.value : 1f);

                // Vertical speed is scaled by a random 0..1 factor when the random factor is on,
                // and its sign follows GoUp as read at respawn time.
                if (this.GoUp)
                {
                    //Velocity multiple of initial velocity
                    this._velocityY[i] = this._initialVelocityY * (this._randomFactor ? UnityEngine.Random.value : 1f);   
                }
                else
                {
                    //Initial vertical velocity is only negative
                    this._velocityY[i] = -this._initialVelocityY * (this._randomFactor ? UnityEngine.Random.value : 1f);
                }
            }

            /// <summary>
            /// Only deactivates objects; particle timing and velocities are left as they are, so a
            /// following Update keeps advancing them.
            /// </summary>
            public void HideAll()
            {
                if (this._animatorArray != null)
                {
                    for (var i = 0; i < this._animatorArray.Length; i++)
                    {
                        if (this._animatorArray[i] != null)
                        {
                            this._animatorArray[i].gameObject.SetActive(false);
                        }
                    }

                    AllHidden = true;
                }
            }

            /// <summary>
            /// Activates every created slot, including particles that had been retired.
            /// </summary>
            public void ShowAll()
            {
                if (this._animatorArray != null)
                {
                    for (var i = 0; i < this._animatorArray.Length; i++)
                    {
                        if (this._animatorArray[i] != null)
                        {
                            this._animatorArray[i].gameObject.SetActive(true);
                        }
                    }

                    AllHidden = false;
                }
            }

            /// <summary>
            /// Re-shows everything if HideAll was used, then advances the effect with the given
            /// camera coordinates as the spawn point.
            /// </summary>
            public void UpdateAndShowPixelEffect(float deltaTime, float cameraX, float cameraY)
            {
                if (AllHidden)
                {
                    ShowAll();
                }

                Update(deltaTime, cameraX, cameraY);
            }

        }
    }
}
