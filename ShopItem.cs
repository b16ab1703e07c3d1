/*
 * Drives one card in the shop's scrolling item list. It shows the item's name and price, colours
 * and routes its buy button by whether the player owns the item, and decides what a buy press
 * does. When a press can't be paid for, it asks MenuHandler for a currency bundle and then either
 * shows the not-enough-currency popup or starts a currency purchase. Real-money cards go straight
 * to Shop.PurchaseCurrency. Equipping writes the chosen model into the current game, saves it in
 * PlayerData and moves ShopItemBar's single shared equipped marker onto this card.
 * ShopItemCategory.Show calls Init on every card each time a category opens.
 */
using UnityEngine;
using System;

public class ShopItem : MonoBehaviour {

    public ShopItemState shopItemState;
    /// <summary>
    /// flipped, flipDone and targetScale drive the two-phase flip in Update. flipDone false means
    /// an animation is running, and flipped false means the card is still shrinking toward zero
    /// width.
    /// </summary>
    private bool flipped = false;
    private bool flipDone = false;
    private Vector3 targetScale;

    public tk2dSprite headerPlank, currencyIcon;

    public tk2dTextMesh caption, priceCaption;

    public ButtonController buyButton, infoButton;

    public CurrencyType currencyType;
    public int price = 0;
    public string priceText;
    /// <summary>
    /// Amount a bundle card grants; ShopItemBar compares it against a needed value to pick the
    /// first bundle that is big enough.
    /// </summary>
    public int currencyAmount = 0;
    public int scIconID;
    public int hcIconID;
    public Shop.ItemCategoryNames itemCategory;
    /// <summary>
    /// Also used as the forced list position and, in equip, cast to the category's model enum; -1
    /// makes Update skip all its work.
    /// </summary>
    public int itemID;
    public string itemName;
    public string realMoneyPrice;
    public string realMoneyCurrencyCode; // e.g. USD, EUR
    ScrollableListItem listItem;
    void Awake() {
        listItem = GetComponent<ScrollableListItem>();
        // Pinning the list index to itemID makes the scrollable list place this card by its ID
        // rather than by child order.
        listItem.forceIndex = true;
        listItem.forcedIndex = itemID;
    }
    void Start() {
        shopItemState = ShopItemState.Default;
        // Starting at 0.8 with flipDone true means no flip runs until flip is called.
        transform.localScale = Vector3.one * 0.8f;
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        flipDone = true;
        caption.text = itemName;
        caption.Commit();
        // Cards with ID -1 show only their name; no price is written.
        if (itemID > -1) {
            priceCaption.text = price.ToString();
            priceCaption.Commit();
            priceCaption.transform.localPosition = new Vector3(0, priceCaption.transform.localPosition.y, -0.25f);
        }
        
        buyButton.State = ButtonController.ButtonState.Enabled;
        buyButton.OnClicked += new OnButtonClicked(onBuyButtonPressed);
        // Real-money cards never keep a numeric price, because updateRealMoneyItem overwrites the
        // caption right after.
        if (currencyType == CurrencyType.Money) {
            updateRealMoneyItem();            
        }
        
    }

