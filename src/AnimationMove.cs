using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves an object's local position to a target after a delay, on game time. The animation lives
/// on the object itself, so it stops when the object is deactivated or destroyed.
/// </summary>
public class AnimationMove : MonoBehaviour
{
    public static void Add(GameObject go, float delay, float duration, Vector3 target)
    {
        Transform t = go.transform;
        Animate(go, delay, duration, () => t.localPosition, v => t.localPosition = v, target, false);
    }

    /// <summary>
    /// Shared with AnimationScale: reads the start value once the delay is over, then eases linearly
    /// to the target and ends exactly on it; destroyAtEnd removes the whole object afterwards.
    /// </summary>
    public static void Animate(GameObject go, float delay, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 target, bool destroyAtEnd)
    {
        AnimationMove animation = go.AddComponent<AnimationMove>();
        animation.StartCoroutine(animation.AnimateCoroutine(delay, duration, get, set, target, destroyAtEnd));
    }

    private IEnumerator AnimateCoroutine(float delay, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 target, bool destroyAtEnd)
    {
        yield return new WaitForSeconds(delay);

        float timer = 0;
        Vector3 start = get();

        while (timer < duration)
        {
            timer += Time.deltaTime;
            set(Vector3.Lerp(start, target, timer / duration));
            yield return null;
        }

        set(target);

        if (destroyAtEnd)
        {
            Destroy(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }
}
