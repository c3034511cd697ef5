// Stand-in for UnityEngine.GameObject and UnityEngine.PrimitiveType: a named object in the scene
// with an active flag, a transform and components. Part of a plain engine stand-in that draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The scene's objects are not written, so lookups by name fall back to blank placeholders: Find
    /// makes an object for a name that no object holds, and GetComponent adds a blank component that
    /// the object lacks.
    /// </summary>
    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _active = true;

        /// <summary>
        /// A new, active object in the current scene.
        /// </summary>
        public GameObject(string name) : this(name, true)
        {
        }

        private GameObject(string name, bool inScene)
        {
            this.name = name;
            tag = "Untagged";
            transform = AddComponent<Transform>();
            if (inScene)
            {
                Engine.Add(this);
            }
        }

        public Transform transform { get; private set; }

        /// <summary>
        /// The tag FindGameObjectsWithTag looks for; a scene sets it.
        /// </summary>
        public string tag { get; set; }

        public bool activeSelf
        {
            get { return _active; }
        }

        /// <summary>
        /// Active itself and under active parents: only such objects are found, updated and shown.
        /// </summary>
        public bool activeInHierarchy
        {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal IEnumerable<Component> Components
        {
            get { return _components; }
        }

        public void SetActive(bool value)
        {
            _active = value;
        }

        /// <summary>
        /// The first component that is a T; a blank one is added when there is none.
        /// </summary>
        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in _components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return AddComponent<T>();
        }

        /// <summary>
        /// The first component that is a T, without adding one: the start's printout reads with it.
        /// </summary>
        public bool TryGetComponent<T>(out T component) where T : Component
        {
            component = _components.OfType<T>().FirstOrDefault();
            return component != null;
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            return component;
        }

        /// <summary>
        /// The active object of that name. Unity skips inactive objects; here, when no active object
        /// holds the name, an inactive one is returned (the game hides scene templates and finds them
        /// again), and when no object holds it, an active blank placeholder of that name is made.
        /// </summary>
        public static GameObject Find(string name)
        {
            GameObject inactive = null;
            foreach (GameObject gameObject in Engine.Objects)
            {
                if (gameObject.name == name)
                {
                    if (gameObject.activeInHierarchy)
                    {
                        return gameObject;
                    }
                    inactive ??= gameObject;
                }
            }
            return inactive ?? new GameObject(name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(x => x.tag == tag && x.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// An object named after the shape, with a MeshRenderer.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var primitive = new GameObject(type.ToString());
            primitive.AddComponent<MeshRenderer>();
            return primitive;
        }

        /// <summary>
        /// A loaded asset (a prefab): it is not in the scene, so it is neither found nor updated.
        /// </summary>
        internal static GameObject Asset(string name)
        {
            return new GameObject(name, false);
        }

        internal void RemoveComponent(Component component)
        {
            _components.Remove(component);
            component.MarkDestroyed();
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.Children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            Engine.Remove(this);
            MarkDestroyed();
        }

        /// <summary>
        /// Copies this object and its children into the scene. Each component is copied member by
        /// member; references to objects and components inside the copied tree are pointed at their
        /// copies, and event handlers are not carried over (Unity does not save them). Copied
        /// MonoBehaviours get Awake once the copy is named "name(Clone)" and placed at position and
        /// rotation. clones maps each original to its copy.
        /// </summary>
        internal void CloneTree(Dictionary<Object, Object> clones, Vector3 position, Quaternion rotation)
        {
            GameObject copy = CopyTree(clones);
            copy.name = name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component componentCopy in clones.Values.OfType<Component>())
            {
                Relink(componentCopy, clones);
            }
            foreach (MonoBehaviour behaviour in clones.Values.OfType<MonoBehaviour>())
            {
                Engine.Awake(behaviour);
            }
        }

        private GameObject CopyTree(Dictionary<Object, Object> clones)
        {
            var copy = new GameObject(name);
            copy._active = _active;
            copy.tag = tag;
            copy._components.Clear();
            clones[this] = copy;
            foreach (Component component in _components)
            {
                Component componentCopy = component.CloneFor(copy);
                copy._components.Add(componentCopy);
                clones[component] = componentCopy;
            }
            copy.transform = (Transform)clones[transform];
            foreach (Transform child in transform.Children)
            {
                child.gameObject.CopyTree(clones).transform.SetLocalParent(copy.transform);
            }
            return copy;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Awake(behaviour);
            }
        }

        private static void Relink(Component copy, Dictionary<Object, Object> clones)
        {
            if (copy is Transform)
            {
                return;
            }
            for (Type type = copy.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(copy);
                    if (value is Delegate)
                    {
                        field.SetValue(copy, null);
                    }
                    else if (value is Object original && clones.TryGetValue(original, out Object replacement))
                    {
                        field.SetValue(copy, replacement);
                    }
                }
            }
        }
    }

    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }
}
