/*
 * Moves the star 8.5% of the remaining distance toward targetPosition each frame. Within 10 units
 * it shrinks by 12.5% per frame and destroys itself below 0.01 scale, or at once if the target is
 * gone.
 */
using UnityEngine;

public class XPStar : MonoBehaviour {

    public Transform targetPosition;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (!targetPosition)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = Vector3.Lerp(transform.position, targetPosition.position, 0.085f);
        if (Vector3.Distance(targetPosition.position,transform.position) < 10)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, 0.125f);
            if (transform.localScale.x < 0.01f)
            {
                Destroy(gameObject);
            }
        }
	}
}
