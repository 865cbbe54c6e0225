// Stand-in for the iTween tween library: MoveTo and PunchScale as a component on the target that the
// engine stand-in's loop runs, with delay, time, and onstart and oncomplete calls through SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Hashtable args;
    bool punch, running, done;
    float delay, time, elapsed;
    Vector3 from;

    /// <summary>Pairs of key and value; keys are read whatever their case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Add(target, args, false); }

    public static void PunchScale(GameObject target, Hashtable args) { Add(target, args, true); }

    static void Add(GameObject target, Hashtable args, bool punch)
    {
        var tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.punch = punch;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
    }

    void Update()
    {
        if (done) return;
        if (!running)
        {
            delay -= Time.deltaTime;
            if (delay > 0f) return;
            // A tween that starts takes over from one of its kind still running on the same object.
            foreach (var other in GetComponents<iTween>())
            {
                if (other == this || !other.running || other.done || other.punch != punch) continue;
                other.done = true;
                if (punch) transform.localScale = other.from;
                Destroy(other);
            }
            running = true;
            from = punch ? transform.localScale : transform.position;
            Send("onstart");
        }
        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / time);
        if (punch) transform.localScale = from + (Vector3)args["amount"] * (Mathf.Sin(t * Mathf.PI * 2f) * (1f - t));
        else transform.position = t < 1f ? Vector3.Lerp(from, (Vector3)args["position"], t) : (Vector3)args["position"];
        if (t < 1f) return;
        done = true;
        Destroy(this);
        Send("oncomplete");
    }

    void Send(string callback)
    {
        if (!args.ContainsKey(callback)) return;
        var target = args.ContainsKey(callback + "target") ? (GameObject)args[callback + "target"] : gameObject;
        if (args.ContainsKey(callback + "params")) target.SendMessage((string)args[callback], args[callback + "params"]);
        else target.SendMessage((string)args[callback]);
    }
}
