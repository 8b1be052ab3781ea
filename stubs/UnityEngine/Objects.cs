// Stand-in for Unity's engine: the base object and game objects with their components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Base of everything the engine owns; once destroyed it equals null and converts to false.
/// </summary>
public class Object
{
    private static int nextId;
    internal readonly int id = ++nextId;
    internal bool destroyed;

    public virtual string name { get; set; } = string.Empty;

    /// <summary>
    /// Copies a GameObject's hierarchy (for a component: its GameObject's, returning the copied
    /// component) into the scene, references remapped; the copy's scripts wake at once.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object => Host.Copy(original);

    /// <summary>
    /// A GameObject or component, destroyed (OnDestroy) at the end of the frame.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj)
        {
            Host.doomed.Add(obj);
        }
    }

    /// <summary>
    /// Keeps a root GameObject (or a component's) when another scene is loaded.
    /// </summary>
    public static void DontDestroyOnLoad(Object target)
    {
        GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
        if (gameObject != null)
        {
            gameObject.kept = true;
        }
    }

    public static T FindObjectOfType<T>() where T : Object => Host.Hierarchy(true).SelectMany(gameObject => gameObject.components.OfType<T>()).FirstOrDefault();

    public static implicit operator bool(Object obj) => (object)obj != null && !obj.destroyed;
    public static bool operator ==(Object a, Object b) => (object)a == null || (object)b == null ? !a && !b : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => id;
}

/// <summary>
/// A node of the scene: name, tag, active flag, a Transform and components.
/// </summary>
public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true;
    internal bool kept;
    /// <summary>On a root: part of the scene (false for prefabs and copies being built).</summary>
    internal bool inScene;

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name) : this(name, true)
    {
    }

    internal GameObject(string name, bool inScene)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        components.Add(transform);
        this.inScene = inScene;
        if (inScene)
        {
            Host.roots.Add(this);
        }
    }

    public Transform transform { get; }
    public string tag { get; set; } = "Untagged";
    public bool activeSelf => active;
    public bool activeInHierarchy => !destroyed && active && (Parent == null ? inScene : Parent.activeInHierarchy);
    internal bool InScene => Parent == null ? inScene : Parent.InScene;
    private GameObject Parent => transform.parentTransform?.gameObject;

    /// <summary>
    /// Activating wakes (Awake) the scripts below that have not woken yet.
    /// </summary>
    public void SetActive(bool value)
    {
        active = value;
        Host.Wake(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>
    /// A script added to an active scene object wakes at once.
    /// </summary>
    public Component AddComponent(Type componentType)
    {
        Component component = (Component)Activator.CreateInstance(componentType, true);
        component.gameObject = this;
        components.Add(component);
        Host.Wake(this);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

    /// <summary>
    /// Components of this object and its active descendants, depth first.
    /// </summary>
    public T[] GetComponentsInChildren<T>() => Host.Tree(this, true).SelectMany(gameObject => gameObject.components.OfType<T>()).ToArray();

    /// <summary>
    /// The first active scene object with that name, in hierarchy order.
    /// </summary>
    public static GameObject Find(string name) => Host.Hierarchy(true).FirstOrDefault(gameObject => gameObject.name == name);

    public static GameObject FindGameObjectWithTag(string tag) => Host.Hierarchy(true).FirstOrDefault(gameObject => gameObject.tag == tag);
}
