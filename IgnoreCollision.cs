using UnityEngine;

public class IgnoreCollision : MonoBehaviour {
	public Collider[] ignoredColliders;
	// Use this for initialization
	void Start () {
		if (null != collider) {
			foreach (Collider c in ignoredColliders) {
				Physics.IgnoreCollision(collider, c);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
