/*
 * Shows a level-up popup that locks the other menu buttons and leaves only its continue button
 * active. After a 0.33 s delay measured with Menu.DeltaTime, it switches the shown level from the
 * current one to the next, emits particles and grants 6 HC. Closing runs the OnClose callback,
 * releases the buttons and destroys the popup.
 */
using UnityEngine;

public class LevelUpPopUp : MonoBehaviour {

	public tk2dTextMesh levelText;
	
	public ButtonController continueButton;

	public delegate void OnLevelUpPopupClose();
	
    public OnLevelUpPopupClose OnClose {get;set;}
	
	float timer;
	
	public ParticleSystem particleSystem;
	
	bool isPlayed = false;
	
	// Use this for initialization
	void Start () {
		timer = 0.33f;
		levelText.text = PlayerData.current.Level.ToString();
        levelText.Commit();
		continueButton.TargetObject = null;
		continueButton.OnClicked += new OnButtonClicked(Close);
		
		MenuHandler.Current.LockButtons();
		continueButton.Enable();
		
		
	}
	
	// Update is called once per frame
	void Update () {
		if (timer > 0) {
			timer -= Menu.DeltaTime;
			if (timer <= 0) {
				levelText.text = (PlayerData.current.Level + 1).ToString();
                levelText.Commit();
				if (!isPlayed)
				{
					particleSystem.Emit(50);
					PlayerData.AddHC(6);
				}

                
				isPlayed = true;
			}
			
			
		} else {	
			particleSystem.Simulate(Menu.DeltaTime);
		}
		
	}
	
	void Close(ButtonController sender)
	{
		if (OnClose!=null) OnClose();
		MenuHandler.Current.ReleaseButtons();
		Destroy(gameObject);
		
	}
}
