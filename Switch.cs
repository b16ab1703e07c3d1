/*
 * Switch is a two-state toggle whose bar slides along its back sprite. Its collider is on only
 * while the game state is Starting and Leaderboard.IsVisible holds. On a mouse-up, Hit casts a ray
 * through the first orthographic camera, and value flips when IsInHits finds this switch with no
 * UI component at a lower z. position then moves toward value at 20 per second, and ValueChanged
 * fires once per change of value, whether it came from a click or was set from outside.
 */
using UnityEngine;
using System;

public class Switch : UIComponent {
	bool oldValue = false;
	public bool value = false;
	public tk2dSprite back;
	public tk2dSprite bar;
	float oldPosition = 0;
	float position = 0;
	float length = 0;
	
	public bool disabled = false;
	
	public Action<bool> ValueChanged;
		
	void Start () {
		Bounds backBounds = back.GetBounds();
		Bounds barBounds = bar.GetBounds();
		// For a back of 20 by 60 and a bar of 16 by 16, length is 60 − 16 − (20 − 16)·0.5 = 42, so
		// updatePosition keeps the bar's y between −21 and +21.
		length = backBounds.size.y - barBounds.size.y - (backBounds.size.x - barBounds.size.x) * 0.5f;
		oldValue = value;
		position = value ? 1 : 0;
		oldPosition = position;
		updatePosition();
	}
	
	/// <summary>
	/// Shared by every switch and rebuilt by each Hit, so IsInHits reads the result of the latest
	/// Hit.
	/// </summary>
	public static GameObject[] HitObjects = null;

	
	void Update () {
		if (Game.CurrentGame.gameState == GameState.Starting && Leaderboard.IsVisible) {
			this.collider.enabled = true;
		} else {
			this.collider.enabled = false;
		}

		
		if (!disabled && Input.GetMouseButtonUp(0)) {
			Hit(Input.mousePosition);
			if (IsInHits(this.gameObject) == true) {
				value = !value;
			}
		}
		
		
		if (Time.deltaTime > 0) {
			if (value && position < 1) {
				position = Mathf.Min(1, position + Time.deltaTime * 20f);
			} else if (!value && position > 0) {
				position = Mathf.Max(0, position - Time.deltaTime * 20f);
			}
		} else {
			// When no time passes, as while paused, the bar jumps straight to its end.
			position = value ? 1 : 0;
		}
		
		if (oldPosition != position) {
			oldPosition = position;
			updatePosition();
		}		
		if (oldValue != value) {
			oldValue = value;
			if (ValueChanged != null) ValueChanged(value);
		}
		
	}
	void updatePosition()
	{
		Vector3 pos = this.bar.transform.localPosition;
		pos.y = -(length * 0.5f) + length * position;
		this.bar.transform.localPosition = pos;
	}
	public override void Hide ()
	{
		Disable();
		base.Hide ();
	}
	public override void Show ()
	{
		Enable();
		base.Show ();
	}
	public override void Disable ()
	{
		disabled = true;
		base.Disable ();
	}
	public override void Enable ()
	{
		disabled = false;
		base.Enable ();
	}
	public void Reset() {
		oldValue = value;
	}
	public static bool IsInHits(GameObject obj) {
		int index = -1;
		for (int i = HitObjects.Length - 1; i >= 0; i--) {
			if (HitObjects[i] == obj) {
				index = i;
				break;
			}
		}
		if (index == -1) return false; // был ли в списке

		for (int i = HitObjects.Length - 1; i >= 0; i--) {
			UIComponent component = HitObjects[i].GetComponent<UIComponent>();
			if (component != null && component.transform.position.z < HitObjects[index].transform.position.z) return false; //лежит ли выше кого-то другого
		}
		return true;
	}
	public static void Hit(Vector3 point) {
		HitObjects = null;
		Camera cam = null;
		for (int i = 0; i < Camera.allCameras.Length; i++) {
			if (Camera.allCameras[i].orthographic) {
				cam = Camera.allCameras[i];
				break;
			}
		}
		Ray ray = cam.ScreenPointToRay(point);
		RaycastHit[] hits = Physics.RaycastAll(ray);
		HitObjects = new GameObject[hits.Length];
		for (int i = 0; i < hits.Length; i++) HitObjects[i] = hits[i].collider.gameObject;
	}

}
