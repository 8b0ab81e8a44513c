// Plain stand-in for the UIEffect package (Coffee.UIExtensions: UIEffect, UIShadow): nothing is drawn;
// enabled and effectFactor (clamped to 0..1) are kept.
using System;
using UnityEngine.EventSystems;

namespace Coffee.UIExtensions
{
    public class UIEffect : UIBehaviour
    {
        float effect_factor = 1f;

        public float effectFactor
        {
            get { return effect_factor; }
            set { effect_factor = Math.Max(0f, Math.Min(1f, value)); }
        }
    }

    public class UIShadow : UIBehaviour
    {
    }
}
