// A stand-in for the Unity engine, which is not on these machines and is not rebuilt: only the
// types and members that the scene's scripts call, plus the few that the player and the tests use
// to set input and time and to start a fresh scene.
using System.Globalization;
using System.Reflection;
using StbImageSharp;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float this[int index] => index == 0 ? x : index == 1 ? y : z;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class GameObject
    {
        /// <summary>Every object of the running scene, in the order they were made.</summary>
        public static readonly List<GameObject> scene = new List<GameObject>();
        readonly List<Component> components = new List<Component>();

        public string name;
        public bool isStatic;
        public Transform transform { get; } = new Transform();

        public GameObject(string name) { this.name = name; scene.Add(this); }

        public static GameObject Find(string name) => scene.Find(go => go.name == name);

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            // As in Unity, a box collider takes the size of the object's sprite in world units.
            Sprite sprite = GetComponent<SpriteRenderer>()?.sprite;
            if (component is BoxCollider box && sprite != null)
                box.size = new Vector3(sprite.rect.width / sprite.pixelsPerUnit, sprite.rect.height / sprite.pixelsPerUnit, 0);
            return component;
        }

        /// <summary>Calls the named method, public or not, on each MonoBehaviour of the object.</summary>
        public void SendMessage(string methodName)
        {
            // A method that a behaviour lacks is skipped silently here, while Unity by default
            // logs an error when no behaviour receives the message.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }
    }

    public class Transform
    {
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component { }

    public class Texture2D
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Decodes a PNG or JPEG image and takes its size.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            // Unity returns false for data it cannot load, but this stub returns true after any
            // decode that does not throw.
            return true;
        }
    }

    public class Sprite
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The texture and the pivot are ignored and pixelsPerUnit is fixed at 100, while Unity
        /// keeps the texture and pivot and takes pixelsPerUnit as an argument.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect, pixelsPerUnit = 100 };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color32 color = new Color32(255, 255, 255, 255);
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size;

        /// <summary>The distance along the ray to where it enters the box, or -1 if it misses.</summary>
        internal float Hit(Ray ray)
        {
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float half = Math.Abs(size[i] * transform.localScale[i]) / 2, origin = ray.origin[i] - transform.position[i], direction = ray.direction[i];
                if (direction == 0)
                {
                    if (Math.Abs(origin) > half) return -1;
                    continue;
                }
                float t1 = (-half - origin) / direction, t2 = (half - origin) / direction;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Finds the nearest box collider that the ray crosses.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (GameObject go in GameObject.scene)
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                float distance = box == null ? -1 : box.Hit(ray);
                if (distance >= 0 && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public enum CameraClearFlags { Skybox, SolidColor }

    public class Camera : Component
    {
        public const int screenWidth = 800, screenHeight = 600;

        public bool orthographic;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color32 backgroundColor;
        public float fieldOfView = 60;

        /// <summary>
        /// Takes the first camera in the scene whatever its tag, while Unity returns the enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.scene.Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);

        /// <summary>A ray from the camera through a screen pixel (origin bottom-left), looking along +z.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = MathF.Tan(fieldOfView * MathF.PI / 360);
            // The camera's rotation and orthographic flag are ignored here, while Unity uses both.
            return new Ray(transform.position, new Vector3((position.x * 2 / screenWidth - 1) * tan * screenWidth / screenHeight, (position.y * 2 / screenHeight - 1) * tan, 1));
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public enum KeyCode { Backspace, Escape, H, Q, UpArrow, DownArrow, RightArrow, LeftArrow }

    /// <summary>Input of the current frame, set by the player before each Update.</summary>
    public static class Input
    {
        public static int touchCount;
        public static Touch touch;
        public static Vector3 mousePosition;
        public static bool mouseButtonDown, mouseButtonUp;
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static Touch GetTouch(int index) => index < touchCount ? touch : throw new ArgumentException("Index out of bounds.");
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseButtonUp;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Application
    {
        /// <summary>What the scripts asked for: "OpenURL" and the address, or "Quit".</summary>
        public static readonly List<string> requests = new List<string>();

        public static void OpenURL(string url) => requests.Add("OpenURL " + url);
        public static void Quit() => requests.Add("Quit");
    }
}
