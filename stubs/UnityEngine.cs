//Stand-in for the Unity engine, not the engine itself: a plain scene, frame loop, input and flat world
//with only the members that src/ and the start call, so that the scripts run as they are.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }

public record struct Vector3(float x, float y, float z)
{
    public float magnitude => MathF.Sqrt(Dot(this, this));
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public void Normalize() => this = magnitude > 1e-5f ? this * (1 / magnitude) : default;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public record struct Color(float r, float g, float b);

//The scene and the frame loop that the start drives
public static class Engine
{
    public static List<GameObject> scene = new();
    private static HashSet<MonoBehaviour> started = new();

    public static void Frame(float deltaTime, ISet<string> held)
    {
        Time.deltaTime = deltaTime;
        Input.last = Input.held;
        Input.held = held;
        var behaviours = scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        foreach (var b in behaviours)
        {
            if (started.Add(b)) Call(b, "Start");
        }
        foreach (var b in behaviours) Call(b, "Update");
    }

    private static void Call(MonoBehaviour b, string method) =>
        b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);

    //Sets a [SerializeField] private field as a scene would
    public static T Set<T>(this T c, string field, object value) where T : Component
    {
        c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, value);
        return c;
    }
}

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original)
    {
        var copy = new GameObject(original.name + "(Clone)");
        // Unlike Unity, the clone gets a fresh Transform at the origin and no children; Unity
        // copies the original's position and its whole hierarchy.
        foreach (var c in original.components.Skip(1)) copy.Add((Component)c.MemberwiseClone());
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.scene.Add(this);
    }

    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
    internal Component Add(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        return c;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject Find(string name) => Engine.scene.Find(g => g.name == name);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component { }

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Vector3 forward = new(0, 0, 1);
    public Vector3 right => new(forward.z, 0, -forward.x);
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }
    public Transform Find(string name) => Engine.scene.Find(g => g.transform.parent == this && g.name == name)?.transform;
}

public static class Random
{
    private static System.Random random = new();
    public static float value => (float)random.NextDouble();
    public static float Range(float min, float max) => min + value * (max - min);
}

public static class Mathf
{
    public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
}

public static class Time
{
    public static float deltaTime;
}

public enum KeyCode { Space }

//Inputs held in this frame and the last: W, A, S, D, Space, Mouse0, Mouse1
public static class Input
{
    internal static ISet<string> held = new HashSet<string>(), last = held;
    public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
    public static bool GetMouseButton(int button) => held.Contains("Mouse" + button);
    public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !last.Contains("Mouse" + button);
    public static bool GetMouseButtonUp(int button) => !GetMouseButton(button) && last.Contains("Mouse" + button);
    /// <summary>
    /// Returns -1, 0 or 1 at once, as Unity's GetAxisRaw does; Unity's GetAxis smooths keyboard
    /// input over several frames.
    /// </summary>
    public static float GetAxis(string axis) => axis == "Vertical" ? Held("W") - Held("S") : Held("D") - Held("A");
    private static float Held(string key) => held.Contains(key) ? 1 : 0;
}

//A sphere around its object's position
public class Collider : Component
{
    public float radius = 0.5f;
}

public struct RaycastHit
{
    public Collider collider;
}

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        direction.Normalize();
        foreach (var c in Engine.scene.Select(g => g.GetComponent<Collider>()).Where(c => c != null))
        {
            Vector3 toCentre = c.transform.position - origin;
            float along = Vector3.Dot(toCentre, direction);
            float offSquared = Vector3.Dot(toCentre, toCentre) - along * along;
            float distance = along - MathF.Sqrt(c.radius * c.radius - offSquared);
            if (offSquared <= c.radius * c.radius && distance >= 0 && distance <= maxDistance)
            {
                maxDistance = distance;
                hitInfo.collider = c;
            }
        }
        return hitInfo.collider != null;
    }
}

//Moves on a flat world whose ground is y = 0
public class CharacterController : Component
{
    public bool isGrounded;

    /// <summary>
    /// Colliders do not block this move, as they would for Unity's CharacterController; only the
    /// ground at y = 0 does.
    /// </summary>
    public void Move(Vector3 motion)
    {
        Vector3 to = transform.position + motion;
        isGrounded = to.y <= 0;
        transform.position = to with { y = Math.Max(to.y, 0) };
    }
}

public class Material
{
    public Dictionary<string, Color> colors = new();
    public void SetColor(string name, Color value) => colors[name] = value;
}

public class Renderer : Component
{
    public Material material = new();
}

public class ParticleSystem : Component
{
    public bool isPlaying;
    /// <summary>
    /// isPlaying never goes back to false here; in Unity a non-looping system stops after its
    /// duration.
    /// </summary>
    public void Play() => isPlaying = true;
}
