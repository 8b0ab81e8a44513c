// Plain stand-in for UnityEngine.Transform and UnityEngine.RectTransform: the scene tree (parent,
// children in order, Find by slash path, sibling index) and stored placement values. World position
// is the parent's position plus the local position; rotation is stored, not composed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_transform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 local_position;
        Vector3 local_scale = new Vector3(1, 1, 1);
        Vector3 local_euler;
        Quaternion local_rotation = Quaternion.identity;
        Vector3 forward_value = new Vector3(0, 0, 1);

        internal Transform()
        {
        }

        internal virtual void copy_values(Transform source)
        {
            local_position = source.local_position;
            local_scale = source.local_scale;
            local_euler = source.local_euler;
            local_rotation = source.local_rotation;
            forward_value = source.forward_value;
        }

        public Transform parent
        {
            get { return parent_transform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// With worldPositionStays the world position is kept, otherwise the local one.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) || p.destroyed) p = null;
            if (ReferenceEquals(p, parent_transform)) return;
            Vector3 world = position;
            bool was_active = game_object.activeInHierarchy;
            if (ReferenceEquals(parent_transform, null)) Host.roots.Remove(game_object);
            else parent_transform.children.Remove(this);
            parent_transform = p;
            if (ReferenceEquals(p, null)) Host.add_root(game_object);
            else p.children.Add(this);
            if (worldPositionStays) position = world;
            if (was_active != game_object.activeInHierarchy) Host.refresh(game_object);
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// Index-based like Unity's: children moved away during the loop are skipped over.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        /// The descendant at a slash path relative to this transform (inactive ones too), or null.
        public Transform Find(string n)
        {
            return find_path(this, n.Split('/'), 0);
        }

        static Transform find_path(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t;
            if (parts[i] == "") return find_path(t, parts, i + 1);
            foreach (Transform child in t.children)
            {
                if (child.game_object.name != parts[i]) continue;
                Transform found = find_path(child, parts, i + 1);
                if (!ReferenceEquals(found, null)) return found;
            }
            return null;
        }

        List<Transform> siblings
        {
            get { return ReferenceEquals(parent_transform, null) ? null : parent_transform.children; }
        }

        public int GetSiblingIndex()
        {
            return ReferenceEquals(siblings, null) ? Host.roots.IndexOf(game_object) : siblings.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = siblings;
            if (ReferenceEquals(list, null)) return;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Vector3 position
        {
            // World position is the parent's world position plus the local position, with no
            // parent rotation or scale applied, unlike Unity, where both are applied.
            get { return ReferenceEquals(parent_transform, null) ? local_position : parent_transform.position + local_position; }
            set { local_position = ReferenceEquals(parent_transform, null) ? value : value - parent_transform.position; }
        }

        public Vector3 localPosition
        {
            get { return local_position; }
            set { local_position = value; }
        }

        public Vector3 localScale
        {
            get { return local_scale; }
            set { local_scale = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (ReferenceEquals(parent_transform, null)) return local_scale;
                Vector3 p = parent_transform.lossyScale;
                return new Vector3(p.x * local_scale.x, p.y * local_scale.y, p.z * local_scale.z);
            }
        }

        public Quaternion rotation
        {
            // Gives the local rotation, not combined with the parents' rotations as in Unity.
            get { return local_rotation; }
            set { local_rotation = value; }
        }

        public Quaternion localRotation
        {
            get { return local_rotation; }
            set { local_rotation = value; }
        }

        public Vector3 eulerAngles
        {
            get { return local_euler; }
            set { localEulerAngles = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return local_euler; }
            set
            {
                local_euler = value;
                local_rotation = Quaternion.Euler(value.x, value.y, value.z);
            }
        }

        public void Rotate(Vector3 eulers)
        {
            localEulerAngles = local_euler + eulers;
        }

        public Vector3 forward
        {
            // Stored on its own: setting the rotation or euler angles leaves it unchanged, unlike
            // Unity, where forward follows the rotation.
            get { return forward_value; }
            set { forward_value = value; }
        }

        public void LookAt(Vector3 worldPosition)
        {
            // Only forward turns toward the point; rotation and euler angles stay as they were,
            // unlike Unity's LookAt, which rotates the transform.
            Vector3 d = worldPosition - position;
            float length = (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            if (length > 0) forward_value = new Vector3(d.x / length, d.y / length, d.z / length);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            // Adds the world position only; Unity also applies the rotation and scale.
            return position + p;
        }
    }

    /// The transform of every GameObject; anchors and pivot are taken at the centre.
    public class RectTransform : Transform
    {
        Vector2 size_delta;

        internal RectTransform()
        {
        }

        internal override void copy_values(Transform source)
        {
            base.copy_values(source);
            size_delta = ((RectTransform)source).size_delta;
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return size_delta; }
            set { size_delta = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - size_delta * 0.5f; }
            set { set_offsets(value, offsetMax); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + size_delta * 0.5f; }
            set { set_offsets(offsetMin, value); }
        }

        void set_offsets(Vector2 min, Vector2 max)
        {
            size_delta = max - min;
            anchoredPosition = (min + max) * 0.5f;
        }

        public Rect rect
        {
            get { return new Rect(-size_delta.x * 0.5f, -size_delta.y * 0.5f, size_delta.x, size_delta.y); }
        }
    }
}
