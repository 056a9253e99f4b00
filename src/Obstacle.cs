/*
 * Moves one part of an obstacle by a fixed offset in a requested direction, with the four axis
 * directions gated by serialized flags. Move returns false without starting anything when the
 * direction is blocked. Otherwise it starts a coroutine that waits and then slides the part's
 * world position over the duration.
 */
using System.Collections;
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    [SerializeField]
    private GameObject m_movingPart;

    [SerializeField]
    private float m_moveOffsetMultiplication;

    [SerializeField]
    private bool m_allowUp;
    [SerializeField]
    private bool m_allowDown;
    [SerializeField]
    private bool m_allowLeft;
    [SerializeField]
    private bool m_allowRight;

    public bool Move(float delay, float duration, Vector3 direction)
    {
        Debug.Log("AnimationMove: " + direction, gameObject);

        // Directions are compared exactly against the four unit vectors. Any other direction, such
        // as Vector3.forward or a diagonal, passes every check and moves.
        if(direction == Vector3.up && m_allowUp == false)
        {
            return false;
        }

        if (direction == Vector3.down && m_allowDown == false)
        {
            return false;
        }

        if (direction == Vector3.left && m_allowLeft == false)
        {
            return false;
        }

        if (direction == Vector3.right && m_allowRight == false)
        {
            return false;
        }

        StartCoroutine(MoveCoroutine(delay, duration, direction));

        return true;
    }

    private IEnumerator MoveCoroutine(float delay, float duration, Vector3 direction)
    {
        yield return new WaitForSeconds(delay);

        float timer = 0;

        // The start is read after the delay, so it reflects wherever the part is at that moment.
        Vector3 startPosition = m_movingPart.transform.position;
        // With a multiplier of 2 and Vector3.right, a part at (0,0,0) ends at (2,0,0).
        Vector3 endPosition = startPosition + direction * m_moveOffsetMultiplication;

        while(timer < duration)
        {
            timer += Time.deltaTime;
            // Vector3.Lerp clamps its t to 1, so overshooting on the last frame still lands
            // exactly on the end position.
            m_movingPart.transform.position = Vector3.Lerp(startPosition, endPosition, timer / duration);
            yield return null;
        }

    }


}
