// Plain stand-in for Unity's TouchScreenKeyboard: the host has no on-screen keyboard; Open hands back
// a keyboard object and shows nothing.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0
    }

    public class TouchScreenKeyboard
    {
        private TouchScreenKeyboard()
        {
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            return new TouchScreenKeyboard();
        }
    }
}
