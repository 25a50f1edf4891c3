// Stand-in for the game engine: one scene in memory, nothing drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    protected static List<GameObject> scene = new List<GameObject>();

    public static GameObject Instantiate(GameObject original)
    {
        // The copy keeps the original's name, unlike Unity, which adds (Clone) to it.
        GameObject copy = new GameObject(original.name);
        copy.transform.position = original.transform.position;
        foreach (Component component in original.components)
        {
            Component added = copy.AddComponent(component.GetType());
            foreach (FieldInfo field in component.GetType().GetFields())
            {
                object value = field.GetValue(component);
                field.SetValue(added, value is ICloneable cloneable ? cloneable.Clone() : value);
            }
        }
        return copy;
    }

    /// <summary>
    /// Removes a GameObject at once without calling OnDestroy, unlike Unity, which destroys at the
    /// end of the frame and calls OnDestroy.
    /// </summary>
    public static void Destroy(Object obj) => scene.Remove(obj as GameObject);
    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() => scene.Concat<Object>(scene.SelectMany(go => go.components)).OfType<T>().ToArray();
}

public class GameObject : Object
{
    public string name;
    public Transform transform = new Transform();
    public List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        scene.Add(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public Component AddComponent(Type type)
    {
        Component component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public void SendMessage(string methodName)
    {
        foreach (Component component in components)
        {
            component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component { }

public class Transform
{
    public Vector3 position;
    /// <summary>
    /// Does nothing here, unlike Unity, which reparents the transform.
    /// </summary>
    public void SetParent(Transform parent) { }
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public record struct Vector2(float x, float y);

public record struct Color(float r, float g, float b, float a)
{
    public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
}

public static class Mathf
{
    public static int FloorToInt(float f) => (int)Math.Floor(f);

    public static float PerlinNoise(float x, float y)
    {
        int x0 = FloorToInt(x), y0 = FloorToInt(y);
        float u = Fade(x - x0);
        return 0.5f + 0.7f * Lerp(Lerp(Corner(x0, y0, x, y), Corner(x0 + 1, y0, x, y), u),
            Lerp(Corner(x0, y0 + 1, x, y), Corner(x0 + 1, y0 + 1, x, y), u), Fade(y - y0));
    }

    static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
    static float Lerp(float a, float b, float t) => a + (b - a) * t;

    static float Corner(int cornerX, int cornerY, float x, float y)
    {
        double angle = (uint)(cornerX * 73856093 ^ cornerY * 19349663) * 2654435761u / 4294967296.0 * 2 * Math.PI;
        return (float)(Math.Cos(angle) * (x - cornerX) + Math.Sin(angle) * (y - cornerY));
    }
}

public static class Input
{
    public static Dictionary<string, float> axes = new Dictionary<string, float>();
    /// <summary>
    /// An unknown axis gives 0 here, unlike Unity, which throws for an axis that is not set up.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

public static class Time
{
    /// <summary>
    /// Fixed at 0.02 here, unlike Unity, where it is the measured time of the last frame.
    /// </summary>
    public static float deltaTime = 0.02f;
}

public class Mesh : Object
{
    public Vector3[] vertices;
    public int[] triangles;
    public Vector2[] uv;
    public void RecalculateNormals() { }
}

public class Shader
{
    public static Shader Find(string name) => new Shader();
}

public class Material : Object
{
    public Color color;
    public Material(Shader shader) { }
}

public class MeshFilter : Component
{
    public Mesh mesh;
}

public class MeshCollider : Component
{
    public Mesh sharedMesh;
}

public class MeshRenderer : Component
{
    public Material material;
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

public class RequireComponent : Attribute
{
    public RequireComponent(params Type[] requiredComponents) { }
}

public class DisallowMultipleComponent : Attribute { }
