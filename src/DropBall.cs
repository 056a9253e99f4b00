/*
 * Pickup that adds its serialized ball to the game, turns on its collider and movement, and
 * launches it near-upward at its current speed.
 */
using UnityEngine;

public class DropBall : Drop
{
    [SerializeField]
    Ball m_ball;

    protected override void OnPickUp(GameObject paddle)
    {
        Debug.Log("Ball drop");
        Hyperoid.AddBall(m_ball);
        m_ball.GetComponent<Collider2D>().enabled = true;
        BallMovement movement = m_ball.GetComponent<BallMovement>();
        movement.enabled = true;
        movement.RandomInitialVelocity();
        movement.Launch();
    }
}
