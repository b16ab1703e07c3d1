/*
 * Each test launches a fresh sandbox with saved coins, acorns and owned items, opens the shop and
 * drives it through taps and button presses. It then checks the outcome in three places: the live
 * PlayerData, the saved PlayerPrefs keys, and the popups or native plugin calls the shop produced.
 * Purchases use "category,item" parameters, and Card looks up a live item card so its state can be
 * inspected.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// J16 shop, J17 buy an item, J18 equip, J19 not enough currency and the bundle offer, J20 in-app purchase,
// J24 offers.
public class ShopTests
{
	// a saved player with these coins and acorns and that item ("category_id") owned, in the shop
	static void OpenShop(int coins, int acorns = 70, string ownedItem = null)
	{
		// NewDataFolder resets the engine and static state, so it must come before the PlayerPrefs
		// writes; the saved player then loads these values when the sandbox starts.
		TestWorld.NewDataFolder();
		PlayerPrefs.SetInt("player_softCurrency", coins);
		PlayerPrefs.SetInt("player_hardCurrency", acorns);
		if (ownedItem != null)
		{
			// A stored 1 marks an item as owned; for example, ownedItem "2_1" writes
			// player_item_2_1, which is hat 1.
			PlayerPrefs.SetInt("player_item_" + ownedItem, 1);
		}
		TestWorld.StartSandbox();
		// The three taps leave the start screen, open the shop and dismiss the tutorial popup that
		// the first shop visit brings up.
		TestWorld.Tap("GameCamera", "HideStart");
		TestWorld.Tap("GameCamera", "ShowShop");
		TestWorld.Tap("TutorialManager", "HidePopup");
	}

	static ShopItem Card(Shop.ItemCategoryNames category, int id)
	{
		// Single throws unless exactly one live card matches both the category and the id.
		return Object.FindObjectsOfType(typeof(ShopItem)).Cast<ShopItem>().Single(c => c.itemCategory == category && c.itemID == id);
	}

	[Fact]
	public void ShopOpensSwitchesCategoryScrollsAndFlipsACard()
	{
		OpenShop(0);
		ShopItemBar bar = ShopItemBar.current;
		Assert.Equal(MenuPage.Shop, Menu.currentPage);
		Assert.True(bar.itemCategories[0].isVisible);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial_shown_" + (int)TutorialPhase.KartShop));

		TestWorld.Tap("ItemBar", "showCategory", "2");
		Assert.True(bar.itemCategories[2].isVisible);
		Assert.False(bar.itemCategories[0].isVisible);
		// The selected tab is checked by the red channel of its sprite, to three decimals.
		Assert.Equal(0.7f, bar.tabBar.tabButtons[2].sprite.color.r, 3);

		ScrollBox box = bar.itemCategories[2].GetComponent<ScrollBox>();
		Transform first = box.items[0].transform;
		Assert.Equal(0f, first.localPosition.x, 1);
		// a swipe to the left over the cards, at a device's frame rate: the menu's frame time is taken from the clock
		float y = Program.ScreenPoint(Camera.main, first.position).y;
		for (int px = 800; px >= 200; px -= 100)
		{
			Input.SetMouse(new Vector3(px, y, 0), true);
			Thread.Sleep(33);
			TestWorld.Step(1);
		}
		Input.SetMouse(new Vector3(200, y, 0), false);
		// Sixty frames after release let the scroll box coast and settle.
		TestWorld.Step(60);
		float x = first.localPosition.x;
		// The first card must have moved left by at least one item spacing, with one unit of
		// slack.
		Assert.True(x < -box.itemOffset + 1);
		// The resting position must be a whole multiple of itemOffset, so the box snapped to a
		// card.
		Assert.Equal(System.Math.Round(x / box.itemOffset) * box.itemOffset, x, 0);

		ShopItem cap = Card(Shop.ItemCategoryNames.Hats, 0);
		TestWorld.Tap(cap.name, "flip");
		Assert.True(TestWorld.StepUntil(() => cap.shopItemState == ShopItemState.Flipped && cap.transform.localScale.x == 0.8f, 30));
		Assert.Equal(180f, cap.transform.localRotation.eulerAngles.y, 1);
	}

	[Fact]
	public void BuyingAKartPaysOwnsEquipsAndSavesIt()
	{
		OpenShop(2000);
		int xp = PlayerData.current.Experience;

		// "0,1" is kart 1, and 2000 falls to 1250, so the kart costs 750; the shop goal adds 1 XP.
		TestWorld.Tap("Shop", "PurchaseItem", "0,1");

		Assert.Equal(1250, PlayerData.current.softCurrency);
		Assert.Equal(1250, PlayerPrefs.GetInt("player_softCurrency"));
		Assert.Equal(1, PlayerPrefs.GetInt("player_item_0_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("player_equipped_kart"));
		Assert.Equal("Kart1(Clone)", Game.CurrentGame.CurrentKart.transform.parent.name);
		Assert.Equal("equip", Card(Shop.ItemCategoryNames.Karts, 1).buyButton.Command);
		Assert.Equal(xp + 1, PlayerData.current.Experience);
		Assert.True(TestWorld.StepUntil(() => GameObject.Find("GoalCompletedPopup(Clone)") != null, 10));

		// Kart 2 is more than the 1250 left, so the coins popup appears; cancelling it leaves both
		// balances unchanged.
		TestWorld.Tap("Shop", "PurchaseItem", "0,2");
		TestWorld.Press(GameObject.Find("PurchaseCoinsPopup(Clone)").GetComponent<PurchaseCoinsPopup>().cancelButton);
		Assert.Null(GameObject.Find("PurchaseCoinsPopup(Clone)"));
		Assert.False(PlayerData.current.IsItemOwned(0, 2));
		Assert.Equal(1250, PlayerData.current.softCurrency);
		Assert.Equal(70, PlayerData.current.hardCurrency);

		TestWorld.Tap("ItemBar", "showCategory", "4");
		// Item "4,0" trades 10 acorns for 1000 coins: acorns go 70→60, coins 1250→2250, and 10 is
		// recorded as spent.
		TestWorld.Tap("Shop", "PurchaseItem", "4,0");
		Assert.Equal(60, PlayerData.current.hardCurrency);
		Assert.Equal(2250, PlayerPrefs.GetInt("player_softCurrency"));
		Assert.Equal(10, PlayerPrefs.GetInt("player_hc_spent"));
	}

	[Fact]
	public void EquippingAnOwnedHatSavesItAndRebuildsTheKart()
	{
		// Hat 1 is already owned and there are no coins, so equipping must cost nothing.
		OpenShop(0, 70, "2_1");
		TestWorld.Tap("ItemBar", "showCategory", "2");
		ShopItem crown = Card(Shop.ItemCategoryNames.Hats, 1);

		TestWorld.Tap(crown.name, "equip");

		Assert.Equal(1, PlayerPrefs.GetInt("player_equipped_hat"));
		Assert.Equal(1, (int)Game.CurrentGame.hatType);
		Assert.NotNull(GameObject.Find("Hat1(Clone)"));
		// The equipped marker is reparented onto the crown card's buy button.
		Assert.Same(crown.buyButton.transform, ShopItemBar.current.equippedItemSprite.transform.parent);
		Assert.Equal(0, PlayerData.current.softCurrency);
	}

	[Fact]
	public void NotEnoughCoinsOffersABundleBoughtWithAcorns()
	{
		OpenShop(0);

		// With 0 coins the 750-coin kart fails and the 1000-coin bundle is offered instead.
		TestWorld.Tap("Shop", "PurchaseItem", "0,1");

		Assert.False(PlayerData.current.IsItemOwned(0, 1));
		PurchaseCoinsPopup offer = GameObject.Find("PurchaseCoinsPopup(Clone)").GetComponent<PurchaseCoinsPopup>();
		Assert.Equal("Buy 1000 coins for 10 acorns?", offer.messageText.text);
		TestWorld.Press(offer.okButton);
		Assert.Null(GameObject.Find("PurchaseCoinsPopup(Clone)"));
		Assert.Equal(1000, PlayerPrefs.GetInt("player_softCurrency"));
		Assert.Equal(60, PlayerPrefs.GetInt("player_hardCurrency"));

		// After the bundle, the same purchase succeeds: 1000 − 750 leaves 250.
		TestWorld.Tap("Shop", "PurchaseItem", "0,1");
		Assert.True(PlayerData.current.IsItemOwned(0, 1));
		Assert.Equal(250, PlayerData.current.softCurrency);
	}

	[Fact]
	public void AcornsAreRequestedFromTheStoreAndNothingIsCreditedUnpaid()
	{
		OpenShop(0);
		ShopItem small = Card(Shop.ItemCategoryNames.HardCurrency, 4);
		Assert.Equal("small", small.itemName);
		Assert.EndsWith("0.99", small.priceCaption.text);

		TestWorld.Tap("ItemBar", "showCategory", "4");
		// "5,4" is the small acorn pack, so the tap goes to the store rather than to the coin
		// balance.
		TestWorld.Tap("Shop", "PurchaseItem", "5,4");
		TestWorld.Step(2);

		// the purchase, with the device's loading indicator until the unpaid answer
		string[] calls = NativePlugin.Calls.Skip(NativePlugin.Calls.Count - 3).ToArray();
		Assert.StartsWith("IAB_PurchaseProduct(", calls[0]);
		Assert.EndsWith(".small, 1, True)", calls[0]);
		Assert.Equal(new[] { "IOS_ShowLoadingIndicator(Processing..., True)", "IOS_HideLoadingIndicator()" }, calls.Skip(1));
		Assert.Equal(70, PlayerData.current.hardCurrency);
		Assert.False(Shop.Instance.PurchaseInProgress);
	}

	[Fact]
	public void TheOfferItemShowsTheOfferWall()
	{
		OpenShop(0);

		TestWorld.Tap("PluginManager", "GetPromotions");

		Assert.Equal(1, TapjoyPlugin.OffersShown);
	}

	// prices against balances: a balance equal to the price is enough, one coin short is not; the shop goal
	// pays its XP once
	[Theory]
	[InlineData(1500, true)]
	[InlineData(1499, false)]
	public void PricesAreCheckedAgainstTheBalanceAndTheShopGoalPaysOnce(int coins, bool enough)
	{
		// Kart 1 and hat 0 cost 750 each. With 1500 both are bought and 0 is left; with 1499 the
		// hat fails at 749 and the popup appears. Either way XP rises only once.
		OpenShop(coins);
		int xp = PlayerData.current.Experience;

		TestWorld.Tap("Shop", "PurchaseItem", "0,1");
		TestWorld.Tap("ItemBar", "showCategory", "2");
		TestWorld.Tap("Shop", "PurchaseItem", "2,0");

		Assert.Equal(enough, PlayerData.current.IsItemOwned(2, 0));
		Assert.Equal(enough ? 0 : 749, PlayerPrefs.GetInt("player_softCurrency"));
		Assert.Equal(!enough, GameObject.Find("PurchaseCoinsPopup(Clone)") != null);
		Assert.Equal(xp + 1, PlayerData.current.Experience);
	}

	// the offer taken without the acorns it costs: the acorns are asked of the store
	[Fact]
	public void AnOfferWithoutEnoughAcornsAsksTheStoreForAcorns()
	{
		// The offer costs 10 acorns but only 5 are held, so accepting it asks the store for the
		// small pack and changes neither balance.
		OpenShop(0, 5);
		TestWorld.Tap("Shop", "PurchaseItem", "0,1");

		TestWorld.Press(GameObject.Find("PurchaseCoinsPopup(Clone)").GetComponent<PurchaseCoinsPopup>().okButton);

		Assert.EndsWith(".small, 1, True)", NativePlugin.Calls.Last(c => c.StartsWith("IAB_PurchaseProduct(")));
		Assert.Equal(0, PlayerData.current.softCurrency);
		Assert.Equal(5, PlayerData.current.hardCurrency);
	}

	// the bundle offered for a shortfall: the first of the three smaller bundles that covers it, else the third
	[Fact]
	public void TheBundleOfferedIsTheFirstThatCoversTheShortfall()
	{
		OpenShop(0);

		// The soft bundles are 1000, 3000 and 7000. Shortfalls of 1 and 1000 fit in 1000, 1001
		// needs 3000, and 9000 fits none, so the third bundle is offered.
		Assert.Equal(1000, MenuHandler.Current.GetCurrencyBundle(CurrencyType.Soft, 1).currencyAmount);
		Assert.Equal(1000, MenuHandler.Current.GetCurrencyBundle(CurrencyType.Soft, 1000).currencyAmount);
		Assert.Equal(3000, MenuHandler.Current.GetCurrencyBundle(CurrencyType.Soft, 1001).currencyAmount);
		Assert.Equal(7000, MenuHandler.Current.GetCurrencyBundle(CurrencyType.Soft, 9000).currencyAmount);
		// The same rule for acorns: a shortfall of 21 gets the 50 pack, and 500 exceeds every
		// pack, so the third, 120, is offered.
		Assert.Equal(50, MenuHandler.Current.GetCurrencyBundle(CurrencyType.Hard, 21).currencyAmount);
		Assert.Equal(120, MenuHandler.Current.GetCurrencyBundle(CurrencyType.Hard, 500).currencyAmount);
	}

	// a paid answer (sent here as the billing service would) credits the pending bundle only; one purchase at a time
	[Fact]
	public void OnlyAPaidAnswerForThePendingBundleCreditsAcorns()
	{
		OpenShop(0);
		TestWorld.Tap("ItemBar", "showCategory", "4");
		GameObject plugins = GameObject.Find("PluginManager");

		// Both taps come without a frame between them. Only one purchase call may result, and it
		// is for the medium pack, so the second tap is refused while the first is pending.
		Scenes.Tap("Shop", "PurchaseItem", "5,5");
		Scenes.Tap("Shop", "PurchaseItem", "5,4");
		string call = NativePlugin.Calls.Single(c => c.StartsWith("IAB_PurchaseProduct("));
		// The product id is the text between the opening parenthesis and the first comma of the
		// call.
		string product = call.Substring(call.IndexOf('(') + 1, call.IndexOf(',') - call.IndexOf('(') - 1);
		Assert.EndsWith(".medium", product);

		// A paid answer for a different product, the heart refill, must credit nothing.
		plugins.SendMessage("purchaseSuccess", OutOfHeartsPopup.refillProductId + ";1");
		Assert.Equal(70, PlayerData.current.hardCurrency);
		// The matching answer credits 50: acorns go 70→120, 50 is recorded as earned, and the
		// pending purchase clears.
		plugins.SendMessage("purchaseSuccess", product + ";1");
		Assert.Equal(120, PlayerData.current.hardCurrency);
		Assert.Equal(50, PlayerPrefs.GetInt("player_hc_earned"));
		Assert.False(Shop.Instance.PurchaseInProgress);
		// The new balance reaches PlayerPrefs only after stepping frames.
		TestWorld.Step(2);
		Assert.Equal(120, PlayerPrefs.GetInt("player_hardCurrency"));
	}
}
