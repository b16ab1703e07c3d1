/*
 * Popup shown when the player has no hearts. It offers a refill purchase or a social request for a
 * free life, and it closes back to the main menu once hearts are available.
 */
using UnityEngine;

public class OutOfHeartsPopup : MonoBehaviour {
	public static bool allowPurchase = false;
	public ButtonController purchaseLivesButton;
	public bool autoCloseIfWhenLifeGained = true;
	public static string refillProductId = "com.dravetro.bk.refilllives";
	public static string priceText = "---";
	void Start () {
		setPrice(priceText);
	}
	
	// Update is called once per frame
	void Update () {
		if (autoCloseIfWhenLifeGained && HeartsManager.Instance.currentHearts > 0) {
			close();
		}
	}
	
	public void setPrice(string price) {
		// Puts the price into the caption's % placeholder; after the first call, no placeholder
		// remains.
		purchaseLivesButton.Caption = purchaseLivesButton.Caption.Replace("%", price);
	}
	
	void RequestLives() {
		FacebookManager.SendRequest(null, "You have just received a free life!", null, 
			"{ \\\"hearts\\\": \\\"1\\\" }",false);
	}
	
	void PurchaseLives() {
		if (allowPurchase) {
			StoreManager.PurchaseProduct(refillProductId, 1);
			IOSManager.ShowLoadingIndicator("Processing...", true);
		}
	}
	public static void PurchaseSuccess(StoreKitTransaction transaction) {
		// Transactions for other products are ignored; a refill adds 5 hearts.
		if (!transaction.productIdentifier.Equals(refillProductId)) return;
		HeartsManager.Data.heartsCount += 5;
		IOSManager.HideLoadingIndicator();
	}
	
	void close() {
		Destroy(gameObject);
		MenuHandler.Current.ShowMain();
	}
}
