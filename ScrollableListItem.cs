using UnityEngine;

public class ScrollableListItem : MonoBehaviour {

	public bool forceIndex;
	public int forcedIndex = 0;
	public int listIndex = -1;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
