/*
 * Popup listing received life requests: clicking an entry grants the player a heart, sends a free
 * life back to the requester over Facebook and deletes the request, while closing deletes every
 * request still listed. The static isOpen flag is true from Start until close.
 */
using UnityEngine;

public class HeartsReceivedPopup : MonoBehaviour 
{
	public GameObject requestList;
	public Transform requestObjectPrefab;
	public static bool isOpen = false;
	
	private void Awake()
	{
	}
	void Start () 
	{
		isOpen = true;
		
		foreach(ButtonController button in requestList.GetComponentsInChildren<ButtonController>())
		{
			button.TargetObject = null;
			// Plain assignment replaces any handler already on the button, and entries added
			// through AddItem after Start are not wired here.
			button.OnClicked = SendHeart;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void close()
	{
		foreach(LifeReceivedEntry entry in requestList.GetComponentsInChildren<LifeReceivedEntry>())
		{
			
			FacebookManager.DeleteRequest(entry.requestId);
		}
		isOpen = false;
		MenuHandler.Current.ReleaseButtons();
		Destroy(gameObject);
	}
	
	public void SendHeart(ButtonController sender)
	{
		Debug.Log("Heart sent");
		// The clicked button must be a direct child of the entry's object.
		LifeReceivedEntry entry = sender.transform.parent.GetComponent<LifeReceivedEntry>();
		HeartsManager.Data.heartsCount++;
		FacebookManager.SendRequest(null,"You have just received a free life!", "to;" + entry.userId, "{ \\\"hearts\\\": \\\"1\\\" }", true);
		FacebookManager.DeleteRequest(entry.requestId);
		
		RemoveItem(entry.requestId);
	}
	
	public LifeReceivedEntry AddItem()
	{
		Transform newObj = Object.Instantiate(requestObjectPrefab) as Transform;
        newObj.parent = requestList.transform;
        newObj.localPosition = Vector3.zero;

        return newObj.GetComponent<LifeReceivedEntry>();
	}
	
	public void RemoveItem(string requestId)
	{
		foreach(LifeReceivedEntry entry in requestList.GetComponentsInChildren<LifeReceivedEntry>())
		{
			if(entry.requestId == requestId)
			{
				// Removes by the entry's index in the ScrollBox; if no entry has the id, nothing
				// is removed.
				requestList.GetComponent<ScrollBox>().RemoveItem(entry.GetComponent<ScrollableListItem>().listIndex);
				break;
			}
		}
	}
}
