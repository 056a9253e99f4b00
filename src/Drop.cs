/*
 * Base for falling pickups. Each frame it moves down and shrinks away once below y = -1. When a
 * paddle touches it, the subclass's pickup runs, and then the collider is turned off so the pickup
 * cannot fire again while it shrinks.
 */
using UnityEngine;

public abstract class Drop : MonoBehaviour
{
    [SerializeField]
    float m_fallingSpeed;

    protected abstract void OnPickUp(GameObject paddle);

    private void OnTriggerEnter2D(Collider2D c)
    {
        Debug.Log("Trigger entered by: " + c.name);
        if (c.CompareTag("paddle"))
        {
            HyperAudio.PlaySfx("dropCollected");
            OnPickUp(c.gameObject);
            GetComponent<Collider2D>().enabled = false;
            ScaleDownAndDestroy.Add(gameObject, 0.0f, 0.25f);
        }
    }

    void Update()
    {
        transform.position += Vector3.down * m_fallingSpeed * UnityEngine.Time.deltaTime;
        if (transform.position.y < -1.0f)
        {
            ScaleDownAndDestroy.Add(gameObject, 0.0f, 1.0f);
        }
    }
}
