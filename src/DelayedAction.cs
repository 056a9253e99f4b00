using System.Collections;
using UnityEngine;

/// <summary>
/// Runs one action on an object after a delay of game time; it is dropped if the object goes
/// first.
/// </summary>
public class DelayedAction : MonoBehaviour
{
    public static void Set(GameObject go, eDelayedAction action, float delay)
    {
        DelayedAction delayed = go.AddComponent<DelayedAction>();
        delayed.StartCoroutine(delayed.ActionCoroutine(action, delay));
    }

    private IEnumerator ActionCoroutine(eDelayedAction action, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (action == eDelayedAction.EnableCollider2D)
        {
            GetComponent<Collider2D>().enabled = true;
        }

        Destroy(this);
    }
}

public enum eDelayedAction
{
    EnableCollider2D
}
