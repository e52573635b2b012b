// Stand-in for UnityEngine's renderer, camera, physics, input and resources (a renderer's plain stand-in):
// the screen is the world seen from straight above, screen (x, y) = world (x, z).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source) { name = source.name; colors = new Dictionary<string, Color>(source.colors); }
        public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
        public override string ToString() => name + string.Concat(colors.Select(c => " " + c.Key + "=" + c.Value));
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] shared = new Material[0];
        bool instanced;
        public Material[] sharedMaterials { get => shared; set => shared = value; }
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => new Material(m)).ToArray(); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
        public Material material => materials[0];
    }

    public class Collider : Component
    {
        public float radius = 1f;
    }

    public class Camera : MonoBehaviour
    {
        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera; this stub takes the first
        /// camera on any active object, with no tag check.
        /// </summary>
        public static Camera main => Engine.Active().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, 1000f, pos.y), new Vector3(0, -1, 0));
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        /// <summary>Hits the highest active collider on the mask's layers within its radius of the ray's point.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            // Unlike Unity, maxDistance and the ray's direction are never read: only the ray's x
            // and z pick the hit.
            foreach (GameObject g in Engine.Active().Where(g => (layerMask & 1 << g.layer) != 0))
            {
                Vector3 p = g.transform.position;
                foreach (Collider c in g.GetComponents<Collider>())
                {
                    float dx = p.x - ray.origin.x, dz = p.z - ray.origin.z;
                    if (dx * dx + dz * dz <= c.radius * c.radius && (hitInfo.collider is null || p.y > hitInfo.collider.transform.position.y))
                    {
                        hitInfo.collider = c;
                    }
                }
            }
            return !(hitInfo.collider is null);
        }
    }

    public enum KeyCode { A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    /// <summary>The host sets the keys and the mouse for each frame.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        public static Vector3 mousePosition;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => mouseHeld[button];
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
        public static bool GetMouseButtonUp(int button) => mouseUp[button];
        public static void Clear()
        {
            held.Clear();
            down.Clear();
            Array.Clear(mouseHeld);
            Array.Clear(mouseDown);
            Array.Clear(mouseUp);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Unity measures the time since the last frame; this stub always reports a fixed sixtieth
        /// of a second.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
    }

    public class Sprite : Object { }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Unity's Resources.Load finds an asset of any type in Resources folders; this stub
            // returns only sprites, and only when a matching .png sits in a Resources folder under
            // the program's base directory.
            bool found = typeof(T) == typeof(Sprite) && File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png"));
            return found ? (T)(Object)new Sprite { name = path } : null;
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}
