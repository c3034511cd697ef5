// Stand-in for UnityEngine.Object: the base of every scene object and asset, with the name,
// Instantiate (cloning) and Destroy that the game calls. Part of a plain engine stand-in that draws
// nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A named engine object. As in Unity, a destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        private string _name = string.Empty;
        private bool _destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal virtual bool IsDestroyed
        {
            get { return _destroyed; }
        }

        /// <summary>
        /// Clones original (see Instantiate(Object)) and puts the clone's root at position and
        /// rotation in world space.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        /// <summary>
        /// A GameObject is cloned with its components and child objects; a component clones its
        /// whole GameObject and the clone's matching component is returned. The clone sits at the
        /// scene root where the original was, and is named "name(Clone)", as in Unity. Any other
        /// object (an asset) is copied member by member.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Transform from = (original as GameObject)?.transform ?? (original as Component)?.transform;
            return Clone(original, from?.position ?? default, from?.rotation ?? Quaternion.identity);
        }

        /// <summary>
        /// A GameObject leaves the scene with its children; a component leaves its GameObject.
        /// Either then compares equal to null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                gameObject.DestroyTree();
            }
            else if (obj is Component component)
            {
                component.gameObject.RemoveComponent(component);
            }
            obj._destroyed = true;
        }

        internal void MarkDestroyed()
        {
            _destroyed = true;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = (object)a == null || a.IsDestroyed;
            bool bIsNull = (object)b == null || b.IsDestroyed;
            if (aIsNull || bIsNull)
            {
                return aIsNull && bIsNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other == null && IsDestroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var clones = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            source.CloneTree(clones, position, rotation);
            return clones[original];
        }
    }
}
