// Stand-in for the rest of the Unity engine that the scripts call (UnityEngine): vectors, time,
// input, logging, saved values, assets, audio, scenes and the Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>
    /// A rotation about z only, as all the scripts' rotations are: it holds that angle in degrees.
    /// </summary>
    public struct Quaternion
    {
        internal readonly float angle;

        internal Quaternion(float angle)
        {
            this.angle = angle;
        }

        public static Quaternion identity => new Quaternion(0);

        public Vector3 eulerAngles => new Vector3(0, 0, (angle % 360 + 360) % 360);
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);

        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        internal static double now;
        internal static int frameCount;

        public static float time => (float)now;

        public static float deltaTime => Host.FrameTime;
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        internal static bool mouseDown;
        internal static KeyCode key;

        /// <summary>
        /// Always 0 here, so no touch ever arrives, unlike Unity, which counts the touches
        /// currently on the screen.
        /// </summary>
        public static int touchCount => 0;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetKeyDown(KeyCode code) => key == code && code != KeyCode.None;
    }

    public sealed class Camera
    {
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString());

        /// <summary>
        /// Adds a [warning] prefix to the printed line, where Unity marks the log entry's type
        /// instead.
        /// </summary>
        public static void LogWarning(object message) => Host.Print("[warning] " + message);

        public static void LogError(object message) => Host.Print("[error] " + message);
    }

    public static class Application
    {
        public static string persistentDataPath => Host.PersistentDataPath;

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Only sets the host's Quitting flag, unlike Unity, where the player closes.
        /// </summary>
        public static void Quit() => Host.Quitting = true;
    }

    /// <summary>
    /// Saved values, kept in one file under persistentDataPath and written whenever one is set.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => HasKey(key) ? int.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) => HasKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public class Sprite : Object
    {
    }

    /// <summary>
    /// Loads from the Resources folder beside the program: "UIAtlas" is a folder of sprites,
    /// "Audio/NAME" a WAV file.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(U2D.SpriteAtlas) && Directory.Exists(full))
            {
                return new U2D.SpriteAtlas(full) as T;
            }
            if (typeof(T) == typeof(AudioClip) && File.Exists(full + ".wav"))
            {
                return new AudioClip(full + ".wav") as T;
            }
            return null;
        }
    }

    public sealed class AudioClip : Object
    {
        public readonly float length;

        internal AudioClip(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
            byte[] wav = File.ReadAllBytes(file);
            int byteRate = BitConverter.ToInt32(wav, 28);
            for (int chunk = 12; chunk + 8 <= wav.Length; chunk += 8 + BitConverter.ToInt32(wav, chunk + 4))
            {
                if (wav[chunk] == 'd' && wav[chunk + 1] == 'a' && wav[chunk + 2] == 't' && wav[chunk + 3] == 'a')
                {
                    length = (float)BitConverter.ToInt32(wav, chunk + 4) / byteRate;
                }
            }
        }
    }

    public sealed class AudioMixerGroup : Object
    {
    }

    /// <summary>
    /// There is no sound device: each sound that Play or PlayOneShot starts is printed at the end of
    /// its frame, with its source's volume then.
    /// </summary>
    public sealed class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public float spatialBlend;
        public float minDistance = 1;
        public AudioMixerGroup outputAudioMixerGroup;

        public void Play() => Host.PlaySound(this, clip, loop);

        public void PlayOneShot(AudioClip oneShot) => Host.PlaySound(this, oneShot, false);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal double resumeAt;
        internal int yieldedFrame;
        internal bool stopped;
    }

    public class AndroidJavaObject : System.IDisposable
    {
        internal readonly string javaName;

        internal AndroidJavaObject(string javaName)
        {
            this.javaName = javaName;
        }

        public void Call(string methodName, params object[] args)
        {
            // Prints the call as a line instead of invoking the Java method as Unity does. The
            // arguments appear through their ToString.
            Host.Print("[java] " + javaName + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        // No Java reference is held here, so there is nothing to release.
        public void Dispose()
        {
        }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        /// <summary>
        /// Reads no Java field, unlike Unity. It returns a new object named by the class name, a
        /// dot and the field name. The cast fails for any T other than AndroidJavaObject itself.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject => (T)new AndroidJavaObject(javaName + "." + fieldName);
    }
}

namespace UnityEngine.U2D
{
    public sealed class SpriteAtlas : Object
    {
        readonly string folder;

        internal SpriteAtlas(string folder)
        {
            this.folder = folder;
        }

        public Sprite GetSprite(string name) => File.Exists(Path.Combine(folder, name + ".png")) ? new Sprite { name = name } : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
    }
}
