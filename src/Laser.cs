/*
 * Moves a shot by a fixed velocity each frame. Touching a brick that has BrickDestructible damages
 * it once and removes the shot, and the level-end trigger also removes it.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
    [SerializeField]
    Vector3 m_speedVector;

    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.CompareTag("brick"))
        {
            BrickDestructible destructible = c.GetComponent<BrickDestructible>();
            if (destructible != null)
            {
                destructible.Hit();
                Destroy(gameObject);
            }
        }
        if (c.CompareTag("levelEnd"))
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        transform.position += m_speedVector * UnityEngine.Time.deltaTime;
    }
}
