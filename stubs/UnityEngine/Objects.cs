// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour): a tree of named objects, each with its components. A child is active only while all
// its parents are. The messages that activation sends are in Engine.cs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>Clones a GameObject, its children and copies of their components, as a root object.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var clone = Clone(original, null);
            clone.name = original.name + "(Clone)";
            Engine.Activated(clone, clone.activeInHierarchy);
            return clone;
        }

        static GameObject Clone(GameObject original, Transform parent)
        {
            var clone = new GameObject(original.name, parent == null ? null : parent.gameObject, original.activeSelf);
            clone.transform.position = original.transform.position;
            foreach (var component in original.components)
                if (!(component is Transform))
                    clone.Attach(component.Copy());
            foreach (var child in original.transform.children)
                Clone(child.gameObject, clone.transform);
            return clone;
        }

        public static void Destroy(Object obj)
        {
            // Destroying anything but a GameObject does nothing in this stub, unlike Unity, which
            // removes a component; a GameObject also goes at once here, not after the current
            // frame's updates as in Unity.
            if (obj is GameObject gameObject) Engine.Destroy(gameObject);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (target is GameObject gameObject) gameObject.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;

        public GameObject(string name, GameObject parent, bool active)
        {
            this.name = name;
            activeSelf = active;
            transform = new Transform();
            Attach(transform);
            transform.parent = parent == null ? null : parent.transform;
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.Activated(this, !was);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Engine.SetDefaults(component);
            Attach(component);
            if (component is MonoBehaviour behaviour) Engine.Wake(behaviour);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.behaviours.Add(behaviour);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public IEnumerable<Component> GetComponents()
        {
            return components;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            // Shallow copy: fields that point into the cloned hierarchy still point at the
            // originals, unlike Unity's Instantiate, which redirects them to the clones.
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled sends no messages in this stub, unlike Unity, where turning a script off
        /// or on calls its OnDisable or OnEnable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }
}
