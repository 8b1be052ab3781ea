// Stand-in for Unity's engine: UI text, buttons and input fields.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI;

/// <summary>
/// Something drawn on a canvas, tinted by color.
/// </summary>
public class Graphic : MonoBehaviour
{
    public Color color { get; set; } = Color.white;

    internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
    {
        base.CopyFrom(source, map);
        color = ((Graphic)source).color;
    }
}

/// <summary>
/// A label; the screen shows its text.
/// </summary>
public class Text : Graphic
{
    public string text { get; set; } = string.Empty;

    internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
    {
        base.CopyFrom(source, map);
        text = ((Text)source).text;
    }

    internal override string Describe() => "text=" + Host.Quote(text) + (enabled ? "" : " hidden");
}

/// <summary>
/// A clickable button; the host clicks it with onClick.Invoke(). A copy starts without listeners.
/// </summary>
public class Button : MonoBehaviour
{
    public UnityEvent onClick { get; } = new UnityEvent();

    internal override string Describe() => "button";
}

/// <summary>
/// A text entry; placeholder is the Graphic (a Text) shown while it is empty.
/// </summary>
public class InputField : MonoBehaviour
{
    public string text { get; set; } = string.Empty;
    public Graphic placeholder { get; set; }

    internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
    {
        base.CopyFrom(source, map);
        text = ((InputField)source).text;
        placeholder = (Graphic)Host.Map(((InputField)source).placeholder, map);
    }

    internal override string Describe() => "input=" + Host.Quote(text);
}
