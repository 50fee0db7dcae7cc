// Stand-in for the LeanTween asset-store package: tweens of size, scale, local position, alpha and
// plain values, with delays, easing and start/complete callbacks, advanced in game time by a hidden
// object's Update as the package does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This stub has only these four curves. The package's LeanTweenType has many more, so code using
/// another ease type will not compile against it.
/// </summary>
public enum LeanTweenType { linear, easeOutQuad, easeInQuad, easeOutBack }

public class LTDescr
{
    internal GameObject target;
    internal float time, elapsed;
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    LeanTweenType ease = LeanTweenType.linear;
    Action onStart, onComplete;
    public float delay;

    public LTDescr setEaseOutQuad() => setEase(LeanTweenType.easeOutQuad);
    public LTDescr setEaseInQuad() => setEase(LeanTweenType.easeInQuad);
    public LTDescr setEaseOutBack() => setEase(LeanTweenType.easeOutBack);
    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
    public LTDescr setDelay(float d) { delay = d; return this; }
    public LTDescr setOnStart(Action a) { onStart = a; return this; }
    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }

    /// <summary>Advances by one frame; the start values are read when the delay is over. True once done.</summary>
    internal bool step()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay - 1e-4f)
            return false;
        if (apply == null)
        {
            apply = begin();
            onStart?.Invoke();
        }
        // A tween of zero or negative time jumps to its end value on its first frame after the
        // delay.
        float p = time <= 0 ? 1 : Math.Min(1, (elapsed - delay) / time + 1e-4f), q = p - 1;
        apply(ease == LeanTweenType.easeOutQuad ? 1 - q * q : ease == LeanTweenType.easeInQuad ? p * p
            : ease == LeanTweenType.easeOutBack ? q * q * (2.70158f * q + 1.70158f) + 1 : p);
        if (p < 1)
            return false;
        onComplete?.Invoke();
        return true;
    }
}

public class LeanTween : MonoBehaviour
{
    static List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    static LTDescr add(GameObject go, float time, Func<Action<float>> begin)
    {
        if (!runner)
        {
            runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
            DontDestroyOnLoad(runner);
            tweens.Clear();
        }
        LTDescr d = new LTDescr { target = go, time = time, begin = begin };
        tweens.Add(d);
        return d;
    }

    static Vector3 lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

    public static LTDescr size(RectTransform rt, Vector2 to, float time) =>
        add(rt.gameObject, time, () => { Vector2 from = rt.sizeDelta; return t => rt.sizeDelta = lerp(from, to, t); });

    public static LTDescr scale(GameObject go, Vector3 to, float time) =>
        add(go, time, () => { Vector3 from = go.transform.localScale; return t => go.transform.localScale = lerp(from, to, t); });

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) =>
        add(go, time, () => { Vector3 from = go.transform.localPosition; return t => go.transform.localPosition = lerp(from, to, t); });

    public static LTDescr moveLocalY(GameObject go, float to, float time) =>
        add(go, time, () =>
        {
            float from = go.transform.localPosition.y;
            return t => go.transform.localPosition = new Vector3(go.transform.localPosition.x, from + (to - from) * t, go.transform.localPosition.z);
        });

    public static LTDescr alpha(RectTransform rt, float to, float time) =>
        add(rt.gameObject, time, () =>
        {
            Graphic g = rt.GetComponent<Graphic>();
            float from = g.color.a;
            return t => g.color = new Color(g.color.r, g.color.g, g.color.b, from + (to - from) * t);
        });

    public static LTDescr value(GameObject go, Action<float> callOnUpdate, float from, float to, float time) =>
        add(go, time, () => t => callOnUpdate(from + (to - from) * t));

    void Update()
    {
        foreach (LTDescr d in tweens.ToList())
            if (!d.target || d.step())
                tweens.Remove(d);
    }
}
