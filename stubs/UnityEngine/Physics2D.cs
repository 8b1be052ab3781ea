// Stand-in for Unity's engine: 2D bodies, box-shaped colliders and trigger enter/exit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Marks an object that touches triggers; MovePosition moves its transform at once.
/// </summary>
public class Rigidbody2D : Component
{
    public Vector2 position => transform.position;

    public void MovePosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);
}

/// <summary>
/// A box around transform.position + offset. Nothing blocks; trigger colliders report contacts.
/// </summary>
public class Collider2D : Behaviour
{
    public bool isTrigger { get; set; }
    public Vector2 offset { get; set; }

    internal virtual Vector2 BoxSize => Vector2.zero;

    internal bool Overlaps(Collider2D other)
    {
        Vector2 delta = (Vector2)transform.position + offset - ((Vector2)other.transform.position + other.offset);
        return Math.Abs(delta.x) * 2f < BoxSize.x + other.BoxSize.x && Math.Abs(delta.y) * 2f < BoxSize.y + other.BoxSize.y;
    }

    internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
    {
        base.CopyFrom(source, map);
        isTrigger = ((Collider2D)source).isTrigger;
        offset = ((Collider2D)source).offset;
    }
}

/// <summary>
/// A box collider of the given size.
/// </summary>
public class BoxCollider2D : Collider2D
{
    public Vector2 size { get; set; } = new Vector2(1f, 1f);

    internal override Vector2 BoxSize => size;

    internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
    {
        base.CopyFrom(source, map);
        size = ((BoxCollider2D)source).size;
    }
}

/// <summary>
/// A capsule collider, taken as its bounding box.
/// </summary>
public class CapsuleCollider2D : Collider2D
{
    public Vector2 size { get; set; } = new Vector2(1f, 1f);

    internal override Vector2 BoxSize => size;

    internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
    {
        base.CopyFrom(source, map);
        size = ((CapsuleCollider2D)source).size;
    }
}

/// <summary>
/// Trigger contacts between an enabled collider of an object with a Rigidbody2D and another
/// object's enabled trigger collider: a new pair gets OnTriggerEnter2D, a pair that ended (apart,
/// disabled, inactive or destroyed) OnTriggerExit2D, on the scripts of both objects.
/// </summary>
internal static class Triggers
{
    private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

    internal static void Step()
    {
        List<Collider2D> colliders = Host.Hierarchy(true).SelectMany(gameObject => gameObject.GetComponents<Collider2D>()).Where(collider => collider.enabled).ToList();
        HashSet<(Collider2D, Collider2D)> before = touching;
        touching = new HashSet<(Collider2D, Collider2D)>();
        foreach (Collider2D body in colliders.Where(collider => collider.GetComponent<Rigidbody2D>() != null))
        {
            foreach (Collider2D trigger in colliders.Where(trigger => trigger.isTrigger && trigger.gameObject != body.gameObject && body.Overlaps(trigger)))
            {
                touching.Add(body.id < trigger.id ? (body, trigger) : (trigger, body));
            }
        }
        foreach ((Collider2D a, Collider2D b) in before.Except(touching).ToList())
        {
            Tell(a, b, "OnTriggerExit2D");
        }
        foreach ((Collider2D a, Collider2D b) in touching.Except(before).ToList())
        {
            Tell(a, b, "OnTriggerEnter2D");
        }
    }

    private static void Tell(Collider2D a, Collider2D b, string message)
    {
        Array.ForEach(a.GetComponents<MonoBehaviour>(), behaviour => Host.Send(behaviour, message, b));
        Array.ForEach(b.GetComponents<MonoBehaviour>(), behaviour => Host.Send(behaviour, message, a));
    }

    internal static void Reset() => touching.Clear();
}
