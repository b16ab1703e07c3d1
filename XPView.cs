/*
 * Shows the player's level and an XP bar. The bar fills toward the current XP percentage by 0.02
 * per frame and drops at once when the target is at or below the shown value.
 */
using UnityEngine;

public class XPView : MonoBehaviour 
{
	public tk2dTextMesh textView;
	public tk2dSprite progressBar;
	public tk2dSprite icon;
	
	public float progressValue = 0f;
	
	// Use this for initialization
	void Start () 
	{
		if (PlayerData.current != null)
		{
			progressValue = PlayerData.XPPercentage();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		progressValue = Mathf.Clamp(progressValue, 0f, 1f);
		// The bar is 0.39 wide at full progress.
		progressBar.scale = new Vector3(0.39f*progressValue, progressBar.scale.y, 1f);
		// Level is shown plus one, so a stored level of 0 displays as 1.
		textView.text = (PlayerData.current.Level+1).ToString();
		textView.Commit();

		if (progressValue < PlayerData.XPPercentage())
		{
			progressValue += 0.02f;
		}
		else 
		{
			progressValue = PlayerData.XPPercentage();
		}
	}
}
