// Stand-in for Unity's engine: the host's controls (frames, reset, prefabs, the text screen) and the engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine;

/// <summary>
/// What a host program uses to drive the engine, and the scene state behind it.
/// </summary>
public static class Host
{
    internal static readonly List<GameObject> roots = new List<GameObject>();
    internal static readonly List<GameObject> prefabs = new List<GameObject>();
    internal static readonly List<Object> doomed = new List<Object>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<string> sounds = new List<string>();
    internal static int frame;
    private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

    /// <summary>
    /// The folder Resources reads (BuildingArea/Resources); Reset keeps it.
    /// </summary>
    public static string ResourcesPath { get; set; }

    /// <summary>
    /// One frame: pending Awake/Start, FixedUpdate, trigger enter/exit, Update, animators,
    /// LateUpdate, coroutine steps, then what Destroy marked is destroyed (OnDestroy).
    /// </summary>
    public static void Frame()
    {
        frame++;
        Input.BeginFrame();
        foreach (MonoBehaviour behaviour in Behaviours())
        {
            if (Live(behaviour) && !behaviour.awoken)
            {
                Awake(behaviour);
            }
            if (Live(behaviour) && behaviour.enabled && !behaviour.started)
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
        }
        Pass("FixedUpdate");
        Triggers.Step();
        Pass("Update");
        foreach (Animator animator in Hierarchy(true).SelectMany(gameObject => gameObject.GetComponents<Animator>()).ToList())
        {
            if (Live(animator) && animator.enabled)
            {
                animator.Animate();
            }
        }
        Pass("LateUpdate");
        foreach (Coroutine coroutine in coroutines.ToList())
        {
            if (!Live(coroutine.owner) || (coroutine.resumeFrame <= frame && !Advance(coroutine)))
            {
                coroutines.Remove(coroutine);
            }
        }
        while (doomed.Count > 0)
        {
            Object target = doomed[0];
            doomed.RemoveAt(0);
            DestroyNow(target);
        }
        Input.EndFrame();
    }

    /// <summary>
    /// Drops every object (they equal null, no OnDestroy), scene state, input, registered prefabs
    /// and caches; ResourcesPath stays.
    /// </summary>
    public static void Reset()
    {
        foreach (GameObject gameObject in roots.Concat(prefabs).SelectMany(root => Tree(root, false)).ToList())
        {
            gameObject.destroyed = true;
            gameObject.components.ForEach(component => component.destroyed = true);
        }
        roots.Clear();
        prefabs.Clear();
        doomed.Clear();
        coroutines.Clear();
        sounds.Clear();
        frame = 0;
        Triggers.Reset();
        Input.Reset();
        Resources.Reset();
        Animator.Reset();
        SceneManagement.SceneManager.Reset();
    }

    /// <summary>
    /// Takes a built hierarchy out of the scene: not framed, found or shown. Build it inactive to
    /// keep its scripts from waking; Instantiate gives an active copy whose scripts wake.
    /// </summary>
    public static GameObject MakePrefab(GameObject gameObject)
    {
        Detach(gameObject);
        gameObject.transform.parentTransform = null;
        gameObject.inScene = false;
        prefabs.Add(gameObject);
        return gameObject;
    }

