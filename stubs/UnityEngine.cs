// Stand-in for the Unity engine, which is not on these machines and is not rebuilt: just the members
// that the scripts under src/ call, plus Scene, a frame step for the console host in play/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 up => new Vector3(0, 1, 0);

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    /// <summary>
    /// Held as Euler angles in degrees, applied z, then x, then y as the engine does: a turn about
    /// world up adds to y, and a local turn about z adds to z.
    /// </summary>
    public struct Quaternion
    {
        Vector3 angles;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { angles = euler };
        public Vector3 eulerAngles => new Vector3(Wrap(angles.x), Wrap(angles.y), Wrap(angles.z));
        static float Wrap(float degrees) => (degrees % 360 + 360) % 360;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color green => new Color(0, 1, 0);
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static int Min(int a, int b) => Math.Min(a, b);
    }

    public class Object
    {
        public string name;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Copies a GameObject into the scene, each component with it.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name + "(Clone)");
            foreach (Component component in source.components.Where(c => !(c is Transform)))
                copy.Add(component.Copy());
            copy.transform.localScale = source.transform.localScale;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
                Scene.Objects.Remove(gameObject);
        }
    }

    public enum PrimitiveType { Quad }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform());
            Scene.Objects.Add(this);
        }

        public static GameObject Find(string name) => Scene.Objects.FirstOrDefault(o => o.name == name);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject primitive = new GameObject(type.ToString());
            primitive.AddComponent<Renderer>().sharedMaterial = new Material();
            return primitive;
        }

        public T AddComponent<T>() where T : Component, new() => Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public void Rotate(Vector3 eulers) => rotation = Quaternion.Euler(rotation.eulerAngles + eulers);

        /// <summary>Turns the position about the axis through point, and the rotation with it.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            double radians = angle * Math.PI / 180, cos = Math.Cos(radians), sin = Math.Sin(radians);
            Vector3 k = axis * (1 / axis.magnitude), v = position - point;
            Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            float dot = k.x * v.x + k.y * v.y + k.z * v.z;
            position = point + v * (float)cos + cross * (float)sin + k * (float)(dot * (1 - cos));
            rotation = Quaternion.Euler(rotation.eulerAngles + k * angle);
        }

        /// <summary>Faces the point: yaw and pitch, no roll.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            float yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
            float pitch = d.magnitude == 0 ? 0 : (float)(-Math.Asin(d.y / d.magnitude) * 180 / Math.PI);
            rotation = Quaternion.Euler(new Vector3(pitch, yaw, 0));
        }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture value) ? value : null;
    }

    public class Renderer : Component
    {
        Material own;
        public Material sharedMaterial { get; set; }
        /// <summary>This renderer's own copy of sharedMaterial, made on first use.</summary>
        public Material material => own ??= new Material(sharedMaterial);
        /// <summary>Stand-in only: what the renderer shows, without making a copy.</summary>
        public Material renderedMaterial => own ?? sharedMaterial;
    }

    public class Camera : Component { }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public static void print(object message) => Console.WriteLine(message);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Screen
    {
        public static bool lockCursor { get; set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; }
    }

    public static class Input
    {
        internal static string keyDown;
        public static bool GetKeyDown(string name) => name == keyDown;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Reads Resources/path.* beside the program: a .png is a Texture2D, a .prefab a GameObject
        /// with a Renderer, kept out of the scene as an asset. Null where no file is found.
        /// </summary>
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object asset))
                return asset;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, name + ".*").FirstOrDefault() : null;
            if (Path.GetExtension(file) == ".png")
                asset = new Texture2D { name = name };
            else if (Path.GetExtension(file) == ".prefab")
            {
                GameObject prefab = new GameObject(name);
                prefab.AddComponent<Renderer>().sharedMaterial = new Material();
                Scene.Objects.Remove(prefab);
                asset = prefab;
            }
            return loaded[path] = asset;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        internal static void Clear() => loaded.Clear();
    }

    /// <summary>
    /// Stand-in only: the objects in the scene, and the frame step that the engine's player loop
    /// would run.
    /// </summary>
    public static class Scene
    {
        public const float FrameTime = 1 / 60f;
        public static readonly List<GameObject> Objects = new List<GameObject>();

        /// <summary>Empties the scene and forgets loaded assets, as a new play session would.</summary>
        public static void Clear()
        {
            Objects.Clear();
            Resources.Clear();
        }

        /// <summary>
        /// Starts each behaviour not yet started, updates each one with key down on this frame, then
        /// moves each NavMeshAgent. Returns whether any agent moved.
        /// </summary>
        public static bool Step(string key)
        {
            List<MonoBehaviour> behaviours = Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Input.keyDown = key;
            behaviours.ForEach(b => Call(b, "Update"));
            Input.keyDown = null;
            List<AI.NavMeshAgent> agents = Objects.SelectMany(o => o.components).OfType<AI.NavMeshAgent>().ToList();
            return agents.Count(a => a.Move(FrameTime)) > 0;
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null)
                ((Action)method.CreateDelegate(typeof(Action), behaviour))();
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Component
    {
        Vector3? target;
        public float speed = 3.5f;

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => target = value;
        }

        /// <summary>Walks straight toward the destination for time seconds, stopping on it.</summary>
        internal bool Move(float time)
        {
            Vector3 way = destination - transform.position;
            if (way.magnitude == 0)
                return false;
            float step = speed * time;
            transform.position = step >= way.magnitude ? destination : transform.position + way * (step / way.magnitude);
            return true;
        }
    }
}
