/*
 * Moves a camera after a followed object each physics step, easing x toward the object and y
 * toward a target taken from the level's average height, and adds a timed random shake. Shake sets
 * the timer and ranges that FixedUpdate uses up; Reset snaps the target height to the object. All
 * easing uses followSmoothness as the fraction moved per step.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
	
	public Transform followObject;
	public Vector2 offset;
	
	private Vector2 _offset;
	
	public float followSmoothness;
	public float minOffset;
	public float maxOffset;
    public float targetY;
	
	public float maxShakeRange = 2f;
	public float maxShakeRotation = 20f;
	public float yFollowThreshhold = 14f;
    public float deltaY;

    public float minY;
    public float maxY;

    public float kartHeight;
	
	private float shakeTimer;
	
	private float _maxShakeRange;
	private float _maxShakeRotation;
	
	private Vector3 shakeOffset;

    
    public void Shake(float t)
	{
        Shake(t, 1);
	}
	
	/// <summary>
	/// Force scales the configured ranges: force 0.5 with maxShakeRange 2 gives offsets within plus
	/// or minus 1.
	/// </summary>
	public void Shake(float t, float force)
	{
		_maxShakeRange = force * maxShakeRange;
		_maxShakeRotation = force * maxShakeRotation;
		shakeTimer = t;
	}

    void Start()
    {
        tk2dCamera cam = GetComponent<tk2dCamera>();

        ResolutionOverride.Dirty = true;
        // Height above the level average at which the camera starts rising: a 1080-pixel screen
        // with a threshold of 14 gives about 77.1.
        maxY = Screen.height / yFollowThreshhold;
        
    }

    public void Reset()
    {
        targetY = followObject.transform.position.y;
    }
	
	void FixedUpdate()
	{
        if (followObject)
        {

            float avgY = Level.Current.AverageY;


            // Half the screen in resolution-scaled units, plus the configured offset.
            _offset.x = Screen.width * 0.5f / ResolutionOverride.CurrentResolutionScale + offset.x;
            _offset.y = Screen.height * 0.5f / ResolutionOverride.CurrentResolutionScale + offset.y;


            kartHeight = followObject.position.y - avgY;

            // Example: offset.y 0, screen height 1080 and scale 1 give _offset.y 540; with avgY 10
            // and the object at 100, kartHeight 90 exceeds 77.1, so the target is 10 + 540 + 12.9
            // = 562.9.
            if (kartHeight > maxY)
            {
                targetY = Mathf.Lerp(targetY, avgY + _offset.y + (kartHeight - maxY), followSmoothness);
            }
            else
            {
                targetY = Mathf.Lerp(targetY, avgY + _offset.y, followSmoothness);
            }

            Vector3 newPosition = transform.position;
            newPosition.x = Mathf.Lerp(newPosition.x, followObject.transform.position.x - _offset.x, followSmoothness);
            newPosition.y = Mathf.Lerp(newPosition.y, targetY, followSmoothness);


            // While the timer runs, each step picks a new random offset and z rotation; afterwards
            // both ease back to rest by 15% per step.
            if (shakeTimer > 0)
            {
                shakeOffset.x = Random.Range(-_maxShakeRange, _maxShakeRange);
                shakeOffset.y = Random.Range(-_maxShakeRange, _maxShakeRange);

                Vector3 rot = transform.rotation.eulerAngles;
                rot.z = Random.Range(-_maxShakeRotation, _maxShakeRotation);
                transform.rotation = Quaternion.Euler(rot);
            }
            else
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.identity, 0.15f);
                shakeOffset = Vector3.Lerp(shakeOffset, Vector3.zero, 0.15f);
            }


            // Inside FixedUpdate, Time.deltaTime is the fixed step, so the timer counts down in
            // seconds and stops at zero.
            shakeTimer = Mathf.Max(0, shakeTimer - Time.deltaTime);
            transform.position = newPosition + shakeOffset;
        }
	}

}
