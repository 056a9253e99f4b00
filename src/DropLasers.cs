/*
 * Pickup that starts the paddle's lasers with a serialized count, fire rate and duration.
 */
using UnityEngine;

public class DropLasers : Drop
{
    [SerializeField]
    float m_duration;
    [SerializeField]
    int m_horizontalCount;
    [SerializeField]
    float m_shotsPerSecond;

    protected override void OnPickUp(GameObject paddle)
    {
        paddle.GetComponent<PaddleLaserEffect>().ActivateLasers(m_horizontalCount, m_shotsPerSecond, m_duration);
    }
}
