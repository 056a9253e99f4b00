/*
 * Spawns at most one drop where a brick was destroyed, through the single instance registered on
 * wake.
 */
using System.Collections.Generic;

using UnityEngine;

public class DropGenerator : MonoBehaviour
{
    [System.Serializable]
    public struct DropDef
    {
        public GameObject prefab;
        public float probability;
    }

    static DropGenerator m_instance;
    public List<DropDef> drops;

    private void Awake()
    {
        m_instance = this;
    }

    public static void BrickDestroyed(Vector3 position)
    {
        // The roll is compared against running sums of the probabilities; e.g. 0.1 and 0.2 with a
        // roll of 0.25 spawn the second, and any roll above 0.3 spawns nothing.
        float roll = UnityEngine.Random.value;
        float accumulated = 0.0f;
        foreach (DropDef drop in m_instance.drops) 
        {
            accumulated += drop.probability;
            if (accumulated >= roll)
            {
                GameObject clone = Instantiate(drop.prefab);
                clone.transform.SetParent(m_instance.transform);
                clone.transform.position = position;

                break;
            }
        }
    }
}
