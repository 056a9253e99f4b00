/*
 * Holds the ball's rigid body and movement component, fetched on wake, and passes anchor requests
 * on to the movement component.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    Rigidbody2D m_rigidBody;
    
    BallMovement movement;

    private void Awake()
    {
        m_rigidBody = GetComponent<Rigidbody2D>();
        movement = GetComponent<BallMovement>();
    }

    public void Enlarge()
    {

    }

    public void Anchor(Transform anchor)
    {
        movement.SetAnchor(anchor);
    }
}
