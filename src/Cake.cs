/*
 * Builds a cake from parallel arrays of radius, height and material, one layer per index, each set
 * on top of the earlier ones at a running height. It returns null when the array lengths differ.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cake : MonoBehaviour
{
    List<CakeLayer> m_layers = new List<CakeLayer>();
    float m_height;

    public CakeLayer LayerAt(int index) { return m_layers[index]; }

    public static Cake Create(float[] radius, float[] height, Material[] material)
    {
        GameObject cakeObject = new GameObject();
        cakeObject.name = "Cake";
        Cake cake = cakeObject.AddComponent<Cake>();

        if (radius.Length != height.Length || height.Length != material.Length)
        {
            return null;
        }

        for (int i = 0; i < radius.Length; ++i)
        {
            CakeLayer layer = CakeLayer.Create(radius[i], height[i], material[i]);
            cake.AddLayer(layer);
        }

        return cake;
    }

    public void AddLayer(CakeLayer layer)
    {
        // Inserting at the front makes index 0 the latest and highest layer; e.g. with three
        // entries, LayerAt(0) is the third one.
        m_layers.Insert(0, layer);
        layer.transform.SetParent(this.transform);
        layer.transform.localRotation = Quaternion.identity;
        layer.transform.localPosition = new Vector3(0.0f, m_height, 0.0f);
        m_height += layer.Height;
    }
}
