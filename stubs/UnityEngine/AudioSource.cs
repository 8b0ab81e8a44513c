// Plain stand-in for Unity's AudioSource and AudioClip: sound is not played; the clip and volume the
// game sets are kept.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioSource()
        {
            volume = 1f;
        }

        public AudioClip clip { get; set; }

        public float volume { get; set; }

        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
        }

        public void Pause()
        {
        }

        public void UnPause()
        {
        }
    }
}
