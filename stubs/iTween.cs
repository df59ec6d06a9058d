// Stand-in for iTween, the tweening library: each call adds a tween to its target that runs over
// the given time in the frame loop (linear easing) and then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind { Move, Scale, Rotate, RotateAdd, Punch, Shake, Fade }

    Kind kind;
    Vector3 from, to;
    Quaternion fromRotation;
    float duration, elapsed;
    static GameObject cameraFade;

    static void Add(GameObject target, Kind kind, Vector3 to, float time)
    {
        var tween = target.AddComponent<iTween>();
        var t = target.transform;
        tween.kind = kind;
        tween.to = to;
        tween.duration = time;
        tween.fromRotation = kind == Kind.Rotate ? t.rotation : t.localRotation;
        tween.from = kind == Kind.Move ? t.position : kind == Kind.Scale ? t.localScale : kind == Kind.Fade ? new Vector3(target.guiTexture.color.a, 0, 0) : t.localPosition;
    }

    static float Get(Hashtable args, string key, float otherwise)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    static Vector3 Amount(Hashtable args)
    {
        return new Vector3(Get(args, "x", 0), Get(args, "y", 0), Get(args, "z", 0));
    }

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        // An odd trailing argument is dropped in this stub, while iTween logs an error and returns
        // null when Hash gets an odd count.
        for (var i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { Add(target, Kind.Move, position, time); }
    public static void MoveAdd(GameObject target, Vector3 amount, float time) { Add(target, Kind.Move, target.transform.position + amount, time); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { Add(target, Kind.Scale, scale, time); }
    public static void RotateTo(GameObject target, Vector3 rotation, float time) { Add(target, Kind.Rotate, rotation, time); }
    public static void RotateAdd(GameObject target, Vector3 amount, float time) { Add(target, Kind.RotateAdd, amount, time); }
    public static void PunchRotation(GameObject target, Hashtable args) { Add(target, Kind.Punch, Amount(args), Get(args, "time", 1)); }
    public static void ShakePosition(GameObject target, Hashtable args) { Add(target, Kind.Shake, Amount(args), Get(args, "time", 1)); }

    /// A full-screen black GUITexture, clear until CameraFadeFrom fades from it.
    public static GameObject CameraFadeAdd()
    {
        if (!cameraFade)
        {
            cameraFade = new GameObject("iTween Camera Fade");
            cameraFade.transform.position = new Vector3(0.5f, 0.5f, 1000);
            var fade = cameraFade.AddComponent<GUITexture>();
            fade.texture = new Texture { name = "black" };
            fade.color = new Color(0, 0, 0, 0);
        }
        return cameraFade;
    }

    public static void CameraFadeFrom(float amount, float time)
    {
        if (!cameraFade)
            return;
        cameraFade.guiTexture.color = new Color(0, 0, 0, amount);
        Add(cameraFade, Kind.Fade, Vector3.zero, time);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        // Progress is linear in this stub, while iTween eases with easeOutExpo by default.
        var t = Mathf.Clamp01(duration <= 0 ? 1 : elapsed / duration);
        var tr = transform;
        switch (kind)
        {
            case Kind.Move: tr.position = Vector3.Lerp(from, to, t); break;
            case Kind.Scale: tr.localScale = Vector3.Lerp(from, to, t); break;
            case Kind.Rotate: tr.rotation = Quaternion.Slerp(fromRotation, Quaternion.Euler(to), t); break;
            case Kind.RotateAdd: tr.localRotation = fromRotation * Quaternion.Euler(to * t); break;
            case Kind.Punch: tr.localRotation = fromRotation * Quaternion.Euler(to * (Mathf.Sin(t * Mathf.PI * 3) * (1 - t))); break;
            case Kind.Shake:
                var s = to * (1 - t);
                tr.localPosition = from + new Vector3(UnityEngine.Random.Range(-s.x, s.x), UnityEngine.Random.Range(-s.y, s.y), UnityEngine.Random.Range(-s.z, s.z));
                break;
            case Kind.Fade:
                var c = guiTexture.color;
                c.a = Mathf.Lerp(from.x, 0, t);
                guiTexture.color = c;
                break;
        }
        if (t >= 1)
            Destroy(this);
    }
}
