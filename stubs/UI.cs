// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.EventSystems.UIBehaviour) and the Canvas.
// State-holding members only: nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        private Color _color = Color.white;
        public virtual Color color { get => _color; set => _color = value; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        private Image _image;
        public bool interactable { get; set; } = true;
        /// <summary>The target graphic; by default the Image on the same object.</summary>
        public Image image { get => _image != null ? _image : GetComponent<Image>(); set => _image = value; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => _onClick; set => _onClick = value; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        private float _value;
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>Clamped to the range; a change raises onValueChanged, as a drag does.</summary>
        public virtual float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        private float _value;
        /// <summary>
        /// The value is clamped to 0..1 as in Unity, but no change event is raised. Unity's
        /// Scrollbar has onValueChanged and invokes it when the value changes.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class Shadow : EventSystems.UIBehaviour { }
    public class Outline : Shadow { }
}
