// Stand-in for Unity's engine: sprites, renderers, materials and the animator.
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// An image, known by name (its file name, or an animator frame such as "down_1").
/// </summary>
public class Sprite : Object
{
}

/// <summary>
/// Surface settings of a renderer; each renderer has its own.
/// </summary>
public class Material : Object
{
    public Color color { get; set; } = Color.white;
}

/// <summary>
/// Draws an object; the screen marks it hidden when disabled and shows its material's alpha.
/// </summary>
public class Renderer : Component
{
    private Material ownMaterial;

    public bool enabled { get; set; } = true;
    public Material material => ownMaterial ??= new Material();

    internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
    {
        enabled = ((Renderer)source).enabled;
        material.color = ((Renderer)source).material.color;
    }

    internal override string Describe() => Join(null, material.color.a);

    internal string Join(string sprite, float alpha)
    {
        string shown = (sprite == null ? "" : "sprite=" + sprite) + (enabled ? "" : " hidden") + (alpha < 1f ? " alpha=" + Host.Number(alpha) : "");
        return shown.Length == 0 ? null : shown.Trim();
    }
}

/// <summary>
/// Draws one sprite, tinted by color.
/// </summary>
public class SpriteRenderer : Renderer
{
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;

    internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
    {
        base.CopyFrom(source, map);
        sprite = ((SpriteRenderer)source).sprite;
        color = ((SpriteRenderer)source).color;
    }

    internal override string Describe() => Join(sprite ? sprite.name : "none", color.a);
}

/// <summary>
/// Animation parameters. Each frame after Update it puts the frame "dir_n" on its object's
/// SpriteRenderer: dir from InputX/InputY (up, down, left, right; down when both are 0), n = 1
/// standing, cycling 1, 2, 3 every 8 frames while IsWalking.
/// </summary>
public class Animator : Behaviour
{
    private static readonly Dictionary<string, Sprite> frames = new Dictionary<string, Sprite>();
    private Dictionary<string, float> parameters = new Dictionary<string, float>();
    private int walkingFrames;

    public void SetBool(string name, bool value) => parameters[name] = value ? 1f : 0f;
    public bool GetBool(string name) => GetFloat(name) != 0f;
    public void SetFloat(string name, float value) => parameters[name] = value;
    public float GetFloat(string name) => parameters.TryGetValue(name, out float value) ? value : 0f;
    public void SetInteger(string name, int value) => parameters[name] = value;

    internal void Animate()
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        float x = GetFloat("InputX");
        float y = GetFloat("InputY");
        walkingFrames = GetBool("IsWalking") ? walkingFrames + 1 : 0;
        string frameName = (y > 0f ? "up" : y < 0f ? "down" : x < 0f ? "left" : x > 0f ? "right" : "down") + "_" + (1 + (walkingFrames + 7) / 8 % 3);
        if (renderer != null)
        {
            if (!frames.TryGetValue(frameName, out Sprite frame))
            {
                frames[frameName] = frame = new Sprite { name = frameName };
            }
            renderer.sprite = frame;
        }
    }

    internal static void Reset() => frames.Clear();

    internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
    {
        base.CopyFrom(source, map);
        parameters = new Dictionary<string, float>(((Animator)source).parameters);
    }
}
