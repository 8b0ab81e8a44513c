// Plain stand-in for UnityEngine.Object: names, Instantiate (copies the GameObject tree and its
// components' fields, remapping references inside the copied tree), Destroy (at the end of the
// frame or after a delay), DontDestroyOnLoad and Unity's null semantics for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public class Object
    {
        string object_name = "";
        internal bool destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                if (!ReferenceEquals(c, null) && !ReferenceEquals(c.game_object, null)) return c.game_object.name;
                return object_name;
            }
            set
            {
                Component c = this as Component;
                if (!ReferenceEquals(c, null) && !ReferenceEquals(c.game_object, null)) c.game_object.name = value;
                else object_name = value;
            }
        }

        // Unity's null semantics: a destroyed object equals null and converts to false.
        static bool is_null(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool a_null = is_null(a), b_null = is_null(b);
            if (a_null || b_null) return a_null && b_null;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !is_null(o);
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(other, null)) return is_null(this);
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)clone(original, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)clone(original, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return clone(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)clone(original, true, position, rotation, parent);
        }

        /// The copy goes under parent with the original's local values.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)clone(original, false, default(Vector3), default(Quaternion), parent);
        }

        /// Destroyed at the end of the current frame (or of the next frame when called between frames).
        public static void Destroy(Object obj)
        {
            if (is_null(obj)) return;
            Host.queue_destroy(obj, float.MinValue);
        }

        /// Destroyed once t seconds of game time have passed.
        public static void Destroy(Object obj, float t)
        {
            if (is_null(obj)) return;
            Host.queue_destroy(obj, Time.time + t);
        }

        /// Keeps the object's GameObject (when it is a root) when another scene loads.
        /// The first live behaviour of type T on an active object, as Unity finds it.
        public static T FindObjectOfType<T>() where T : Object
        {
            // Only MonoBehaviours registered with Host are searched, so built-in component types
            // such as Camera or Transform always give null here, whereas Unity also finds those.
            foreach (MonoBehaviour mb in Host.behaviours.ToArray())
            {
                if (mb is T && mb && mb.gameObject.activeInHierarchy) return (T)(object)mb;
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (ReferenceEquals(go, null) && !ReferenceEquals(c, null)) go = c.game_object;
            if (!ReferenceEquals(go, null)) go.dont_destroy = true;
        }

        // ---- Instantiate ----

        static Object clone(Object original, bool placed, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (is_null(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            Component source_component = original as Component;
            if (!ReferenceEquals(source_component, null)) source = source_component.game_object;
            if (ReferenceEquals(source, null))
            {
                // Objects outside a GameObject get a shallow copy here that shares arrays, lists
                // and other references with the original, whereas Unity copies their serialized
                // data.
                Object copy = (Object)original.MemberwiseClone();
                copy.object_name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(new IdentityComparer());
            List<Component> originals = new List<Component>();
            Vector3 world = source.transform_component.position;
            GameObject root = copy_tree(source, map, originals);
            root.name = source.name + "(Clone)";
            foreach (Component c in originals) copy_fields(c, (Component)map[c], map);

            Host.add_root(root);
            root.transform_component.localPosition = placed ? position : world;
            if (placed) root.transform_component.rotation = rotation;
            if (!ReferenceEquals(parent, null))
            {
                root.transform_component.SetParent(parent, false);
                root.transform_component.localPosition = source.transform_component.localPosition;
            }
            foreach (Component c in originals)
            {
                MonoBehaviour mb = map[c] as MonoBehaviour;
                if (!ReferenceEquals(mb, null)) Host.behaviours.Add(mb);
            }
            Host.refresh(root);
            return (Object)map[original];
        }

        // Builds the copy of the tree (inactive to the frame loop until registered) and fills map.
        static GameObject copy_tree(GameObject source, Dictionary<object, object> map, List<Component> originals)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.active_self = source.active_self;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform_component] = copy.transform_component;
            copy.transform_component.copy_values(source.transform_component);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.game_object = copy;
                copy.components.Add(cc);
                map[c] = cc;
                originals.Add(c);
            }
            foreach (Transform child in source.transform_component.children)
            {
                GameObject child_copy = copy_tree(child.game_object, map, originals);
                child_copy.transform_component.parent_transform = copy.transform_component;
                copy.transform_component.children.Add(child_copy.transform_component);
            }
            return copy;
        }

        static bool is_core_type(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        // Memberwise copy of the fields below the core types; references into the tree are remapped.
        static void copy_fields(Component source, Component target, Dictionary<object, object> map)
        {
            Behaviour b = source as Behaviour;
            if (!ReferenceEquals(b, null)) ((Behaviour)target).enabled_value = b.enabled_value;
            for (Type t = source.GetType(); t != null && !is_core_type(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(target, copy_value(f.GetValue(source), map));
                }
            }
        }

        static bool is_framework(Assembly a)
        {
            return a == typeof(object).Assembly || a == typeof(Uri).Assembly || a == typeof(System.Linq.Enumerable).Assembly;
        }

        // Objects are remapped when they are part of the copied tree; arrays, lists, structs and
        // [Serializable] classes are copied deeply; anything else is shared, as a plain reference.
        static object copy_value(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object done;
            Object o = v as Object;
            if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out done) ? done : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type || v is MemberInfo) return v;
            if (!t.IsValueType && map.TryGetValue(v, out done)) return done;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array ca = (Array)a.Clone();
                map[v] = ca;
                if (a.Rank == 1 && !t.GetElementType().IsPrimitive)
                {
                    for (int i = 0; i < a.Length; i++) ca.SetValue(copy_value(a.GetValue(i), map), i);
                }
                return ca;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (object e in (IList)v) list.Add(copy_value(e, map));
                return list;
            }
            if (is_framework(t.Assembly)) return v;
            if (!t.IsValueType && !t.IsSerializable) return v;
            object copy = t.IsValueType ? v : FormatterServices.GetUninitializedObject(t);
            if (!t.IsValueType) map[v] = copy;
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
            {
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, copy_value(f.GetValue(v), map));
                }
            }
            return copy;
        }

        class IdentityComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
