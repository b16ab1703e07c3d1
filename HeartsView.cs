/*
 * Shows the heart count and, while below the default count, a countdown to the next heart.
 */
using UnityEngine;

public class HeartsView : MonoBehaviour 
{
	public tk2dTextMesh heartCountText;
	public tk2dTextMesh timeToNextHeartText;
	public string timePrefix = string.Empty;
	public string timePostfix = string.Empty;
	
	public HeartsManager manager;
	
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The manager is looked up again every frame until HeartsManager.Instance exists.
		if(!manager) manager = HeartsManager.Instance;
		if(manager)
		{
			heartCountText.text = "x" + manager.currentHearts;
			heartCountText.Commit();
			
			// Seconds are zero-padded and minutes are not, so 4 minutes 7 seconds shows as 4:07.
			if(manager.currentHearts < manager.defaultHearts) 
				timeToNextHeartText.text = timePrefix + manager.TimeToNextHeart.Minutes + ":" + manager.TimeToNextHeart.Seconds.ToString("00") + timePostfix;
			else
				timeToNextHeartText.text = string.Empty;
			
			timeToNextHeartText.Commit();
		}
	}
}
