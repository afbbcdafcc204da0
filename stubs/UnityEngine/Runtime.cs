// Stand-in for the Unity engine: time, input, screen, saved settings, resources, and the plain components
// (sprites, animators, audio, 2D boxes) that the game's scripts use.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        // Set by Host at each frame: 1/60 s times the timeScale.
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        // Set by the host: the tap's pixel, origin bottom left.
        public static Vector3 mousePosition;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Screen
    {
        public static int width = 768, height = 1280;
        public static bool fullScreen = true;

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void Quit() { Host.quitRequested = true; }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    // Kept in PlayerPrefs.txt in the working folder, one "key=value" a line.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(FileName))
                        foreach (string line in File.ReadAllLines(FileName))
                        {
                            string[] kv = line.Split('=');
                            values[kv[0]] = int.Parse(kv[1]);
                        }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in values) lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(FileName, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { System.Console.WriteLine(message); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        // For the host: a prefab at that path; it leaves the scene and gets no calls.
        public static void Register(string path, GameObject prefab)
        {
            prefab.Detach();
            prefabs[path] = prefab;
        }

        internal static void Clear() { prefabs.Clear(); }

        // A registered prefab, else a text asset from the Resources folder beside the program.
        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out Object prefab)) return prefab;
            string dir = Path.Combine(System.AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }

        // The game's art is missing: a sprite is a blank placeholder named by its path.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Sprite)) return new Sprite { name = path } as T;
            return Load(path) as T;
        }
    }

    public class TextAsset : Object
    {
        public readonly string text;

        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    // Plays one clip: when the host gives it a length and an event, the event is sent to its object's
    // scripts as the clip ends. Restarts at Play and when its object is activated.
    public class Animator : Component
    {
        public float speed = 1f;
        public float clipLength;
        public string clipEvent;
        float time;
        bool ended;

        public void Play(string stateName) { Restart(); }

        internal override void OnActivated() { Restart(); }

        void Restart()
        {
            time = 0f;
            ended = false;
        }

        internal void Advance(float deltaTime)
        {
            if (clipEvent == null || ended) return;
            time += deltaTime * speed;
            if (time >= clipLength)
            {
                ended = true;
                gameObject.SendMessage(clipEvent);
            }
        }
    }

    // No sound device here: playing only marks the source as playing.
    public class AudioSource : Component
    {
        public bool mute;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
    }

    public class Collider2D : Component
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public class WaitForEndOfFrame { }

    public class Coroutine { }
}
