/*
 * Temporarily stretches the paddle's x scale by a factor and animates it back to the scale
 * captured in Awake when the duration runs out; a new SetSize replaces any remaining time.
 */
using UnityEngine;

public class PaddleSizeEffect : MonoBehaviour
{
    Vector3 m_defaultScale;
    float m_duration = 0;

    void Awake()
    {
        // Captured once, so each size factor applies to the original scale rather than the current
        // one.
        m_defaultScale = transform.localScale;
    }

    public void SetSize(float size, float duration)
    {
        AnimationScale.Add(gameObject, 0, 0.2f, new Vector3(m_defaultScale.x * size, m_defaultScale.y, m_defaultScale.z), false);
        m_duration = duration;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_duration > 0)
        {
            m_duration -= Time.deltaTime;
            if (m_duration <= 0)
            {
                AnimationScale.Add(gameObject, 0, 0.2f, m_defaultScale, false);
            }
        }
    }
}
