using UnityEngine;

/// <summary>
/// Shrinks an object to nothing after a delay, then destroys it.
/// </summary>
public class ScaleDownAndDestroy : MonoBehaviour
{
    public static void Add(GameObject go, float delay, float duration)
    {
        AnimationScale.Add(go, delay, duration, Vector3.zero, true);
    }
}
