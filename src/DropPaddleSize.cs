/*
 * Pickup that changes the paddle's size by a serialized scale change for a set duration.
 */
using UnityEngine;

public class DropPaddleSize : Drop
{
    [SerializeField]
    float m_duration;
    [SerializeField]
    float m_paddleScaleChange;
    
    protected override void OnPickUp(GameObject paddle)
    {
        paddle.GetComponent<PaddleSizeEffect>().SetSize(m_paddleScaleChange, m_duration);
    }
}
