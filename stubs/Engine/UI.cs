// Stand-in for UnityEngine.UI: the widgets the app's scripts use, holding their state and raising
// their events when the player clicks, types, toggles or drags them.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (value && group != null) group.TurnOffOthers(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>The scene's group of toggles: turning one on turns the others off.</summary>
    public class ToggleGroup : MonoBehaviour
    {
        internal void TurnOffOthers(Toggle on)
        {
            // Only toggles that are children of the group's transform are turned off here; Unity
            // turns off every toggle registered to the group.
            foreach (Transform t in transform)
                if (t.GetComponent<Toggle>() is Toggle other && other != on && other.group == this) other.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float v;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>The EventTrigger entries PointerDown and PointerUp that the inspector binds on a slider.</summary>
        public UnityEvent onPointerDown = new UnityEvent(), onPointerUp = new UnityEvent();

        public float value
        {
            get { return v; }
            // The range is fixed at 0 to 1 here; Unity's Slider clamps to its minValue and
            // maxValue.
            set { value = Mathf.Clamp(value, 0, 1); if (v != value) { v = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        float v;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get { return v; }
            set { value = Mathf.Clamp(value, 0, 1); if (v != value) { v = value; onValueChanged.Invoke(value); } }
        }
    }
}
