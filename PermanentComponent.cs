using UnityEngine;

public class PermanentComponent : MonoBehaviour {
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
