/*
 * Shows or hides one shop category panel of ShopItem cards held in a ScrollBox. Its renderers and
 * buttons are gathered on the first Update, and the panel is hidden straight away. Show resets the
 * scroll position, refreshes every card with Init, turns everything on and puts the shared
 * equipped marker on the card the player has equipped. Hide pushes the panel back on z and turns
 * its renderers and buttons off.
 */
using UnityEngine;
using System.Linq;

public class ShopItemCategory : MonoBehaviour {

    public bool isVisible = false;

    public Renderer[] renderers;
    public ButtonController[] buttons;
    /// <summary>
    /// Set in Start so that the child search and the first Hide happen on the first Update.
    /// </summary>
    bool findChildren = false;

    public ShopItem equippedItem = null;

    ScrollBox scrollBox;
    /// <summary>
    /// Item position that Show scrolls to, counted in itemOffset steps from the box's min.
    /// </summary>
    public int startIndex;

    // Use this for initialization
    void Start () {
        findChildren = true;
        scrollBox = GetComponent<ScrollBox>();
        scrollBox.scrollType = ScrollType.Snap;
    }

    // Update is called once per frame
    void Update () {
        if (findChildren) {
            findChildren = false;
            buttons = GetComponentsInChildren<ButtonController>();
            renderers = GetComponentsInChildren<Renderer>();
            Hide();            
        }
    }

    void SnapToSelection() {
        if (Mathf.Abs(scrollBox.velocity) < 2) {
            // Eases 12.5% per call toward the multiple of itemOffset nearer zero: offset -7 with
            // itemOffset 2 gives -3.5, which casts to -3, so the target is -6. It only acts while
            // speed is under 2.
            scrollBox.offset = Mathf.Lerp(scrollBox.offset, scrollBox.itemOffset*(int)(scrollBox.offset/scrollBox.itemOffset), 0.125f);                       
        }
    }

    // Display items in category.
    public void Show() {
        ScrollBox box = GetComponent<ScrollBox>();
        box.velocity = 0f;
        // For example, min -20, itemOffset 2 and startIndex 3 give -14.
        box.offset = box.min + startIndex*box.itemOffset;
        box.tempOffset = box.offset;

        isVisible = true;

        ShopItem[] shopItems = GetComponentsInChildren<ShopItem>();
        foreach (ShopItem shopItem in shopItems) {
            shopItem.Init();
        }

        foreach (Renderer r in renderers) {
            r.enabled = true;
        }

        foreach (ButtonController bc in buttons) {
            bc.Enable();
        }

        // z 0 here pairs with z 10 in Hide.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

        // Cleared every time, so the marker follows the latest PlayerData.
        equippedItem = null;
        if (null == equippedItem) {
            ShopItem[] unsortedItems = GetComponentsInChildren<ShopItem>();
            // Sorting by itemID lets the equipped ID serve as an array index. The category is read
            // from the first sorted card, and EquippedItems holds slots 0 to 3 for karts, wheels,
            // hats and accessories.
            ShopItem[] shopItemsSorted = unsortedItems.OrderBy(item => item.itemID).ToArray();


            int id = -1;
            if (shopItemsSorted.Length > 0) {                
                switch (shopItemsSorted[0].itemCategory) {
                    case Shop.ItemCategoryNames.Karts:
                        id = PlayerData.current.EquippedItems[0];
                        equippedItem = shopItemsSorted[id];
                        break;
                    case Shop.ItemCategoryNames.Wheels:
                        id = PlayerData.current.EquippedItems[1];
                        equippedItem = shopItemsSorted[id];
                        break;
                    case Shop.ItemCategoryNames.Hats:
                        id = PlayerData.current.EquippedItems[2];
                        // -1 means nothing is equipped, which hides the marker below.
                        if (id > -1)
                            equippedItem = shopItemsSorted[id+1]; // We add 1 since header is first...
                        else
                            equippedItem = null;
                        break;
                    case Shop.ItemCategoryNames.Accessories:
                        id = PlayerData.current.EquippedItems[3];
                        if (id > -1)
                            equippedItem = shopItemsSorted[id+1]; // We add 1 since header is first...
                        else
                            equippedItem = null;
                        break;
                    default:
                        break;

                }
            }
        }
        // With no equipped card, the shared marker is hidden rather than left on another
        // category's card.
        if (null != equippedItem) {
             equippedItem.SetEquippedSpritePosition();
         }
         else {
            ShopItemBar.current.equippedItemSprite.renderer.enabled = false;
        }
    }

    // Despawn category.
    public void Hide() {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 10);
        isVisible = false;
        foreach (Renderer r in renderers) {
            r.enabled = false;
        }

        foreach (ButtonController bc in buttons) {
            bc.Hide();
        }
    }
}
