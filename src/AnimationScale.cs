using UnityEngine;

/// <summary>
/// Scales an object's local scale to a target after a delay, on game time; destroyAtEnd removes
/// the object once the target is reached.
/// </summary>
public class AnimationScale : MonoBehaviour
{
    public static void Add(GameObject go, float delay, float duration, Vector3 target, bool destroyAtEnd)
    {
        Transform t = go.transform;
        AnimationMove.Animate(go, delay, duration, () => t.localScale, v => t.localScale = v, target, destroyAtEnd);
    }
}
