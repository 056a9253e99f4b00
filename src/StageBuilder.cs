/*
 * Turns stage descriptions into Stage objects filled with brick prefabs. BuildLevel walks a
 * StageLayout cell by cell and layer by layer, picks the prefab for each shape, and rotates it
 * from its neighbours with GetRotationAt. It then tints the brick by layer and adds it to the
 * stage. GenerateRandomLevel instead fills a band of full rows and adds random bricks mirrored
 * left to right, sometimes also top to bottom. StackLayout and StageLayout hold a row-major list
 * of per-cell shape stacks, with lookups that treat anything outside the grid as Empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageBuilder : MonoBehaviour
{
    [SerializeField] private Brick normalBrickPrefab;
    [SerializeField] private Brick diagonalCornerBrickPrefab;
    [SerializeField] private Brick diagonalEndBrickPrefab;
    [SerializeField] private Brick diamondBrickPrefab;
    [SerializeField] private Brick roundCornerBrickPrefab;
    [SerializeField] private Brick roundCornerInnerBrickPrefab;
    [SerializeField] private Brick roundEndBrickPrefab;
    [SerializeField] private Brick roundBrickPrefab;
    [SerializeField] private SpriteRenderer shadowPrefab;
    /// <summary>
    /// Indexed modulo its length by layer or row, so it must hold at least one material.
    /// </summary>
    [SerializeField] private Material[] blockMaterials;
    [SerializeField] private Stage m_stagePrefab = null;

    /// <summary>
    /// Depth-first over the whole hierarchy, so bricks built from several child renderers all get
    /// the material.
    /// </summary>
    private void SetMaterialRecursive(GameObject go, Material m)
    {
        Renderer rend = go.GetComponent<Renderer>();
        if (rend != null)
        {
            rend.material = m;
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            SetMaterialRecursive(go.transform.GetChild(i).gameObject, m);
        }
    }

    public Stage BuildLevel(StageLayout layout)
    {
        Stage s = GameObject.Instantiate(m_stagePrefab, transform);
        s.Setup(layout.Width, layout.Height);

        // i runs row-major over the layout; x is i % width and y is i / width, so with width 5, i
        // 7 is cell (2, 1). s.Width equals layout.Width after Setup.
        for (int i = 0; i < layout.m_layoutData.Count; i++)
        {
            for (int j = 0; j < layout.GetHeightAt(i % s.Width, i / s.Width); j++)
            {
                Brick b = null;
                // Empty or unmatched shapes leave b null, so that layer slot gets no brick and the
                // loop moves on.
                switch (layout.GetAt(i % s.Width, i / s.Width, j))
                {
                    case eBlockShape.Square:
                        b = GameObject.Instantiate(normalBrickPrefab, s.transform);
                        break;
                    case eBlockShape.DiagonalCorner:
                        b = GameObject.Instantiate(diagonalCornerBrickPrefab, s.transform);
                        break;
                    case eBlockShape.RoundCorner:
                        b = GameObject.Instantiate(roundCornerBrickPrefab, s.transform);
                        break;
                    case eBlockShape.RoundInvertedCorner:
                        b = GameObject.Instantiate(roundCornerInnerBrickPrefab, s.transform);
                        break;
                    case eBlockShape.Round:
                        b = GameObject.Instantiate(roundBrickPrefab, s.transform);
                        break;
                    case eBlockShape.Diamond:
                        b = GameObject.Instantiate(diamondBrickPrefab, s.transform);
                        break;
                    case eBlockShape.RoundEnd:
                        b = GameObject.Instantiate(roundEndBrickPrefab, s.transform);
                        break;
                    case eBlockShape.DiagonalEnd:
                        b = GameObject.Instantiate(diagonalEndBrickPrefab, s.transform);
                        break;
                }

                if (b != null)
                {
                    b.name = "Brick_" + i % layout.Width + "_" + i / layout.Width + "_" + j;
                    b.transform.localRotation = Quaternion.Euler(0, 0, layout.GetRotationAt(i % layout.Width, i / layout.Width, j));
                    SetMaterialRecursive(
                        b.gameObject, blockMaterials[j % blockMaterials.Length]);
                    b.gameObject.SetActive(true);
                    s.AddBrick(i % layout.Width, i / layout.Width, b);
                    // Only the bottom brick of each stack keeps its collider enabled.
                    if (j > 0)
                    {
                        b.GetComponent<Collider2D>().enabled = false;
                    }
                }
            }
        }
        return s;
    }

    /// <summary>
    /// The grid gets clearRows extra rows below and above the height rows. Full rows and random
    /// picks land only inside the middle band, and mirrored rows map back into it too, so those
    /// margin rows stay empty.
    /// </summary>
    public Stage GenerateRandomLevel(int width, int height, int blocksCount, int clearRows, int maxHeight, int minFullRows, int minFullRowHeight)
    {
        Stage s = GameObject.Instantiate(m_stagePrefab, transform);
        s.Setup(width, height + clearRows * 2);

        // Picks the band's first row so all minFullRows rows fit: height 6, minFullRows 2 and
        // clearRows 2 give a start from 2 to 6, ending no higher than row 7.
        int fillRowsIndex = UnityEngine.Random.Range(0, height - minFullRows + 1) + clearRows;

        for (int i = 0; i < s.Width; i++)
        {
            // Every cell of the band gets minFullRowHeight bricks, and each one comes out of the
            // budget: width 6, two rows of height 2 use 24 of 30, leaving 6.
            for (int j = fillRowsIndex; j < fillRowsIndex + minFullRows; j++)
            {
                for (int k = 0; k < minFullRowHeight; k++)
                {
                    Brick b = GameObject.Instantiate(normalBrickPrefab, s.transform);
                    s.AddBrick(i, j, b);
                    SetMaterialRecursive(b.gameObject, blockMaterials[(j + k) % blockMaterials.Length]);
                    blocksCount--;
                }
            }
        }
        // The integer Range returns 0 or 1. With 0, each pick places a brick and its left-right
        // mirror, so the budget is halved. With 1, four bricks are placed and the budget is
        // quartered: 6 becomes 3 or 1 picks. A negative remainder runs no picks.
        int mirrorCount = UnityEngine.Random.Range(0, 2);
        if (mirrorCount == 0)
        {
            blocksCount /= 2;
        }
        else
        {
            blocksCount /= 4;
        }
        // Counts rejected picks over the whole loop. After 101 of them the next pick stops the
        // loop, which also ends it when the band placed nothing and no cell has a neighbour.
        int failedPicks = 0;
        for (int i = 0; i < blocksCount; i++)
        {
            int x = UnityEngine.Random.Range(0, width);
            int y = UnityEngine.Random.Range(0, height) + clearRows;
            int localHeight = s.GetHeightAt(x, y);
            if(failedPicks > 100) {
                break;
            }

            // Block is over max height or there it has no neighbour where we want to put it
            if (localHeight > maxHeight || !s.hasNeighbour(x, y))
            {
                i--;
                failedPicks++;
                continue;
            }
            else
            {
                Brick b = GameObject.Instantiate(normalBrickPrefab, s.transform);
                s.AddBrick(x, y, b);
                SetMaterialRecursive(b.gameObject, blockMaterials[(y + localHeight) % blockMaterials.Length]);
                b = GameObject.Instantiate(normalBrickPrefab, s.transform);
                // With odd width the centre column mirrors onto itself: width 5 and x 2 give 2, so
                // both bricks stack in one cell.
                s.AddBrick(width - x - 1, y, b);
                SetMaterialRecursive(b.gameObject, blockMaterials[(y + localHeight) % blockMaterials.Length]);
                if (mirrorCount == 1)
                {
                    b = GameObject.Instantiate(normalBrickPrefab, s.transform);
                    // Vertical mirror within the band: height 6, clearRows 2 and y 3 give row 6.
                    s.AddBrick(x, height + 2 * clearRows - y - 1, b);
                    SetMaterialRecursive(b.gameObject, blockMaterials[(y * 3 + localHeight) % blockMaterials.Length]);
                    b = GameObject.Instantiate(normalBrickPrefab, s.transform);
                    s.AddBrick(width - x - 1, height + 2 * clearRows - y - 1, b);
                    SetMaterialRecursive(b.gameObject, blockMaterials[(y * 3 + localHeight) % blockMaterials.Length]);
                }
            }
        }
        return s;
    }
}

[System.Serializable]
public class StackLayout
{
    public List<eBlockShape> m_stackData;

    public StackLayout()
    {
        m_stackData = new List<eBlockShape>();
    }
}

[System.Serializable]
public class StageLayout
{
    public List<StackLayout> m_layoutData;
    private int m_width;
    private int m_height;

    public int Width => m_width;

    public int Height => m_height;

    public StageLayout(int width, int height)
    {
        m_layoutData = new List<StackLayout>();
        m_width = width;
        m_height = height;
    }

    /// <summary>
    /// Cells are stored at x + y * width; out-of-grid cells and layers above a stack's count read
    /// as Empty.
    /// </summary>
    public eBlockShape GetAt(int x, int y, int z)
    {
        if (x < 0 || y < 0 || x >= m_width || y >= m_height)
        {
            return eBlockShape.Empty;
        }
        else if (m_layoutData[x + y * m_width].m_stackData.Count <= z)
        {
            return eBlockShape.Empty;
        }
        else
        {
            return m_layoutData[x + y * m_width].m_stackData[z];
        }
    }

    /// <summary>
    /// Returns 0 outside the grid, otherwise the number of shapes stored for that cell.
    /// </summary>
    public int GetHeightAt(int x, int y)
    {
        if (x < 0 || y < 0 || x >= m_width || y >= m_height)
        {
            return 0;
        }
        else
        {
            return m_layoutData[x + y * m_width].m_stackData.Count;
        }
    }

    /// <summary>
    /// Looks only at the four side cells in the same layer z. End shapes face the first non-empty
    /// side, checked in the order left, right, bottom, top. Other shapes prefer a Square on the
    /// left, then on the right. With that side chosen, a Square below beats a Square above, which
    /// beats any other non-empty shape below or above. Left Square, Round below and Square above
    /// give 270. A shape with no match gets 0.
    /// </summary>
    public float GetRotationAt(int x, int y, int z)
    {
        eBlockShape shape = GetAt(x, y, z);
        eBlockShape left = GetAt(x - 1, y, z);
        eBlockShape right = GetAt(x + 1, y, z);
        eBlockShape top = GetAt(x, y + 1, z);
        eBlockShape bottom = GetAt(x, y - 1, z);

        if (shape == eBlockShape.DiagonalEnd || shape == eBlockShape.RoundEnd)
        {
            if (left != eBlockShape.Empty)
            {
                return -90;
            }
            if (right != eBlockShape.Empty)
            {
                return 90;
            }
            if (bottom != eBlockShape.Empty)
            {
                return 0;
            }
            if (top != eBlockShape.Empty)
            {
                return 180;
            }
        }
        else
        {
            if (left == eBlockShape.Square)
            {
                if (bottom == eBlockShape.Square)
                {
                    return 0;
                }
                if (top == eBlockShape.Square)
                {
                    return 270;
                }
                if (bottom != eBlockShape.Empty)
                {
                    return 0;
                }
                if (top != eBlockShape.Empty)
                {
                    return 270;
                }
            }
            else if (right == eBlockShape.Square)
            {
                if (bottom == eBlockShape.Square)
                {
                    return 90;
                }
                if (top == eBlockShape.Square)
                {
                    return 180;
                }
                if (bottom != eBlockShape.Empty)
                {
                    return 90;
                }
                if (top != eBlockShape.Empty)
                {
                    return 180;
                }
            }// If there is no square neighbour
            else
            {
                if (left != eBlockShape.Empty)
                {
                    if (bottom != eBlockShape.Empty)
                    {
                        return 0;
                    }
                    if (top != eBlockShape.Empty)
                    {
                        return 270;
                    }
                }
                else if (right != eBlockShape.Empty)
                {
                    if (bottom != eBlockShape.Empty)
                    {
                        return 90;
                    }

                    if (top != eBlockShape.Empty)
                    {
                        return 180;
                    }
                }
            }
        }
        return 0;
    }
}
