// Stand-in for UnityEngine.AudioSource: the playing state of a sound source (clip, loop, volume,
// time, playing or not), advanced by the frame loop. Part of a plain engine stand-in that plays no
// sound.

namespace UnityEngine
{
    /// <summary>
    /// A source that plays its clip silently: time runs on while it plays, and at the clip's end it
    /// starts over when loop is set and stops otherwise.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private bool _paused;

        /// <summary>
        /// Setting a clip stops the source.
        /// </summary>
        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                _clip = value;
                Stop();
            }
        }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        /// <summary>
        /// Seconds into the clip.
        /// </summary>
        public float time { get; set; }

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Plays from the start, or on from where Pause left off.
        /// </summary>
        public void Play()
        {
            if (!_paused)
            {
                time = 0;
            }
            _paused = false;
            isPlaying = _clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
            _paused = false;
            time = 0;
        }

        public void Pause()
        {
            _paused = isPlaying;
            isPlaying = false;
        }

        /// <summary>
        /// A one-off sound over the clip that is playing; it changes nothing here.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            time += deltaTime;
            if (time >= _clip.length)
            {
                if (loop)
                {
                    time -= _clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
