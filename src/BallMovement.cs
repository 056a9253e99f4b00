/*
 * Drives a ball that starts held at an anchor and flies off with a stored velocity when input is
 * released. In flight it shifts speed by a per-second rate kept between a minimum and maximum, and
 * never lets the path get flatter than 45 degrees. A paddle hit sets a new direction from where on
 * the paddle the ball struck, and a brick hit damages the brick. Leaving the height band from -2
 * to 40, or touching the game-over trigger, shatters the ball.
 */
using UnityEngine;

public class BallMovement : MonoBehaviour
{
    [SerializeField]
    float m_minSpeed;

    [SerializeField]
    float m_maxSpeed;
    [HideInInspector]
    public Rigidbody2D m_rigidBody;
    public float m_speed;
    public float m_speedChangePerSecond;
    public Vector3 m_anchorOffset;
    

    public GameObject prediction;

    [SerializeField]
    Transform anchor;
    [SerializeField]
    Vector3 m_velocity;

    private void Awake()
    {
        m_rigidBody = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        // While anchored, the ball only waits for the input release and then launches; the return
        // skips all in-flight speed and angle changes.
        if (anchor != null)
        {
            if (HyperInput.Released)
            {
                anchor = null;
                Launch();
            }
            return;
        }

        ChangeSpeed(m_speedChangePerSecond * Time.deltaTime);
        
        Vector2 v = m_rigidBody.velocity;
        // When motion is more horizontal than vertical, the vertical part is raised to match the
        // horizontal size and the vector is scaled back to its old length, giving exactly 45
        // degrees; e.g. (4, 1), of length about 4.12, becomes about (2.92, 2.92).
        if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
        {
            v = (new Vector2(
                v.x,
                Mathf.Abs(v.x) * Mathf.Sign(v.y))).normalized * v.magnitude;
            m_rigidBody.velocity = v;
        }

        if (transform.position.y < -2 || transform.position.y > 40)
        {
            GetComponent<FragmentedObject>().FragmentAndDestroy(0.0f, 0.25f, 1.0f, 2.0f, 360.0f, 720.0f, 0.0f, 0.0f);
        }
    }

    private void LateUpdate()
    {
        // Following in LateUpdate places the ball after any Update that moved the anchor this
        // frame.
        if (anchor != null)
        {
            transform.localPosition = anchor.localPosition + m_anchorOffset;
        }
    }

    public void Launch()
    {
        m_rigidBody.velocity = m_velocity;
        prediction.SetActive(false);
    }

    public void ChangeSpeed(float change)
    {
        m_speed += change;
        if (m_speed > m_maxSpeed)
        {
            m_speed = m_maxSpeed;
        }
        else if (m_speed < m_minSpeed)
        {
            m_speed = m_minSpeed;
        }
        // Only the length is set and the direction is kept; a zero velocity stays zero because its
        // normalized form is zero.
        m_rigidBody.velocity = m_rigidBody.velocity.normalized * m_speed;
    }

    public void SetAnchor(Transform target)
    {
        SetAnchor(target, RandomInitialVelocity());
    }

    public void SetAnchor(Transform target, Vector3 velocity)
    {
        m_velocity = velocity;
        anchor = target;

        ShowMovePrediction();
    }

    void ShowMovePrediction()
    {
        // Turns the prediction object's forward axis along the launch velocity.
        prediction.transform.rotation = Quaternion.LookRotation(m_velocity, Vector3.back);
        prediction.SetActive(true);
    }

    float GetSpeed()
    {
        return m_speed;
    }

    public Vector2 RandomInitialVelocity()
    {
        // Picks a direction within 15 degrees either side of straight up at the current speed, and
        // also stores it as the launch velocity.
        m_velocity = Quaternion.AngleAxis(UnityEngine.Random.Range(-15.0f, 15.0f), Vector3.forward) * (Vector3.up) * GetSpeed();
        return m_velocity;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("paddle"))
        {
            HyperHaptic.Medium();

            Vector2 v = Vector2.up * m_speed;
            // The contact point's x in the paddle's own space sets the tilt, 30 degrees per unit
            // from the paddle's center; e.g. x = 0.5 turns the upward velocity 15 degrees to the
            // right.
            float x = collision.collider.transform.InverseTransformPoint(collision.contacts[0].point).x;
            HyperAudio.PlaySfx("paddle");

            v = Quaternion.Euler(0.0f, 0.0f, -x * 30.0f) * v;

            m_rigidBody.velocity = v;
        }

        if (collision.collider.CompareTag("brick"))
        {
            collision.collider.GetComponent<BrickDestructible>().Hit();
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("levelEnd"))
        {
            HyperAudio.PlaySfx("nextLevel");
            HyperHaptic.Success();
            // The Stage to remove is found on the parent of the level-end trigger.
            collider.transform.parent.GetComponent<Stage>().Destroy();
        }
        else
        if (collider.CompareTag("gameOver"))
        {
            HyperHaptic.Failure();
            GetComponent<FragmentedObject>().FragmentAndDestroy(0.0f, 0.25f, 1.0f, 2.0f, 360.0f, 720.0f, 0.0f, 0.0f);
        }
    }
}
