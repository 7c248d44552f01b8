// Stand-in for the iTween plugin: only ValueTo on floats, Hash and Stop, as ScrollRectCtrl calls them.
// A tween is a component on the target GameObject, run by the player loop's Update, which sends its
// callbacks by method name (SendMessage, public or private) and removes itself at the end.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutQuad
    }

    Hashtable args;
    float from;
    float to;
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
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
        if (args.Contains("speed"))
            tween.duration = Math.Abs(tween.to - tween.from) / Convert.ToSingle(args["speed"]);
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
        Callback("onupdate", from + (to - from) * Ease(t));
        if (t >= 1f && !stopped)
        {
            stopped = true;
            Callback("oncomplete", null);
            Destroy(this);
        }
    }

    float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            default:
                return t;
        }
    }

    // Sends args[key] (a method name) to args[key + "target"] or this object, with the value, or
    // with args[key + "params"] when given.
    void Callback(string key, object value)
    {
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
