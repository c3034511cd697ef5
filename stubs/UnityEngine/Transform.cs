// Stand-in for UnityEngine.Transform: position, rotation and scale of a GameObject, and its place
// among parents and children. Part of a plain engine stand-in that draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A child's position is kept relative to its parent, so moving a parent moves its children.
    /// Only the parent's position is taken into account (the game neither rotates nor scales a
    /// parent); rotation and scale belong to each object alone.
    /// </summary>
    public class Transform : Component
    {
        private Vector3 _localPosition;
        private Transform _parent;
        private List<Transform> _children = new List<Transform>();
        private Quaternion _rotation = Quaternion.identity;
        private Vector3 _localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// The position in the world.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Quaternion rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        /// <summary>
        /// The rotation as angles in degrees about x, y and z.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return _rotation.eulerAngles; }
            set { _rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        /// <summary>
        /// Setting the parent keeps the world position, as SetParent does.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        internal IReadOnlyList<Transform> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// Turns by the given degrees about the object's own z, x and y axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _rotation = _rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void SetParent(Transform parent)
        {
            Vector3 world = position;
            SetLocalParent(parent);
            position = world;
        }

        /// <summary>
        /// Changes the parent and keeps the local position.
        /// </summary>
        internal void SetLocalParent(Transform parent)
        {
            _parent?._children.Remove(this);
            _parent = parent;
            _parent?._children.Add(this);
        }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Transform)base.CloneFor(owner);
            copy._parent = null;
            copy._children = new List<Transform>();
            return copy;
        }
    }
}
