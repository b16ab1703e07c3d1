/*
 * Coordinates the shop's category panels. It hides them all once they exist, shows one at a time,
 * and blocks scrolling while a finger is on any touch area. It also scrolls the open category to a
 * given item or to the first bundle worth enough. Through the static current it holds the buy and
 * equip colours and the single equipped marker that ShopItem cards share.
 */
using UnityEngine;


public class ShopItemBar : MonoBehaviour {
    /// <summary>
    /// Only the first instance's Start sets this; later instances leave it alone. The static Show
    /// and the ShopItem code need it to be set.
    /// </summary>
    public static ShopItemBar current;

    public TouchDetector[] touchDetectors;
    public ShopItemCategory[] itemCategories;
    public int currentCategory = -1;
    /// <summary>
    /// Set in Start so that Update hides every category once, as soon as the first category
    /// reference is present.
    /// </summary>
    bool hideAll = false;
    public ShopCategoryTabBar tabBar;

	public Color buyButtonColor, equipButtonColor;

    public tk2dSprite equippedItemSprite;
        
    void Start() {
        if (null == current) {
            ShopItemBar.current = this;
        }

        hideAll = true;                
    }

    void Update() {
        if (hideAll && itemCategories.Length > 0 && itemCategories[0]) {

            for (int i = 0; i < itemCategories.Length; i++) {
                itemCategories[i].Hide();
            }

            hideAll = false;
        }

        // True when no detector is touched. Any touched detector stops the open category from
        // scrolling.
        bool isFingerOnItems = true;
        for (int i = 0; i < touchDetectors.Length; i++) {                        
            if (touchDetectors[i].IsFingerHovered) {
                isFingerOnItems = false;
                break;
            }            
        }
       
        if (currentCategory > -1) {
            itemCategories[currentCategory].GetComponent<ScrollBox>().allowScroll = isFingerOnItems;
        }
    }

    public void showCategory(object id) {
        // id must be a string holding an integer, so "2" gives index 2; any other object, or
        // non-numeric text, throws.
        int catIdx = int.Parse((string)id);
        Debug.Log("showCategory: " + id.ToString() + ", idx = " + catIdx);
        // Hiding only runs when switching. Picking the open category again just calls Show, which
        // resets its scroll and refreshes its cards.
        if (catIdx != currentCategory) {            
            for (int i = 0; i < itemCategories.Length; i++) {
                itemCategories[i].Hide();
            }
        }
        currentCategory = catIdx;
        itemCategories[catIdx].Show();
    }

    public static void Show() {        
        // if the category is already active, hide it for the quick transition.
        if (current.itemCategories.Length > 0 && current.itemCategories[0]) {
            for (int i = 0; i < current.itemCategories.Length; i++) {
                current.itemCategories[i].Hide();
            }            
        }        

        // Always opens category 0 and presses the first tab to match, then asks the GameCamera
        // object to show its tutorial.
        current.showCategory("0");
        
        current.tabBar.tabButtonPressed(current.tabBar.tabButtons[0]);

        GameObject.Find("GameCamera").SendMessage("ShowKartShopTutorial");

    }

    public void showIdOfValue(int minID, int val) {
        Debug.Log("Showing suitable shop item for minid: " + minID + ", value: " + val);
        ScrollBox box = itemCategories[currentCategory].GetComponent<ScrollBox>();
        int maxID = minID;
        int numSkipped = 0;
        // Checks the four items from minID to minID+3 and stops at the first whose currencyAmount
        // reaches val. With amounts 100, 500, 1000 and 5000 and val 700, two items are skipped and
        // the view goes to minID+2; if none is enough, it goes to minID+4.
        for (int i = minID; i < maxID + 4; i++) {
            if (box.items[i].GetComponent<ShopItem>().currencyAmount >= val) {
                Debug.Log("current i = " + i + ", currencyAmount = " + box.items[i].GetComponent<ShopItem>().currencyAmount);
                break;
            }
            numSkipped++;
        }
        showIdInCurrentCategory(minID + numSkipped);
    }

    // Return item of suitable value.
    public ShopItem getItemOfValue(int category, int minID, int val) {
        Debug.Log("Showing suitable shop item for minid: " + minID + ", value: " + val);
        ScrollBox box = itemCategories[category].GetComponent<ScrollBox>();
        int maxID = minID - 1;
        int numSkipped = 0;
        // Because maxID is minID-1, only three items are checked, minID to minID+2. The first one
        // that reaches val is returned; otherwise the last one checked, minID+2, is returned.
        for (int i = minID; i < maxID + 4; i++) {
            Debug.Log("i = " + i);
            if (box.items[i].GetComponent<ShopItem>().currencyAmount >= val) {
                Debug.Log("current i = " + i + ", currencyAmount = " + box.items[i].GetComponent<ShopItem>().currencyAmount);
                return box.items[i].GetComponent<ShopItem>();
            }
            numSkipped++;
        }
        Debug.Log("Not big enough bundle found. returning bundle # " + (maxID+3) + ", worth of " + box.items[maxID + 3].GetComponent<ShopItem>().currencyAmount);
        return box.items[maxID + 3].GetComponent<ShopItem>();
    }

    public void showIdInCurrentCategory(int id) { 
        ScrollBox box = itemCategories[currentCategory].GetComponent<ScrollBox>();
        box.velocity = 0f;
        // The offset is measured from the last item: with 10 items, itemOffset 2 and id 3 it is
        // (-10+1+3)*2 = -12, and id 9 gives 0. Velocity is zeroed and tempOffset set to the same
        // value, as ShopItemCategory.Show also does.
        box.offset = (-box.items.Length + 1 + id) * box.itemOffset;
        box.tempOffset = box.offset;
    }    
}
