/*
 * Holds one layer of cake as a list of wedge pieces, starting as a single full ring. The first cut
 * only records its angle, and the second splits the ring into two wedges between the two angles.
 * Each later cut checks the pieces and replaces one whose span holds the angle with two wedges
 * split there. New pieces are pushed 0.25 out from the center.
 */
using System.Collections.Generic;
using UnityEngine;

public class CakeLayer : MonoBehaviour
{
    List<PieceOfCake> m_cakePiecesList;
    float m_firstCutAngle;
    bool m_firstCutMade;

    public float Height { get; set; }

    public float Radius { get; set; }

    public Material Material { get; set; }

    public static CakeLayer Create(float radius, float height, Material material)
    {
        GameObject cakeObject = new GameObject();
        CakeLayer cakeLayer = cakeObject.AddComponent<CakeLayer>();
        // The mesh is built from the arguments; Height, Radius and Material are stored afterwards
        // because later cuts read them.
        cakeLayer.GenerateLayer(radius, height, material);
        cakeLayer.Height = height;
        cakeLayer.Radius = radius;
        cakeLayer.Material = material;
        return cakeLayer;
    }

    public void GenerateLayer(float radius, float height, Material material)
    {
        m_cakePiecesList = new List<PieceOfCake>();
        AddPiece(CakeGenerator.Generate(radius, height, material, 0.0f, 360.0f, 5.0f));
    }

    /// <summary>
    /// Pieces sit in the layer, so they turn and go with the cake.
    /// </summary>
    private void AddPiece(PieceOfCake piece)
    {
        m_cakePiecesList.Add(piece);
        piece.transform.SetParent(transform, false);
    }

    public void CutAt(float angle)
    {
        if (m_firstCutMade == false)
        {
            // A lone cut leaves the ring whole; it only fixes where the second cut will meet it.
            m_firstCutAngle = angle;
            m_firstCutMade = true;
            return;
        }
        else
        {
            if (m_cakePiecesList.Count == 1)
            {
                PieceOfCake cakePieceToDestroy = m_cakePiecesList[0];
                m_cakePiecesList.Clear();
                // The two wedges together cover the full turn; e.g. cuts at 30 and then 120 give
                // 30 to 120 and 120 to 30, which the generator turns into 120 to 390.
                PieceOfCake cake1 = CakeGenerator.Generate(Radius, Height, Material, m_firstCutAngle, angle, 5.0f);
                PieceOfCake cake2 = CakeGenerator.Generate(Radius, Height, Material, angle, m_firstCutAngle, 5.0f);
                cake1.DistanceFromCenter = 0.25f;
                cake2.DistanceFromCenter = 0.25f;
                AddPiece(cake1);
                AddPiece(cake2);
                Destroy(cakePieceToDestroy.gameObject);
            }
            else
            {
                for (int i = 0; i < m_cakePiecesList.Count; ++i)
                {
                    PieceOfCake pieceToCut = m_cakePiecesList[i];
                    // The knife's direction is taken within one turn forward of the piece's start;
                    // angles equal to a piece boundary fall in no piece and cut nothing.
                    float pieceAngle = pieceToCut.StartAngle + Mathf.Repeat(angle - pieceToCut.StartAngle, 360.0f);
                    // E.g. piece 120 to 390 and knife 20: Repeat(-100, 360) is 260, so pieceAngle
                    // is 380, and the piece splits into 120 to 380 and 380 to 390.
                    if (pieceAngle > pieceToCut.StartAngle && pieceAngle < pieceToCut.EndAngle)
                    {
                        m_cakePiecesList.Remove(pieceToCut);
                        PieceOfCake cake1 = CakeGenerator.Generate(Radius, Height, Material, pieceToCut.StartAngle, pieceAngle, 5.0f);
                        PieceOfCake cake2 = CakeGenerator.Generate(Radius, Height, Material, pieceAngle, pieceToCut.EndAngle, 5.0f);
                        cake1.DistanceFromCenter = 0.25f;
                        cake2.DistanceFromCenter = 0.25f;
                        AddPiece(cake1);
                        AddPiece(cake2);
                        Destroy(pieceToCut.gameObject);
                    }
                }
            }
            
        }
    }
}
