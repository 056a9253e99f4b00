/*
 * Fires laser pellets from the paddle for a limited time once ActivateLasers supplies the count,
 * rate and duration. Each Update counts down both the remaining time and the shot timer. A shot
 * spawns a pellet at one of horizontalCount evenly spaced points between the left and right
 * emitters, stepping back and forth across them. Pellets are parented to this object's parent, so
 * they do not move with it.
 */
using UnityEngine;

public class PaddleLaserEffect : MonoBehaviour
{

    private float m_duration;

    [SerializeField] private GameObject m_laserLeft;
    [SerializeField] private GameObject m_laserRight;
    [SerializeField] private GameObject m_laserPrefab;

    private int m_horizontalCount;
    private float m_shotsPerSecond;
    /// <summary>
    /// Starts at 0 and is not reset by ActivateLasers, so the first shot comes on the first active
    /// frame.
    /// </summary>
    private float m_timeToNextShot;
    private int m_currentShotIndex;
    private int m_indexingDirection;

    void Awake()
    {

    }

    public void ActivateLasers(int horizontalCount, float shotsPerSecond, float duration)
    {
        m_duration = duration;
        m_horizontalCount = horizontalCount;
        m_shotsPerSecond = shotsPerSecond;
        m_indexingDirection = 1;
    }


    void Update()
    {
        if (m_duration > 0)
        {
            m_duration -= Time.deltaTime;
            m_timeToNextShot -= Time.deltaTime;

            if(m_timeToNextShot <= 0)
            {
                // Adding the period instead of resetting keeps the average rate even when frames
                // are uneven: 4 shots per second gives one every 0.25 s.
                m_timeToNextShot += 1 / m_shotsPerSecond;

                Vector3 startPosition = m_laserLeft.transform.position;
                // Spreads shots evenly between the two emitters; a horizontalCount of 1 fires from
                // the left one.
                Vector3 delta = (m_laserRight.transform.position - startPosition) / Mathf.Max(m_horizontalCount-1, 1);
                Vector3 shotPosition = startPosition + delta * m_currentShotIndex;

                GameObject pellet = Instantiate(m_laserPrefab);
                pellet.transform.SetParent(transform.parent);
                pellet.transform.position = shotPosition + m_laserPrefab.transform.localPosition;
                HyperAudio.PlaySfx("laser");

                // The index bounces between the ends: with a count of 3 the sequence is 0, 1, 2,
                // 1, 0, 1, and with a count of 1 it stays 0.
                m_currentShotIndex += m_indexingDirection;
                if(m_currentShotIndex <= 0)
                {
                    m_currentShotIndex = 0;
                    m_indexingDirection = 1;
                }
                if(m_currentShotIndex >= m_horizontalCount-1)
                {
                    m_currentShotIndex = m_horizontalCount-1;
                    m_indexingDirection = -1;
                }
            }
        }
    }
}
