// Plain stand-in for Unity's TrailRenderer: nothing is drawn; the trail's settings are kept.
namespace UnityEngine
{
    public class TrailRenderer : Component
    {
        public TrailRenderer()
        {
            time = 5f;
            startWidth = 1f;
            endWidth = 1f;
            colorGradient = new Gradient();
        }

        public float time { get; set; }

        public float startWidth { get; set; }

        public float endWidth { get; set; }

        public Gradient colorGradient { get; set; }

        public void Clear()
        {
        }
    }
}
