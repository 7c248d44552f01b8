// Stand-in for the iTween plugin: only ValueTo on floats and Vector3s, Hash and Stop, as the project
// calls them. A tween is a component on the target GameObject, run by the player loop's Update, which
// sends its callbacks by method name (SendMessage, public or private) or calls them as delegates (with
// the value, and the "userdata" value for a two-argument one), and removes itself at the end.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutQuad,
        easeInOutQuart
    }

    Hashtable args;
    object from;
    object to;
    float duration;
    float elapsed;
    EaseType easeType;
    bool ignoreTimeScale;
    bool started;
    bool stopped;

    /// <summary>Pairs of key and value into a table: "time", 1f, "easetype", ... .</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>
    /// Runs a value from "from" to "to" over "time" seconds (or at "speed" units a second),
    /// handing each value to the "onupdate" method.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.from = args["from"] is Vector3 ? args["from"] : Convert.ToSingle(args["from"]);
        tween.to = args["to"] is Vector3 ? args["to"] : Convert.ToSingle(args["to"]);
        if (args.Contains("speed"))
            tween.duration = Math.Abs(Convert.ToSingle(tween.to) - Convert.ToSingle(tween.from)) / Convert.ToSingle(args["speed"]);
        else
            tween.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
    }

    /// <summary>Stops every tween on the object at once, without its complete callback.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.stopped = true;
            Destroy(tween);
        }
    }

    void Update()
    {
        if (stopped)
            return;
        if (!started)
        {
            started = true;
            Callback("onstart", null);
            if (stopped)
                return;
        }
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
        Callback("onupdate", Value(Ease(t)));
        if (t >= 1f && !stopped)
        {
            stopped = true;
            Callback("oncomplete", null, Value(1f));
            Destroy(this);
        }
    }

    object Value(float eased)
    {
        if (from is Vector3)
            return Vector3.LerpUnclamped((Vector3)from, (Vector3)to, eased);
        return (float)from + ((float)to - (float)from) * eased;
    }

    float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuart:
                return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (1f - t) * (1f - t) * (1f - t) * (1f - t);
            default:
                return t;
        }
    }

    // Sends args[key] (a method name) to args[key + "target"] or this object, with the value, or
    // with args[key + "params"] when given; a delegate gets the value (or delegateValue).
    void Callback(string key, object value, object delegateValue = null)
    {
        Delegate call = args[key] as Delegate;
        if (call != null)
        {
            object v = value ?? delegateValue;
            if (call.Method.GetParameters().Length == 2)
                call.DynamicInvoke(v, args["userdata"]);
            else
                call.DynamicInvoke(v);
            return;
        }
        string method = args[key] as string;
        if (method == null)
            return;
        GameObject receiver = args[key + "target"] as GameObject ?? gameObject;
        if (args.Contains(key + "params"))
            value = args[key + "params"];
        if (value == null)
            receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        else
            receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }
}
