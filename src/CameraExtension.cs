/*
 * Exposes the Camera component on this GameObject as a read-only property.
 */
using UnityEngine;

public class CameraExtension : MonoBehaviour
{
    [SerializeField]
    protected Camera m_camera;

    public Camera Camera
    {
        get { return m_camera; }
    }

    protected void Awake()
    {
        // Replaces any camera assigned in the Inspector.
        m_camera = GetComponent<Camera>();
    }
}
