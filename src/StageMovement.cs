using UnityEngine;

public class StageMovement : MonoBehaviour
{
    [SerializeField] private Vector3 m_movementSpeed;

    // Update is called once per frame
    void Update()
    {
        // Moves the stage at a constant velocity in local space.
        transform.localPosition += m_movementSpeed * Time.deltaTime;
    }
}
