/*
 * Stretches a NineRegionPanel to the screen width. The multiplier is Screen.width divided by 125
 * times the resolution scale, so 1250 px at scale 1 gives 10 and a panel width of 12800. The panel
 * is marked dirty only when that value changes.
 */
using UnityEngine;

public class ScreenEdgeBar : MonoBehaviour {

	public float widthMultiplier = 1f;
	private float _widthMultiplier = 1f;

	private NineRegionPanel panel;


	// Use this for initialization
	void Start () {
		panel = GetComponent<NineRegionPanel>();
	}
	
	// Update is called once per frame
	void Update () {
		widthMultiplier = Screen.width / (125f * ResolutionOverride.CurrentResolutionScale);

		if (_widthMultiplier != widthMultiplier) {
			panel.width = 1280f * widthMultiplier;
			panel.dirty = true;
			_widthMultiplier = widthMultiplier;
		}
	}
}