    void Update() {
        // ID -1 cards skip the parameters, icons, flip and buy-button colouring below.
        if (itemID == -1) 
            return; 

        // Rebuilt every frame as "category,id", so category 2 and ID 5 give "2,5", and the value
        // stays current if either field changes.
        buyButton.Parameters = (int)itemCategory + "," + itemID;

		// Icon choice, the flip animation and text facing only run on the main menu.
		if (Game.CurrentGame.gameState == GameState.Starting) {
			switch (currencyType) {
				case CurrencyType.Hard:
					currencyIcon.spriteId = hcIconID;
					break;
				case CurrencyType.Soft:
					currencyIcon.spriteId = scIconID;
					break;
				case CurrencyType.Money:
					currencyIcon.renderer.enabled = false;
					break;
			}
        
            if (!flipDone) {
                // Each frame the scale moves 75% of the way to targetScale. Shrinking from 0.8
                // gives 0.2, 0.05, then 0.0125, which is under 0.05, so the face switches on the
                // third frame. Growing back gives about 0.60 and then 0.75, which passes 0.75 and
                // snaps to 0.8.
                transform.localScale = Vector3.Lerp(transform.localScale, targetScale, 0.75f);
                if (!flipped) {
                    if (transform.localScale.x < 0.05f) {
                        // The face is swapped while the card is edge-on, so the 180-degree turn
                        // and the repositioning of its children happen out of sight.
                        shopItemState = (shopItemState == ShopItemState.Flipped) ? ShopItemState.Default : ShopItemState.Flipped;
                        transform.localRotation = Quaternion.Euler(0, (shopItemState == ShopItemState.Flipped) ? 180 : 0, 1);

                        // -------------
                        // Position the text sprites based on current state.
                        caption.transform.localPosition = new Vector3(caption.transform.localPosition.x, caption.transform.localPosition.y, -0.25f * (int)shopItemState);
                        priceCaption.transform.localPosition = new Vector3(0, priceCaption.transform.localPosition.y, -0.25f * (int)shopItemState);
                        headerPlank.transform.localPosition = new Vector3(headerPlank.transform.localPosition.x, headerPlank.transform.localPosition.y, -0.15f * (int)shopItemState);
                        // sprites
                        buyButton.transform.localPosition = new Vector3(19 * (int)shopItemState, -26f, -0.25f * (int)shopItemState);
                        // These offsets are multiplied by the state's integer value, so a state
                        // whose value is 0 puts these children at x 0 and z 0.
                        infoButton.transform.localPosition = new Vector3(23 * (int)shopItemState, 31f, -0.25f * (int)shopItemState);
                        currencyIcon.transform.localPosition = new Vector3(-22 * (int)shopItemState, -28f, -0.25f * (int)shopItemState);

                        infoButton.transform.localRotation = Quaternion.Euler(0, (shopItemState == ShopItemState.Default) ? 0 : 180, 0);
                        buyButton.transform.localRotation = Quaternion.Euler(0, (shopItemState == ShopItemState.Default) ? 0 : 180, 0);
                        // Pointing the target back at 0.8 and setting flipped starts the growing
                        // phase.
                        targetScale = Vector3.one * 0.8f;
                        flipped = true;
                    }
                }
                else {
                    if (transform.localScale.x > 0.75f) {
                        // Snapping to exactly 0.8 ends the animation, since the lerp alone would
                        // only approach it.
                        transform.localScale = Vector3.one * 0.8f;
                        flipDone = true;
                    }
                }
            }

            // Make text sprites always face the camera.            
            caption.transform.rotation = Quaternion.identity;
            priceCaption.transform.rotation = Quaternion.identity;
			currencyIcon.transform.rotation = Quaternion.identity;
	    }
    
        // This runs in every game state. The buy icon shows only while the button sprite is
        // visible and the item isn't owned.
        if (buyButton.icon != null) {
            buyButton.icon.renderer.enabled = buyButton.sprite.renderer.enabled && !PlayerData.current.IsItemOwned((int)itemCategory, itemID);
            buyButton.icon.color = Color.white;
        }               

        if (buyButton.sprite != null) {
            // ShopItemBar.current must already be set, since both colours come from it.
            if (!PlayerData.current.IsItemOwned((int)itemCategory, itemID)) {
                buyButton.sprite.color = ShopItemBar.current.buyButtonColor;
            } else {
                buyButton.sprite.color = ShopItemBar.current.equipButtonColor;
            }
        }
    }

    void flip() {
        // Starts a flip by shrinking toward zero width on x; Update does the rest.
        flipped = false;
        flipDone = false;
        targetScale = new Vector3(0, 1, 1);
    }

    public void Init() {
        

        // Hard-currency cards stay in buy mode even when owned, and send their press to the Shop
        // object with "category,id" parameters. Owned cards of other currencies become equip
        // buttons that send the "equip" command to this card.
        if (!PlayerData.current.IsItemOwned((int)itemCategory, itemID) || currencyType == CurrencyType.Hard) {
            buyButton.Caption = "BUY!";
            buyButton.TargetObject = Shop.Instance.gameObject;
            buyButton.Parameters = (int)itemCategory + "," + itemID;
            
            buyButton.sprite.color = ShopItemBar.current.buyButtonColor;
        }
        else {
            if (priceCaption != null) {
                priceCaption.text = "EQUIP!";
                priceCaption.Commit();
            }
            buyButton.Caption = String.Empty;
            buyButton.TargetObject = this.gameObject;
            buyButton.Command = "equip";
            buyButton.sprite.color = ShopItemBar.current.equipButtonColor;            
        }

    }

