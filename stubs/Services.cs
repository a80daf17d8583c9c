// Stand-in for the Unity engine's services and built-in components (UnityEngine,
// UnityEngine.SceneManagement): Time, Input, PlayerPrefs, Debug, Application, audio, renderers,
// rigidbodies and box colliders, and the scene manager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Escape, Return, Space }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Min and max are ignored here; Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        public static Vector3 acceleration { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    /// <summary>
    /// Keeps int, float and string values and writes them to PlayerPrefs.txt in the current folder, or
    /// to the file named by the environment variable PLAYERPREFS, one key, kind and value a line.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, (char kind, string value)> values = new Dictionary<string, (char, string)>();
        static string file;

        static PlayerPrefs() => Open(Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt");

        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3) values[parts[0]] = (parts[1][0], parts[2]);
            }
        }

        static void Set(string key, char kind, string value)
        {
            values[key] = (kind, value);
            // Every Set rewrites the whole file at once, while Unity writes prefs on
            // PlayerPrefs.Save or on quit.
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value.kind + "\t" + p.Value.value));
        }

        static string Get(string key, char kind) => values.TryGetValue(key, out var v) && v.kind == kind ? v.value : null;

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value);
        public static int GetInt(string key) => int.Parse(Get(key, 'i') ?? "0", CultureInfo.InvariantCulture);
        public static float GetFloat(string key) => float.Parse(Get(key, 'f') ?? "0", CultureInfo.InvariantCulture);
        public static string GetString(string key) => Get(key, 's') ?? "";
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);

        public static void Quit()
        {
            Console.WriteLine("Application quits");
            Engine.QuitRequested = true;
        }
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying never goes back to false here; in Unity it does once the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        /// <summary>
        /// Plays nothing here; Unity plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Texture : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture;
        public void SetColor(string property, Color color) => colors[property] = color;
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        Material own;
        public bool enabled = true;
        // Each renderer has its own material, as Renderer.material gives in Unity.
        public Material material { get => own ??= new Material(); set => own = value; }
    }

    public class MeshRenderer : Renderer { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>An axis-aligned box at the object's world position plus center.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Overlaps(BoxCollider other)
        {
            // The object's rotation and scale are ignored here, while Unity applies both to a box
            // collider.
            Vector3 a = transform.position + center, b = other.transform.position + other.center;
            return Math.Abs(a.x - b.x) * 2f < size.x + other.size.x
                && Math.Abs(a.y - b.y) * 2f < size.y + other.size.y
                && Math.Abs(a.z - b.z) * 2f < size.z + other.size.z;
        }
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame, with the builder the host registered.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
