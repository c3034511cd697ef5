// Stand-in for the Unity player's frame loop (not Unity API): the start (run/) and the tests load
// levels and step frames through it, as the player would. Part of a plain engine stand-in that draws
// nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds the scene (every live GameObject), calls the MonoBehaviours' Awake, Start and Update,
    /// runs pending Invokes and loads the level Application.LoadLevel asked for.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<PendingInvoke> _invokes = new List<PendingInvoke>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static int _requestedLevel = -1;

        /// <summary>
        /// Builds the scene of level n: creates the GameObjects and components it holds.
        /// </summary>
        public static Action<int> SceneLoader;

        public static bool QuitRequested { get; internal set; }

        public static int FrameCount { get; private set; }

        /// <summary>
        /// What the calls into the behaviours threw, oldest first. As in Unity, an exception ends only
        /// the call that threw it; the frame and the loop go on.
        /// </summary>
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        /// <summary>
        /// Every live GameObject of the scene, in creation order.
        /// </summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return _objects.ToArray(); }
        }

        /// <summary>
        /// Destroys the old scene's objects and pending Invokes, then builds level.
        /// </summary>
        public static void LoadLevel(int level)
        {
            foreach (GameObject gameObject in _objects.ToArray())
            {
                gameObject.MarkDestroyed();
            }
            _objects.Clear();
            _invokes.Clear();
            _requestedLevel = -1;
            Application.loadedLevel = level;
            SceneLoader?.Invoke(level);
        }

        /// <summary>
        /// One frame: input and time, audio, Start for new behaviours, Update, due Invokes, then a
        /// requested level load.
        /// </summary>
        public static void Step(float deltaTime, IEnumerable<KeyCode> keysHeld)
        {
            Input.SetKeysHeld(keysHeld);
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            foreach (AudioSource source in Running<AudioSource>())
            {
                source.Advance(deltaTime);
            }
            foreach (MonoBehaviour behaviour in Running<MonoBehaviour>())
            {
                if (!behaviour.Started && behaviour.enabled && !behaviour.IsDestroyed)
                {
                    behaviour.Started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Running<MonoBehaviour>())
            {
                if (behaviour.Started && behaviour.enabled && !behaviour.IsDestroyed && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "Update");
                }
            }
            RunDueInvokes();

            if (_requestedLevel >= 0)
            {
                LoadLevel(_requestedLevel);
            }
            FrameCount++;
        }

        /// <summary>
        /// The window gains or loses focus: OnApplicationFocus(bool) on every behaviour declaring it.
        /// </summary>
        public static void Focus(bool hasFocus)
        {
            foreach (MonoBehaviour behaviour in _objects.SelectMany(x => x.Components).OfType<MonoBehaviour>().ToArray())
            {
                Call(behaviour, "OnApplicationFocus", hasFocus);
            }
        }

        internal static void Add(GameObject gameObject)
        {
            _objects.Add(gameObject);
        }

        internal static void Remove(GameObject gameObject)
        {
            _objects.Remove(gameObject);
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            Call(behaviour, "Awake");
        }

        internal static void AddInvoke(MonoBehaviour target, string methodName, float delay)
        {
            _invokes.Add(new PendingInvoke(target, methodName, Time.time + delay));
        }

        internal static void RequestLevel(int level)
        {
            _requestedLevel = level;
        }

        /// <summary>
        /// The components of type T on objects that are active in the scene, as the frame begins.
        /// </summary>
        private static T[] Running<T>() where T : Component
        {
            return _objects.Where(x => x.activeInHierarchy).SelectMany(x => x.Components).OfType<T>().ToArray();
        }

        private static void RunDueInvokes()
        {
            foreach (PendingInvoke invoke in _invokes.Where(x => x.DueTime <= Time.time).ToArray())
            {
                _invokes.Remove(invoke);
                if (!invoke.Target.IsDestroyed)
                {
                    Call(invoke.Target, invoke.MethodName);
                }
            }
        }

        /// <summary>
        /// Calls the method of that name (any visibility, declared on the behaviour's class or a
        /// base class) when it exists, and keeps what it throws.
        /// </summary>
        private static void Call(MonoBehaviour behaviour, string methodName, params object[] arguments)
        {
            Type type = behaviour.GetType();
            if (!_methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                Type[] parameterTypes = arguments.Select(x => x.GetType()).ToArray();
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameterTypes, null);
                }
                _methods[(type, methodName)] = method;
            }
            try
            {
                method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            catch (Exception exception)
            {
                Exceptions.Add(exception);
            }
        }

        private sealed record PendingInvoke(MonoBehaviour Target, string MethodName, float DueTime);
    }
}
