/*
 * Shows one leaderboard row. SetPlayer stores an LBPlayer and fills in its name (cut to fit), rank
 * and score. On the first call it also shows a loading image and asks the atlas for the player's
 * avatar, which imageLoaded puts in place. Update turns the challenge button on only while the
 * game is in the Starting state. challenge and invite send Facebook requests, and only while the
 * leaderboard is visible.
 */
using UnityEngine;

public class LBListItem : MonoBehaviour
{
	public LBPlayer player;
	
	public LBImageAtlas atlas;
	
	public LBImageFrame image;
	
	public tk2dTextMesh nameText;
	
	public tk2dTextMesh rankText;
	
	public tk2dTextMesh scoreText;
	
	public ButtonController challengeButton;
	
	private bool imageRequested;
	private bool loadingImage;
	private bool destroyed;
	
	/// <summary>
	/// Update acts only when the game state differs from this saved one; starting at Paused, the
	/// first Update applies the button state unless the game is already Paused.
	/// </summary>
	private GameState savedGameState = GameState.Paused;
	
	void Start()
	{
	}
	
	private LBImageAtlas Atlas{
		get{
			if(atlas == null){
				atlas = Leaderboard.Atlas;
			}
			return atlas;
		}
	}
	
	void Update()
	{
		if(savedGameState != Game.CurrentGame.gameState)
		{
			savedGameState = Game.CurrentGame.gameState;
			
			if(challengeButton != null)
			{
				if(savedGameState == GameState.Starting)
				{
					if(challengeButton.collider != null)
					{
						challengeButton.collider.enabled = true;
					}
					challengeButton.Enable();
				}
				else
				{
					if(challengeButton.collider != null)
					{
						challengeButton.collider.enabled = false;
					}
					challengeButton.Disable();
					
				}
			}
		}
	}
	
	public void Hide(){
		Hide(transform);
	}
	
	private void Hide(Transform trans){
		foreach(Transform t in trans){
			if(t.renderer != null){
				t.renderer.enabled = false;
			}
			Hide(t);
		}
	}
	
	public void SetPlayer(LBPlayer pl){
		player = pl;
			
		updateContent();
	}
	
	private void updateContent(){
		if(player != null){
			if(nameText){
				var name = player.name;
				var dim = nameText.GetMeshDimensionsForString(name);
				// Drops the last character until the rendered width is at most 23 units.
				while(dim.x > 23){
					name = name.Substring(0,name.Length-1);
					dim = nameText.GetMeshDimensionsForString(name);
				}
				
				nameText.text = name;
				nameText.Commit();
			}
			if(rankText){
				rankText.text = "#"+player.rank;
				rankText.Commit();
			}
			scoreText.text = "" + player.score;
			scoreText.Commit();
			// The avatar is requested once per item; later SetPlayer calls only refresh the texts.
			if(!imageRequested){
				imageRequested = true;
				loadingImage = true;
				
				image.Init();
				
				if(Atlas != null)
				{
					image.SetUV(Atlas.GetLoadingUV());
					image.id = player.id;
					atlas.GetImage(player.id, imageLoaded);
				}
			}
		}
	}
	
	private void imageLoaded(int index, Id id){
		// Set by OnDestroy, so an avatar arriving after the row is gone is ignored.
		if(destroyed){
			return;
		}
		
		loadingImage = false;
		image.SetUV(Atlas.GetUV(index));
	}
	
	private void challenge(){
		if(player != null && Leaderboard.IsVisible){
			FacebookManager.SendRequest(null, "You have just received a free life!",
			"to;"+player.id.id, "{ \\\"hearts\\\": \\\"1\\\" }", true);
		}
	}
	
	private void invite(){
		if(Leaderboard.IsVisible){
			FacebookManager.SendRequest(SocialData.GetFacebookInviteHeader(),
				SocialData.GetFacebookInviteText(), null, null, false);
		}
	}

	void OnDestroy(){
		destroyed = true;
	}
	
}
