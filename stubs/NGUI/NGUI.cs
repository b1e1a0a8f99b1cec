// Stand-in for the NGUI user-interface library: widgets that hold what they show, buttons and a scroll bar
// that run their EventDelegates, a grid, fonts, Localization from the text resource, NGUITools, and tweens
// that run over frame time (Time.deltaTime). Nothing is drawn: the host prints what the widgets hold.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume = 1f;
    private static AudioSource s_Source;

    public static AudioSource PlaySound(AudioClip clip)
    {
        return PlaySound(clip, 1f);
    }

    /// <summary>Plays through one shared AudioSource; nothing when there is no clip or the volume comes to 0.01 or less.</summary>
    public static AudioSource PlaySound(AudioClip clip, float volume)
    {
        volume *= soundVolume;
        if (clip == null || volume <= 0.01f) return null;
        if (!s_Source)
        {
            GameObject go = new GameObject("NGUI Sound");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Source = go.AddComponent<AudioSource>();
        }
        s_Source.pitch = 1f;
        s_Source.PlayOneShot(clip, volume);
        return s_Source;
    }

    /// <summary>A copy of the prefab under the parent.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return (GameObject)UnityEngine.Object.Instantiate(prefab, parent.transform);
    }
}

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    private Callback m_Callback;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public EventDelegate(Callback call)
    {
        m_Callback = call;
        target = call.Target as MonoBehaviour;
        methodName = call.Method.Name;
    }

    private EventDelegate()
    {
    }

    public void Execute()
    {
        if (m_Callback == null && target)
        {
            MethodInfo method = null;
            for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
            {
                method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            m_Callback = (Callback)method.CreateDelegate(typeof(Callback), target);
        }
        if (m_Callback != null) m_Callback();
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        list.Add(new EventDelegate(callback));
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray()) del.Execute();
    }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UI2DSprite : UIWidget
{
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Material material;
    public int width;
    public int height;

    /// <summary>Takes the size of the texture shown.</summary>
    public void MakePixelPerfect()
    {
        Texture shown = material != null && material.mainTexture != null ? material.mainTexture : mainTexture;
        if (shown == null) return;
        width = shown.width;
        height = shown.height;
    }
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public string normalSprite = "";
    public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class UIScrollBar : MonoBehaviour
{
    [SerializeField] private float m_Value;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>A change runs onChange.</summary>
    public float value
    {
        get { return m_Value; }
        set
        {
            // Any value is stored as given. NGUI's scroll bar, by contrast, clamps the value to
            // 0..1 before comparing it.
            if (m_Value == value) return;
            m_Value = value;
            EventDelegate.Execute(onChange);
        }
    }
}

/// <summary>Lays its children out in a column, cellHeight apart.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellHeight = 120f;

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform child in transform) list.Add(child);
        return list;
    }

    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(0f, -i * cellHeight, 0f);
    }
}

public class UIFont : MonoBehaviour
{
    public UIFont replacement;
}

/// <summary>Texts from the text resource "Localization": CSV, a header "KEY,language,…" then one key a line.</summary>
public static class Localization
{
    private static string s_Language;
    private static readonly Dictionary<string, string> s_Texts = new Dictionary<string, string>();

    public static string language
    {
        get { return s_Language; }
        set
        {
            s_Language = value;
            s_Texts.Clear();
            TextAsset asset = Resources.Load<TextAsset>("Localization");
            string[] lines = asset.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            int column = Array.IndexOf(lines[0].Split(','), value);
            for (int i = 1; i < lines.Length && column > 0; i++)
            {
                // Cells are split on every comma, so a quoted cell holding a comma is cut apart.
                // NGUI's CSV reader, by contrast, keeps quoted commas inside the cell.
                string[] cells = lines[i].Split(',');
                if (cells.Length > column) s_Texts[cells[0]] = cells[column];
            }
        }
    }

    /// <summary>The text in the current language, or the key itself when there is none.</summary>
    public static string Get(string key)
    {
        return s_Texts.TryGetValue(key, out string text) ? text : key;
    }
}

/// <summary>Runs from "from" (0) to "to" (1) over duration seconds of Time.deltaTime while enabled.</summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut
    }

    public Style style = Style.Once;
    public Method method = Method.Linear;
    public float duration = 1f;
    /// <summary>Run once when a Once tween reaches its end, then emptied.</summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float m_Factor;
    private float m_Direction = 1f;

    public void SetOnFinished(EventDelegate del)
    {
        onFinished.Clear();
        onFinished.Add(del);
    }

    public void ResetToBeginning()
    {
        m_Factor = m_Direction > 0f ? 0f : 1f;
    }

    public void Play(bool forward)
    {
        m_Direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    private void Update()
    {
        // This always uses scaled frame time, whereas NGUI's tweeners ignore the time scale by
        // default.
        m_Factor += duration > 0f ? m_Direction * Time.deltaTime / duration : m_Direction;
        if (style == Style.Loop && m_Factor > 1f) m_Factor -= 1f;
        if (style == Style.PingPong && (m_Factor > 1f || m_Factor < 0f))
        {
            m_Factor = m_Factor > 1f ? 2f - m_Factor : -m_Factor;
            m_Direction = -m_Direction;
        }
        bool finished = style == Style.Once && (m_Factor >= 1f || m_Factor <= 0f);
        m_Factor = Math.Clamp(m_Factor, 0f, 1f);
        float t = method == Method.EaseIn ? m_Factor * m_Factor : method == Method.EaseOut ? 1f - (1f - m_Factor) * (1f - m_Factor) : m_Factor;
        Sample(t);
        if (finished)
        {
            enabled = false;
            List<EventDelegate> finishedList = new List<EventDelegate>(onFinished);
            // Every delegate is dropped after one run. NGUI, by contrast, removes only delegates
            // marked one-shot and keeps the rest for the next finish.
            onFinished.Clear();
            EventDelegate.Execute(finishedList);
        }
    }

    protected abstract void Sample(float t);

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween.m_Direction = 1f;
        tween.ResetToBeginning();
        // Even a zero duration waits for the next Update here. NGUI's Begin, by contrast, samples
        // the end at once and disables the tween.
        tween.enabled = true;
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t)
    {
        transform.localPosition = Vector3.Lerp(from, to, t);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        return tween;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t)
    {
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, t));
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float t)
    {
        GetComponent<UIWidget>().alpha = from + (to - from) * t;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        tween.from = go.GetComponent<UIWidget>().alpha;
        tween.to = alpha;
        return tween;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void Sample(float t)
    {
        GetComponent<UIWidget>().color = Color.Lerp(from, to, t);
    }
}
