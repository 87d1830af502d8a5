// Stand-in for the iTween plug-in: MoveTo and ValueTo run over frames by time or speed, in world or
// local space, with easing, then send their onupdate and oncomplete messages by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutExpo, linear, easeInOutQuart }

    string kind;
    Hashtable args;
    Vector3 fromPos, toPos;
    float fromValue, toValue, time, delay, elapsed;
    bool local, begun;
    EaseType ease = EaseType.easeOutExpo;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        // An odd trailing argument is dropped silently, whereas iTween's Hash logs an error and
        // returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) DestroyImmediate(t);
    }

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        foreach (iTween old in target.GetComponents<iTween>()) if (old.kind == kind) DestroyImmediate(old);
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        t.local = args.ContainsKey("islocal") && (bool)args["islocal"];
        if (args.ContainsKey("easetype")) t.ease = (EaseType)args["easetype"];
        t.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
    }

    void Begin()
    {
        begun = true;
        if (kind == "move")
        {
            fromPos = local ? transform.localPosition : transform.position;
            // Only a Vector3 position works here, whereas iTween's MoveTo also accepts a Transform
            // as its position.
            toPos = (Vector3)args["position"];
        }
        else
        {
            fromValue = Convert.ToSingle(args["from"]);
            toValue = Convert.ToSingle(args["to"]);
        }
        if (args.ContainsKey("speed"))
        {
            float distance = kind == "move" ? Vector3.Distance(fromPos, toPos) : Math.Abs(toValue - fromValue);
            time = distance / Convert.ToSingle(args["speed"]);
        }
        else time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
    }

    void Update()
    {
        if (delay > 0) { delay -= Time.deltaTime; return; }
        if (!begun) Begin(); else elapsed += Time.deltaTime;
        float p = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
        float e = Ease(p);
        if (kind == "move")
        {
            Vector3 pos = fromPos + (toPos - fromPos) * e;
            if (local) transform.localPosition = pos; else transform.position = pos;
        }
        else Message("onupdate", fromValue + (toValue - fromValue) * e);
        if (p >= 1)
        {
            DestroyImmediate(this);
            Message("oncomplete", args.ContainsKey("oncompleteparams") ? args["oncompleteparams"] : null);
        }
    }

    void Message(string key, object value)
    {
        if (!args.ContainsKey(key)) return;
        GameObject target = args.ContainsKey(key + "target") ? (GameObject)args[key + "target"] : gameObject;
        if (target != null) target.SendMessage((string)args[key], value, SendMessageOptions.DontRequireReceiver);
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.linear: return t;
            case EaseType.easeInOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 4) / 2;
            default: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
        }
    }
}
