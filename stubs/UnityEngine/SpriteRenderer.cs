// Plain stand-in for Unity's SpriteRenderer: nothing is drawn; the tint is kept.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public SpriteRenderer()
        {
            color = Color.white;
        }

        public Color color { get; set; }
    }
}
