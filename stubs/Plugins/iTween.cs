// Stand-in for the iTween plug-in script: MoveTo and ScaleTo reach their target over "time";
// PunchPosition leaves the object where it was. Easing is not drawn, so every tween is linear.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutExpo, easeInExpo, easeOutElastic, easeInElastic }

    bool scale;
    Vector3 from, to;
    float duration, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Tween(target, false, (Vector3)args["position"], args);

    public static void ScaleTo(GameObject target, Hashtable args) => Tween(target, true, (Vector3)args["scale"], args);

    public static void PunchPosition(GameObject target, Hashtable args) { }

    /// <summary>One tween an object: a new one replaces the last.</summary>
    static void Tween(GameObject target, bool scale, Vector3 to, Hashtable args)
    {
        var tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.scale = scale;
        tween.from = scale ? target.transform.localScale : target.transform.position;
        tween.to = to;
        tween.duration = Convert.ToSingle(args["time"]);
        tween.elapsed = 0;
        tween.enabled = true;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float progress = duration > 0 ? Mathf.Min(elapsed / duration, 1) : 1;
        var value = from + (to - from) * progress;
        if (scale) transform.localScale = value;
        else transform.position = value;
        enabled = progress < 1;
    }
}
