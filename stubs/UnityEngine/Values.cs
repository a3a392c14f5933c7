// A plain stand-in for the Unity engine (see README.md): values, time, keys, randomness, saved
// settings, bodies, sphere colliders, sound and materials, written from what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static float Distance(Vector3 a, Vector3 b)
    {
        Vector3 d = a - b;
        return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        float d = Distance(current, target);
        return d <= maxDistanceDelta ? target : Lerp(current, target, maxDistanceDelta / d);
    }

    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

public struct Quaternion
{
    public static Quaternion identity;
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color yellow => new Color(1, 0.92f, 0.016f);
    public static Color red => new Color(1, 0, 0);
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

// Every frame is one fixed step of 0.02 s.
public static class Time
{
    public static float deltaTime = 0.02f, fixedDeltaTime = 0.02f;
}

public enum KeyCode
{
    UpArrow, DownArrow, LeftArrow, RightArrow, Space, R, Escape
}

// The keys that the host holds in this frame. The axes come from the arrow keys.
public static class Input
{
    internal static HashSet<KeyCode> held = new(), previous = new();

    public static bool GetKey(KeyCode key) => held.Contains(key);

    public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);

    public static float GetAxis(string axisName) => axisName == "Horizontal"
        ? Key(KeyCode.RightArrow) - Key(KeyCode.LeftArrow)
        : Key(KeyCode.UpArrow) - Key(KeyCode.DownArrow);

    static float Key(KeyCode key) => GetKey(key) ? 1 : 0;
}

public static class Random
{
    static System.Random random = new System.Random();

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

    public static float Range(float minInclusive, float maxInclusive) =>
        minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
}

// Kept in memory for the run; a missing key reads 0.
public static class PlayerPrefs
{
    static Dictionary<string, int> values = new();

    public static int GetInt(string key) => values.GetValueOrDefault(key);

    public static void SetInt(string key, int value) => values[key] = value;
}

public static class Debug
{
    // No renderer: the line is not drawn.
    public static void DrawLine(Vector3 start, Vector3 end)
    {
    }
}

// No gravity and no ground: each fixed step the velocity moves the object.
public class Rigidbody : Component
{
    public Vector3 velocity;
    public float mass = 1;

    public void AddForce(Vector3 force) => velocity = velocity + force * (Time.fixedDeltaTime / mass);

    void FixedUpdate() => transform.position = transform.position + velocity * Time.fixedDeltaTime;
}

// A sphere about the object's position.
public class Collider : Component
{
    public float radius = 0.5f;
    public bool isTrigger;
}

public struct RaycastHit
{
    public Transform transform;
}

public static class Physics
{
    // The nearest collider on a layer in the mask that the segment crosses.
    public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
    {
        hitInfo = new RaycastHit();
        Vector3 d = end - start;
        float nearest = float.MaxValue;
        foreach (Collider c in Engine.Components().OfType<Collider>())
        {
            Vector3 to = c.transform.position - start;
            float t = Math.Clamp((to.x * d.x + to.y * d.y + to.z * d.z) / (d.x * d.x + d.y * d.y + d.z * d.z), 0, 1);
            if ((layerMask & 1 << c.gameObject.layer) != 0 && t < nearest
                && Vector3.Distance(start + d * t, c.transform.position) <= c.radius)
            {
                nearest = t;
                hitInfo.transform = c.transform;
            }
        }
        return hitInfo.transform != null;
    }
}

public class AudioClip : Object
{
}

public class AudioSource : Component
{
    public float pitch = 1;

    // There is no sound device: the clip is named in a line instead.
    public void PlayOneShot(AudioClip clip, float volumeScale = 1) =>
        Console.WriteLine($"sound: {clip.name} (pitch {pitch:F2})");
}

public class Material : Object
{
    public Color color = new Color(1, 1, 1);
}

public class MeshRenderer : Component
{
    public Material[] materials = { new Material() };
}
