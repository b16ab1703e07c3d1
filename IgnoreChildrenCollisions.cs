using UnityEngine;

public class IgnoreChildrenCollisions : MonoBehaviour {
	void Start () {
		Collider[] children = GetComponentsInChildren<Collider>();
		for (int i=0; i<children.Length; i++) {
			for (int j=i; j<children.Length; j++) {
				if (i != j) {
					try {
						Physics.IgnoreCollision(children[i], children[j]);
					} catch {
						// Might be we are ignoring contact with a trigger - Unity doesn't like it.
					}
				}
			}
		}
	}
	// Update is called once per frame
	void Update () {
		
	}
}
