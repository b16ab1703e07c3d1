/*
 * One power-up card in the selector. It shows the owned count and the hard-currency price, stays
 * locked until the player's level reaches the type's threshold and buys one unit per press. It
 * flips to a description face through a scale animation.
 */
using UnityEngine;

public class PowerupSelectorItem : MonoBehaviour {
	public PowerupType powerupType;
	public string powerupName;
	public tk2dTextMesh itemsLeftCaption;
	public tk2dTextMesh priceCaption;
	public int price;
	public ButtonController buyButton;
	public ButtonController infoButton;
	public tk2dSprite lockIcon;	
	public int itemsLeft;	
	public GameObject unlockInfo;
	public tk2dTextMesh unlockLevel;
	public tk2dSprite icon;
	public tk2dTextMesh description;
	
	public ShopItemState state = ShopItemState.Default;
	private float targetScale = 1;
	public float flipSpeed = 0.25f;
	// Use this for initialization
	void Start () {
		itemsLeft = PlayerData.current.GetPwerupCount(powerupType);
		itemsLeftCaption.text = "X" + itemsLeft;
		itemsLeftCaption.Commit();
		buyButton.TargetObject = this.gameObject;
		buyButton.Command = "buyItem";
		priceCaption.text = price.ToString();
		priceCaption.Commit();
		
		state = ShopItemState.Default;
		targetScale = 1;
		
		if (infoButton) {
			infoButton.OnClicked += flip;
		}
		bool unlocked = true;
		// Only HeadStart, Oil and Revive have level thresholds; every other type is unlocked.
		switch(this.powerupType) {
			
		case PowerupType.HeadStart:
			if (PlayerData.current.Level < PlayerData.current.headStartPowerupLevel) {
				unlocked = false;
			}
			break;
		case PowerupType.Oil:
			if (PlayerData.current.Level < PlayerData.current.oilPowerupLevel) {
				unlocked = false;
			}
			break;
		case PowerupType.Revive:
			if (PlayerData.current.Level < PlayerData.current.insurancePowerupLevel) {
				unlocked = false;
			}
			break;
		}
		if (!unlocked) {
			if (unlockLevel) {
				// The level shown is one above the threshold. With oilPowerupLevel 5 the label
				// reads 6, because 5 + 1 is summed before the string is appended.
				unlockLevel.text = 
					((powerupType == PowerupType.HeadStart) ? PlayerData.current.headStartPowerupLevel :
						(powerupType == PowerupType.Oil) ?  PlayerData.current.oilPowerupLevel :
						(powerupType == PowerupType.Revive) ? PlayerData.current.insurancePowerupLevel : 
					99) + 1 + "";
				
				unlockLevel.Commit();
			}
		}
		else {
			if (lockIcon) {
				lockIcon.renderer.enabled = false;	
			}
			if (unlockInfo) {
				Object.Destroy(unlockInfo.gameObject);
			}
			this.isUnlocked = true;
		}
	}
	
	/// <summary>
	/// Toggles the face and shrinks the card toward zero width; Update swaps the visible content at
	/// the narrowest point and grows the card back.
	/// </summary>
	private void flip(ButtonController sender) {
		state = state == ShopItemState.Default ? ShopItemState.Flipped : ShopItemState.Default;
		targetScale = 0;
	}
	bool isUnlocked;
	// Update is called once per frame
	void Update () {
		Vector3 scale = transform.localScale;
		// At the default flipSpeed, each frame closes 25% of the gap; going from 1 to 0 takes 17
		// frames to come within 0.01.
		if (Mathf.Abs(scale.x - targetScale) > 0.01f)  {
			scale.x =  Mathf.Lerp(scale.x, targetScale,flipSpeed);
		}
		else {
			// Once settled, the target returns to 1 and the face matching state is applied again
			// on every settled frame.
			targetScale = 1;
			switch (state) {
			case ShopItemState.Default:
				icon.renderer.enabled = true;
				description.renderer.enabled = false;
				if (unlockInfo) {
					unlockInfo.SetActiveRecursively(false);
				}
				break;
			case ShopItemState.Flipped:
				icon.renderer.enabled = false;
				description.renderer.enabled = true;
				if (unlockInfo) {
					unlockInfo.SetActiveRecursively(true);					
				}
				break;
			}
		}
		transform.localScale = scale;
	}
	
	void buttonPressed() {
		
	}
	void buyItem() {
		// A locked card flips to show its unlock info instead of buying.
		if (!isUnlocked) {			
			flip(null);
			return;
		}
		if (null != PlayerData.current) {
			if (PlayerData.current.hardCurrency >= price) {
				PlayerData.RemoveCurrency(CurrencyType.Hard, price);
				PlayerData.current.AddPowerups(powerupType,1);
				itemsLeft = PlayerData.current.GetPwerupCount(powerupType);				
				itemsLeftCaption.text = "X" + itemsLeft;
				itemsLeftCaption.Commit();
			}
			else {
				// When hard currency is short, this asks MenuHandler for a bundle matched to the
				// price and starts that purchase; the power-up itself is not bought here.
				ShopItem currencyBundle = null;				
				currencyBundle = MenuHandler.Current.GetCurrencyBundle(CurrencyType.Hard, price);
				if (currencyBundle != null) {
					Debug.Log("Not enough HC, initiating purchase of " + currencyBundle.currencyAmount);
					Shop.Instance.PurchaseCurrency(currencyBundle);
				}		
			}
		}
	}
	
}
