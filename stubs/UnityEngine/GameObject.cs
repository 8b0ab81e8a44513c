// Plain stand-in for UnityEngine.GameObject: a node of the scene tree with its components (the
// first is always its RectTransform), SetActive driving OnEnable / OnDisable, GetComponent by type,
// AddComponent and GameObject.Find among the active objects of the loaded scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform transform_component;
        internal bool active_self = true;
        internal bool dont_destroy;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
            Host.add_root(this);
        }

        // Not yet part of any scene (used while Instantiate builds a copy).
        internal GameObject(string name, bool unused)
        {
            this.name = name;
            tag = "Untagged";
            transform_component = new RectTransform();
            transform_component.game_object = this;
            components.Add(transform_component);
        }

        public Transform transform
        {
            get { return transform_component; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; }

        public bool activeSelf
        {
            get { return active_self; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active_self) return false;
                Transform p = transform_component.parent_transform;
                return ReferenceEquals(p, null) || p.game_object.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active_self == value || destroyed) return;
            active_self = value;
            Host.refresh(this);
        }

        /// The first component that is a T (base types and interfaces count), or null.
        public T GetComponent<T>()
        {
            return (T)(object)find_component(typeof(T));
        }

        internal Component find_component(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.game_object = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                Host.behaviours.Add(mb);
                Host.refresh(mb);
            }
            return c;
        }

        /// An active object by name, or by path ("A/B"; a leading '/' means A is a root), or null.
        public static GameObject Find(string name)
        {
            bool from_root = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Host.roots.ToArray())
            {
                GameObject found = find_in(root.transform_component, parts, from_root);
                if (!ReferenceEquals(found, null)) return found;
            }
            return null;
        }

        static GameObject find_in(Transform t, string[] parts, bool from_root)
        {
            if (!t.game_object.active_self) return null;
            if (matches(t, parts, from_root)) return t.game_object;
            foreach (Transform child in t.children)
            {
                GameObject found = find_in(child, parts, from_root);
                if (!ReferenceEquals(found, null)) return found;
            }
            return null;
        }

        // The names from this object upwards match the path from its end.
        static bool matches(Transform t, string[] parts, bool from_root)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (ReferenceEquals(t, null) || t.game_object.name != parts[i]) return false;
                t = t.parent_transform;
            }
            return !from_root || ReferenceEquals(t, null);
        }
    }
}
