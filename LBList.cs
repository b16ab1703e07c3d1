/*
 * Shows leaderboard rows as a vertical list under itemTransform and scrolls it by touch. Rows are
 * stacked downwards at itemHeight spacing, and Scroll moves the whole container on y. Update turns
 * finger drags inside the list's width into a velocity that decays by friction, and pulls the list
 * back when it is dragged past either end. Layout runs when LBAnchor fires its event and reads the
 * top anchor, which sets the visible height used for clamping and centring.
 */
using UnityEngine;
using System.Collections.Generic;

public class LBList : MonoBehaviour
{
    public LBListItem itemPrefab;
    public LBListItem inviteItemPrefab;
    public Transform itemTransform;
    public Transform topAnchor;
    public Transform bottomAnchor;
    public float itemHeight = 20;
    public float fingerHoldBrakeForce = 0.15f;
    
    List<LBListItem> items = new List<LBListItem>();

    /// <summary>
    /// top is the visible height read from topAnchor, and center is half of it, used by CenterTo.
    /// </summary>
    float top;
    float center;

    float velocity;

    public float sensitivity;
    public float friction;
    public float minOffset;
    public float maxOffset;

    public float width;

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    public float Scroll
    {
        get 
        {
            return itemTransform.localPosition.y;
        }
        set
        {
            itemTransform.localPosition = new Vector3(0, value, 2);
        }
    }

    /// <summary>
    /// The scroll needed to show the last row, plus maxOffset, or 0 when all rows fit. For example,
    /// 10 rows of 20 with top 120 give 80 + maxOffset.
    /// </summary>
    public float MaxScroll
    {
        get
        {
            float maxScroll = Mathf.Max(0, items.Count * itemHeight - top);
            if (maxScroll > 0)
            {
                maxScroll += maxOffset;
            }
            return maxScroll;
        }
    }

    public void Layout ()
    {
        if (Game.CurrentGame.promoMode)
        {
            return;
        }
        top = topAnchor.localPosition.y;
        center = top * 0.5f;
        Arrange();
    }

    void Start ()
    {
        LBAnchor.Layout += Layout;
    }

    void OnDestroy ()
    {
        LBAnchor.Layout -= Layout;
    }
	
	void Update ()
    {
        if (Game.CurrentGame.gameState == GameState.Starting)
        {
            // Any tap stops the momentum at once.
            if (TouchManager.TapCount > 0)
            {
                velocity = 0;
            }
            Scroll += velocity * Menu.DeltaTime;
            // With friction 0.1, a velocity of 100 drops to 90 on the next frame.
            velocity *= 1 - friction;
            // Past either end, the list eases back 4% per frame, is held within 10 units of the
            // limit, and loses its velocity.
            if (Scroll < -minOffset)
            {
                Scroll = Mathf.Max(Mathf.Lerp(Scroll, -minOffset, 0.04f), -minOffset - 10);
                velocity = 0;
            }
            if (Scroll > MaxScroll)
            {
                Scroll = Mathf.Min(Mathf.Lerp(Scroll, MaxScroll, 0.04f), MaxScroll + 10);
                velocity = 0;
            }
            float xstart = itemTransform.position.x - width * 0.5f;
            float xend = itemTransform.position.x + width * 0.5f;
            foreach (TouchLocation t in TouchManager.GetState())
            {
                Vector2 position = t.WPosition;
                // Only touches within the list's width, centred on itemTransform, scroll it.
                if (position.x >= xstart && position.x <= xend)
                {
                    velocity += Menu.DeltaTime * sensitivity * t.Delta.y;
                    // A nearly still finger, with a delta under 8, brakes the list, so holding a
                    // finger on it stops it.
                    if (t.Delta.magnitude < 8)
                    {
                        velocity *= 1 - fingerHoldBrakeForce;
                    }
                }
            }
        }
	}

    public LBListItem AddItem ()
    {
        LBListItem newItem = (LBListItem)Instantiate(itemPrefab);
        newItem.transform.parent = itemTransform;
        // Row n sits at -(itemHeight/2 + n*itemHeight). With height 20, row 0 is at -10 and row 1
        // at -30.
        newItem.transform.localPosition = new Vector3(0, -(itemHeight * 0.5f + items.Count * itemHeight), 0);
        newItem.name = "item" + items.Count;
        items.Add(newItem);
        if (!Leaderboard.IsVisible)
        {
            newItem.Hide();
        }
        return newItem;
    }

    public LBListItem AddInviteItem ()
    {
        LBListItem newItem = (LBListItem)Instantiate(inviteItemPrefab);
        newItem.transform.parent = itemTransform;
        newItem.transform.localPosition = new Vector3(0, -(itemHeight * 0.5f + items.Count * itemHeight), 0);
        newItem.name = "inviteItem" + items.Count;
        items.Add(newItem);
        if (!Leaderboard.IsVisible)
        {
            newItem.Hide();
        }
        return newItem;
    }

    public void RemoveItem (int index)
    {
        // DestroyImmediate removes the row now, before Arrange closes the gap.
        DestroyImmediate(items[index].gameObject);
        items.RemoveAt(index);
        Arrange();
    }

    public void CenterTo (int index)
    {
        // Puts the row's centre in the middle of the visible area. Index 5, height 20 and center
        // 60 give a scroll of 50, which SetScroll then clamps.
        SetScroll(itemHeight * index - center + itemHeight * 0.5f);
    }

    public void SetScroll (float scroll)
    {
        Scroll = Mathf.Clamp(scroll, -minOffset, MaxScroll);
    }

    public void Arrange ()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].transform.localPosition = new Vector3(0, -(itemHeight * 0.5f + i * itemHeight), 0);
        }
    }

    public void Clear ()
    {
        for (int i = 0; i < items.Count; i++)
        {
            DestroyImmediate(items[i].gameObject);
        }
        items.Clear();
        Scroll = 0;
    }

    public void HideChallengeButton (int index)
    {
        ButtonController button = items[index].GetComponentInChildren<ButtonController>();
        // The reference is cleared first, because Destroy only takes effect at the end of the
        // frame.
        items[index].challengeButton = null;
        Destroy(button.gameObject);
    }
}
