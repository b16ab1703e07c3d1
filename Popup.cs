/*
 * Generic message popup with one or two buttons. Each button calls executeButtonCommand, which
 * runs OnClosed, hides the panel, sends the chosen message to a named object and destroys the
 * popup.
 */
using UnityEngine;

public class Popup : MonoBehaviour {
	
	public tk2dTextMesh caption;
	public tk2dTextMesh text;
	public ButtonController button0;
	public ButtonController button1;
	public string button0target, button1target;
	public string button0command, button1command;
	
	void executeButtonCommand(object param) {
		if (OnClosed != null) {
			OnClosed();
		}
		isClosed = true;
		this.GetComponent<MenuPanel>().Hide();
		
		// The button's Parameters string, "0" or "1", picks which target and message are used.
		string selector = System.Convert.ToString(param);
		if (selector == "0") {
			GameObject.Find(button0target).SendMessage(button0command);
		}
		if (selector == "1") {
			GameObject.Find(button1target).SendMessage(button1command);
		}
		Object.Destroy(gameObject);
	}
		
	bool isClosed = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (isClosed) {
			// Destroys the object once its x scale reaches zero after closing.
			if (transform.localScale.x <= 0) {
				Destroy(gameObject);
			}
		}
	}
	
	public PopupClosedDelegate OnClosed;
	
	/// <summary>
	/// buttons comes in triples of caption, target object name and message, for example ("OK",
	/// "Game", "showMenu"). Three values give one centred button and remove button1; six give two
	/// buttons. Underscores in the text become line breaks.
	/// </summary>
	public void SetContent(string caption, string text,params string[] buttons) {
		ButtonController.Flush();
		this.caption.text = caption;
		this.caption.Commit();
		this.text.text = text.Replace('_', '\n');
		this.text.Commit();
		if (buttons.Length == 3) {
			Object.Destroy(button1.gameObject);
			var pos = button0.transform.localPosition;
			pos.x = 0;
			button0.transform.localPosition = pos;
			button0.Caption = buttons[0];
			button0.TargetObject = this.gameObject;
			button0.Command = "executeButtonCommand";
			button0.Parameters = "0";
			button0target = buttons[1];
			button0command = buttons[2];			
		}
		else if (buttons.Length == 6) {
			button0.Caption = buttons[0];
			button0.TargetObject = this.gameObject;
			button0.Command = "executeButtonCommand";
			button0.Parameters = "0";
			button0target = buttons[1];
			button0command = buttons[2];
			button1.Caption = buttons[3];
			button1.TargetObject = this.gameObject;
			button1.Command = "executeButtonCommand";
			button1.Parameters = "1";
			button1target = buttons[4];
			button1command = buttons[5];		
		}
		else {
			Debug.Log("buttons paramaters must be of length 3 or 6!");
		}
	}	
}
