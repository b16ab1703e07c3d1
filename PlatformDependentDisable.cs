using UnityEngine;

public class PlatformDependentDisable : MonoBehaviour {
	public bool hideInAndroid;
	public bool hideInIphone;

	// Use this for initialization
	void Start () {
		if ((hideInAndroid && Application.platform == RuntimePlatform.Android) || (hideInIphone && Application.platform == RuntimePlatform.IPhonePlayer)) {
			gameObject.SetActiveRecursively(false);
		}
	}

	// Update is called once per frame
	void Update () {

	}
}
