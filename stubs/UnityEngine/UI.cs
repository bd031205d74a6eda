// Plain stand-in of the Unity engine: the UI components that src/ calls. Nothing is drawn; they keep their values.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public void Select() { }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Slider : Selectable
    {
        public float maxValue = 1f;
        float _value;
        public float value { get { return _value; } set { _value = value < 0 ? 0 : value > maxValue ? maxValue : value; } }
    }

    public class InputField : Selectable
    {
        public string text = "";
        public void ActivateInputField() { }
    }
}
