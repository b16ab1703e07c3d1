using UnityEngine;

public class IgnoreCollisionLayer : MonoBehaviour {
	public LayerMask ignoredLayer;
	// Use this for initialization
	void Awake () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
