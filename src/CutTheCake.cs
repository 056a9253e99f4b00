/*
 * Spins a three-layer cake each frame, and on touch cuts its top layer at the knife's angle as
 * measured on the cake.
 */
using UnityEngine;

public class CutTheCake : GameControllerBase
{
    [SerializeField]
    Material m_cakeMaterial;
    Cake m_cake;

    [SerializeField]
    float m_cutAngle;

    [SerializeField]
    float m_rotationSpeed;
    // Start is called before the first frame update
    void Start()
    {
        m_cake = Cake.Create(new float[] { 3.0f, 2.0f, 1.0f }, new float[] { 1.0f, 1.5f, 2.0f }, new Material[] { m_cakeMaterial, m_cakeMaterial, m_cakeMaterial });
    }

    public override void StartNewGame()
    {

        Debug.Log("Cake StartNewGame");
        // A restart replaces the cut cake with a whole one.
        Destroy(m_cake.gameObject);
        Start();
    }

    void Update()
    {
        m_cake.transform.Rotate(0.0f, m_rotationSpeed * Time.deltaTime, 0.0f);
        // The knife stays still while the cake turns, so subtracting the cake's yaw gives the
        // knife's angle on the cake, shifted by 90 degrees.
        m_cutAngle = -m_cake.transform.rotation.eulerAngles.y + 90.0f;
        if (HyperInput.Touched)
        {
            GameInProgress = true;
            m_cake.LayerAt(0).CutAt(m_cutAngle);
        }
    }
}
