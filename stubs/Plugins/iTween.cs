// Stand-in for the iTween plugin: only ValueTo on floats and Vector3s, MoveTo (world position, by "x",
// "y", "z"), ScaleTo (local scale, by "scale"), Hash and Stop, with the ease and loop types the project
// names. A tween is a component on the target GameObject, run by the player loop's Update, which sends
// its callbacks by method name (SendMessage, public or private) or calls them as delegates (with the
// value, and the "userdata" value for a two-argument one), and removes itself at the end; a pingPong
// tween runs there and back for ever.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutQuad,
        easeOutQuart,
        easeInOutQuart,
        easeOutElastic
    }

    public enum LoopType
    {
        none,
        pingPong
    }

    enum Kind { Value, Move, Scale }

    Hashtable args;
    object from;
    object to;
    float duration;
    float elapsed;
    EaseType easeType;
    LoopType loopType;
    Kind kind;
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
        Launch(target, args, Kind.Value,
            args["from"] is Vector3 ? args["from"] : Convert.ToSingle(args["from"]),
            args["to"] is Vector3 ? args["to"] : Convert.ToSingle(args["to"]));
    }

    /// <summary>Moves the world position to the given "x", "y" and "z" (the others stay).</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3 from = target.transform.position;
        Launch(target, args, Kind.Move, from, Axes(from, args));
    }

    /// <summary>Scales the local scale to "scale" (or the given "x", "y" and "z").</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Vector3 from = target.transform.localScale;
        Launch(target, args, Kind.Scale, from, args.Contains("scale") ? (Vector3)args["scale"] : Axes(from, args));
    }

    static Vector3 Axes(Vector3 v, Hashtable args)
    {
        if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
        if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
        if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
        return v;
    }

    static void Launch(GameObject target, Hashtable args, Kind kind, object from, object to)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.kind = kind;
        tween.from = from;
        tween.to = to;
        if (args.Contains("speed"))
            tween.duration = Math.Abs(Convert.ToSingle(tween.to) - Convert.ToSingle(tween.from)) / Convert.ToSingle(args["speed"]);
        else
            tween.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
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
        if (loopType == LoopType.pingPong && duration > 0f)
        {
            // Out and back: odd legs run from "to" to "from".
            float legs = elapsed / duration;
            t = legs - (float)Math.Floor(legs);
            if ((int)legs % 2 == 1) t = 1f - t;
        }
        object value = Value(Ease(t));
        if (kind == Kind.Move)
            transform.position = (Vector3)value;
        else if (kind == Kind.Scale)
            transform.localScale = (Vector3)value;
        Callback("onupdate", kind == Kind.Value ? value : null);
        if (t >= 1f && !stopped && loopType == LoopType.none)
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
            case EaseType.easeOutQuart:
                return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeOutElastic:
                // Overshoots and settles: a sine of period 0.3 that dies away as 2^(-10t).
                return t >= 1f ? 1f : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * (2 * Math.PI) / 0.3f) + 1);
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
