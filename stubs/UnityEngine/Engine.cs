// A plain stand-in for the Unity engine (see README.md): objects, components, the frame loop and
// scene loading, written from what the scripts call. No rendering, sound, gravity or physics solver.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

// The host's side: one build action per scene index, frames with the keys held, quitting.
public static class Engine
{
    public static readonly List<Action> Scenes = new();
    internal static List<GameObject> objects = new();
    internal static Dictionary<GameObject, int> destroyAt = new();
    internal static int frame, active, pending = -1;
    static HashSet<(Collider, Collider)> touching = new();

    // Takes the object and its children out of the scene: a prefab, or one destroyed.
    public static GameObject Prefab(GameObject obj)
    {
        foreach (Transform child in obj.transform.children)
            Prefab(child.gameObject);
        objects.Remove(obj);
        return obj;
    }

    // One frame of 0.02 s: Start, FixedUpdate, triggers, Update, then destroys and scene loads.
    public static void Frame(params KeyCode[] keys)
    {
        Input.previous = Input.held;
        Input.held = new HashSet<KeyCode>(keys);
        foreach (Component c in Components().Where(c => !c.started))
        {
            c.started = true;
            Call(c, "Start");
        }
        foreach (Component c in Components())
            Call(c, "FixedUpdate");
        Triggers();
        foreach (Component c in Components())
            Call(c, "Update");

        foreach (GameObject obj in destroyAt.Where(d => d.Value <= frame).Select(d => d.Key).ToList())
        {
            destroyAt.Remove(obj);
            Prefab(obj);
        }
        frame++;
        if (pending >= 0)
        {
            active = pending;
            pending = -1;
            objects.Clear();
            destroyAt.Clear();
            touching.Clear();
            Scenes[active]();
        }
    }

    // Ends the game: every object in the scene gets OnApplicationQuit.
    public static void Quit()
    {
        foreach (Component c in Components())
            Call(c, "OnApplicationQuit");
    }

    internal static List<Component> Components() => objects.SelectMany(o => o.components).ToList();

    // Messages go by name, private methods too, like the engine's.
    internal static void Call(Component c, string method, params object[] args) =>
        c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);

    // Two colliders that begin to overlap, one of them a trigger, send OnTriggerEnter to both.
    static void Triggers()
    {
        // Unity sends trigger messages only when one of the pair has a Rigidbody; this stub checks
        // for none.
        List<Collider> colliders = Components().OfType<Collider>().ToList();
        HashSet<(Collider, Collider)> now = colliders.SelectMany(a => colliders.Where(b => a != b
            && Vector3.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius).Select(b => (a, b))).ToHashSet();
        foreach ((Collider a, Collider b) in now.Except(touching).Where(p => p.Item1.isTrigger || p.Item2.isTrigger))
        {
            foreach (Component c in a.gameObject.components.ToList())
                Call(c, "OnTriggerEnter", b);
        }
        touching = now;
    }
}

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        Dictionary<object, object> clones = new();
        GameObject copy = Clone(original, clones);
        // References inside the prefab (a muzzle child, say) point at the clone's own.
        foreach (Component c in clones.Values.OfType<Component>())
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object value = f.GetValue(c);
                if (value != null && clones.ContainsKey(value))
                    f.SetValue(c, clones[value]);
            }
        }
        copy.transform.position = position;
        // The rotation argument is ignored and the copy gets yaw 0 and pitch 0, whereas Unity
        // applies the given rotation.
        copy.transform.yaw = copy.transform.pitch = 0;
        return copy;
    }

    static GameObject Clone(GameObject original, Dictionary<object, object> clones)
    {
        GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
        copy.components.Clear();
        clones[original] = copy;
        foreach (Component c in original.components)
        {
            Component made = (Component)c.MemberwiseClone();
            made.gameObject = copy;
            copy.components.Add(made);
            clones[c] = made;
        }
        copy.transform = (Transform)clones[original.transform];
        copy.transform.children = new();
        foreach (Transform child in original.transform.children)
            Clone(child.gameObject, clones).transform.SetParent(copy.transform);
        return copy;
    }

    /// <summary>
    /// Only a GameObject can be destroyed in this stub: passing a component makes the cast throw,
    /// where Unity removes just that component.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) =>
        Engine.destroyAt[(GameObject)obj] = Engine.frame + (int)MathF.Round(t / Time.deltaTime);
}

public class Component : Object
{
    public GameObject gameObject;
    internal bool started;

    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    /// <summary>
    /// An undefined tag gives null in this stub, unlike Unity, which throws.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag);

    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();
}

// Position and turn: a child follows its parent's position and turn about y. Angles in degrees.
public class Transform : Component
{
    public Vector3 localPosition;
    public float yaw, pitch;
    internal Transform parent;
    internal List<Transform> children = new();

    float Yaw => yaw + (parent == null ? 0 : parent.Yaw);

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + Turn(localPosition, parent.Yaw);
        set => localPosition = parent == null ? value : Turn(value - parent.position, -parent.Yaw);
    }

    public Vector3 forward
    {
        get
        {
            float y = Yaw * MathF.PI / 180, p = pitch * MathF.PI / 180;
            return new Vector3(MathF.Sin(y) * MathF.Cos(p), -MathF.Sin(p), MathF.Cos(y) * MathF.Cos(p));
        }
    }

    public void SetParent(Transform p)
    {
        // Unlike Unity's SetParent, which keeps the world position, this keeps localPosition, and
        // it does not remove the transform from an old parent's children.
        parent = p;
        p.children.Add(this);
    }

    public void Rotate(Vector3 eulers)
    {
        pitch += eulers.x;
        yaw += eulers.y;
    }

    public void LookAt(Vector3 target)
    {
        Vector3 d = target - position;
        yaw = MathF.Atan2(d.x, d.z) * 180 / MathF.PI - (parent == null ? 0 : parent.Yaw);
        pitch = -MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * 180 / MathF.PI;
    }

    static Vector3 Turn(Vector3 v, float degrees)
    {
        float r = degrees * MathF.PI / 180;
        return new Vector3(v.x * MathF.Cos(r) + v.z * MathF.Sin(r), v.y, v.z * MathF.Cos(r) - v.x * MathF.Sin(r));
    }
}
