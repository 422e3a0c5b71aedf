// Stand-in for the NGUI interface toolkit: widgets, NGUITools, tweens, EventDelegate and
// Localization, a plain version for running the game's scripts off-engine.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public bool isAnchored;

    /// <summary>
    /// Does nothing in this stub, unlike NGUI, where it resets the widget's anchors and recomputes
    /// its placement.
    /// </summary>
    public void ResetAndUpdateAnchors()
    {
    }

    public virtual void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    public string text;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;

    /// <summary>Sizes the widget to its texture.</summary>
    public override void MakePixelPerfect()
    {
        if (mainTexture != null)
        {
            width = mainTexture.width;
            height = mainTexture.height;
        }
    }
}

public static class NGUITools
{
    public static void SetActiveSelf(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;
    readonly bool oneShot;

    EventDelegate(Callback callback, bool oneShot)
    {
        this.callback = callback;
        this.oneShot = oneShot;
    }

    public static void Set(List<EventDelegate> list, Callback callback, bool oneShot = false)
    {
        list.Clear();
        list.Add(new EventDelegate(callback, oneShot));
    }

    /// <summary>Runs a copy of the list, so a callback may change the list itself.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        foreach (var del in list.ToArray())
        {
            if (del.oneShot)
            {
                list.Remove(del);
            }
            del.callback();
        }
    }
}

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// Only three curves exist in this stub; NGUI also offers EaseInOut and bounce methods.
    /// </summary>
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
    }

    public Method method = Method.Linear;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    internal float factor;

    /// <summary>Moves the value; at the end it switches itself off first, then runs onFinished.</summary>
    public void Update()
    {
        factor = duration > 0f ? Math.Min(1f, factor + Time.deltaTime / duration) : 1f;
        // EaseIn and EaseOut are plain quadratics here (factor 0.5 gives 0.25 and 0.75), unlike
        // NGUI, which shapes them with sine curves.
        float f = method == Method.EaseIn ? factor * factor : method == Method.EaseOut ? 1f - (1f - factor) * (1f - factor) : factor;
        OnUpdate(f);
        if (factor >= 1f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void OnUpdate(float f);
}

/// <summary>A tween of one Vector3 of the transform, from the value it had at Begin.</summary>
public abstract class Vector3Tweener : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected abstract Vector3 value { get; set; }

    protected override void OnUpdate(float f)
    {
        value = new Vector3(from.x + (to.x - from.x) * f, from.y + (to.y - from.y) * f, from.z + (to.z - from.z) * f);
    }

    protected static T Begin<T>(GameObject go, float duration, Vector3 to) where T : Vector3Tweener, new()
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween.factor = 0f;
        tween.enabled = true;
        tween.from = tween.value;
        tween.to = to;
        return tween;
    }
}

public class TweenPosition : Vector3Tweener
{
    protected override Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return Begin<TweenPosition>(go, duration, pos);
    }
}

public class TweenScale : Vector3Tweener
{
    protected override Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        return Begin<TweenScale>(go, duration, scale);
    }
}

/// <summary>Texts from Resources/Localization.txt: a header "KEY,Language,..." and a line a key.</summary>
public static class Localization
{
    public static string language = "English";
    static string[] languages;
    static Dictionary<string, string[]> texts;

    public static string Get(string key)
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string[]>();
            string[] lines = Resources.Load<TextAsset>("Localization").text.Split('\n');
            languages = lines[0].Trim().Split(',');
            foreach (string line in lines)
            {
                string[] cells = line.Trim().Split(',');
                texts[cells[0]] = cells;
            }
        }
        string[] row;
        int column = Array.IndexOf(languages, language);
        return texts.TryGetValue(key, out row) && column > 0 && column < row.Length ? row[column] : key;
    }
}
