/*
 * Stores a cake wedge's angular span and size, and pushes the wedge out from the layer center
 * along its direction by a set distance. Both setters and every Update reapply that position, so
 * changing either value moves the piece at once, and any other local position is overwritten.
 */
using UnityEngine;

public class PieceOfCake : MonoBehaviour
{
    [SerializeField]
    float m_distanceFromCenter;
    /// <summary>
    /// The generator sets this to the span in degrees, end minus start.
    /// </summary>
    float m_size;
    [SerializeField]
    Vector3 m_offsetDirection;

    [SerializeField]
    float m_startAngle;
    [SerializeField]
    float m_endAngle;

    public float DistanceFromCenter
    {
        get
        {
            return m_distanceFromCenter;
        }
        set
        {
            m_distanceFromCenter = value;
            gameObject.transform.localPosition = m_offsetDirection * m_distanceFromCenter;
        }
    }

    public float Size
    {
        get
        {
            return m_size;
        }
        set
        {
            m_size = value;
        }
    }

    public Vector3 OffsetDirection
    {
        get
        {
            return m_offsetDirection;
        }
        set
        {
            m_offsetDirection = value;
            gameObject.transform.localPosition = m_offsetDirection * m_distanceFromCenter;
        }
    }

    public float StartAngle
    {
        get
        {
            return m_startAngle;
        }
        set
        {
            m_startAngle = value;
        }
    }

    public float EndAngle
    {
        get
        {
            return m_endAngle;
        }
        set
        {
            m_endAngle = value;
        }
    }

    void Update()
    {
        gameObject.transform.localPosition = m_offsetDirection * m_distanceFromCenter;
    }
}
