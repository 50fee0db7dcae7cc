// Stand-in for the Unity player's services: Time, Screen, Debug, Application, PlayerPrefs, Camera,
// Input, Resources and its assets (TextAsset, Sprite, AudioClip), AudioSource, Animator,
// ParticleSystem, Canvas, and SceneManager. Frames run on game time, 30 a second.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// A fixed 1/30 s, the length of one Engine frame, rather than the measured time of the
        /// last frame as in Unity.
        /// </summary>
        public static float deltaTime => 1 / 30f;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 whatever display is used, where Unity reports the real window
        /// size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
    }

    public static class Application
    {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "kidsgame");
        public static bool isPlaying => true;
        /// <summary>
        /// Writes the address to the console instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(path).FullName;
            internal set => path = value;
        }
    }

    public static class PlayerPrefs
    {
        static string file => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, string> read() => File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => read().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = read();
            prefs[key] = value.ToString();
            File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    /// <summary>Orthographic, showing 100 world units of height; a canvas unit is a screen pixel.</summary>
    public class Camera : Behaviour
    {
        internal const float unit = 100f / 1080;
        public static Camera[] allCameras => Engine.Live().OfType<Camera>().Where(c => c.enabled).ToArray();

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / unit + Screen.width / 2f, d.y / unit + Screen.height / 2f, d.z);
        }
    }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
    }

    /// <summary>The pointer (a mouse or one finger) and the fingers of a pinch, set by the host.</summary>
    public static class Input
    {
        internal static bool pressed;
        internal static List<Vector2> touches = new List<Vector2>();
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => new Touch { position = touches[index] };
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>A blank picture: pictures are not shipped.</summary>
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        float end = -1;
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying => end >= 0 && (loop || Time.time < end);
        /// <summary>
        /// Plays no sound and ignores volume: it only notes when the clip would end, which
        /// isPlaying reads.
        /// </summary>
        public void Play() => end = Time.time + clip.length;
    }

    public static class Resources
    {
        internal static string path = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

        public static T Load<T>(string p) where T : Object => Load(p, typeof(T)) as T;
        public static Object Load(string p) => Load(p, typeof(Object));

        public static Object Load(string p, Type type)
        {
            string file = Path.Combine(path, p ?? "");
            // Any path, even one with no file behind it, gives a new blank Sprite, while Unity
            // returns null for a missing asset.
            if (type == typeof(Sprite))
                return new Sprite { name = p };
            if (type == typeof(TextAsset))
                return new[] { ".json", ".csv", ".txt" }.Where(e => File.Exists(file + e)).Select(e => new TextAsset { name = p, text = File.ReadAllText(file + e) }).FirstOrDefault();
            if (type == typeof(AudioClip))
                return File.Exists(file + ".wav") ? new AudioClip { name = p, length = wavLength(File.ReadAllBytes(file + ".wav")) } : null;
            if (!built.ContainsKey(p) && prefabs.ContainsKey(p))
            {
                Engine.asset = true;
                built[p] = Engine.Load(prefabs[p]);
                Engine.asset = false;
            }
            return built.GetValueOrDefault(p);
        }

        /// <summary>Seconds of sound in a RIFF WAVE file: the data chunk's size over the format's bytes a second.</summary>
        static float wavLength(byte[] wav)
        {
            int byteRate = 0;
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                string id = System.Text.Encoding.ASCII.GetString(wav, i, 4);
                if (id == "fmt ")
                    byteRate = BitConverter.ToInt32(wav, i + 16);
                else if (id == "data")
                    return (float)BitConverter.ToInt32(wav, i + 4) / byteRate;
            }
            return 0;
        }
    }

    /// <summary>Plays the clip the host set for a trigger; a clip may end in an event.</summary>
    public class Animator : MonoBehaviour
    {
        internal Dictionary<string, (float length, Action end)> clips = new Dictionary<string, (float, Action)>();
        Action pending;
        float end;

        public void SetTrigger(string name)
        {
            if (clips.TryGetValue(name, out var clip))
            {
                pending = clip.end;
                end = Time.time + clip.length;
            }
        }

        void Update()
        {
            if (pending != null && Time.time >= end - 1e-4f)
            {
                Action a = pending;
                pending = null;
                a();
            }
        }
    }

    /// <summary>The renderer's particles: nothing to draw here.</summary>
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Does nothing, where Unity would emit particles.
        /// </summary>
        public void Play() { }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<(string, LoadSceneMode)> pending = new List<(string, LoadSceneMode)>();

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (scenes.ContainsKey(sceneName))
                pending.Add((sceneName, mode));
            else
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not registered");
        }

        /// <summary>
        /// Loads at the next frame like LoadScene and returns nothing, while Unity returns an
        /// AsyncOperation and loads over several frames.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => LoadScene(sceneName);

        /// <summary>At the start of a frame: a single load destroys every root not kept, then builds the scene.</summary>
        internal static void LoadPending()
        {
            foreach ((string name, LoadSceneMode mode) in pending.ToList())
            {
                pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                    foreach (GameObject go in Engine.roots.Where(g => !g.kept).ToList())
                        Engine.Kill(go);
                Engine.Load(() => { scenes[name](); return 0; });
            }
        }
    }
}
