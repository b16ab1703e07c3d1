/*
 * Expanding settings menu whose buttons slide out on springs. Start caches each button's Spring,
 * makes every click toggle isOpen, and finds the music and sound buttons by object name. Update
 * runs only while the game is starting or paused. It sets each spring's rest length from isOpen,
 * moves the buttons by the spring velocity and rotates buttonIcon. Buttons are enabled once they
 * are out and disabled once they are back at zero.
 */
using UnityEngine;

public class SettingsButtonGroup : MonoBehaviour {

	public bool isOpen = false;

	public Transform invitePopup;

	public ButtonController[] buttons;
	private Spring[] buttonSprings;

	public NineRegionPanel backgroundPanel;

	public Transform buttonIcon;

	float buttonSpacing = 10f;

	float firstButtonSpacing = 11f;

	/// <summary>
	/// Both stay 0 if no button has the matching name, and button 0 then takes those roles.
	/// </summary>
	int musicButtonID;
	int sfxButtonID;

	Transform inviteWindow;



	// Use this for initialization
	void Start () {
		buttonSprings = new Spring[buttons.Length];
		for (int i=0; i<buttons.Length; i++) {
			buttonSprings[i] = buttons[i].GetComponent<Spring>();
		}

		for (int i=0; i<buttons.Length; i++) {
			buttons[i].OnClicked += this.onButtonClicked;
			if (buttons[i].gameObject.name == "MusicButton") {
				musicButtonID = i;
			}
			if (buttons[i].gameObject.name == "SoundButton") {
				sfxButtonID = i;
			}
		}
		// These buttons also carry onButtonClicked, so a click toggles isOpen twice. The menu
		// keeps its state while the setting flips.
		buttons[musicButtonID].OnClicked += SetMusic;
		buttons[sfxButtonID].OnClicked += SetSfx;
		if (buttons[0].gameObject.name == "InfoButton") {
			buttons[0].TargetObject = GameObject.Find("GameCamera");
			buttons[0].Command = "ShowCredits";
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Game.CurrentGame.gameState == GameState.Starting || Game.CurrentGame.gameState == GameState.Paused) {
			if (buttons[musicButtonID].sprite.renderer.enabled) {
				// The icon is shown while the setting is off.
				buttons[musicButtonID].icon.renderer.enabled = !PlayerData.current.MusicEnabled;
				buttons[musicButtonID].icon.scale = Vector3.one * 0.06f;
			}
			if (buttons[sfxButtonID].sprite.renderer.enabled) {
				buttons[sfxButtonID].icon.renderer.enabled = !PlayerData.current.SfxEnabled;
				buttons[sfxButtonID].icon.scale = Vector3.one * 0.06f;
			}

			for (int i=0; i<buttonSprings.Length; i++) {
				Vector3 shift = buttons[i].transform.localPosition;
				buttonSprings[i].currentLength = shift.y;
				buttonSprings[i].Calculate();
				shift.y += buttonSprings[i].velocity;

				if (isOpen) {
					Vector3 angles = buttonIcon.transform.localRotation.eulerAngles;
					angles.y = 0f;
					angles.y = 0f;
					// The rotation eases 5% toward 180° on each loop pass, so it moves once per
					// button each frame.
					angles.z = Mathf.Lerp(angles.z, 180f, 0.05f);
					buttonIcon.localRotation = Quaternion.Euler(angles);
					// Open rest positions are -11, -21, -31 and so on for i = 0, 1, 2. A button is
					// enabled once it is below -9(i+1), e.g. -18 for i = 1.
					buttonSprings[i].restLength = (i > 0 ? -(buttonSpacing*i + firstButtonSpacing) : -firstButtonSpacing);
					if (shift.y < (-10*(i+1) * 0.9f)) {
						if (buttons[i].State == ButtonController.ButtonState.Disabled) {
							buttons[i].State = ButtonController.ButtonState.Enabled;
						}
					}
				} else {
					Vector3 angles = buttonIcon.transform.localRotation.eulerAngles;
					angles.y = 0f;
					angles.y = 0f;
					angles.z = Mathf.Lerp(angles.z, 0f, 0.05f);
					buttonIcon.localRotation = Quaternion.Euler(angles);
					buttonSprings[i].restLength = 0f;
					// When closed, a button is clamped at 0 and disabled as soon as it springs
					// back up to that point.
					if (shift.y >= 0f) {
						shift.y = 0f;
						if (buttons[i].State != ButtonController.ButtonState.Disabled) {
							buttons[i].State = ButtonController.ButtonState.Disabled;
						}
					}
				}

				buttons[i].transform.localPosition = shift;
			}
		}
	}

	void onButtonClicked(ButtonController sender)
	{
		Switch();
	}

	void Switch() {
		isOpen = !isOpen;
	}

	void SetMusic(ButtonController sender)
	{

		PlayerData.current.SwitchMusic();
		Switch();
	}

	void SetSfx(ButtonController sender)
	{
		PlayerData.current.SwitchSfx();
		Switch();
	}

	void invite() {
		// Only one invite window exists at a time, and the menu buttons are locked while it is
		// open.
		if (!inviteWindow) {
			MenuHandler.Current.LockButtons();
			Transform windowInstance = Instantiate(invitePopup,new Vector3(0f,0f,-8f),Quaternion.identity) as Transform;
			windowInstance.parent = GameObject.Find("Menu").transform;
			windowInstance.localPosition = new Vector3(0f,0f,-10f);
			inviteWindow = windowInstance;
		}
	}
}
