// Plain stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, PointerEventData,
// RaycastResult): nothing is rendered, so a raycast finds nothing. EventSystem.current is the first
// enabled EventSystem, as in Unity.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        static List<EventSystem> systems = new List<EventSystem>();

        static EventSystem()
        {
            Host.onReset += () => systems.Clear();
        }

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
        }

        protected void OnEnable()
        {
            systems.Add(this);
        }

        protected void OnDisable()
        {
            systems.Remove(this);
        }

        /// No renderer: the results list is cleared and nothing is hit.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
