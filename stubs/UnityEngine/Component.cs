// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: parts attached to a GameObject;
// MonoBehaviours are driven by the frame loop (Engine). Part of a plain engine stand-in that draws
// nothing.

namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject. Its name is its GameObject's name, as in Unity.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal override bool IsDestroyed
        {
            get { return base.IsDestroyed || gameObject.IsDestroyed; }
        }

        /// <summary>
        /// A member-by-member copy attached to owner.
        /// </summary>
        internal virtual Component CloneFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    /// <summary>
    /// A component that can be switched off.
    /// </summary>
    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
    }

    /// <summary>
    /// A scripted component. The frame loop calls its Awake, Start, Update and OnApplicationFocus
    /// methods (private ones too) when it declares them.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool Started { get; set; }

        /// <summary>
        /// Calls the method named methodName on this object once delay seconds have passed.
        /// </summary>
        public void Invoke(string methodName, float delay)
        {
            Engine.AddInvoke(this, methodName, delay);
        }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CloneFor(owner);
            copy.Started = false;
            return copy;
        }
    }
}
