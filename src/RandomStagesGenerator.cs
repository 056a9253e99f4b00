/*
 * Creates a stage of the given size and drops blocksCount bricks onto random cells. The same cell
 * can be picked more than once, which adds to that cell's stack.
 */
using UnityEngine;

public class RandomStagesGenerator : MonoBehaviour
{
    [SerializeField] private Stage m_stagePrefab = null;
    [SerializeField] private Brick m_blockPrefab = null;

    public Stage GenerateRandomLevel(int width, int height, int blocksCount)
    {
        Stage s = GameObject.Instantiate(m_stagePrefab, transform);
        s.Setup(width, height);
        for (int i = 0; i < blocksCount; i++)
        {
            Brick b = GameObject.Instantiate( m_blockPrefab, s.transform );
            s.AddBrick(Random.Range(0, width), Random.Range(0, height), b);
        }
        return s;
    }
}
