using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Polls pointer state each frame into static fields that other scripts read.
/// </summary>
public class HyperInput : MonoBehaviour
{
    public static float NormalizedX;
    public static float NormalizedY;
    public static float NormalizedDeltaX;
    public static float NormalizedDeltaY;

    public static bool SwipedLeft;
    public static bool SwipedRight;
    public static bool SwipedUp;
    public static bool SwipedDown;
    public static bool Touched;
    public static bool Released;
    /// <summary>
    /// Set each frame; while true, the game-side fields below keep their previous values.
    /// </summary>
    public static bool OverUI;  // Check if hovering over a UI element

    private static GraphicRaycaster m_systemRaycaster; // Graphic raycaster for system UI
    private static GraphicRaycaster m_gameRaycaster;   // Graphic raycaster for game UI

    public static void SetSystemGraphicsRaycaster(GraphicRaycaster gr)
    {
        m_systemRaycaster = gr;
    }

    public static void SetGameGraphicsRaycaster(GraphicRaycaster gr)
    {
        m_gameRaycaster = gr;
    }

    private void Update()
    {
        Vector3 mousePos = Input.mousePosition;

        // Create PointerEventData with the mouse position
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = mousePos;

        // Store RaycastResults in a List
        List<RaycastResult> results = new List<RaycastResult>();

        // Raycast against the system UI and, if available, the game UI
        m_systemRaycaster.Raycast(eventData, results);
        // The system raycaster is required and used unguarded; the game one is optional because a
        // game may have no active canvas.
        if (m_gameRaycaster != null)
        {
            m_gameRaycaster.Raycast(eventData, results);
        }

        // Check if there are any hits on the UI
        OverUI = results.Count > 0;

        // Pointer input over any UI hit is withheld from the game so taps on buttons do not also
        // act as gameplay touches.
        if (OverUI)
        {
            // If mouse button is clicked, find which UI element is under the pointer
            if (Input.GetMouseButtonDown(0))
            {
                foreach (RaycastResult result in results)
                {
                    Debug.Log("UI Element Clicked: " + result.gameObject.name);
                }
            }
        }
        else
        {
            // Continue with game logic if not over UI
            if (Input.GetKeyDown(KeyCode.P))
            {
                // Saves a screenshot at three times screen resolution, named from milliseconds
                // since startup.
                ScreenCapture.CaptureScreenshot("./screenshot_" + (Time.realtimeSinceStartup * 1000).ToString("000000") + ".png", 3);
            }

            // Normalized to 0..1 of the screen, e.g. x 540 on a 1080 wide screen gives 0.5.
            NormalizedX = mousePos.x / Screen.width;
            NormalizedY = mousePos.y / Screen.height;

            Touched = Input.GetMouseButtonDown(0);
            Released = Input.GetMouseButtonUp(0);
        }
    }
}
