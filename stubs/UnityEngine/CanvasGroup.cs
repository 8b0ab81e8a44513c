// Plain stand-in for Unity's CanvasGroup: the group's alpha, kept for the game to read back.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public CanvasGroup()
        {
            alpha = 1f;
        }

        public float alpha { get; set; }
    }
}
