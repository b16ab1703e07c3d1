/*
 * Shows the leaderboard status icon. SetStatus hides it for Connection, shows the loading icon for
 * LoggingIn and LoadingLeaderboard, and shows the no-connection icon with the rotation reset for
 * NoConnection. While loading or logging in, Update turns it 30 degrees every 0.05 seconds.
 * Showing the Facebook login hides the icon and keeps ShowIndicator from bringing it back until
 * the login is hidden. Init runs once, from Start or the first SetStatus, and hooks Layout to
 * LBAnchor.
 */
using UnityEngine;

public class LBStatusIndicator : MonoBehaviour
{
	private const string loadingTexture = "Icon_LOADING";
	private const string connectionTexture = "Icon_CONNECTION";
	private const string noConnectionTexture = "Icon_NO_CONNECTION";
	
	public enum Status
	{
		Connection,
		LoggingIn,
		LoadingLeaderboard,
		NoConnection,
	}
	
	public Status status;
	
	public GameObject facebookLogin;
	
	private tk2dSprite sprite;
	
	private float rotationTimer;
	
	private bool indicatorVisible = true;
	private bool facebookLoginVisible;
	
	/// <summary>
	/// Lets both Start and SetStatus call Init, with only the first call doing the work.
	/// </summary>
	private bool init;
	
	private void Init(){
		if(init){
			return;
		}
		init = true;
		LBAnchor.Layout += Layout;
		sprite = GetComponent<tk2dSprite>();
		
		HideFacebookLogin();
	}
	
	void Start(){
		Init();
	}
	
	void OnDestroy(){
		LBAnchor.Layout -= Layout;
	}
	
	void Update(){
		// Rechecked every frame, so the icon is also hidden whenever the leaderboard is.
		renderer.enabled = indicatorVisible && Leaderboard.IsVisible;
		
		if(status == Status.LoadingLeaderboard || status == Status.LoggingIn)
		{
			rotationTimer += Menu.DeltaTime;
			// Steps by a whole 30 degrees; with a frame time above 0.05 seconds there is still
			// only one step per frame.
			if(rotationTimer > 0.05f)
			{
				rotationTimer = 0;
				transform.Rotate(new Vector3(0, 0, -30));
			}
		}
	}
	
	public void SetStatus(Status status_)
	{
		Init();
		// Setting the same status again does not rerun StatusChanged.
		if(status != status_)
		{
			status = status_;
			StatusChanged();
		}
	}
	
	private void StatusChanged()
	{
		if(status == Status.Connection)
		{
			HideIndicator();
		}
		else if(status == Status.LoggingIn)
		{
			ShowIndicator();
			sprite.spriteId = sprite.GetSpriteIdByName(loadingTexture);
		}
		else if(status == Status.LoadingLeaderboard)
		{
			ShowIndicator();
			sprite.spriteId = sprite.GetSpriteIdByName(loadingTexture);
		}
		else if(status == Status.NoConnection)
		{
			ShowIndicator();
			sprite.spriteId = sprite.GetSpriteIdByName(noConnectionTexture);
			transform.localRotation = Quaternion.identity;
		}
	}
	
	private void Layout()
	{
		if(Game.CurrentGame.promoMode)
			return;
		
		// Sits half the top anchor's height below the origin; a top of 120 puts it at y -60.
		transform.localPosition = new Vector3(0, 
			Leaderboard.instance.topAnchor.localPosition.y * 0.5f * -1, -4);
	}
	
	public void ShowIndicator()
	{
		if(facebookLoginVisible){
			return;
		}
		indicatorVisible = true;
		renderer.enabled = true;
	}
	
	public void HideIndicator()
	{
		Debug.Log("Hide indicator");
		indicatorVisible = false;
		renderer.enabled = false;
	}
	
	public void ShowFacebookLogin()
	{
		Logger.Log("Show facebook login");
		facebookLoginVisible = true;
		HideIndicator();
		ActivateAll(facebookLogin, true);
	}
	
	public void HideFacebookLogin()
	{
		Logger.Log("Hide facebook login");
		facebookLoginVisible = false;
		ActivateAll(facebookLogin, false);
		
		// Hiding the login brings the icon back, except in the Connection state.
		if(status != Status.Connection){
			ShowIndicator();
		}
	}
	
	private void ActivateAll(GameObject obj, bool activated){
		// Recurses only when the object's state differs, so children of an object already in the
		// target state are not visited.
		if(obj.active != activated){
			obj.active = activated;
			foreach(Transform t in obj.transform){
				ActivateAll(t.gameObject, activated);
			}
		}
	}
	
}
