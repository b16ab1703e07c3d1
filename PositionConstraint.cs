/*
 * Keeps the object's x at or above minX after each frame's updates, leaving y and z unchanged.
 */
using UnityEngine;

public class PositionConstraint : MonoBehaviour {

    public float minX;

	void Start () {
	
	}
	
	void LateUpdate () {
        if (transform.position.x < minX)
        {
            transform.position = new Vector3(minX, transform.position.y, transform.position.z);
        }
	}
}
