/*
 * Shows or hides a menu panel as a unit: each call flushes ButtonController state, sets the
 * visible flag, toggles every child renderer and calls Show or Hide on every child button.
 */
using UnityEngine;

public class MenuPanel : MonoBehaviour {
	public bool visible;
	public Spring scaleSpring;	
	public Renderer panelRenderer;
	public float maxSize = 1;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void Show() {
		ButtonController.Flush();		
		this.visible = true;
		foreach (var r in this.GetComponentsInChildren<Renderer>()) {
			r.enabled = true;
		}
		foreach (var b in this.GetComponentsInChildren<ButtonController>()) {
			b.Show();
		}				
	}
	public void Hide() {
		ButtonController.Flush();				
		this.visible = false;
		foreach (var r in this.GetComponentsInChildren<Renderer>()) {
			r.enabled = false;
		}
		foreach (var b in this.GetComponentsInChildren<ButtonController>()) {
			b.Hide();
		}
		
	}	
}
