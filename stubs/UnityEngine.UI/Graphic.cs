// Plain stand-in for Unity's UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text): nothing is
// drawn; what is set is kept for the game to read back (fillAmount clamped to 0..1, a null text kept
// as "", as in Unity).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public bool raycastTarget { get; set; } = true;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        float fill_amount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill_amount; }
            set { fill_amount = Math.Max(0f, Math.Min(1f, value)); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        string current_text = "";

        public virtual string text
        {
            get { return current_text; }
            set { current_text = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;
    }
}
