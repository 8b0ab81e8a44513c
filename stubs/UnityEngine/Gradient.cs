// Plain stand-in for Unity's Gradient and its keys: the colour and alpha keys are kept as set.
namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient
    {
        public Gradient()
        {
            colorKeys = new GradientColorKey[0];
            alphaKeys = new GradientAlphaKey[0];
        }

        public GradientColorKey[] colorKeys { get; private set; }

        public GradientAlphaKey[] alphaKeys { get; private set; }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            // Keeps and hands back the caller's arrays themselves, so editing one changes the
            // gradient; Unity copies keys both ways.
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }
}
