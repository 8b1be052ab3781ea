// Stand-in for Unity's engine: components, behaviours, scripts, transforms, coroutines, attributes and the log.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Something attached to a GameObject; forwards name, tag and component look-ups to it.
/// </summary>
public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public override string name
    {
        get => gameObject.name;
        set => gameObject.name = value;
    }

    public string tag
    {
        get => gameObject.tag;
        set => gameObject.tag = value;
    }

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

    /// <summary>
    /// Instantiate: takes over the state of the original; map leads from the original
    /// hierarchy's objects to their copies.
    /// </summary>
    internal virtual void CopyFrom(Component source, Dictionary<Object, Object> map)
    {
    }

    /// <summary>
    /// What the screen shows of this component, or null.
    /// </summary>
    internal virtual string Describe() => null;
}

/// <summary>
/// A component that can be switched off.
/// </summary>
public class Behaviour : Component
{
    public bool enabled { get; set; } = true;

    internal override void CopyFrom(Component source, Dictionary<Object, Object> map) => enabled = ((Behaviour)source).enabled;
}

/// <summary>
/// A script: the frame loop calls its Awake, Start, FixedUpdate, Update, LateUpdate, OnDestroy,
/// OnTriggerEnter2D and OnTriggerExit2D (private or public); disabled scripts get no updates.
/// </summary>
public class MonoBehaviour : Behaviour
{
    internal bool awoken;
    internal bool started;

    /// <summary>
    /// Runs the routine to its first yield now; it resumes after LateUpdate of the next frame
    /// (yield null) or once a WaitForSeconds has passed.
    /// </summary>
    public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

    /// <summary>
    /// Copies public and [SerializeField] fields, pointing references into the copied hierarchy.
    /// </summary>
    internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
    {
        base.CopyFrom(source, map);
        Host.CopyFields(source, this, typeof(MonoBehaviour), map, 0);
    }
}

/// <summary>
/// Position and place in the hierarchy; a child keeps its offset when its parent moves.
/// </summary>
public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    internal Transform parentTransform;

    internal Transform()
    {
    }

    public Vector3 localPosition { get; set; }

    public Vector3 position
    {
        get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
        set => localPosition = parentTransform == null ? value : value - parentTransform.position;
    }

    public Transform parent => parentTransform;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public Transform Find(string name) => children.Find(child => child.name == name);

    /// <summary>
    /// The point relative to this transform (the stand-in has no rotation or scale).
    /// </summary>
    public Vector3 InverseTransformPoint(Vector3 position) => position - this.position;

    /// <summary>
    /// Moves this object under parent (null: to the root), keeping its world position.
    /// </summary>
    public void SetParent(Transform parent)
    {
        Vector3 world = position;
        bool inScene = gameObject.InScene;
        Host.Detach(gameObject);
        parentTransform = parent;
        gameObject.inScene = inScene;
        if (parent != null)
        {
            parent.children.Add(this);
        }
        else if (inScene)
        {
            Host.roots.Add(gameObject);
        }
        position = world;
        Host.Wake(gameObject);
    }

    internal override void CopyFrom(Component source, Dictionary<Object, Object> map) => localPosition = ((Transform)source).localPosition;
}

/// <summary>
/// A started coroutine: the routine, its script and the frame it resumes in.
/// </summary>
public sealed class Coroutine
{
    internal IEnumerator routine;
    internal MonoBehaviour owner;
    internal int resumeFrame;
}

/// <summary>
/// Yielded by a coroutine to resume after that many seconds of frames.
/// </summary>
public sealed class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

/// <summary>
/// Inspector slider limits; no effect here.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max)
    {
    }
}

/// <summary>
/// Hides a field in the Inspector; Instantiate still copies it.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspectorAttribute : Attribute
{
}

/// <summary>
/// Makes a private field serialized, so Instantiate copies it.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute
{
}

/// <summary>
/// The console: messages go to standard error.
/// </summary>
public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
    public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
}