    public void SetEquippedSpritePosition() {
        // All cards share one equipped marker, so reparenting it under this buy button takes it
        // off whichever card held it before.
        ShopItemBar.current.equippedItemSprite.transform.parent = buyButton.transform;
        ShopItemBar.current.equippedItemSprite.transform.localPosition = new Vector3(0, 0, -0.25f);
        ShopItemBar.current.equippedItemSprite.transform.localScale = Vector3.one;
        ShopItemBar.current.equippedItemSprite.renderer.enabled = true;
    }

    public bool hasEnoughMoney() {
        // Without player data, nothing counts as affordable.
        if (null == PlayerData.current) return false;

        if (currencyType == CurrencyType.Money) {
            // Real-money items aren't paid from the in-game balance, so they always pass.
            return true;
        }

        bool retval = false;

        // Owned items pass, so pressing them never leads to a bundle purchase.
        if (PlayerData.current.IsItemOwned((int)itemCategory, itemID)) {
            return true;
        }

        switch (currencyType) {
            case CurrencyType.Soft:
                // A balance equal to the price is enough: price 300 passes with 300 soft currency
                // and fails with 250. Any other currency type falls through and returns false.
                if (PlayerData.current.softCurrency >= price)
                    retval = true;
                break;
            case CurrencyType.Hard:                
                if (PlayerData.current.hardCurrency >= price)
                    retval = true;
                break;            
        }
        
        return retval;
    }

    public void onBuyButtonPressed(ButtonController sender) {
        Debug.Log("Shop buy item button pressed..");
        if (!hasEnoughMoney()) {
            int priceDiff = price;
            ShopItem bundle = null;
            
            // MenuHandler picks a bundle for the missing currency type; when it returns none, the
            // press does nothing.
            bundle = MenuHandler.Current.GetCurrencyBundle(currencyType, price);
            
            if (bundle != null) {
                Debug.Log("Not enough " + currencyType + ", initiating purchase of amount of " + bundle.currencyAmount);
                // A soft-currency shortfall asks the player first through a popup, while other
                // currencies start buying the bundle straight away.
                if (currencyType == CurrencyType.Soft)
                    Shop.Instance.ShowNotEnoughCurrencyPopup(bundle);
                else
                    Shop.Instance.PurchaseCurrency(bundle);
            }
            return;
        }        

        if (currencyType == CurrencyType.Money) {
            // can't by two at a time...
            if (Shop.Instance.PurchaseInProgress)
                return;

            // Clearing lastItem means no shop item stays recorded while this currency purchase
            // runs.
            Shop.lastItem = null;                              

            Shop.Instance.PurchaseCurrency(this);
            return;
        }
        else {
            // For unowned items, and for soft-currency cards even when owned, this method only
            // records the card in Shop.lastItem and spends nothing itself.
            if (!PlayerData.current.IsItemOwned((int)itemCategory, itemID) || itemCategory == Shop.ItemCategoryNames.SoftCurrency) {
                Debug.Log("Category = " + itemCategory + ", ID = " + itemID);
                Shop.lastItem = this;
                return;
            }
        }
    }

    public void equip() {

        // itemID is cast straight to the category's model enum, so card IDs must match those enum
        // values. Wheels set the front and rear types alike.
        switch (itemCategory) {
            case Shop.ItemCategoryNames.Karts:
                Game.CurrentGame.kartModel = (KartModel)itemID;
                Game.CurrentGame.SwitchKart();
                break;
            case Shop.ItemCategoryNames.Wheels:
                Game.CurrentGame.frontWheelType = (WheelModel)itemID;
                Game.CurrentGame.rearWheelType = (WheelModel)itemID;
                Game.CurrentGame.SwitchKart();
                break;
            case Shop.ItemCategoryNames.Hats:
                Game.CurrentGame.hatType = (HatType)itemID;
                Game.CurrentGame.SwitchKart();
                break;
            case Shop.ItemCategoryNames.Accessories:
                Game.CurrentGame.accessoryType = (AccessoryType)itemID;
                Game.CurrentGame.SwitchKart();
                break;
            default:
                break;
        }
        // Only categories whose integer value is below 4 are saved in PlayerData and get the
        // equipped marker.
        if ((int)itemCategory < 4) {
            PlayerData.current.EquipItem((int)itemCategory, itemID);
            SetEquippedSpritePosition();
        }
    }

    /// <summary>
    /// Writes fixed placeholder text over the price; Start calls it only for real-money cards.
    /// </summary>
    void updateRealMoneyItem()
    {
        priceCaption.text = "disconnected";
        priceCaption.Commit();
    }


}
