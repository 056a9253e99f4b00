/*
 * Builds the mesh for a wedge of a cylinder between two angles around the vertical axis, and wraps
 * it in a new object with a PieceOfCake component. The mesh has a flat face at the start angle, a
 * fan-shaped top, a curved outer side, and a flat face at the end angle. The arc is split into
 * steps no wider than the given segment angle. Texture coordinates place the cut faces in the
 * lower-right quarter, the top in the upper-right quarter, and the side along the bottom strip.
 * The piece's start, end, size and outward direction are stored for later cuts and for
 * positioning.
 */
using System.Collections.Generic;
using UnityEngine;

public class CakeGenerator : MonoBehaviour
{
    public static PieceOfCake Generate(float radius, float height, Material material, float startAngle, float endAngle, float maxSegmentAngle = 15.0f)
    {
        // The end is raised by whole turns until it is not below the start, so the wedge always
        // runs forward; e.g. start 300 and end 60 give end 420, a 120-degree wedge.
        while (endAngle < startAngle)
        {
            endAngle = endAngle + 360.0f;
        }

        GameObject cakeGameObject = new GameObject();
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> tris = new List<int>();

        Vector3 center = new Vector3(0.0f, 0.0f, 0.0f);
        Vector3 topCenter = new Vector3(0.0f, height, 0.0f);
        Vector3 topEdge = new Vector3(radius, height, 0.0f);
        Vector3 edge = new Vector3(radius, 0.0f, 0.0f);
        Vector2 topUVCenter = new Vector2(0.75f, 0.75f);

        // Rotating about y places points around the vertical axis; the unrotated edge lies along
        // +x.
        Quaternion rotation = Quaternion.Euler(0.0f, startAngle, 0.0f);

        // The first cut face is center, top center, top edge and bottom edge at the start angle,
        // drawn as two triangles.
        vertices.Add(rotation * center);
        vertices.Add(rotation * topCenter);
        vertices.Add(rotation * topEdge);
        vertices.Add(rotation * edge);

        uv.Add(new Vector2(0.5f, 0.0f));
        uv.Add(new Vector2(0.5f, 0.5f));
        uv.Add(new Vector2(1.0f, 0.5f));
        uv.Add(new Vector2(1.0f, 0.0f));

        tris.Add(2);
        tris.Add(1);
        tris.Add(0);

        tris.Add(3);
        tris.Add(2);
        tris.Add(0);

        int topCenterIndex = vertices.Count;
        // The top center is added without rotation because it lies on the axis.
        vertices.Add(topCenter);
        uv.Add(topUVCenter);

        vertices.Add(rotation * topEdge);
        // Top coordinates place each rim angle on a circle of radius 0.25 around (0.75, 0.75).
        uv.Add(topUVCenter + (Vector2)(Quaternion.Euler(0.0f, 0.0f, startAngle) * (Vector3.up * 0.25f)));

        // Each step adds one rim vertex and a triangle to the previous rim vertex and the top
        // center; e.g. 0 to 360 in steps of 5 runs for 0 through 355.
        for (float angle = startAngle; angle < endAngle; angle += maxSegmentAngle)
        {
            rotation = Quaternion.Euler(0.0f, angle, 0.0f);
            vertices.Add(rotation * topEdge);
            uv.Add(topUVCenter + (Vector2)(Quaternion.Euler(0.0f, 0.0f, angle) * (Vector3.up * 0.25f)));

            tris.Add(vertices.Count - 2); //topEdge previous
            tris.Add(vertices.Count - 1); //topEdge current
            tris.Add(topCenterIndex); //topCenter index
        }

        // The rim is closed at the exact end angle, since the steps can stop short; e.g. 0 to 100
        // in steps of 15 stops at 90, and this adds 100.
        rotation = Quaternion.Euler(0.0f, endAngle, 0.0f);

        vertices.Add(rotation * topEdge);
        uv.Add(topUVCenter + (Vector2)(Quaternion.Euler(0.0f, 0.0f, endAngle) * (Vector3.up * 0.25f)));

        tris.Add(vertices.Count - 2); //topEdge previous
        tris.Add(vertices.Count - 1); //topEdge current
        tris.Add(topCenterIndex); //topCenter index

        rotation = Quaternion.Euler(0.0f, startAngle, 0.0f);

        // The outer side is built from pairs of bottom and top edge vertices, and each new pair
        // makes two triangles with the pair before it.
        vertices.Add(rotation * edge);
        vertices.Add(rotation * topEdge);
        uv.Add(new Vector2(0, 0));
        uv.Add(new Vector2(0, 0.5f));

        for (float angle = startAngle; angle < endAngle; angle += maxSegmentAngle)
        {
            rotation = Quaternion.Euler(0.0f, angle, 0.0f);
            vertices.Add(rotation * edge);
            vertices.Add(rotation * topEdge);
            // The side's horizontal coordinate grows by 1/720 per degree, so a full turn spans 0
            // to 0.5.
            uv.Add(new Vector2((angle - startAngle) / 720.0f, 0));
            uv.Add(new Vector2((angle - startAngle) / 720.0f, 0.5f));

            tris.Add(vertices.Count - 2);
            tris.Add(vertices.Count - 3);
            tris.Add(vertices.Count - 4);

            tris.Add(vertices.Count - 1);
            tris.Add(vertices.Count - 3);
            tris.Add(vertices.Count - 2);
        }

        rotation = Quaternion.Euler(0.0f, endAngle, 0.0f);
        vertices.Add(rotation * edge);
        vertices.Add(rotation * topEdge);
        uv.Add(new Vector2((endAngle - startAngle) / 720.0f, 0));
        uv.Add(new Vector2((endAngle - startAngle) / 720.0f, 0.5f));

        tris.Add(vertices.Count - 2);
        tris.Add(vertices.Count - 3);
        tris.Add(vertices.Count - 4);

        tris.Add(vertices.Count - 1);
        tris.Add(vertices.Count - 3);
        tris.Add(vertices.Count - 2);

        rotation = Quaternion.Euler(0.0f, endAngle, 0.0f);

        // The end face repeats the start face's layout with reversed winding, so it faces the
        // other way.
        vertices.Add(rotation * center);
        vertices.Add(rotation * topCenter);
        vertices.Add(rotation * topEdge);
        vertices.Add(rotation * edge);

        uv.Add(new Vector2(0.5f, 0.0f));
        uv.Add(new Vector2(0.5f, 0.5f));
        uv.Add(new Vector2(1.0f, 0.5f));
        uv.Add(new Vector2(1.0f, 0.0f));

        tris.Add(vertices.Count - 4);
        tris.Add(vertices.Count - 3);
        tris.Add(vertices.Count - 2);

        tris.Add(vertices.Count - 4);
        tris.Add(vertices.Count - 2);
        tris.Add(vertices.Count - 1);

        cakeGameObject.AddComponent<MeshFilter>();

        // Reading the filter's mesh gives this object its own mesh to fill.
        Mesh cakeMesh = cakeGameObject.GetComponent<MeshFilter>().mesh;
        cakeMesh.vertices = vertices.ToArray();
        cakeMesh.uv = uv.ToArray();
        cakeMesh.triangles = tris.ToArray();
        cakeMesh.RecalculateBounds();
        cakeMesh.RecalculateNormals();
        cakeMesh.RecalculateTangents();

        cakeGameObject.AddComponent<MeshRenderer>().material = material;

        PieceOfCake pieceOfCake = cakeGameObject.AddComponent<PieceOfCake>();
        // The outward direction points through the wedge's middle angle; e.g. 0 to 90 uses 45.
        pieceOfCake.OffsetDirection = Quaternion.Euler(0.0f, (startAngle + endAngle) / 2.0f, 0.0f) * Vector3.right;
        pieceOfCake.Size = endAngle - startAngle;
        pieceOfCake.StartAngle = startAngle;
        pieceOfCake.EndAngle = endAngle;
        return pieceOfCake;
    }
}
