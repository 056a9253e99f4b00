/*
 * Holds one stage's grid of brick stacks and exposes its vertical extent. Setup must run first: it
 * sizes the grid, gives every cell a visual and a BricksStack with a shadow, and moves the top
 * edge to the grid height. Cell size is m_defaultWidth divided by the column count. Stages of any
 * width therefore share one world width, and taller ones extend further up from the origin.
 */
using DG.Tweening;
using UnityEngine;

public class Stage : MonoBehaviour
{
    [SerializeField] private GameObject m_stageCellPrefab = null;
    [SerializeField] private Transform m_stageCellsParent = null;
    [SerializeField] private Transform m_visuals = null;
    [SerializeField] private GameObject m_bottmEdge = null;
    [SerializeField] private GameObject m_topEdge = null;
    [SerializeField] private GameObject m_leftEdge = null;
    [SerializeField] private GameObject m_RightEdge = null;
    [SerializeField] private float m_defaultWidth;
    [SerializeField] SpriteRenderer m_shadowPrefab = null;
    private int m_width;
    private int m_height;

    private BricksStack[,] m_stacks;

    public float Bottom
    {
        get { return transform.position.y; }
    }

    public float Top
    {
        // With m_defaultWidth 10, width 5 and height 7, CellScale is 2 and Top is the origin plus
        // 14.
        get { return transform.position.y + Height * CellScale; }
    }

    public float LocalTop
    {
        get { return Height * CellScale; }
    }

    public int Width => m_width;

    public int Height => m_height;

    /// <summary>
    /// Only meaningful after Setup, since Width is 0 until then.
    /// </summary>
    public float CellScale { get { return m_defaultWidth / Width; } }

    /// <summary>
    /// Does no bounds check; x must be in 0..Width-1 and y in 0..Height-1.
    /// </summary>
    public int GetHeightAt(int x, int y)
    {
        return m_stacks[x, y].Height;
    }

    public void Setup(int width, int height)
    {
        m_width = width;
        m_height = height;

        m_stacks = new BricksStack[width, height];

        float scale = m_defaultWidth / width;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                GameObject cell = GameObject.Instantiate(m_stageCellPrefab, m_stageCellsParent);
                cell.transform.localScale = Vector3.one * scale;
                // Columns are centred on the origin: width 4 at scale 2.5 gives x of -3.75, -1.25,
                // 1.25 and 3.75. Rows start half a cell above the origin.
                cell.transform.localPosition = new Vector3((i - width * 0.5f + 0.5f) * scale, (j + 0.5f) * scale, -0.01f);

                //Setting up the stack data
                m_stacks[i, j] = new BricksStack();
                // Uses the same cell centre as the visual above it.
                m_stacks[i, j].Setup(new Vector3((i + 0.5f - Width / 2f) * CellScale, (j + 0.5f) * CellScale, 0f), CellScale);
                SpriteRenderer shadow = Instantiate(m_shadowPrefab);
                shadow.transform.SetParent(this.transform);
                m_stacks[i, j].AddShadow(shadow);
            }
        }

        m_topEdge.transform.localPosition = new Vector3(0, height * scale, 0);
    }

    public void Destroy()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// True if any of the four side cells holds at least one brick; sides outside the grid are
    /// skipped and the cell itself is not counted.
    /// </summary>
    public bool hasNeighbour(int x, int y)
    {
        bool result = false;
        if (x > 0)
        {
            result = result || m_stacks[x - 1, y].Height > 0;
        }
        if (y > 0)
        {
            result = result || m_stacks[x, y - 1].Height > 0;
        }
        if (x < m_width - 1)
        {
            result = result || m_stacks[x + 1, y].Height > 0;
        }
        if (y < m_height - 1)
        {
            result = result || m_stacks[x, y + 1].Height > 0;
        }
        return result;
    }

    public void AddBrick(int x, int y, Brick b)
    {
        Debug.Log("Add Brick | x: " + x + " y: " + y);
        m_stacks[x, y].AddBrick(b);
    }
}
