/*
 * Only holds a camera transform reference; Start and Update are empty.
 */
using UnityEngine;

public class ToplistView : MonoBehaviour {

    public Transform viewCameraTransform;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
