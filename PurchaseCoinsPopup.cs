/*
 * Confirmation popup for buying currency. On Start it fills placeholder characters in its header
 * and message texts from fields that Shop.ShowNotEnoughCurrencyPopup sets right after
 * instantiating it, then wires its OK and Cancel buttons. Both buttons close the popup. OK then
 * either re-runs the target item's buy button or asks Shop to buy the currency.
 */
using UnityEngine;

public class PurchaseCoinsPopup : MonoBehaviour {

	public tk2dTextMesh headerText;
	public tk2dTextMesh messageText;

	public bool isRealMoneyItem;

	public int value;
	public string price;

	public string valueName = "coins";
	public string priceName = "acorns";

	private bool isValueSet;

	public ShopItem targetItem;

	public ButtonController okButton;
	public ButtonController cancelButton;

	// Use this for initialization
	void Start () {
		// Placeholders are replaced in sequence, with $ taking valueName and # taking value.
		// Without real money, & takes priceName and % takes price, so "for % &" reads "for 5
		// acorns". With real money the two swap, so the same text reads "for USD 0.99".
		if (!isRealMoneyItem) {
			string buffer = messageText.text;
			buffer = buffer.Replace("$",valueName);
			buffer = buffer.Replace("&",priceName);
			buffer = buffer.Replace("#",value.ToString());
			buffer = buffer.Replace("%",price.ToString());
			Debug.Log("Message text = "+buffer);
			messageText.text = buffer;
			messageText.Commit();
		} else {
			string buffer = messageText.text;
			buffer = buffer.Replace("$",valueName);
			buffer = buffer.Replace("%",priceName);
			buffer = buffer.Replace("#",value.ToString());
			buffer = buffer.Replace("&",price.ToString());
			Debug.Log("Message text = "+buffer);
			messageText.text = buffer;
			messageText.Commit();
		}
		headerText.text = headerText.text.Replace("$",valueName);
		headerText.Commit();

		isValueSet = true;

		okButton.OnClicked = new OnButtonClicked(okClicked);
		cancelButton.OnClicked = new OnButtonClicked(cancelClicked);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void okClicked(ButtonController sender) {
		// The target is held in a local because cancelClicked releases the menu buttons and
		// destroys this popup first.
		ShopItem item = targetItem;
		cancelClicked(sender);
		if (!item.hasEnoughMoney()) {
			item.onBuyButtonPressed(sender);
		} else {
			Shop.Instance.PurchaseCurrency(item);
		}
	}

	void cancelClicked(ButtonController sender) {
		MenuHandler.Current.ReleaseButtons();
		Destroy(gameObject);
	}
}
