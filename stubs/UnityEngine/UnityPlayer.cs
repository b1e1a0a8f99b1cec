// Stand-in for the Unity player: the frame loop, messages by name, scene loading, destroying, Instantiate's
// cloning and coroutines. UnityPlayer itself is what a host (example/, tests) calls to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class UnityPlayer
    {
        public const float FRAME_TIME = 1f / 30f;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static int s_BuildingAssets;
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        internal static string s_PendingLevel;

        /// <summary>Where logs, sounds and errors go; the console unless a host or test says otherwise.</summary>
        public static Action<string> Output = Console.WriteLine;

        public static void Print(string line)
        {
            Output(line);
        }

        /// <summary>What building the named scene makes (Unity's scene file).</summary>
        public static void RegisterScene(string sceneName, Action build)
        {
            s_Scenes[sceneName] = build;
        }

        /// <summary>Objects made inside build are assets (prefabs): no messages, not in the scene.</summary>
        public static T Asset<T>(Func<T> build)
        {
            s_BuildingAssets++;
            try { return build(); }
            finally { s_BuildingAssets--; }
        }

        /// <summary>Destroys every object not kept across loads, then builds the scene.</summary>
        public static void LoadScene(string sceneName)
        {
            s_PendingLevel = null;
            foreach (GameObject go in LiveObjects())
            {
                if (ReferenceEquals(go.transform.parent, null) && !go.m_KeepOnLoad) DestroyNow(go);
            }
            s_Scenes[sceneName]();
        }

        /// <summary>Runs frames for that many seconds of real time, 30 a second.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FRAME_TIME - 0.001f); i > 0; i--) Frame(FRAME_TIME);
        }

        /// <summary>One frame: Start, FixedUpdate (and bodies), Update, coroutines, OnGUI, destroys, a level load.</summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            foreach (MonoBehaviour mb in Behaviours(false))
            {
                if (!mb.m_Started && IsRunning(mb))
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, at the frame's own deltaTime, whereas
            // Unity runs it on a fixed time step, zero or more times per frame.
            SendAll("FixedUpdate");
            foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
            {
                // Bodies move only by their velocity, with no gravity, drag or collisions, unlike
                // a Unity Rigidbody with gravity on.
                if (!body.isKinematic) body.transform.localPosition += body.velocity * Time.deltaTime;
            }
            SendAll("Update");
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (!coroutine.m_Owner || !coroutine.m_Owner.gameObject.activeInHierarchy) s_Coroutines.Remove(coroutine);
                else if (coroutine.IsReady()) coroutine.Step();
            }
            SendAll("OnGUI");
            Input.EndFrame();
            foreach (Object obj in s_PendingDestroy.ToArray()) DestroyNow(obj);
            s_PendingDestroy.Clear();
            if (s_PendingLevel != null) LoadScene(s_PendingLevel);
        }

        /// <summary>A finger on the screen at that point, for the next frame.</summary>
        public static void Touch(Vector2 position)
        {
            Input.s_Touch = position;
        }

        /// <summary>A key released in the next frame.</summary>
        public static void KeyUp(KeyCode key)
        {
            Input.s_KeyUp = key;
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours(true)) Send(mb, "OnApplicationPause", paused);
        }

        internal static List<GameObject> LiveObjects()
        {
            s_Objects.RemoveAll(go => go.m_Destroyed);
            return new List<GameObject>(s_Objects);
        }

        private static List<MonoBehaviour> Behaviours(bool startedOnly)
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && (!startedOnly || mb.m_Started)) result.Add(mb);
                }
            }
            return result;
        }

        private static bool IsRunning(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy;
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours(true))
            {
                if (IsRunning(mb)) Send(mb, message);
            }
        }

        /// <summary>Calls the script's method of that name, private ones of base classes too; an exception is logged, as Unity does.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + message;
            if (!s_Methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null,
                        args.Length == 0 ? Type.EmptyTypes : new[] { typeof(bool) }, null);
                }
                s_Methods[key] = method;
            }
            if (method == null) return;
            try
            {
                // A Start declared to return IEnumerator is only called here, which makes its
                // iterator without running its body, whereas Unity runs such a Start as a
                // coroutine.
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        public static void LogException(Exception e)
        {
            // Only the first stack frame is printed, where Unity logs the whole trace.
            string where = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Print("[exception] " + e.GetType().Name + ": " + e.Message + " " + where);
        }

        /// <summary>Awake on first activation, then OnEnable when enabled.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.m_IsAsset) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (active) Wake(c);
                else if (c is MonoBehaviour mb && mb.m_Awoken && mb.m_Enabled) Send(mb, "OnDisable");
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.m_ActiveSelf) ActivationChanged(child.gameObject, active);
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj) s_PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    if (mb.m_Enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                return;
            }
            if (go.activeInHierarchy) ActivationChanged(go, false);
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            foreach (Component c in go.m_Components)
            {
                if (c is MonoBehaviour mb && mb.m_Awoken) Send(mb, "OnDestroy");
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            if (!ReferenceEquals(go.transform.parent, null)) go.transform.parent.m_Children.Remove(go.transform);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        private readonly IEnumerator m_Routine;
        private float m_ResumeTime;
        private int m_StepFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal bool IsReady()
        {
            object current = m_Routine.Current;
            if (current is WWW www) return www.isDone;
            // Any yielded value other than WWW or WaitForSeconds, a Coroutine included, waits only
            // until the next frame, whereas Unity waits for a yielded Coroutine to finish.
            return Time.frameCount > m_StepFrame && Time.time >= m_ResumeTime;
        }

        internal void Step()
        {
            m_StepFrame = Time.frameCount;
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                UnityPlayer.LogException(e);
                more = false;
            }
            if (!more)
            {
                UnityPlayer.s_Coroutines.Remove(this);
                return;
            }
            WaitForSeconds wait = m_Routine.Current as WaitForSeconds;
            m_ResumeTime = wait == null ? Time.time : Time.time + wait.m_Seconds;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// Instantiate: copies a whole hierarchy as Unity does. Public and [SerializeField] fields are copied;
    /// references to objects inside the copied hierarchy point at their copies; [Serializable] objects and
    /// lists and arrays of them are copied the same way. The copy's activeSelf is the original's.
    /// </summary>
    internal static class Cloner
    {
        private static readonly object SKIP = new object();

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from) CopyFields(from, pair.Value, map, typeof(Component));
            }
            if (parent != null) copy.transform.SetParentQuietly(parent);
            if (copy.activeInHierarchy) UnityPlayer.ActivationChanged(copy, true);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform)
            {
                CopyTree(child.gameObject, map).transform.SetParentQuietly(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type stop)
        {
            for (Type t = from.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    object value = CopyValue(f.GetValue(from), map);
                    if (value != SKIP) f.SetValue(to, value);
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object obj) return map.TryGetValue(obj, out Object copy) ? copy : obj;
            if (value is Delegate) return SKIP;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) result.Add(CopyValue(item, map));
                return result;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false)) return SKIP;
            object copied = Activator.CreateInstance(type, true);
            CopyFields(value, copied, map, typeof(object));
            return copied;
        }
    }
}
