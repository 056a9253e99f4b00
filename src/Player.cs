using UnityEngine;

public class Player: MonoBehaviour
{
    /// <summary>
    /// Reading either property clears its field, so each hit is handed over once and later reads
    /// give null.
    /// </summary>
    GameObject m_lastObstacle = null;
    GameObject m_lastCollectible = null;

    // Get last obstacle collided with into the player.
    public GameObject LastObstacle { get { GameObject last = m_lastObstacle;  m_lastObstacle = null; return last; } }

    // Get last collectible collided with player.
    public GameObject LastCollectible { get { GameObject last = m_lastCollectible; m_lastCollectible = null; return last; } }

    // Erases all interaction info.
    public void Reset()
    {
        m_lastObstacle = null;
        m_lastCollectible = null;
    }

    // Sets local player position.
    public void SetPosition(Vector3 pos)
    {
        this.transform.localPosition = pos;
    }

    // Move the player forward and spin the object.
    public void Move(float f)
    {
        this.transform.localPosition += Vector3.forward * f;
        // Rotation is derived from z rather than accumulated: one full turn per 0.2π (about 0.628)
        // units travelled, as if rolling with diameter 0.2.
        this.transform.localRotation = Quaternion.Euler(this.transform.localPosition.z * 360.0f / Mathf.PI / 0.2f, 0.0f, 0.0f);
    }

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Collided with: " + collision.gameObject.tag);

        if (collision.collider.CompareTag("obstacle"))
        {
            m_lastObstacle = collision.gameObject;
        }

        if (collision.collider.CompareTag("collectible"))
        {
            m_lastCollectible = collision.gameObject;
            // Tweens are started before this frame ends.
            ScaleDownAndDestroy.Add(collision.gameObject, 0.0f, 0.25f);
            AnimationMove.Add(collision.gameObject, 0.0f, 0.25f, 2.0f * Vector3.up);
        }

    }
}
