/*
 * Builds a 1×1×1 cube mesh centred on the origin, with each face showing one cell of a 2×2 texture
 * atlas chosen by serialized indices. Awake finds or adds the MeshFilter and MeshRenderer.
 * BuildCube calls AddQuad once per face to fill shared vertex, UV and triangle lists and then
 * writes them into the mesh. ExecuteInEditMode and OnValidate rebuild the mesh in the editor after
 * each Inspector change.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TexturedCube : MonoBehaviour
{
    [SerializeField]
    private int m_topTextureCell;

    [SerializeField]
    private int m_bottomTextureCell;

    [SerializeField]
    private int m_leftTextureCell;

    [SerializeField]
    private int m_rightTextureCell;

    [SerializeField]
    private int m_frontTextureCell;

    [SerializeField]
    private int m_backTextureCell;

    /// <summary>
    /// Filled in Awake; OnValidate can run before that, so it calls Awake first.
    /// </summary>
    MeshFilter m_meshFilter = null;

    MeshRenderer m_meshRenderer = null;

    /// <summary>
    /// Adding missing components lets the cube work on a bare GameObject. BuildCube still needs a
    /// material with a main texture on the renderer.
    /// </summary>
    private void Awake()
    {
        m_meshFilter = GetComponent<MeshFilter>();
        m_meshRenderer = GetComponent<MeshRenderer>();

        if(m_meshFilter == null) 
        {
            m_meshFilter = gameObject.AddComponent<MeshFilter>();
        }

        if(m_meshRenderer == null)
        {
            m_meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }
    }

    void AddQuad(int texture, List<Vector3> vertices, List<Vector2> uvs, List<int> triangles, Vector3 offset, Quaternion rotation)
    {
        // A unit quad in the XY plane whose corners run clockwise as seen from -Z, the side Unity
        // renders, so an unrotated quad faces -Z.
        Vector3 p0 = new Vector3(-0.5f, 0.5f, 0);
        Vector3 p1 = new Vector3(0.5f, 0.5f, 0);
        Vector3 p2 = new Vector3(0.5f, -0.5f, 0);
        Vector3 p3 = new Vector3(-0.5f, -0.5f, 0);

        // Indices are taken before this quad's vertices are added, so vertices.Count is its first
        // index. This gives triangles 0-1-2 and 0-2-3; six faces make 24 vertices and 36 indices.
        triangles.Add(vertices.Count);
        triangles.Add(vertices.Count + 1);
        triangles.Add(vertices.Count + 2);

        triangles.Add(vertices.Count);
        triangles.Add(vertices.Count + 2);
        triangles.Add(vertices.Count + 3);

        vertices.Add((rotation * p0) + offset);
        vertices.Add((rotation * p1) + offset);
        vertices.Add((rotation * p2) + offset);
        vertices.Add((rotation * p3) + offset);

        // One texel in UV units, used to inset each cell by half a texel. A 256-pixel-wide texture
        // gives size 0.0039, so the inset is about 0.002.
        float size = 1.0f / m_meshRenderer.sharedMaterial.mainTexture.width;
        // Column is cell % 2 and row is cell / 2, so cells 0–3 stay inside the texture. For cell 1
        // at width 256, u runs 0.998 to 0.502 from the first to the second corner, and v runs
        // 0.498 to 0.002 from top to bottom.
        uvs.Add(new Vector2((texture % 2) * 0.5f - size / 2.0f + 0.5f, (texture / 2) * 0.5f - size / 2.0f + 0.5f));
        uvs.Add(new Vector2((texture % 2) * 0.5f + size / 2.0f + 0.0f, (texture / 2) * 0.5f - size / 2.0f + 0.5f));
        uvs.Add(new Vector2((texture % 2) * 0.5f + size / 2.0f + 0.0f, (texture / 2) * 0.5f + size / 2.0f + 0.0f));
        uvs.Add(new Vector2((texture % 2) * 0.5f - size / 2.0f + 0.5f, (texture / 2) * 0.5f + size / 2.0f + 0.0f));
    }

    /// <summary>
    /// Each face is the base quad rotated away from -Z and pushed half a unit out along its offset.
    /// </summary>
    public void BuildCube()
    {
        // Accessing .mesh gives this object its own mesh instance, made if none is set, so a
        // shared mesh asset is left as it is.
        Mesh mesh = m_meshFilter.mesh;
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> triangles = new List<int>();

        // Top
        AddQuad(m_topTextureCell, vertices, uvs, triangles, Vector3.up / 2.0f, Quaternion.Euler(90, 0, 0));
        
        // Bottom
        AddQuad(m_bottomTextureCell, vertices, uvs, triangles, Vector3.down / 2.0f, Quaternion.Euler(-90, 0, 0));
        
        // Front
        AddQuad(m_frontTextureCell, vertices, uvs, triangles, Vector3.back / 2.0f, Quaternion.Euler(0, 0, 0));
        
        // Back
        AddQuad(m_backTextureCell, vertices, uvs, triangles, Vector3.forward / 2.0f, Quaternion.Euler(0, 180, 0));
        
        // Right
        AddQuad(m_rightTextureCell, vertices, uvs, triangles, Vector3.left / 2.0f, Quaternion.Euler(0, 90, 0));
        
        // Left
        AddQuad(m_leftTextureCell, vertices, uvs, triangles, Vector3.right / 2.0f, Quaternion.Euler(0, 270, 0));

        // Sending out the data.
        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        // Vertices are assigned before triangles because Unity rejects triangle indices past the
        // mesh's current vertex count.
        mesh.triangles = triangles.ToArray();

        // Faces do not share vertices, so the recalculated normals are flat per face. Tangents are
        // computed last because they use the normals and UVs.
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        mesh.RecalculateTangents();
    }

    /// <summary>
    /// Rebuilds the mesh whenever a cell index is edited in the Inspector.
    /// </summary>
    void OnValidate()
    {
        Awake();
        BuildCube();
    }
}
