// Stand-in for the Unity engine: its plain types, and the phone's sound device, storage and sensors.
using System;
using System.Collections.Generic;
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

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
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

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    /// <summary>
    /// Kept as Euler angles, which is all the game sets.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => default;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// A blank placeholder that has only its name.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// The sound device: Play prints a line naming the clip.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            // A clip that is null throws here, where Unity only logs a warning and plays nothing.
            Console.WriteLine("sound: " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class ParticleSystem : Component
    {
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// The maximum is excluded.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        /// <summary>
        /// Both ends are included.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * random.Next(1000001) / 1000000f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 whatever the display, where Unity reports the real screen width.
        /// </summary>
        public static int width = 1080;
    }

    public static class Application
    {
        public static void Quit()
        {
            // Only sets a flag for Engine; unlike Unity, nothing is closed here.
            Engine.quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only prints the link, where Unity hands it to the system to open.
            Console.WriteLine("open: " + url);
        }
    }

    /// <summary>
    /// The phone's sensors and buttons, whose state the player sets.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<string> held = new HashSet<string>();
        private static readonly HashSet<string> pressed = new HashSet<string>();

        public static Vector3 acceleration;

        public static bool GetButton(string buttonName)
        {
            return held.Contains(buttonName);
        }

        /// <summary>
        /// True only in the first frame after the button went down.
        /// </summary>
        public static bool GetButtonDown(string buttonName)
        {
            return pressed.Contains(buttonName);
        }

        /// <summary>
        /// A phone has no keyboard axis.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            // The axis name is ignored and 0 is always returned, where Unity reads the axis and
            // throws for a name that is not set up.
            return 0;
        }

        public static void SetButton(string buttonName, bool down)
        {
            if (down)
            {
                if (held.Add(buttonName))
                {
                    pressed.Add(buttonName);
                }
            }
            else
            {
                held.Remove(buttonName);
            }
        }

        internal static void EndFrame()
        {
            pressed.Clear();
        }

        internal static void Release()
        {
            held.Clear();
            pressed.Clear();
            acceleration = new Vector3();
        }
    }

    /// <summary>
    /// The phone's storage: kept in the file playerprefs in the current folder, a line a key.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string file = "playerprefs";
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue("int " + key, out var value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set("int " + key, value.ToString());
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue("string " + key, out var value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set("string " + key, value);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey("int " + key) || Values.ContainsKey("string " + key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // The whole file is rewritten on every change, where Unity writes to disk only on
            // PlayerPrefs.Save or when the application quits.
            Save();
        }

        private static void Save()
        {
            File.WriteAllLines(file, Values.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }
}
