/*
 * Each physics step, pushes every rigidbody inside the trigger along its own right axis by
 * speedBoost.
 */
using UnityEngine;

public class Ramp : MonoBehaviour {
    public float speedBoost = 1.0f;

    private void Start() {
    }

    private void Update() {
    }

    private void OnTriggerStay(Collider obj) {
      obj.attachedRigidbody.AddForce(obj.attachedRigidbody.transform.right * speedBoost);
    }
}
