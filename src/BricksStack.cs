/*
 * Keeps a column of bricks piled from a base position in the back direction. Each brick is offset
 * from the one below by that brick's height times the cell scale. Only the bottom brick keeps its
 * collider. On removal, the rest slide into place and the new bottom's collider comes back after
 * 0.1 seconds. A shadow at the base copies the bottom brick, or is hidden when the stack is empty.
 * AddShadow must come before any add or remove, because both refresh the shadow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BricksStack
{
    List<Brick> bricks;
    SpriteRenderer shadow;

    Vector3 m_position;
    float m_cellScale;


    public int Height { get { return bricks.Count; } }

    public void Setup(Vector3 position, float cellScale)
    {
        bricks = new List<Brick>();
        m_position = position;
        m_cellScale = cellScale;
    }

    public Brick GetBrick(int index)
    {
        return bricks[index];
    }

    public void AddBrick(Brick brick)
    {
        if (bricks == null)
        {
            bricks = new List<Brick>();
        }
        brick.transform.localScale = Vector3.one * m_cellScale;
        if (bricks.Count == 0)
        {
            brick.transform.localPosition = m_position;
        }
        else
        {
            // E.g. with cell scale 0.5 and a lower brick of height 2, the new brick sits 1 unit
            // further back than the lower one.
            brick.transform.localPosition = bricks[bricks.Count - 1].transform.localPosition + Vector3.back * bricks[bricks.Count - 1].Height * m_cellScale;
            brick.GetComponent<Collider2D>().enabled = false;
        }

        brick.Stack = this;
        bricks.Add(brick);
        brick.transform.localScale *= 0.975f;

        UpdateShadow();
    }

    void UpdateShadow()
    {
        if (bricks.Count > 0)
        {
            shadow.sprite = bricks[0].Shadow;
            shadow.transform.localRotation = bricks[0].transform.rotation;
            shadow.gameObject.SetActive(true);
        }
        else
        {
            shadow.gameObject.SetActive(false);
        }
    }

    public void AddShadow(SpriteRenderer shadow)
    {
        this.shadow = shadow;
        shadow.transform.localPosition = m_position;
        shadow.transform.localScale = Vector3.one * m_cellScale;
    }

    public void RemoveBrick(Brick brick)
    {
        bricks.Remove(brick);
        if (bricks.Count > 0)
        {
            DelayedAction.Set(bricks[0].gameObject, eDelayedAction.EnableCollider2D, 0.1f);
        }
        Vector3 position = m_position;
        for (int i = 0; i < bricks.Count; ++i)
        {
            AnimationMove.Add(bricks[i].gameObject, 0.0f, 0.25f, position);
            position = position + Vector3.back * bricks[i].Height * m_cellScale;
        }
        UpdateShadow();
    }
}
