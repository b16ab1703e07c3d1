/*
 * Fills one list entry's child objects: SetName writes and commits text on the child named Name,
 * and LoadAvatar asks the child named Avatar to load the profile picture for an id.
 */
using UnityEngine;

public class LifeReceivedEntry : MonoBehaviour {
    public string requestId;
    public string userId;
	// Use this for initialization
	void Start () {
	
	}
	public void SetName(string n)
	{
		
		tk2dTextMesh nameText = this.transform.FindChild("Name").GetComponent<tk2dTextMesh>();
		
		nameText.text = n;
		
		nameText.Commit();
	}
    public void LoadAvatar(string id)
    {
		
		LBImageFrame frame = transform.FindChild("Avatar").GetComponent<LBImageFrame>();
		        
        frame.LoadFacebookProfilePicture(id);
		
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
