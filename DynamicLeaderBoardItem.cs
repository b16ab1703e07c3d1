/*
 * Animates a leaderboard entry: it eases toward basePosition, eases to passedPosition once its
 * challenge is passed, or slides left and shrinks away once passed.
 */
using UnityEngine;

public class DynamicLeaderBoardItem : MonoBehaviour 
{
    bool destroyed = false;
	bool challenge_passed = false;
    public int score;

    public float slideInSpeed = 0.125f;
    public float slideOutSpeed = 0.125f;

    public Vector3 basePosition = new Vector3(20, -10, -10);
    public Vector3 passedPosition = new Vector3(20, -30, -10);

    public void Pass()
    {
        if(!destroyed)
        {
            destroyed = true;
        }
    }
	
	public void Pass_Challenge()
	{
		if(!challenge_passed)
        {
            challenge_passed = true;
        }
	}

    void Update()
    {
        // Pass wins over Pass_Challenge, since this branch is checked first.
        if (destroyed)
        {
            transform.localPosition = Vector3.Lerp(
                transform.localPosition,
                new Vector3(-100, transform.localPosition.y, transform.localPosition.z),
                slideOutSpeed);

            // With the default speed each frame keeps 87.5% of the scale, so from 1 it falls below
            // 0.1 after 18 frames and the object is destroyed; the Lerp factors are per frame, so
            // timing varies with frame rate.
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, slideOutSpeed);

            if (transform.localScale.x < 0.1f)
                Destroy(gameObject);
        }
		else if(challenge_passed)
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, passedPosition, slideInSpeed);
		}
		else
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, basePosition, slideInSpeed);
        }
    }
}
