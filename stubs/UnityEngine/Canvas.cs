// Plain stand-in for Unity's Canvas: nothing is rendered; the camera it is drawn for is kept.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}
