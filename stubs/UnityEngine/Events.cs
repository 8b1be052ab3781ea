// Stand-in for Unity's engine: callbacks and the event a button raises.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events;

/// <summary>
/// A callback without arguments.
/// </summary>
public delegate void UnityAction();

/// <summary>
/// A callback with two arguments.
/// </summary>
public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

/// <summary>
/// Callbacks run in the order added.
/// </summary>
public class UnityEvent
{
    private readonly List<UnityAction> listeners = new List<UnityAction>();

    public void AddListener(UnityAction call) => listeners.Add(call);
    public void RemoveAllListeners() => listeners.Clear();
    public void Invoke() => listeners.ToList().ForEach(listener => listener());
}
