// Stand-in for 2D Toolkit's sprite animator and animation clips. The game's clips are not here:
// every clip is a blank placeholder of the same length that runs on the frame loop's time and
// reports its end, or loops when the game's list of looping clips names it; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays one clip at a time on its sprite. A clip runs once through and then stops on its last
/// frame and calls AnimationCompleted, which the game's state machines wait for.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    /// <summary>
    /// When above 0, every clip plays at this rate instead of its own (the game slows every
    /// animation down with it); 0 leaves each clip at its own rate.
    /// </summary>
    public static float DefaultFps;

    /// <summary>
    /// Holds every animator on its current frame while set.
    /// </summary>
    public static bool g_Paused;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    /// <summary>
    /// The names of the clips that loop, read from the list under Assets/Resources beside the build
    /// that stands in for the missing animation data ('#' starts a comment line).
    /// </summary>
    private static readonly HashSet<string> _loopingClips = new HashSet<string>(File.ReadAllLines(
        Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "Animations", "LoopingClips.txt"))
        .Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")));

    private readonly Dictionary<string, tk2dSpriteAnimationClip> _clips = new Dictionary<string, tk2dSpriteAnimationClip>();
    private tk2dSpriteAnimationClip _currentClip;
    private float _overrideFps;

    /// <summary>
    /// The time into the current clip, counted in frames.
    /// </summary>
    private float _clipTime;

    /// <summary>
    /// The clip shown before any other is played.
    /// </summary>
    public tk2dSpriteAnimationClip DefaultClip
    {
        get { return GetClipByName("Default"); }
    }

    public tk2dSpriteAnimationClip CurrentClip
    {
        get { return _currentClip ?? DefaultClip; }
    }

    public bool Playing { get; private set; }

    public int CurrentFrame
    {
        get { return Math.Min((int)_clipTime, CurrentClip.frames.Length - 1); }
    }

    /// <summary>
    /// The rate the current clip plays at: the rate it was played with, else DefaultFps, else the
    /// clip's own.
    /// </summary>
    public float ClipFps
    {
        get { return _overrideFps > 0f ? _overrideFps : DefaultFps > 0f ? DefaultFps : CurrentClip.fps; }
    }

    public float ClipTimeSeconds
    {
        get { return _clipTime / ClipFps; }
    }

    /// <summary>
    /// The sprite this animator shows its frames on; a plain tk2dSprite is added when its object has
    /// none.
    /// </summary>
    public tk2dBaseSprite Sprite
    {
        get { return gameObject.Components.OfType<tk2dBaseSprite>().FirstOrDefault() ?? gameObject.AddComponent<tk2dSprite>(); }
    }

    /// <summary>
    /// The clip of that name; the first time a name is asked for, a blank clip of that name, looping
    /// when the list of looping clips names it.
    /// </summary>
    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        if (!_clips.TryGetValue(name, out tk2dSpriteAnimationClip clip))
        {
            clip = new tk2dSpriteAnimationClip { name = name };
            if (_loopingClips.Contains(name))
            {
                clip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
            }
            _clips[name] = clip;
        }
        return clip;
    }

    public bool IsPlaying(string name)
    {
        return Playing && CurrentClip.name == name;
    }

    public void Play()
    {
        Play(CurrentClip);
    }

    public void Play(string name)
    {
        Play(GetClipByName(name));
    }

    /// <summary>
    /// Starts clip from its first frame, unless it is already playing: then it plays on.
    /// </summary>
    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (!Playing || clip != CurrentClip)
        {
            Play(clip, 0f, 0f);
        }
    }

    /// <summary>
    /// Starts clip clipStartTime seconds in, at overrideFps frames a second (0: see ClipFps).
    /// </summary>
    public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
    {
        _currentClip = clip;
        _overrideFps = overrideFps;
        _clipTime = clipStartTime * ClipFps;
        Playing = true;
    }

    public void PlayFrom(string name, float clipStartTime)
    {
        Play(GetClipByName(name), clipStartTime, 0f);
    }

    public void PlayFrom(float clipStartTime)
    {
        Play(CurrentClip, clipStartTime, 0f);
    }

    public void PlayFromFrame(string name, int frame)
    {
        Play(GetClipByName(name), 0f, 0f);
        SetFrame(frame);
    }

    public void SetFrame(int frame)
    {
        _clipTime = frame;
    }

    public void Stop()
    {
        Playing = false;
    }

    /// <summary>
    /// Advances the playing clip by the frame's time. Past its last frame a Loop clip starts over;
    /// any other clip stops there and AnimationCompleted is called (which may play a clip again). A
    /// Single clip holds its frame.
    /// </summary>
    private void Update()
    {
        if (g_Paused || !Playing || CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single)
        {
            return;
        }
        _clipTime += Time.deltaTime * ClipFps;
        if (_clipTime >= CurrentClip.frames.Length && CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
        {
            _clipTime %= CurrentClip.frames.Length;
        }
        else if (_clipTime >= CurrentClip.frames.Length)
        {
            _clipTime = CurrentClip.frames.Length - 1;
            Playing = false;
            AnimationCompleted?.Invoke(this, CurrentClip);
        }
    }
}

/// <summary>
/// A blank placeholder clip: 16 frames (the game tests frames up to 14) at 30 frames a second,
/// played once through unless it loops.
/// </summary>
public class tk2dSpriteAnimationClip
{
    public const int PlaceholderFrameCount = 16;

    public string name;
    public float fps = 30f;

    /// <summary>
    /// The sprite id each frame shows; all blank.
    /// </summary>
    public int[] frames = new int[PlaceholderFrameCount];

    public WrapMode wrapMode = WrapMode.Once;

    public enum WrapMode
    {
        /// <summary>
        /// Plays through once and stops on the last frame.
        /// </summary>
        Once,

        /// <summary>
        /// Starts over after the last frame, and so never completes.
        /// </summary>
        Loop,

        /// <summary>
        /// Shows the frame it is set to and holds it.
        /// </summary>
        Single
    }
}
