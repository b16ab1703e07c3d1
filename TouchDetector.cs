/*
 * Reports whether any current touch lies inside a box taken from this object's BoxCollider, and
 * keeps the box on the object's position each frame.
 */
using UnityEngine;

public class TouchDetector : MonoBehaviour {

    public bool touch = false;
    public Bounds bounds;
    public Vector3 boundingBoxRelativeCenter;

    public bool IsFingerHovered {
        get {
            bool isHovering = false;
            foreach (var touch in TouchManager.GetState()) {
                Vector3 p = touch.WPosition;                
                // Depth is ignored by moving each touch onto the box's z.
                p.z = bounds.center.z;
                if (bounds.Contains(p)) {
                    isHovering = true;
                    break;
                }
            }

            return isHovering;
        }
    }

    void createBounds() {
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        boundingBoxRelativeCenter = boxCollider.center;
        // The collider's bounds and local center are copied, then the collider is destroyed, so
        // later checks use only these stored values.
        bounds = boxCollider.bounds;
        Destroy(this.collider);
    }

    void updateBounds() {
        // Only position is followed; rotation or scale changes after Start don't change the box.
        bounds.center = transform.position + boundingBoxRelativeCenter;
    }

    void Start() {
        createBounds();
    }

    void Update() {
        updateBounds();
        touch = IsFingerHovered;
    }

    void OnDrawGizmos() {
        Gizmos.DrawWireCube(bounds.center, bounds.size);        
    }
}
