/*
 * Each frame, moves the paddle horizontally toward a target taken from HyperInput.NormalizedX, at
 * most speed units per second, and keeps it within ±maxX.
 */
using UnityEngine;

public class PaddleMovement : MonoBehaviour
{
    float targetX;
    public float speed;

    public float maxX;

    void Update()
    {
        if (CanMove()) {
            HandleInput();
            FollowTarget();
        }
    }

    bool CanMove() {
        return true;
    }

    void HandleInput() {

            var cam = Camera.main;
            if (cam == null) return;
    
            // Mouse/touch position
            var mp = Input.mousePosition;
            var v = new Vector2 {
                x = mp.x,
                y = cam.pixelHeight- mp.y
            };
    
    
            // Convert to world position
            var worldPosition = cam.ScreenToWorldPoint(new Vector3(v.x, v.y, -cam.transform.position.z));
    
            // A NormalizedX of 0 targets -5, 1 targets 5, and 0.5 targets the centre.
            targetX = -5f + 10f*HyperInput.NormalizedX;
    }

    void FollowTarget() {
        float halfScaleWidth = this.transform.localScale.x / 2;
        // Keeps the paddle's edges inside ±maxX, using localScale.x as its width: maxX 5 with
        // scale 2 limits the centre to -4..4, and a wider paddle gets a narrower range.
        float clampedTargetX = Mathf.Clamp(targetX, halfScaleWidth - this.maxX, this.maxX - halfScaleWidth);
        Vector3 targetPosition = new Vector3(clampedTargetX, transform.position.y, transform.position.z);
        float distanceToMove = this.speed * Time.deltaTime;
        this.transform.position = Vector3.MoveTowards(transform.position, targetPosition, distanceToMove);
    }

    public void Enlarge() {

    }

    public void EnableLaser() {
    }

    
}
