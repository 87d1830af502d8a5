// Stand-in for NGUI's tweens: UITweener moves a value from `from` to `to` over its duration while
// enabled (once, looping or ping-pong); TweenAlpha, TweenScale and TweenPosition, and their Begin.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1;
    public float delay;
    float factor, wait = -1;
    int direction = 1;


    void Update()
    {
        if (wait < 0) wait = delay;
        if (wait > 0) { wait -= Time.deltaTime; return; }
        // Progress here is linear in time; NGUI's UITweener shapes it with its method and
        // animation curve, so eased tweens run linearly in this stub.
        factor += direction * (duration > 0 ? Time.deltaTime / duration : 1);
        if (style == Style.Once && factor >= 1) { factor = 1; Apply(1); enabled = false; return; }
        if (style == Style.Loop && factor > 1) factor -= 1;
        if (style == Style.PingPong && (factor > 1 || factor < 0))
        {
            factor = factor > 1 ? 2 - factor : -factor;
            direction = -direction;
        }
        Apply(factor);
    }

    public void ResetToBeginning()
    {
        factor = 0;
        direction = 1;
        wait = -1;
        Apply(0);
    }

    protected abstract void Apply(float f);

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null) tween = go.AddComponent<T>();
        tween.style = Style.Once;
        tween.duration = duration;
        tween.delay = 0;
        tween.ResetState();
        tween.enabled = true;
        return tween;
    }
    /// <summary>A tween begun with no duration takes its end value at once.</summary>
    protected void EndIfInstant()
    {
        if (duration <= 0) { Apply(1); enabled = false; }
    }
    void ResetState() { factor = 0; direction = 1; wait = -1; }
}

public class TweenAlpha : UITweener
{
    public float from = 1, to = 1;

    public float value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            UIPanel p = GetComponent<UIPanel>();
            if (p != null) return p.alpha;
            SpriteRenderer s = GetComponent<SpriteRenderer>();
            return s != null ? s.color.a : 1;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            UIPanel p = GetComponent<UIPanel>();
            SpriteRenderer s = GetComponent<SpriteRenderer>();
            if (w != null) w.alpha = value;
            else if (p != null) p.alpha = value;
            else if (s != null) s.color = new Color(s.color.r, s.color.g, s.color.b, value);
        }
    }

    protected override void Apply(float f) { value = from + (to - from) * f; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha t = Begin<TweenAlpha>(go, duration);
        t.from = t.value;
        t.to = alpha;
        t.EndIfInstant();
        return t;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void Apply(float f) { transform.localScale = from + (to - from) * f; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale t = Begin<TweenScale>(go, duration);
        t.from = go.transform.localScale;
        t.to = scale;
        t.EndIfInstant();
        return t;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void Apply(float f) { transform.localPosition = from + (to - from) * f; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition t = Begin<TweenPosition>(go, duration);
        t.from = go.transform.localPosition;
        t.to = pos;
        t.EndIfInstant();
        return t;
    }
}
