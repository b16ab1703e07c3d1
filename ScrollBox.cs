/*
 * Scrolls its ScrollableListItem children along one axis from touch input, and only while the game
 * is in the Starting state. A single offset, bounded by min and max, decides where every item
 * sits. Free mode lets the offset coast with friction and ease back past the ends. Snap mode
 * accumulates a separate tempOffset and eases offset onto whole multiples of itemOffset. GetItems
 * has to run after the children change so that order, listIndex and bounds are rebuilt.
 */
using UnityEngine;
using System.Linq;

public class ScrollBox : MonoBehaviour {
	public bool enableLimits = false;
	public float upperLimit;
	public float lowerLimit;
	public ScrollDirection scrollDirection;
	public float velocity;
	public float offset;
	public float sensitivity;
	public float friction;
	public float fingerHoldBrakeForce = 0.15f;
	public bool allowScroll = true;
	public float min;
	public float max;
	public float itemOffset;
	public float viewAreaSize;
	public float tempOffset;
	public ScrollableListItem[] items;

	public ScrollType scrollType;

	public bool locked = false;

	// Use this for initialization
	void Start () {
		GetItems();
	}
	
	// Update is called once per frame
	void Update () {
		// Locking skips the whole frame, including item placement.
		if (locked) {velocity = 0f; return;}

		if (Game.CurrentGame.gameState == GameState.Starting)
		{
			switch (scrollType) {
				case ScrollType.Free:
				{
					if (TouchManager.TapCount > 0) {
						velocity = 0f;
					}

					offset += velocity * Menu.DeltaTime;				
					velocity *= 1f-friction;

					// Past an end the offset eases back 4% per frame instead of being clamped.
					if (offset < min) {
						offset = Mathf.Lerp(offset, min, 0.04f);
						velocity = 0f;
					}
					if (offset > max) {
						offset = Mathf.Lerp(offset, max, 0.04f);
						velocity = 0f;
					}

					if (allowScroll)
					{
						foreach (TouchLocation touch in TouchManager.GetState()) {
							if (scrollDirection == ScrollDirection.Horizontal) {
								velocity -= Menu.DeltaTime*sensitivity  * touch.Delta.x;
							} else if (scrollDirection == ScrollDirection.Vertical) {
								velocity += Menu.DeltaTime*sensitivity * touch.Delta.y;
							}
							// A finger held nearly still (under 8 units of movement) brakes the
							// scroll.
							if (touch.Delta.magnitude < 8f) {
								velocity *= 1f - fingerHoldBrakeForce;
							}
						}
					}
					

					break;
				}
				case ScrollType.Snap:
				{
					if (allowScroll) {
						foreach (TouchLocation touch in TouchManager.GetState())
						{
							if (scrollDirection == ScrollDirection.Horizontal) {
								velocity -= Menu.DeltaTime * sensitivity * touch.Delta.x;
							} else if (scrollDirection == ScrollDirection.Vertical) {
								velocity += Menu.DeltaTime * sensitivity * touch.Delta.y;
							}
							if (touch.Delta.magnitude < 8f) {
								velocity *= 1f - fingerHoldBrakeForce;
							}
						}
					}
					tempOffset += velocity * Menu.DeltaTime * 50f;

					velocity *= 0.001f;

					if (tempOffset < min) {tempOffset = min;velocity = 0f;}
					if (tempOffset > max) {tempOffset = max;velocity = 0f;}
					

					// The cast truncates toward zero, so with itemOffset 100 a tempOffset of -270
					// snaps to -200.
					offset = Mathf.Lerp(offset,itemOffset*(int)(tempOffset/itemOffset),0.125f);
					break;
				}
				default:
				{
					break;
				}
			}

			updateItems();
		}
	}

	void updateItems() {
		for (int i=0; i<items.Length; i++) {
			// Items are laid out starting from the last one, and items[k] sits at the origin when
			// offset is -(n-1-k)*itemOffset. For example, offset min puts item 0 at the origin and
			// offset 0 puts the last item there.
			items[items.Length-1-i].transform.localPosition = new Vector3(scrollDirection == ScrollDirection.Horizontal ? (-i * itemOffset - offset) : 0f,
			                                                              scrollDirection == ScrollDirection.Vertical ? (i * itemOffset + offset) : 0f,
			                                                              items[items.Length-1-i].transform.localPosition.z);



			switch (scrollDirection) {
				case ScrollDirection.Vertical: {
					// In vertical lists, items outside lowerLimit..upperLimit shrink to zero
					// height and grow back once inside.
					if (enableLimits){
						if (items[i].transform.localPosition.y < lowerLimit || items[i].transform.localPosition.y > upperLimit) {
							items[i].transform.localScale = Vector3.Lerp(items[i].transform.localScale, new Vector3(1,0,1), 0.75f);
						} else {
							items[i].transform.localScale = Vector3.Lerp(items[i].transform.localScale, new Vector3(1,1,1), 0.75f);
						}
					}
					break;
				}
				default: {
					break;
				}
			}
		}
	}

	public void GetItems() {
		items = GetComponentsInChildren<ScrollableListItem>();
		// OrderBy is stable, so items that share a forcedIndex keep their hierarchy order.
		items = items.OrderBy(item => item.forcedIndex).ToArray();
		for (int i=0; i<items.Length; i++) {
			items[i].listIndex = i;
		}
		max = 0f;
		min = -(items.Length-1) * itemOffset;
		// Items are placed with the old offset; the reset to min takes effect from the next
		// updateItems.
		updateItems();
		offset = min;
	}
	public void RemoveItems() {
		for (int i=0; i<items.Length; i++) {
			DestroyImmediate(items[i].gameObject);
		}
		items = new ScrollableListItem[0];

		max = 0f;
		// With no items this gives min = +itemOffset, which is above max.
		min = -(items.Length-1) * itemOffset;
		offset = min;
	}

	public void RemoveItem(int index) {
		// DestroyImmediate removes the object at once, so GetItems no longer finds it.
		DestroyImmediate(items[index].gameObject);
		GetItems();
	}

	public void CenterTo(int index) {
		// With 5 items and itemOffset 100, index 1 gives -300, which puts item 1 at the origin.
		offset = Mathf.Clamp(-(items.Length-index-1) * itemOffset, min, max);
	}
}
