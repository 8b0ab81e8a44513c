// Plain stand-in for Unity's Camera: nothing is rendered; the orthographic size is kept.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Camera()
        {
            orthographicSize = 5f;
        }

        public float orthographicSize { get; set; }
    }
}