    /// <summary>
    /// The text screen: a line per active scene object in hierarchy order, two spaces per depth:
    /// name (x.xx, y.yy), then sprite=NAME [hidden] [alpha=A], alpha=A (other renderers),
    /// text="..." [hidden], button, input="..."; last "sounds: a, b" for plays since the last call.
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        roots.ForEach(root => Show(root, 0, screen));
        if (sounds.Count > 0)
        {
            screen.Append("sounds: ").AppendLine(string.Join(", ", sounds));
            sounds.Clear();
        }
        return screen.ToString();
    }

    private static void Show(GameObject gameObject, int depth, StringBuilder screen)
    {
        if (gameObject.activeSelf)
        {
            Vector3 position = gameObject.transform.position;
            screen.Append(' ', depth * 2).Append(gameObject.name).Append($" ({Number(position.x)}, {Number(position.y)})");
            foreach (string shown in gameObject.components.Select(component => component.Describe()).Where(shown => shown != null))
            {
                screen.Append(' ').Append(shown);
            }
            screen.AppendLine();
            gameObject.transform.children.ForEach(child => Show(child.gameObject, depth + 1, screen));
        }
    }

    internal static string Number(float value) => value.ToString("0.00", CultureInfo.InvariantCulture).Replace("-0.00", "0.00");
    internal static string Quote(string text) => "\"" + (text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";

    /// <summary>
    /// Scene objects depth first from the roots; activeOnly skips inactive subtrees.
    /// </summary>
    internal static List<GameObject> Hierarchy(bool activeOnly) => roots.ToList().SelectMany(root => Tree(root, activeOnly)).ToList();

    internal static IEnumerable<GameObject> Tree(GameObject gameObject, bool activeOnly)
    {
        return activeOnly && !gameObject.activeSelf ? Enumerable.Empty<GameObject>()
            : gameObject.transform.children.ToList().SelectMany(child => Tree(child.gameObject, activeOnly)).Prepend(gameObject);
    }

    /// <summary>
    /// Takes an object from its parent's children or from the roots.
    /// </summary>
    internal static void Detach(GameObject gameObject)
    {
        gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
        roots.Remove(gameObject);
    }

    private static bool Live(Component component) => !component.destroyed && component.gameObject.activeInHierarchy;
    private static List<MonoBehaviour> Behaviours() => Hierarchy(true).SelectMany(gameObject => gameObject.GetComponents<MonoBehaviour>()).ToList();

    private static void Pass(string method)
    {
        foreach (MonoBehaviour behaviour in Behaviours().Where(behaviour => Live(behaviour) && behaviour.started && behaviour.enabled))
        {
            Send(behaviour, method);
        }
    }

    /// <summary>
    /// Awake for the scripts of an object and its children that are active and have not woken.
    /// </summary>
    internal static void Wake(GameObject gameObject)
    {
        if (gameObject.activeInHierarchy)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>().Where(behaviour => !behaviour.awoken))
            {
                if (Live(behaviour))
                {
                    Awake(behaviour);
                }
            }
            gameObject.transform.children.ToList().ForEach(child => Wake(child.gameObject));
        }
    }

    private static void Awake(MonoBehaviour behaviour)
    {
        behaviour.awoken = true;
        Send(behaviour, "Awake");
    }

    /// <summary>
    /// Calls a script's method of that name (without argument, or with arg); an exception is
    /// written to standard error and the frame goes on, as in Unity.
    /// </summary>
    internal static void Send(MonoBehaviour behaviour, string name, object arg = null)
    {
        Type type = behaviour.GetType();
        if (!methods.TryGetValue((type, name), out MethodInfo method))
        {
            for (Type declaring = type; method == null && declaring != typeof(MonoBehaviour); declaring = declaring.BaseType)
            {
                method = declaring.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(candidate => candidate.Name == name && candidate.GetParameters().Length <= 1);
            }
            methods[(type, name)] = method;
        }
        try
        {
            if (method != null && !behaviour.destroyed)
            {
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 1 ? new[] { arg } : null, null);
            }
        }
        catch (Exception exception)
        {
            Console.Error.WriteLine($"{type.Name}.{name}: {exception}");
        }
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
        if (Advance(coroutine))
        {
            coroutines.Add(coroutine);
        }
        return coroutine;
    }

    /// <summary>
    /// Runs a coroutine to its next yield and sets when it resumes; false once it has ended.
    /// </summary>
    private static bool Advance(Coroutine coroutine)
    {
        try
        {
            if (!coroutine.routine.MoveNext())
            {
                return false;
            }
        }
        catch (Exception exception)
        {
            Console.Error.WriteLine($"{coroutine.owner.GetType().Name} coroutine: {exception}");
            return false;
        }
        float seconds = coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0f;
        coroutine.resumeFrame = frame + Math.Max(1, (int)Math.Ceiling(seconds / Time.deltaTime - 0.001));
        return true;
    }

    /// <summary>
    /// Destroys now: OnDestroy on the woken scripts of the object and its children, then it leaves
    /// the scene and equals null. A Transform is not destroyed on its own.
    /// </summary>
    internal static void DestroyNow(Object target)
    {
        if (target is GameObject gameObject && gameObject)
        {
            List<GameObject> tree = Tree(gameObject, false).ToList();
            tree.SelectMany(part => part.GetComponents<MonoBehaviour>()).Where(behaviour => behaviour.awoken).ToList().ForEach(behaviour => Send(behaviour, "OnDestroy"));
            Detach(gameObject);
            prefabs.Remove(gameObject);
            foreach (GameObject part in tree)
            {
                part.destroyed = true;
                part.components.ForEach(component => component.destroyed = true);
            }
        }
        else if (target is Component component && component && !(component is Transform))
        {
            if (component is MonoBehaviour behaviour && behaviour.awoken)
            {
                Send(behaviour, "OnDestroy");
            }
            component.gameObject.components.Remove(component);
            component.destroyed = true;
        }
    }

    /// <summary>
    /// Instantiate: copies the hierarchy of a GameObject (or of a component's GameObject) into the
    /// scene as a root at the original's position, copies component state with references into
    /// the hierarchy remapped, then wakes it. A copy of a prefab is active.
    /// </summary>
    internal static T Copy<T>(T original) where T : Object
    {
        GameObject source = original as GameObject ?? (original as Component)?.gameObject ?? throw new NotSupportedException("Instantiate copies GameObjects and components");
        Dictionary<Object, Object> map = new Dictionary<Object, Object>();
        GameObject copy = CopyTree(source, null, map);
        foreach (KeyValuePair<Object, Object> pair in map.Where(pair => pair.Key is Component).ToList())
        {
            ((Component)pair.Value).CopyFrom((Component)pair.Key, map);
        }
        copy.transform.localPosition = source.transform.position;
        copy.active |= !source.InScene;
        copy.inScene = true;
        roots.Add(copy);
        Wake(copy);
        return (T)map[original];
    }

    private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
    {
        GameObject copy = new GameObject(source.name, false) { tag = source.tag, active = source.active };
        map[source] = copy;
        map[source.transform] = copy.transform;
        foreach (Component component in source.components.Where(component => !(component is Transform)))
        {
            Component copied = (Component)Activator.CreateInstance(component.GetType(), true);
            copied.gameObject = copy;
            copy.components.Add(copied);
            map[component] = copied;
        }
        copy.transform.parentTransform = parent;
        parent?.children.Add(copy.transform);
        source.transform.children.ForEach(child => CopyTree(child.gameObject, copy.transform, map));
        return copy;
    }

    internal static Object Map(Object value, Dictionary<Object, Object> map) => value is not null && map.TryGetValue(value, out Object copy) ? copy : value;

    /// <summary>
    /// Copies the serialized fields (public or [SerializeField], of a serialized type) declared
    /// below stop.
    /// </summary>
    internal static void CopyFields(object source, object target, Type stop, Dictionary<Object, Object> map, int depth)
    {
        for (Type type = target.GetType(); type != stop; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly && Serialized(field.FieldType))
                {
                    field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
                }
            }
        }
    }

    /// <summary>
    /// What Unity serializes: values, strings, engine objects, [Serializable] classes, arrays and
    /// Lists of them.
    /// </summary>
    private static bool Serialized(Type type)
    {
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            return Serialized(type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0]);
        }
        return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
            || (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type));
    }

    private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
    {
        switch (value)
        {
            case null:
            case string:
            case ValueType:
                return value;
            case Object engineObject:
                return Map(engineObject, map);
            case Array array:
                Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return arrayCopy;
            case IList list:
                IList listCopy = (IList)Activator.CreateInstance(list.GetType());
                foreach (object item in list)
                {
                    listCopy.Add(CopyValue(item, map, depth));
                }
                return listCopy;
            default:
                object copy = depth < 10 ? Activator.CreateInstance(value.GetType(), true) : null;
                if (copy != null)
                {
                    CopyFields(value, copy, typeof(object), map, depth + 1);
                }
                return copy;
        }
    }
}
