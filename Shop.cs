/*
 * Central purchase logic. Non-currency items go through PurchaseItem and PurchaseCompleted, which
 * charge for the static lastItem and then grant and equip it; allowPurchase blocks another request
 * until one completes or fails. Hard currency is bought in the platform store via StoreManager,
 * and currentItem marks the pending purchase until a success, failure or cancel event clears it.
 * Soft currency is paid for with hard currency. RequestProductList must run before any store
 * events, because it subscribes the handlers and leads to the currency buttons' titles and prices
 * being filled.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shop : MonoBehaviour {


	public static Shop Instance;
	public bool allowPurchase = false;

	public int currentCategoryID;
	public int currentItemID;

	public static ShopItem lastItem = null;

	public Transform notEnoughCurrencyPopupPrefab;

	bool productsRequested = false;

	/// <summary>
	/// Indexes 0 to 3 are the hard currency bundles, matched to shop items with itemID 4 to 7. The
	/// last entry is the heart refill.
	/// </summary>
	private string[] productList = new string[]{"com.dravetro.bk.hc.small", "com.dravetro.bk.hc.medium", "com.dravetro.bk.hc.large", "com.dravetro.bk.hc.humongous", OutOfHeartsPopup.refillProductId};

	public enum ItemCategoryNames {Karts, Wheels, Hats, Accessories, SoftCurrency, HardCurrency};

	public void ShowNotEnoughCurrencyPopup(ShopItem targetItem)
	{
		MenuHandler.Current.LockButtons();
		// These fields are set right after Instantiate, before the popup's Start runs and builds
		// its text from them.
		Transform notEnough = Instantiate(notEnoughCurrencyPopupPrefab) as Transform;
		notEnough.parent = GameObject.Find("Middle Center").transform;
		notEnough.localPosition = new Vector3(0f,0f,-30f);
		PurchaseCoinsPopup pcp = notEnough.GetComponent<PurchaseCoinsPopup>();
		pcp.value = targetItem.currencyAmount;
		pcp.price = targetItem.price.ToString();
		pcp.targetItem = targetItem;
		// Without real money, priceName keeps the popup's own default.
		pcp.valueName = targetItem.itemCategory == ItemCategoryNames.SoftCurrency ? "coins" : "acorns";
		if (targetItem.currencyType == CurrencyType.Money)
		{
			pcp.priceName = targetItem.realMoneyCurrencyCode;
			pcp.price = targetItem.realMoneyPrice;
		}
	}

	void Start () {
		Instance = this;
		allowPurchase = true;
		currentCategoryID = -1;
		currentItemID = -1;
	}
	
	void Update () {
		if (null != lastItem && allowPurchase) {

		}
	}

	public void PurchaseItem(object param)
	{
		if (allowPurchase)
		{
			allowPurchase = false;

			int categoryID = -1;
			int itemID = -1;

			// Expects "category,item", e.g. "2,5". If either id is negative, allowPurchase stays
			// cleared.
			string[] data = ((string)param).Split(new char[1]{','});

			categoryID = int.Parse(data[0]);
			itemID = int.Parse(data[1]);

			if (itemID > -1 && categoryID > -1) 
			{
				currentItemID = itemID;
				currentCategoryID = categoryID;
				PurchaseCompleted();
			}
		}
	}
	
	public void PurchaseCompleted()
	{
		allowPurchase = true;
		if (null == lastItem)
		{
			Debug.Log("Shop::LastItem is null :(");
		} else {
			// Items already owned are not charged again, but lastItem is still cleared.
			if (!PlayerData.current.IsItemOwned(currentCategoryID,currentItemID))
			{
				PlayerData.RemoveCurrency(lastItem.currencyType,lastItem.price);
				GoalManager.OnShopItemPurchased();
				// Categories below 4 are Karts, Wheels, Hats and Accessories. Hard currency is not
				// granted here.
				if ((int)lastItem.itemCategory < 4) {
					PlayerData.current.GrantItem((int)lastItem.itemCategory,lastItem.itemID);
				} else if (lastItem.itemCategory == ItemCategoryNames.SoftCurrency){
					PlayerData.AddSC(lastItem.currencyAmount);
				}
				lastItem.Init();
				lastItem.equip();
			}
		}
		lastItem = null;
	}

	public void PurchaseFailed()
	{
		allowPurchase = true;
	}

	public void RequestProductList() {
		if (Game.CurrentGame.promoMode) {
			return;
		}
		// The handlers are subscribed only once, so store events don't trigger them repeatedly.
		if (productsRequested) {
			return;
		}
		StoreManager.ProductListReceived += this.ProductListReceived;
		StoreManager.PurchaseSuccess += this.PurchaseSuccess;
		StoreManager.PurchaseSuccess += OutOfHeartsPopup.PurchaseSuccess;
		StoreManager.PurchaseFailed += this.PurchaseFailed;
		StoreManager.PurchaseCancelled += this.PurchaseCancelled;
		StoreManager.RequestProductList(productList);
		productsRequested = true;
	}

	public void ProductListReceived(List<StoreKitProduct> products) {
		Transform currenciesCategory = transform.FindChild("ItemBar").FindChild("Category_Currencies");
		ShopItem[] currencyButtons = new ShopItem[4];
		for (int i=0; i<currenciesCategory.childCount; i++) {
			ShopItem shopItem = currenciesCategory.GetChild(i).GetComponent<ShopItem>();
			// Currency buttons are indexed by itemID - 4 so they line up with productList.
			if (shopItem!=null && shopItem.itemID >= 4) {
				currencyButtons[shopItem.itemID-4] = shopItem;
			}
		}
		for (int i=0; i<products.Count; i++) {
			if (products[i].productIdentifier.Equals(OutOfHeartsPopup.refillProductId)) {
				OutOfHeartsPopup.priceText = products[i].currencyCode + " " + products[i].price;
				OutOfHeartsPopup.allowPurchase = true;
			} else {
				// Only the first four productList ids are matched here; the refill was handled
				// above.
				for (int k=0; k<4; k++) {
					if (products[i].productIdentifier == productList[k]) {
						currencyButtons[k].caption.text = currencyButtons[k].itemName = products[i].title;
						currencyButtons[k].caption.Commit();
						tk2dTextMesh bioText = currencyButtons[k].transform.FindChild("BioText").GetComponent<tk2dTextMesh>();
						bioText.text = products[i].description;
						bioText.Commit();
						if (currencyButtons[k].currencyType == CurrencyType.Money) {
							currencyButtons[k].realMoneyCurrencyCode = products[i].currencyCode;
							currencyButtons[k].realMoneyPrice = products[i].price;
							// The price caption shows the currency code and the price joined by a
							// space.
							currencyButtons[k].priceCaption.text = products[i].currencyCode + " " + products[i].price;
							currencyButtons[k].priceCaption.Commit();
						}
						break;
					}
				}
			}
		}
	}

	public bool PurchaseInProgress {
		get {
			// True from a store request in PurchaseCurrency until a success, failure or cancel
			// handler clears currentItem.
			return currentItem != null;
		}
	}

	ShopItem currentItem;

	public void PurchaseCurrency (ShopItem item) {
		if (item.itemCategory == ItemCategoryNames.HardCurrency) {
			currentItem = item;
			StoreManager.PurchaseProduct(productList[item.itemID - 4], 1);

			IOSManager.ShowLoadingIndicator("Processing...",true);
		} else {
			// Soft currency costs hard currency. If the player is short, MenuHandler supplies a
			// hard currency bundle for the price, and that bundle is bought from the store
			// instead, without granting the soft currency. For example, a price of 50 with 30 held
			// starts a store purchase.
			if (PlayerData.current.hardCurrency >= item.price) {
				PlayerData.RemoveCurrency(CurrencyType.Hard,item.price);
				PlayerData.AddSC(item.currencyAmount);
			} else {
				int amount = item.price;
				ShopItem targetItem = null;
				targetItem = MenuHandler.Current.GetCurrencyBundle(CurrencyType.Hard, item.price);
				if (targetItem != null) {
					Debug.Log("Not enough HC, initiating purchase of amount of " + targetItem.currencyAmount);
					PurchaseCurrency(targetItem);
				}
			}
		}
	}
	public void PurchaseSuccess (StoreKitTransaction transaction) {
		if (transaction.productIdentifier.Equals(OutOfHeartsPopup.refillProductId)) {
			return;
		}
		if (currentItem == null) {
			return;
		}
		int productIndex = currentItem.itemID - 4;
		// The transaction must match the product requested for currentItem; any other transaction
		// is ignored.
		if (productIndex < 0 || productIndex >= 4 || transaction.productIdentifier != productList[productIndex]) {
			return;
		}
		switch (currentItem.itemCategory) {
			case ItemCategoryNames.SoftCurrency: {
				PlayerData.AddSC(currentItem.currencyAmount);
				break;
			}
			case ItemCategoryNames.HardCurrency: {
				PlayerData.AddHC(currentItem.currencyAmount);
				break;
			}
		}
		currentItem = null;

		IOSManager.HideLoadingIndicator();
	}
	/// <summary>
	/// A store failure or cancellation ends the pending purchase and hides the loading indicator.
	/// </summary>
	public void PurchaseFailed (string error) {
		currentItem = null;
		IOSManager.HideLoadingIndicator();
	}
	public void PurchaseCancelled (string data) {
		currentItem = null;
		IOSManager.HideLoadingIndicator();
	}
}
