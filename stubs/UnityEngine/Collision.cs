// Plain stand-in for Unity's Collision and ContactPoint: the host has no physics, so no collision is
// ever reported; the types carry what a collision handler reads.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point { get; private set; }

        public Vector3 normal { get; private set; }
    }

    public class Collision
    {
        public Collision()
        {
            contacts = new ContactPoint[0];
        }

        public ContactPoint[] contacts { get; private set; }
    }
}
