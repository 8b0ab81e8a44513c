// Plain stand-in for Unity's UI layout and effects (ScrollRect, LayoutElement, layout groups,
// ContentSizeFitter, CanvasScaler, LayoutRebuilder, RectOffset, Shadow, Outline): nothing is laid out
// or drawn; what is set is kept.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        public Vector2 velocity { get; set; }

        public float horizontalNormalizedPosition { get; set; }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight { get; set; } = -1f;
    }

    public class RectOffset
    {
        public int left { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public static class LayoutRebuilder
    {
        /// Nothing is laid out here.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public class Shadow : UIBehaviour
    {
    }

    public class Outline : Shadow
    {
    }
}
