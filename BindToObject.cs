/*
 * Keeps this object at the target's position plus an offset expressed in the target's local axes,
 * applied after other updates.
 */
using UnityEngine;

public class BindToObject : MonoBehaviour 
{
	public Transform target;
	public Vector3 offset = new Vector3(0f, 0f, 0f);
	
	void Start () 
	{
	}
	
	void LateUpdate ()
	{
		transform.position = target.position + target.transform.TransformDirection(offset);
	}
}
