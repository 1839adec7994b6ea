// Stand-in for the Unity engine: UI components (state only; the host clicks buttons by invoking their events).
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        bool on;
        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    /// <summary>
    /// Nothing in this stub raises onValueChanged, since it never scrolls; Unity's ScrollRect fires
    /// it as the content moves.
    /// </summary>
    public class ScrollRect : Behaviour
    {
        public UnityEvent<Vector2> onValueChanged { get; set; } = new UnityEvent<Vector2>();
        public RectTransform content { get; set; }
    }
}
