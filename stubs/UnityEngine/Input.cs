// Stand-in for Unity's engine: keyboard and axes, set by the host.
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// A key the host presses is down during the next frame only; an axis holds until set again.
/// </summary>
public static class Input
{
    private static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
    private static HashSet<KeyCode> down = new HashSet<KeyCode>();
    private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

    /// <summary>
    /// Host: the key is down during the next Host.Frame().
    /// </summary>
    public static void Press(KeyCode key) => pressed.Add(key);

    /// <summary>
    /// Host: "Horizontal" or "Vertical" (-1, 0 or 1) until set again.
    /// </summary>
    public static void SetAxis(string axis, float value) => axes[axis] = value;

    internal static void BeginFrame() => (down, pressed) = (pressed, new HashSet<KeyCode>());
    internal static void EndFrame() => down.Clear();

    internal static void Reset()
    {
        pressed.Clear();
        down.Clear();
        axes.Clear();
    }
}

/// <summary>
/// Keys, numbered as in Unity.
/// </summary>
public enum KeyCode
{
    None = 0,
    Tab = 9,
    Return = 13,
    Escape = 27,
    Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow
}
