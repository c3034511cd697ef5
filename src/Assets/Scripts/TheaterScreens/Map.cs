namespace Assets.Scripts.TheaterScreens
{
    /// <summary>
    /// The map shown before a stage, after a weapon award or as scene 7. The scene's "Map"
    /// animator plays its clip once to the music of the stage that comes next; when the clip ends,
    /// or skip is pressed after WAIT_TIME, Update returns 1 and the caller loads stage number
    /// scene; scene 7, the map after the credits, returns 7 and the caller shows the score screen.
    /// </summary>
    public class Map : TheaterScreen
    {
        const float WAIT_TIME = 0.6f; // Minimum time after the map appears before skipping is allowed.

        int _scene;
        bool _animationFinished;
        bool _startedPlayingMusic;
        tk2dSpriteAnimator _map;

        public Map(int scene) : base(scene)
        {
            _scene = scene;

            UnityEngine.GameObject go = UnityEngine.GameObject.Find("Map"); // Find the map in the Game Scene.
            _map = go.GetComponent<tk2dSpriteAnimator>();
            _map.gameObject.SetActive(true);
            _map.Play();
            _map.AnimationCompleted = (sprite, clip) =>
            {
                _animationFinished = true;
            };
        }

        public override int Update(float deltaTime)
        {
            if (!_startedPlayingMusic)
            {
                // The theater level loads one map theme per stage: musicClip2 to musicClip5 for
                // stages 2 to 5, and musicClip (the village) for the others.
                if (_scene == 2)
                {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip2;
                }
                else if (_scene == 3)
                {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip3;
                }
                else if (_scene == 4)
                {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip4;
                }
                else if (_scene == 5)
                {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip5;
                }
                else
                {
                    SoundAssets.SoundAssets.audioSource.clip = SoundAssets.SoundAssets.musicClip;
                }
                SoundAssets.SoundAssets.audioSource.volume = 0.5f * (SaveLoad.savedSettings.musicVolume * 0.01f) * (SaveLoad.savedSettings.globalVolume * 0.01f);
                SoundAssets.SoundAssets.audioSource.loop = false;
                SoundAssets.SoundAssets.audioSource.Play();
                _startedPlayingMusic = true;
            }

            if (_animationFinished || (SceneTime > WAIT_TIME && Controls.IsSkipButtonPressed()))
            {
                return _scene == 7 ? 7 : 1;
            }

            return 0;
        }
    }
}
