// Stand-in for Unity's devices and services: logging, levels, Resources, PlayerPrefs (a file beside the
// program), audio (a speaker that prints), input (fed by the host), 2D raycasts, bodies, meshes, GUI (a
// renderer that measures and draws nothing), WWW of local PNG files, textures and materials.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            UnityPlayer.Print("[log] " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at English here, while Unity reads the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>Loads at the end of the frame; a later call in the same frame replaces an earlier one.</summary>
        public static void LoadLevel(string name)
        {
            UnityPlayer.s_PendingLevel = name;
        }
    }

    public sealed class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>What the project's Resources folder holds under that path (host set-up).</summary>
        public static void Register(string path, Object asset)
        {
            s_Assets[path] = asset;
        }

        /// <summary>A registered object, else the text file Resources/path.txt beside the program, else null.</summary>
        public static Object Load(string path)
        {
            if (s_Assets.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> result = new List<T>();
            foreach (KeyValuePair<string, Object> pair in s_Assets)
            {
                // Registered assets only, never the text files Load falls back to; a path naming
                // one asset gives an empty array, unlike Unity.
                if (pair.Key.StartsWith(path + "/") && pair.Value is T asset) result.Add(asset);
            }
            return result.ToArray();
        }
    }

    /// <summary>Kept in the file PlayerPrefs.txt in the program's folder: read on first use, written by Save and at exit.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Prefs;

        public static string FilePath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (s_Prefs == null)
                {
                    s_Prefs = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) s_Prefs[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                    }
                    AppDomain.CurrentDomain.ProcessExit += (sender, args) => Save();
                }
                return s_Prefs;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            // Values are all stored as text, so a non-integer string stored under the key makes
            // int.Parse throw, whereas Unity returns defaultValue for a key of another type.
            return Prefs.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Prefs.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Prefs[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Prefs.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Prefs) lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>A speaker that prints what it plays.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying;

        public void Play()
        {
            // isPlaying stays true until Stop, unlike Unity, where it turns false when the clip
            // ends.
            isPlaying = true;
            Print(clip, volume);
        }

        public void Stop()
        {
            if (isPlaying) UnityPlayer.Print("[sound] stop " + (clip ? clip.name : "nothing"));
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            Print(oneShot, volume * volumeScale);
        }

        private void Print(AudioClip played, float atVolume)
        {
            UnityPlayer.Print(string.Format(CultureInfo.InvariantCulture, "[sound] {0} (volume {1:0.00}, pitch {2:0.00})",
                played ? played.name : "nothing", atVolume, pitch));
        }
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>One touch or key at a time, fed by the host for one frame.</summary>
    public static class Input
    {
        internal static Vector2? s_Touch;
        internal static KeyCode s_KeyUp;

        internal static void EndFrame()
        {
            s_Touch = null;
            s_KeyUp = KeyCode.None;
        }

        public static int touchCount
        {
            get { return s_Touch.HasValue ? 1 : 0; }
        }

        public static Touch[] touches
        {
            get { return s_Touch.HasValue ? new[] { GetTouch(0) } : new Touch[0]; }
        }

        public static Touch GetTouch(int index)
        {
            // Ignores the index and always reports Began, even for a finger held across frames,
            // unlike Unity's Moved, Stationary and Ended phases.
            return new Touch { phase = TouchPhase.Began, position = s_Touch.Value };
        }

        public static Vector3 mousePosition
        {
            get { return s_Touch ?? Vector2.zero; }
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return key != KeyCode.None && s_KeyUp == key;
        }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            // The first Camera found, whatever its tag, unlike Unity, which wants the MainCamera
            // tag.
            get { return (Camera)Object.FindObjectOfType(typeof(Camera)); }
        }

        /// <summary>Screen and world points are the same here.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>The first active box that holds the point (a ray with no length).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (BoxCollider2D box in Object.FindObjectsOfType(typeof(BoxCollider2D)))
            {
                Vector3 centre = box.transform.position;
                // Ignores direction and the box's offset, rotation and scale, unlike Unity.
                if (box.enabled && Math.Abs(origin.x - centre.x) <= box.size.x / 2 && Math.Abs(origin.y - centre.y) <= box.size.y / 2)
                {
                    return new RaycastHit2D { collider = box };
                }
            }
            return new RaycastHit2D();
        }
    }

    /// <summary>Moves by its velocity each frame unless kinematic; nothing else acts on it.</summary>
    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;

        public void AddForce(Vector3 force)
        {
            // Adds the force to velocity unscaled by mass or time step, unlike Unity's default
            // ForceMode.Force.
            velocity += force;
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices;
        public Color[] colors;
        public Color32[] colors32;
        public Vector2[] uv;
    }

    public sealed class SkinnedMeshRenderer : Component
    {
        public Mesh sharedMesh;
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    /// <summary>Measures text as a fixed-width font would: each character half the font size wide.</summary>
    public class GUIStyle
    {
        public int fontSize = 20;

        public Vector2 CalcSize(GUIContent content)
        {
            return new Vector2(content.text.Length * fontSize / 2f, fontSize);
        }
    }

    public static class GUI
    {
        /// <summary>Nothing is drawn here.</summary>
        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Never null here, unlike Unity for a shader it cannot find.
            return new Shader { name = name };
        }
    }

    public sealed class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    /// <summary>Reads local files only: a PNG's texture has the file's size; anything else gives Unity's 8×8 error texture.</summary>
    public sealed class WWW
    {
        public readonly Texture2D texture;
        public readonly bool isDone = true;

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            byte[] head = new byte[24];
            if (File.Exists(path))
            {
                using (FileStream file = File.OpenRead(path)) file.ReadExactly(head, 0, Math.Min(24, (int)file.Length));
            }
            bool png = head[1] == 'P' && head[2] == 'N' && head[3] == 'G';
            texture = png ? new Texture2D(BigEndian(head, 16), BigEndian(head, 20)) : new Texture2D(8, 8);
        }

        private static int BigEndian(byte[] b, int at)
        {
            return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in m_Listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
