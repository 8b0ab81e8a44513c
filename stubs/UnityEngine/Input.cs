// Plain stand-in for Unity's Input: the host has no mouse or touch screen, so no button is ever
// pressed and the pointer stays at the origin.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get { return new Vector3(0f, 0f, 0f); } }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }
    }
}
