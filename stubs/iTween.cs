// Stand-in for iTween, a tweening library: moves, rotates, scales and shakes an object over game time.
// As the library does, it works through a component on the target, so the tween stops with the object;
// a new tween of the same kind replaces the running one.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call runs a coroutine on the target's iTween component, added if absent, keyed by kind:
/// moves share a key with position shakes, rotations with rotation shakes.
/// </summary>
public class iTween : MonoBehaviour
{
    readonly Dictionary<string, Coroutine> _running = new Dictionary<string, Coroutine>();

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Transform t = target.transform;
        Begin(target, "position", Tween(() => t.position, v => t.position = v, position, time));
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Transform t = target.transform;
        Vector3 from = t.eulerAngles;
        var to = new Vector3(from.x + DeltaAngle(from.x, rotation.x), from.y + DeltaAngle(from.y, rotation.y), from.z + DeltaAngle(from.z, rotation.z));
        Begin(target, "rotation", Tween(() => from, v => t.eulerAngles = v, to, time));
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Transform t = target.transform;
        Begin(target, "scale", Tween(() => t.localScale, v => t.localScale = v, scale, time));
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Transform t = target.transform;
        Begin(target, "position", Shake(t.position, v => t.position = v, amount, time));
    }

    public static void ShakeRotation(GameObject target, Vector3 amount, float time)
    {
        Transform t = target.transform;
        Begin(target, "rotation", Shake(t.eulerAngles, v => t.eulerAngles = v, amount, time));
    }

    static float DeltaAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    // An inactive target is left as it is.
    static void Begin(GameObject target, string kind, IEnumerator routine)
    {
        if (!target.activeInHierarchy) return;
        iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        Coroutine running;
        if (tween._running.TryGetValue(kind, out running)) Engine.StopCoroutine(running);
        tween._running[kind] = tween.StartCoroutine(routine);
    }

    static IEnumerator Tween(Func<Vector3> get, Action<Vector3> set, Vector3 to, float time)
    {
        Vector3 from = get();
        // Progress is linear here, while the library eases these tweens out exponentially by
        // default.
        for (float t = 0f; t < time; )
        {
            yield return null;
            t += Time.deltaTime;
            set(Vector3.Lerp(from, to, t / time));
        }
    }

    static IEnumerator Shake(Vector3 origin, Action<Vector3> set, Vector3 amount, float time)
    {
        for (float t = 0f; t < time; )
        {
            yield return null;
            t += Time.deltaTime;
            float k = Mathf.Clamp(1f - t / time, 0f, 1f);
            set(origin + new Vector3(UnityEngine.Random.Range(-1f, 1f) * amount.x, UnityEngine.Random.Range(-1f, 1f) * amount.y, UnityEngine.Random.Range(-1f, 1f) * amount.z) * k);
        }
        set(origin);
    }
}
