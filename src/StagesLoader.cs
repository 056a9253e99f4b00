/*
 * Parses level images into StageLayouts in Awake and serves them by index, wrapping around. A
 * texture holds up to ten levels stacked upward, each found by a start-colour pixel in column 0
 * just below it. A level's height runs up column 1 to an end-colour pixel. A level may have up to
 * seven layers, each a further block of rows marked by an end-colour pixel in column 0 on the row
 * between blocks. Recognised colours add a shape to a cell's stack, and any other colour adds
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class StagesLoader : MonoBehaviour
{

    [SerializeField] private Texture2D[] m_stagesData = null;
    private List<StageLayout> m_stagesLayouts = null;

    void Awake()
    {
        LoadStages();
    }

    void LoadStages()
    {
        Debug.Log("Load stages");
        m_stagesLayouts = new List<StageLayout>();

        int textureCount = m_stagesData.Length;
        Texture2D texture;
        for (int i = 0; i < textureCount; i++)
        {
            Debug.Log("Loading " + m_stagesData[i].name);
            texture = m_stagesData[i];

            // Pixels are row-major, so (x, y) is at x + y * width.
            Color32[] pixels = texture.GetPixels32();

            int width = texture.width;
            // Markers sit in column 0, and the last column is not read, so cells come from columns
            // 1 to width-2.
            int layoutWidth = width - 2;
            int x = 1;
            int y = 1;

            StageLayout newStageLayout = null;

            Color32 layoutStart = new Color32(255, 0, 0, 255);
            Color32 layoutEnd = new Color32(0, 0, 0, 255);
            Color32 colorSquare = new Color32(0, 0, 255, 255);
            Color32 colorDM = new Color32(127, 127, 255, 255);
            Color32 colorRC = new Color32(255, 0, 0, 255);
            Color32 colorRIC = new Color32(255, 127, 127, 255);
            Color32 colorRE = new Color32(192, 0, 0, 255);
            Color32 colorDI = new Color32(0, 0, 192, 255);
            Color32 colorRO = new Color32(127, 0, 0, 255);
            Color32 colorDA = new Color32(0, 0, 127, 255);

            //Loop for each level.
            for (int k = 0; k < 10; k++)
            {
                //If this is not the start of the level. Break the loop.
                if (!pixels[x - 1 + (y - 1) * width].Equals(layoutStart))
                {
                    break;
                }

                //Level height
                int layoutHeight = 1;
                // Counts rows from y upward until column x holds the end colour: an end pixel at y
                // + 4 gives a height of 4. Without one the scan runs past the array.
                for (; !pixels[x + (y + layoutHeight) * width].Equals(layoutEnd); layoutHeight++)
                {
                    //Empty for to iterate on y axis
                }

                int layerCount = 1;
                // Layers repeat every height plus one rows; another layer follows while the row
                // just before it has the end colour in column 0, up to 7 layers.
                while (pixels[(x - 1) + ((y - 1) + (layoutHeight + 1) * layerCount) * width].Equals(layoutEnd) && layerCount < 7)
                {
                    layerCount++;
                }
                //Level width
                newStageLayout = new StageLayout(layoutWidth, layoutHeight);
                for (int row = 0; row < layoutHeight; row++)
                {
                    for (int j = 0; j < layoutWidth; j++)
                    {
                        StackLayout newStackLayout = new StackLayout();
                        newStageLayout.m_layoutData.Add(newStackLayout);
                        for (int h = 0; h < layerCount; h++)
                        {
                            // Layer h of a cell is the same column, h blocks of height plus one
                            // rows higher.
                            Color32 p = pixels[x + j + (y + row + h * (layoutHeight + 1)) * width];
                            if (p.Equals(colorSquare))
                            {
                                newStackLayout.m_stackData.Add(eBlockShape.Square);
                            }
                            else if (p.Equals(colorDM))
                            {
                                newStackLayout.m_stackData.Add(eBlockShape.DiagonalCorner);
                            }
                            else if (p.Equals(colorRC))
                            {
                                newStackLayout.m_stackData.Add(eBlockShape.RoundCorner);
                            }
                            else if (p.Equals(colorRIC))
                            {
                                newStackLayout.m_stackData.Add(eBlockShape.RoundInvertedCorner);
                            }
                            else if (p.Equals(colorRO))
                            {
                                newStackLayout.m_stackData.Add(eBlockShape.Round);
                            }
                            else if (p.Equals(colorDA))
                            {
                                newStackLayout.m_stackData.Add(eBlockShape.Diamond);
                            }
                            else if (p.Equals(colorRE))
                            {
                                newStackLayout.m_stackData.Add(eBlockShape.RoundEnd);
                            }
                            else if (p.Equals(colorDI))
                            {
                                newStackLayout.m_stackData.Add(eBlockShape.DiagonalEnd);
                            }

                        }
                    }
                }

                m_stagesLayouts.Add(newStageLayout);
                // Skips past every layer of this level, so the next start marker is expected on
                // the row right after its last layer.
                y += (layoutHeight + 1) * layerCount;
            }
        
        }
        Debug.Log("Loaded " + m_stagesLayouts.Count + " stages.");
    }

    public StageLayout GetStageLayout(int index)
    {
        // Wraps the index: 12 with 5 layouts gives layout 2. With no layouts loaded, the modulo
        // throws.
        return m_stagesLayouts[index % m_stagesLayouts.Count];
    }
}

/// <summary>
/// Distinct bit values, though the code here only compares shapes for equality.
/// </summary>
public enum eBlockShape
{
    Empty = 0x0,
    Square = 0x1,
    Diamond = 0x2,
    RoundCorner = 0x4,
    RoundInvertedCorner = 0x8,
    Round = 0x10,
    RoundEnd = 0x20,
    DiagonalEnd = 0x40,
    DiagonalCorner = 0x80
}
