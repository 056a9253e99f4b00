/*
 * Runs a game in a unit square where the player moves along the current bounds and traces a line
 * behind it. Update only latches input into a flag, which FixedUpdate then consumes, so a touch
 * between physics steps is kept. The first input starts play. Each later input turns the player a
 * quarter turn counter-clockwise and moves one bound of the rectangle to the player, shrinking the
 * play area. Reaching past any bound ends the game, scoring the whole seconds survived.
 */
using UnityEngine;

public class CutTheSquare : GameControllerBase
{
    Vector3 m_playerDirection = Vector3.down;
    float m_minX, m_maxX, m_minY, m_maxY;
    eDirection m_nextDirection = eDirection.Right;
    Vector3 m_playerPosition;
    GameObject m_quad, m_player;
    LineRenderer m_line;
    float m_points;
    bool m_input;
    [SerializeField]
    GameObject m_playerPrefab;

    public override void StartNewGame()
    {
        if (m_player != null)
        {
            Destroy(m_player);
        }
        if (m_quad != null)
        {
            Destroy(m_quad);
        }
        m_quad = GameObject.CreatePrimitive(PrimitiveType.Quad);
        GameCamera.Instance.transform.LookAt(m_quad.transform);

        m_player = Instantiate(m_playerPrefab);
        m_line = m_player.GetComponent<LineRenderer>();

        m_minX = -0.5f;
        m_maxX = 0.5f;
        m_minY = -0.5f;
        m_maxY = 0.5f;

        // The player starts at the top-left corner, just in front of the quad, heading down.
        m_playerPosition = new Vector3(m_minX, m_maxY, -0.01f);

        m_playerDirection = Vector3.down;
        m_nextDirection = eDirection.Right;
        m_player.transform.position = m_playerPosition;

        m_line.positionCount = 2;
        m_line.SetPosition(0, m_playerPosition);
        m_line.SetPosition(1, m_playerPosition);

        m_points = 0.0f;
    }

    void Update()
    {
        if (HyperInput.Touched || Input.GetKeyDown(KeyCode.Space))
        {
            m_input = true;
        }
    }

    void FixedUpdate()
    {
        if (GameIsOver)
        {
            return;
        }
        if (GameInProgress == false)
        {
            if (m_input)
            {
                m_input = false;
                GameInProgress = true;
            }
            return;
        }

        m_player.transform.position += (m_playerDirection * UnityEngine.Time.deltaTime);
        m_playerPosition = m_player.transform.position;
        m_line.SetPosition(m_line.positionCount - 1, m_playerPosition);
        m_points += Time.deltaTime;
        Points = (int)m_points;

        // At these magnitudes float.Epsilon does not change the sums, so this in effect tests for
        // being strictly outside a bound.
        if (m_playerPosition.x - float.Epsilon < m_minX || m_playerPosition.x + float.Epsilon > m_maxX || m_playerPosition.y - float.Epsilon < m_minY || m_playerPosition.y + float.Epsilon > m_maxY)
        {
            GameOver("Game Over!\n\nPoints: " + ((int)m_points).ToString());
            m_playerDirection = -m_playerDirection;
            return;
        }

        if (m_input)
        {
            m_input = false;
            // The quad is redrawn to the bounds as they stand before this turn moves one of them.
            m_quad.transform.position = new Vector3((m_minX + m_maxX) / 2.0f, (m_minY + m_maxY) / 2.0f, 0.0f);
            m_quad.transform.localScale = new Vector3(m_maxX - m_minX, m_maxY - m_minY, 1.0f);
            if (m_nextDirection == eDirection.Right)
            {
                m_nextDirection = eDirection.Up;
                m_playerDirection = Vector3.right;
                // Turning right from moving down raises the floor to the player; e.g. a turn at y
                // = -0.2 makes minY -0.2, and the new leg runs along it.
                m_minY = m_player.transform.position.y;
            }
            else if (m_nextDirection == eDirection.Up)
            {
                m_nextDirection = eDirection.Left;
                m_playerDirection = Vector3.up;
                m_maxX = m_player.transform.position.x;
            }
            else if (m_nextDirection == eDirection.Left)
            {
                m_nextDirection = eDirection.Down;
                m_playerDirection = Vector3.left;
                m_maxY = m_player.transform.position.y;
            }
            else if (m_nextDirection == eDirection.Down)
            {
                m_nextDirection = eDirection.Right;
                m_playerDirection = Vector3.down;
                m_minX = m_player.transform.position.x;
            }
            // Each turn adds a point, which leaves a corner behind while the last point follows
            // the player.
            m_line.positionCount += 1;
            m_line.SetPosition(m_line.positionCount - 1, m_playerPosition);
        }
    }

    public override void Init()
    {
        GameCamera.Instance.transform.position = Vector3.zero + Vector3.back * 2.0f;
    }
}

/// <summary>
/// These name the next turn, which FixedUpdate cycles through in the order Right, Up, Left, Down.
/// </summary>
public enum eDirection
{
    Right,
    Up,
    Left,
    Down
}
