// Stand-in for iTween, written from the game's callers: one iTween component is added to the tweened object per
// tween and runs in its own Update over game time. Hashtable keys are case-insensitive; numbers may come as int,
// double or float and the ease and loop types as enums or strings. Callbacks (onstart, onupdate, oncomplete) go by
// name through SendMessage to their *target (default: the tweened object) with their *params.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutQuad,
        easeInOutQuad,
        easeOutBack,
        easeOutExpo
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    private static readonly List<iTween> live = new List<iTween>();

    private string method;
    private Dictionary<string, object> args;
    private float time;
    private float delay;
    private EaseType easeType;
    private LoopType loopType;
    private bool isLocal;
    private bool begun;
    private bool reverse;
    private bool stopped;
    private float clock;
    private Vector3 from;
    private Vector3 to;
    private float value;

    /// <summary>A Hashtable from name, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>Prepares an object for tweening; nothing to prepare here.</summary>
    public static void Init(GameObject target)
    {
    }

    /// <summary>Stops and removes every iTween on the object, without callbacks.</summary>
    public static void Stop(GameObject target)
    {
        live.RemoveAll(t => t == null);
        foreach (iTween tween in live.ToArray())
        {
            if (tween.gameObject == target)
            {
                tween.Halt();
            }
        }
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    /// <summary>Keys: position or x/y/z, islocal, time or speed, delay, easetype, looptype, callbacks.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, "MoveTo", args);
    }

    /// <summary>Keys: amount or x/y/z (added to the position), time or speed, delay, easetype, looptype, callbacks.</summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, "MoveBy", args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    /// <summary>Keys: scale or x/y/z, time or speed, delay, easetype, looptype, callbacks.</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, "ScaleTo", args);
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        RotateTo(target, Hash("rotation", rotation, "time", time));
    }

    /// <summary>Keys: rotation or x/y/z (Euler degrees, turned through as given), islocal, time, ...</summary>
    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, "RotateTo", args);
    }

    /// <summary>Keys: amount or x/y/z in full turns (1 = 360 degrees), islocal, time, ...</summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, "RotateBy", args);
    }

    /// <summary>Keys: amount or x/y/z; the scale shakes out by amount and settles back where it was.</summary>
    public static void PunchScale(GameObject target, Hashtable args)
    {
        Launch(target, "PunchScale", args);
    }

    /// <summary>Keys: from, to (numbers), time or speed, ...; onupdate receives the current value as a float.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, "ValueTo", args);
    }

    private static void Launch(GameObject target, string method, Hashtable table)
    {
        if (target == null)
        {
            return;
        }
        Dictionary<string, object> args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry entry in table)
        {
            args[entry.Key.ToString()] = entry.Value;
        }
        // A new tween of the same kind replaces the one already running on the object.
        live.RemoveAll(t => t == null);
        foreach (iTween old in live.ToArray())
        {
            if (old.gameObject == target && old.method == method)
            {
                if (method == "PunchScale" && old.begun)
                {
                    target.transform.localScale = old.from;
                }
                old.Halt();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.method = method;
        tween.args = args;
        tween.time = args.ContainsKey("time") ? ToFloat(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
        tween.easeType = args.ContainsKey("easetype") ? ToEnum<EaseType>(args["easetype"]) : EaseType.easeOutExpo;
        tween.loopType = args.ContainsKey("looptype") ? ToEnum<LoopType>(args["looptype"]) : LoopType.none;
        tween.isLocal = args.ContainsKey("islocal") && ToBool(args["islocal"]);
        live.Add(tween);
    }

    private void Update()
    {
        if (stopped)
        {
            return;
        }
        if (method == null)
        {
            // A copy made by Instantiate carries no tween.
            Halt();
            return;
        }
        clock += Time.deltaTime;
        if (clock < delay)
        {
            return;
        }
        if (!begun)
        {
            begun = true;
            Begin();
            Callback("onstart");
            if (stopped)
            {
                return;
            }
        }
        float t = time > 0f ? (clock - delay) / time : 1f;
        if (t < 1f)
        {
            Apply(reverse ? 1f - t : t);
            return;
        }
        Apply(reverse ? 0f : 1f);
        if (stopped)
        {
            return;
        }
        if (loopType == LoopType.none)
        {
            Halt();
            Callback("oncomplete");
            return;
        }
        // Each further cycle waits the delay again, then plays from the start (loop) or back (pingPong).
        clock -= delay + Math.Max(time, 0f);
        if (loopType == LoopType.pingPong)
        {
            reverse = !reverse;
        }
    }

    /// <summary>Reads the start values when the tween starts, after its delay.</summary>
    private void Begin()
    {
        Transform tr = transform;
        switch (method)
        {
            case "MoveTo":
                from = isLocal ? tr.localPosition : tr.position;
                to = Target(from, "position");
                break;
            case "MoveBy":
                from = isLocal ? tr.localPosition : tr.position;
                to = Add(from, Target(Vector3.zero, "amount"));
                break;
            case "ScaleTo":
                from = tr.localScale;
                to = Target(from, "scale");
                break;
            case "RotateTo":
                from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
                to = Target(from, "rotation");
                break;
            case "RotateBy":
                from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
                Vector3 turns = Target(Vector3.zero, "amount");
                to = Add(from, new Vector3(turns.x * 360f, turns.y * 360f, turns.z * 360f));
                break;
            case "PunchScale":
                from = tr.localScale;
                to = Target(Vector3.zero, "amount");
                break;
            case "ValueTo":
                from = new Vector3(args.ContainsKey("from") ? ToFloat(args["from"]) : 0f, 0f, 0f);
                to = new Vector3(args.ContainsKey("to") ? ToFloat(args["to"]) : 0f, 0f, 0f);
                break;
        }
        if (args.ContainsKey("speed") && !args.ContainsKey("time") && method != "PunchScale")
        {
            Vector3 d = Add(to, new Vector3(-from.x, -from.y, -from.z));
            float speed = ToFloat(args["speed"]);
            time = speed > 0f ? MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z) / speed : 0f;
        }
    }

    /// <summary>The vector under key (else start), with x, y and z keys overriding single axes.</summary>
    private Vector3 Target(Vector3 start, string key)
    {
        Vector3 v = args.ContainsKey(key) && args[key] is Vector3 given ? given : start;
        float x = args.ContainsKey("x") ? ToFloat(args["x"]) : v.x;
        float y = args.ContainsKey("y") ? ToFloat(args["y"]) : v.y;
        float z = args.ContainsKey("z") ? ToFloat(args["z"]) : v.z;
        return new Vector3(x, y, z);
    }

    /// <summary>Sets the tweened property at progress p (0..1, before easing).</summary>
    private void Apply(float p)
    {
        Transform tr = transform;
        float e = Curve(p);
        Vector3 v = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
        switch (method)
        {
            case "MoveTo":
            case "MoveBy":
                if (isLocal)
                {
                    tr.localPosition = v;
                }
                else
                {
                    tr.position = v;
                }
                break;
            case "ScaleTo":
                tr.localScale = v;
                break;
            case "RotateTo":
            case "RotateBy":
                if (isLocal)
                {
                    tr.localEulerAngles = v;
                }
                else
                {
                    tr.eulerAngles = v;
                }
                break;
            case "PunchScale":
                float k = Punch(p);
                tr.localScale = new Vector3(from.x + to.x * k, from.y + to.y * k, from.z + to.z * k);
                break;
            case "ValueTo":
                value = v.x;
                break;
        }
        Callback("onupdate");
    }

    private float Curve(float p)
    {
        switch (easeType)
        {
            case EaseType.linear:
                return p;
            case EaseType.easeOutQuad:
                return Easing.Evaluate(DG.Tweening.Ease.OutQuad, p);
            case EaseType.easeInOutQuad:
                return Easing.Evaluate(DG.Tweening.Ease.InOutQuad, p);
            case EaseType.easeOutBack:
                return Easing.Evaluate(DG.Tweening.Ease.OutBack, p);
            default:
                return Easing.OutExpo(p);
        }
    }

    /// <summary>A shake that starts and ends at 0: three swings, dying away.</summary>
    private static float Punch(float p)
    {
        if (p <= 0f || p >= 1f)
        {
            return 0f;
        }
        return (1f - p) * (1f - p) * MathF.Sin(p * 6f * MathF.PI);
    }

    /// <summary>Sends the callback named under key to key+"target" (default: this object) with key+"params".</summary>
    private void Callback(string key)
    {
        if (!args.TryGetValue(key, out object name) || name == null)
        {
            return;
        }
        GameObject receiver = args.TryGetValue(key + "target", out object t) && t is GameObject go ? go : gameObject;
        if (receiver == null)
        {
            return;
        }
        if (key == "onupdate" && method == "ValueTo")
        {
            receiver.SendMessage(name.ToString(), value);
        }
        else if (args.TryGetValue(key + "params", out object parameter))
        {
            receiver.SendMessage(name.ToString(), parameter);
        }
        else
        {
            receiver.SendMessage(name.ToString());
        }
    }

    private void Halt()
    {
        stopped = true;
        live.Remove(this);
        Destroy(this);
    }

    private static Vector3 Add(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    private static float ToFloat(object v)
    {
        return Convert.ToSingle(v, CultureInfo.InvariantCulture);
    }

    private static bool ToBool(object v)
    {
        if (v is string s)
        {
            return bool.Parse(s);
        }
        return Convert.ToBoolean(v, CultureInfo.InvariantCulture);
    }

    private static T ToEnum<T>(object v) where T : struct
    {
        if (v is T e)
        {
            return e;
        }
        if (v is string s)
        {
            return (T)Enum.Parse(typeof(T), s, true);
        }
        return (T)Enum.ToObject(typeof(T), Convert.ToInt32(v, CultureInfo.InvariantCulture));
    }
}
