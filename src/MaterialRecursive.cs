/*
 * Assigns one material to the Renderer on a GameObject and on every descendant, depth first, and
 * skips objects without a Renderer.
 */
using UnityEngine;

public class MaterialRecursive : MonoBehaviour
{
    public static void Set(GameObject go, Material m)
    {
        Renderer renderer = go.GetComponent<Renderer>();

        if(renderer != null)
        {
            renderer.material = m;
        }

        for(int i = 0; i < go.transform.childCount; i ++)
        {
            Set(go.transform.GetChild(i).gameObject, m);
        }
    }
}
