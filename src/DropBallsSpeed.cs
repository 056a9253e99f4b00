/*
 * Pickup that changes each active ball movement under the paddle's parent by a set amount, kept
 * within each ball's limits.
 */
using UnityEngine;

public class DropBallsSpeed : Drop
{
    
    [SerializeField]
    float m_speedChange;

    protected override void OnPickUp(GameObject paddle)
    {
        foreach (BallMovement movement in paddle.transform.parent.GetComponentsInChildren<BallMovement>())
        {
            movement.ChangeSpeed(m_speedChange);
        }
    }
}
