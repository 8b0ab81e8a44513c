// Plain stand-in for Unity's UI controls (Selectable, Button, Slider, InputField): their events are
// real listener lists. Setting Slider.value clamps it to minValue..maxValue and raises onValueChanged
// when it changes, as Unity does; nothing is drawn and nothing takes focus.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public virtual void Select()
        {
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        /// <summary>
        /// This Slider has no minValue or wholeNumbers property, so the lower bound stays 0 and
        /// values are never rounded; Unity's Slider lets both be set.
        /// </summary>
        float min_value = 0f;
        float max_value = 1f;
        float current_value = 0f;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float maxValue
        {
            get { return max_value; }
            set
            {
                if (max_value == value)
                {
                    return;
                }
                max_value = value;
                set(current_value);
            }
        }

        public float value
        {
            get { return current_value; }
            set { set(value); }
        }

        void set(float input)
        {
            float new_value = Math.Max(min_value, Math.Min(max_value, input));
            if (current_value == new_value)
            {
                return;
            }
            current_value = new_value;
            onValueChanged.Invoke(new_value);
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        string current_text = "";

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get { return current_text; }
            set { current_text = value ?? ""; }
        }

        public void ActivateInputField()
        {
        }
    }
}
