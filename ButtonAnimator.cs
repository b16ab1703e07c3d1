/*
 * Eases two button transforms toward their target scales every frame; setting leftButtonScale or
 * rightButtonScale animates the matching button.
 */
using UnityEngine;

/* Scale buttons for a neat effect */
public class ButtonAnimator : MonoBehaviour {

	/* the scale for the leftButton transform */
	public Transform leftButton;
	
    /* the scale for the rightButton transform */
	public Transform rightButton;
	
    /* the desired scale for leftButton */
    public float leftButtonScale = 1f;
	
    /* the desired scale for rightButton */
    public float rightButtonScale = 1f;

	void Start () {
	
	}

    void Update () {
        // Each frame covers half the remaining gap, so going from 1 to 1.2 gives 1.1, 1.15, 1.175.
        leftButton.localScale = Vector3.Lerp(leftButton.localScale, Vector3.one * leftButtonScale, 0.5f);
        rightButton.localScale = Vector3.Lerp(rightButton.localScale, Vector3.one * rightButtonScale, 0.5f);
    }
}
