// Plain stand-in for UnityEngine.Component and UnityEngine.Behaviour: a part attached to a
// GameObject; Behaviour.enabled is kept and, for MonoBehaviours, calls OnEnable / OnDisable.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject game_object;

        public GameObject gameObject
        {
            get { return game_object; }
        }

        public Transform transform
        {
            get { return ReferenceEquals(game_object, null) ? null : game_object.transform_component; }
        }

        public T GetComponent<T>()
        {
            return game_object.GetComponent<T>();
        }

        /// Every component of the object that is a T, in order.
        public T[] GetComponents<T>()
        {
            return game_object.components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabled_value = true;

        public bool enabled
        {
            get { return enabled_value; }
            set
            {
                if (enabled_value == value) return;
                enabled_value = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (!ReferenceEquals(mb, null) && !ReferenceEquals(game_object, null) && !destroyed) Host.refresh(mb);
            }
        }
    }
}
