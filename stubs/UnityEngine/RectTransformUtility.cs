// Plain stand-in for Unity's RectTransformUtility: maps a screen point into a rectangle's local space
// as an overlay canvas does (no camera projection), from the rectangle's position and scale.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 position = rect.position;
            Vector3 scale = rect.lossyScale;
            localPoint = new Vector2((screenPoint.x - position.x) / scale.x, (screenPoint.y - position.y) / scale.y);
            return true;
        }
    }
}
