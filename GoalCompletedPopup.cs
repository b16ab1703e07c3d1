/*
 * Shows a goal's name and icon in a banner that slides down from above the "Upper Center" anchor,
 * waits showTime seconds, slides back up, and then puts itself in a static queue so TryGetFree can
 * hand it out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalCompletedPopup : MonoBehaviour 
{
	public tk2dSprite goalIcon;
	public tk2dTextMesh goalNameCaption;
	public float showTime = 2;
	public float distanceFromAnchor = 20;
	
	private static Queue<GoalCompletedPopup> pool = new Queue<GoalCompletedPopup>();
	
	/// <summary>
	/// Skips queued popups whose objects were destroyed, and returns null when none is left.
	/// </summary>
	public static GoalCompletedPopup TryGetFree()
	{
		while(pool.Count > 0 && pool.Peek() == null)
			pool.Dequeue();
		if(pool.Count == 0)
			return null;
		return pool.Dequeue();
	}
	
	private float showTimer;
	private float targetY;
	public bool IsVisible;
	
	public void SetData(Goal goal)
	{
		goalNameCaption.text = goal.visibleName;
		goalNameCaption.Commit();
		goalIcon.spriteId = goalIcon.GetSpriteIdByName(goal.iconImageName);
		
		showTimer = showTime;
		targetY = -distanceFromAnchor;
		
		IsVisible = true;
	}
	
	private void Start()
	{
		transform.parent = GameObject.Find("Upper Center").transform;
		transform.localPosition = new Vector3(0,distanceFromAnchor,-40);
	}
	
	private void Update()
	{
		// Moves a quarter of the remaining gap each frame: going from y 20 toward -20, the first
		// step lands at 10.
		transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0, targetY, -40), 0.25f);
		if(showTimer > 0)
		{
			showTimer -= Mathf.Max(Time.deltaTime, Menu.DeltaTime);
			if(showTimer <= 0)
				targetY = distanceFromAnchor;
		}
		else if(IsVisible)
		{
			if(Mathf.Abs(transform.localPosition.y - targetY) < 1)
			{
				IsVisible = false;
				pool.Enqueue(this);
			}
		}
	}
}
