// The game's two scenes, built in code as the scene files would hold them: "SplashScreen" and "protoSandbox",
// with the objects the scripts find by name, their components and inspector values (Prefabs.cs: the
// placeholder prefabs they instantiate). Art is blank.
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		PlayerLoop.RegisterScene("SplashScreen", BuildSplashScreen);
		PlayerLoop.RegisterScene("protoSandbox", BuildSandbox);
	}

	// A tap on a button whose TargetObject is that object and whose Command is that command (and whose Parameters
	// are those, when given): what ButtonController does when a touch is lifted over it. A command that no button
	// carries (the splash screen's) is sent to the object by name. False when nothing took the tap.
	public static bool Tap(string target, string command, string parameters)
	{
		// Set when any button matches the target, command and parameters, enabled or not. A
		// matching button that is not enabled still counts, so the by-name fallback below does not
		// fire for it. Example: a matching disabled button sets this to true, no button is
		// enabled, receiver stays null, and Tap returns false.
		bool carried = false;
		// Matching buttons are checked in the order FindObjectsOfType returns them. The first one
		// in the Enabled state takes the tap and ends the method.
		foreach (ButtonController button in Object.FindObjectsOfType(typeof(ButtonController)))
		{
			// A null parameters accepts any Parameters. Buttons with no TargetObject, such as the
			// lean and settings-toggle buttons, can never match. Example: the five tabs share
			// target "ItemBar" and command "showCategory", so Tap("ItemBar", "showCategory", "3")
			// picks only Tab3. With null it picks whichever enabled tab comes first.
			if (button.TargetObject == null || button.TargetObject.name != target || button.Command != command
				|| (parameters != null && button.Parameters != parameters))
			{
				continue;
			}
			carried = true;
			// A matched button in any other state is skipped, and the loop goes on, so a later
			// matching enabled button can still take the tap.
			if (button.State == ButtonController.ButtonState.Enabled)
			{
				// The button's own callback runs before the message reaches its target.
				if (button.OnClicked != null)
				{
					button.OnClicked(button);
				}
				// Sends the button's own Parameters, which equal the given parameters whenever
				// those were passed. DontRequireReceiver means a target without that method is no
				// error.
				button.TargetObject.SendMessage(command, button.Parameters, SendMessageOptions.DontRequireReceiver);
				return true;
			}
		}
		// GameObject.Find is used only when no button carried the command. That is how the splash
		// screen's command reaches the object named "SplashScreen".
		GameObject receiver = carried ? null : GameObject.Find(target);
		if (receiver != null)
		{
			receiver.SendMessage(command, parameters, SendMessageOptions.DontRequireReceiver);
		}
		// True as soon as an object of that name exists, whether or not any script on it handled
		// the message.
		return receiver != null;
	}

	static void BuildSplashScreen()
	{
		// The splash scene holds one object, which carries only SplashScreenMain.
		Add<SplashScreenMain>(null, "SplashScreen");
	}

	static void BuildSandbox()
	{
		BeginPrefabs();

		PlayerData playerData = Add<PlayerData>(null, "PlayerData");
		// Two hats and two accessories, matching the two hat and two accessory prefabs given to
		// Game below. They also match the shop's hat and accessory cards, whose ids are 0 and 1
		// after a header card.
		playerData.numberOfAvailableHats = 2;
		playerData.numberOfAvailableAccessories = 2;
		Add<ServerController>(null, "ServerController");

		// All the platform managers share this single object named PluginManager.
		GameObject plugins = Obj(null, "PluginManager");
		plugins.AddComponent<PluginManager>();
		plugins.AddComponent<FacebookManager>();
		plugins.AddComponent<StoreManager>();
		plugins.AddComponent<TwitterManager>();
		plugins.AddComponent<AdManager>();
		RatingManager rating = plugins.AddComponent<RatingManager>();
		rating.AppName = "Kart";
		plugins.AddComponent<IOSManager>();
		plugins.AddComponent<GameCenterManager>();
		plugins.AddComponent<AndroidManager>();

		Game game = Add<Game>(null, "Game");
		// Tagged GameController. The three kart and three wheel prefabs line up with the shop
		// cards with ids 0 to 2 in those categories.
		game.gameObject.tag = "GameController";
		game.runTime = 30;
		game.startDamPrefab = StartDam();
		game.levelPrefabs = new Transform[] { Level() };
		game.kartPrefabs = new Transform[] { Kart("Kart0"), Kart("Kart1"), Kart("Kart2") };
		game.wheelPrefabs = new Transform[] { Wheel("Wheel0"), Wheel("Wheel1"), Wheel("Wheel2") };
		game.driverPrefabs = new Transform[] { Driver() };
		game.hatPrefabs = new Transform[] { Hat("Hat0"), Hat("Hat1") };
		game.accessoryPrefabs = new Transform[] { Blank("Accessory0"), Blank("Accessory1") };
		game.powerupPrefabs = new Transform[] { HeadStartPowerup(), TimePowerup(), RevivalPowerup() };
		game.scoreCounterPrefab = Add<ScoreCounter>(prefabs, "ScoreCounter").transform;
		game.reviveEffectPrefab = Particles(prefabs, "ReviveEffect").transform;
		game.speedEffectPrefab = Particles(prefabs, "SpeedEffect").transform;
		// A PhysicMaterial with default values.
		game.frictionMaterial = new PhysicMaterial();
		game.PlayerSounds = Sfx(game.transform, "PlayerSounds", 12);
		game.powerupSelectorPrefab = PowerupSelector();
		game.pausePopupPrefab = PausePopup();
		game.controlTutorialPrefab = Blank("ControlTutorial");
		game.jumpTutorialPrefab = Blank("JumpTutorial");

		PhysicsSettings physics = Add<PhysicsSettings>(null, "PhysicsSettings");
		physics.Gravity = 30;
		physics.ControlSensitivity = 1;
		physics.revivePowerupAcceleration = 500;

		GoalManager goals = Add<GoalManager>(null, "GoalManager");
		goals.GoalCompletedPopupPrefab = GoalCompletedPopup();
		goals.levelupPopupPrefab = levelUpPopup;
		goals.backFlips = Goals(1, 3);
		goals.frontFlips = Goals(1, 3);
		goals.wheelies = Goals(20, 100);
		goals.runDistances = Goals(500, 2000);
		goals.comboMultiplier = Goals(2, 4);
		goals.comboScore = Goals(1000, 5000);
		goals.flipsPerAirTime = Goals(2, 3);
		goals.perfectLandingsPerRun = Goals(1, 3);
		goals.watchReplayInEveryplay = Goals(1);
		goals.connectToGameCenter = Goals(1);
		goals.connectToFaceBook = Goals(1);
		goals.purchaseItemInShop = Goals(1);

		// HeartsManager and TutorialManager are built only to hold their popup prefabs.
		Add<HeartsManager>(null, "HeartsManager").popupPrefab = OutOfHeartsPopup();
		Add<TutorialManager>(null, "TutorialManager").popupPrefabs = TutorialPopups();
		// No reference to either sound object is kept. Only the named objects remain in the scene.
		Sfx(null, "ButtonSounds", 1);
		Sfx(null, "CoinSounds", 1);

		MusicPlayer music = Add<MusicPlayer>(null, "MusicPlayer");
		music.audioSources = new AudioSource[] { Audio(music.transform, "Intro", 4), Audio(music.transform, "Loop", 30), Audio(music.transform, "End", 3) };

		// the camera, its screen anchors and the HUD
		GameObject cameraObject = Obj(null, "GameCamera");
		// The MainCamera tag is what Camera.main looks for.
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographic = true;
		// An orthographic size of 160 is the half-height, so the view is 320 units tall. That is
		// why the anchors below sit at y -160 and 160; their x of -240 and 240 frame a view 480
		// units wide.
		camera.orthographicSize = 160;
		tk2dCamera tk2d = cameraObject.AddComponent<tk2dCamera>();
		FollowTransform follow = cameraObject.AddComponent<FollowTransform>();
		follow.followSmoothness = 0.25f;
		MenuHandler menuHandler = cameraObject.AddComponent<MenuHandler>();
		menuHandler.menuMusic = Audio(cameraObject.transform, "MenuMusic", 60);
		menuHandler.menuMusicVolume = 0.8f;
		menuHandler.heartsReceivedPopupPrefab = HeartsReceivedPopup();
		menuHandler.creditsPrefab = CreditsPopup();

		Transform screenAnchors = Obj(cameraObject.transform, "Screen anchors").transform;
		// Each anchor is placed at z 20, through Anchor.
		tk2dCameraAnchor lowerLeft = Anchor(screenAnchors, "Lower left", tk2d, -240, -160);
		tk2dCameraAnchor lowerRight = Anchor(screenAnchors, "Lower right", tk2d, 240, -160);
		Anchor(screenAnchors, "Lower Center", tk2d, 0, -160);
		Anchor(cameraObject.transform, "Middle Center", tk2d, 0, 0);
		tk2dCameraAnchor upperCenter = Anchor(cameraObject.transform, "Upper Center", tk2d, 0, 160);
		// Game is given the two lower corner anchors as transforms.
		game.lowerLeftAnchor = lowerLeft.transform;
		game.lowerRightAnchor = lowerRight.transform;

		HudController hud = Add<HudController>(cameraObject.transform, "HUD");
		hud.endGamePopupPrefab = CrashedPopup();
		hud.scoreCounterCaption = Text(hud.transform, "Score", "0");
		hud.coinCounterCaption = Text(hud.transform, "Coins", "0");
		Sprite(hud.coinCounterCaption.transform, "CoinIcon");
		hud.oilFillIndicator = Add<OilIndicator>(hud.transform, "Oil");
		hud.oilFillIndicator.gameObject.AddComponent<Quad>().height = 40;
		hud.clockSprite = Sprite(hud.transform, "Clock");
		hud.scoreCounterScaleSpring = hud.gameObject.AddComponent<Spring>();
		DynamicLeaderBoardController rivals = hud.gameObject.AddComponent<DynamicLeaderBoardController>();
		rivals.scoreCounterText = hud.scoreCounterCaption;
		rivals.hudController = hud;
		rivals.listItemPrefab = RivalItem();
		// These lean buttons have no target or command. Only their LeanButton component gives them
		// a direction.
		Button(hud.transform, "LeanLeft", null, null, ButtonController.AnchorPosition.LowerLeft).gameObject.AddComponent<LeanButton>().direction = LeanButton.LeanDirection.Left;
		Button(hud.transform, "LeanRight", null, null, ButtonController.AnchorPosition.LowerRight).gameObject.AddComponent<LeanButton>().direction = LeanButton.LeanDirection.Right;
		ButtonController jump = Button(hud.transform, "JumpButton", null, null, ButtonController.AnchorPosition.LowerRight, true);
		// Moves the jump button 50 units left of its lower-right anchor, so it clears the
		// LeanRight button anchored at the same corner.
		jump.screenAnchorOffset = new Vector3(-50, 0, 0);
		JumpButton jumpButton = jump.gameObject.AddComponent<JumpButton>();
		jumpButton.buttonSprite = jump.sprite;
		// A chained assignment: the stroke sprite and the icon sprite are both the button's icon.
		jumpButton.strokeSprite = jumpButton.iconSprite = jump.icon;
		jumpButton.grayOutColor = new Color(0.5f, 0.5f, 0.5f, 1);
		// Sends "pauseGame" to the Game object, from 200, 130 near the top-right of the 480 by 320
		// view.
		ButtonController pause = Place(Button(hud.transform, "PauseButton", game.gameObject, "pauseGame"), 200, 130);
		pause.gameObject.AddComponent<PauseButton>().buttonRenderer = pause.sprite.renderer;

		StuntSettings stunts = Add<StuntSettings>(null, "StuntSettings");
		stunts.trickFeedback = Particles(stunts.transform, "TrickFeedback");
		stunts.audioSource = Audio(stunts.transform, "StuntSounds", 0);
		stunts.perfectLandingSounds = new AudioClip[] { Clip("PerfectLanding", 1) };
		stunts.succesfulTrickSounds = new AudioClip[] { Clip("Trick", 1) };
		stunts.stuntCompletedSound = Clip("StuntCompleted", 1);
		stunts.stuntFailedSound = Clip("StuntFailed", 1);
		stunts.speedBoostPrefab = Particles(prefabs, "SpeedBoost").transform;
		stunts.stuntCompletedPrefab = StuntFeedback();
		stunts.upperCenterAnchor = upperCenter;
		// The big "GO!" text is parented under the HUD, not under StuntSettings.
		stunts.hugeFlashingText = Text(hud.transform, "GoText", "GO!");

		ComboCounter combo = Add<ComboCounter>(hud.transform, "ComboCounter");
		combo.shatterPrefab = TextShatter();
		combo.multiplierCaption = Text(combo.transform, "Multiplier", "1");
		combo.scoreCaption = Text(combo.transform, "ComboScore", "0");
		combo.xCaption = Text(combo.transform, "X", "x");
		// One spring moves the whole counter, and one on each caption scales it.
		combo.positionSpring = combo.gameObject.AddComponent<Spring>();
		combo.multiplierScaleSpring = combo.multiplierCaption.gameObject.AddComponent<Spring>();
		combo.scoreScaleSpring = combo.scoreCaption.gameObject.AddComponent<Spring>();

		// the menu, which the camera carries: start screen, main menu with the leaderboard, and the shop; buttons that
		// are up together are apart, out of the leaderboard's column in the middle
		Menu menu = Add<Menu>(cameraObject.transform, "Menu");
		menu.game = game;
		menu.popupPrefab = Popup("Popup");
		menu.exitPopupPrefab = Popup("ExitPopup");
		menu.leaderboardPrefab = Leaderboard();

		GameObject startScreen = Add<StartScreen>(menu.transform, "StartScreen").gameObject;
		Sprite(startScreen.transform, "Logo");
		// "HideStart" goes to the camera object, which carries MenuHandler.
		Place(Button(startScreen.transform, "StartButton", cameraObject, "HideStart"), 0, -100);

		Transform mainMenu = Add<MenuPanel>(menu.transform, "MainMenu").transform;
		Place(Button(mainMenu, "PlayButton", menu.gameObject, "startGame"), 150, -100);
		Place(Button(mainMenu, "ShopButton", cameraObject, "ShowShop"), -150, -100);
		Currency(mainMenu, "Coins", CurrencyView.CurrencyType.SoftCurrency, -190);
		// Both currency views sit at y 130, at x -190 and x -100.
		Currency(mainMenu, "Acorns", CurrencyView.CurrencyType.HardCurrency, -100);
		HeartsView hearts = Add<HeartsView>(mainMenu, "Hearts");
		hearts.heartCountText = Text(hearts.transform, "Count", "x0");
		hearts.timeToNextHeartText = Text(hearts.transform, "Time");
		XPView xp = Add<XPView>(mainMenu, "XP");
		xp.textView = Text(xp.transform, "Level", "1");
		xp.progressBar = Sprite(xp.transform, "Bar");
		xp.icon = Sprite(xp.transform, "Icon");
		SettingsButtonGroup settings = Add<SettingsButtonGroup>(mainMenu, "Settings");
		settings.transform.localPosition = new Vector3(-200, 60, 0);
		settings.invitePopup = InvitePopup();
		settings.buttonIcon = Sprite(settings.transform, "SettingsIcon").transform;
		// the group slides its buttons out 10 apart: they are short enough to stay apart
		Button(settings.transform, "SettingsButton", settings.gameObject, "Switch").GetComponent<BoxCollider>().size = new Vector3(40, 8, 1);
		// Only the invite button has a target, the group itself. Info, music and sound are reached
		// only through their components, never through Tap.
		settings.buttons = new ButtonController[] { Button(settings.transform, "InfoButton", null, null, 0, true),
			Button(settings.transform, "MusicButton", null, null, 0, true), Button(settings.transform, "SoundButton", null, null, 0, true),
			Button(settings.transform, "InviteButton", settings.gameObject, "invite", 0, true) };
		// Each slid-out button gets a spring and the same 40 by 8 collider as the settings toggle.
		foreach (ButtonController b in settings.buttons)
		{
			b.gameObject.AddComponent<Spring>();
			b.GetComponent<BoxCollider>().size = new Vector3(40, 8, 1);
		}

		Shop shop = Add<Shop>(menu.transform, "Shop");
		shop.notEnoughCurrencyPopupPrefab = PurchaseCoinsPopup();
		// The back button takes the shop button's place at -150, -100, and the offers button takes
		// the play button's place at 150, -100.
		Place(Button(shop.transform, "BackButton", cameraObject, "shopToMain"), -150, -100);
		ShopTapjoyItem offers = Add<ShopTapjoyItem>(shop.transform, "Offers");
		offers.button = Place(Button(offers.transform, "OfferButton", null, null), 150, -100);
		ShopItemBar bar = Add<ShopItemBar>(shop.transform, "ItemBar");
		bar.buyButtonColor = Color.green;
		bar.equipButtonColor = new Color(1, 0.8f, 0, 1);
		bar.equippedItemSprite = Sprite(bar.transform, "Equipped");
		// Five panels, as many as the tab buttons built below.
		bar.itemCategories = new ShopItemCategory[] {
			Category(bar.transform, "Category_Karts", shop.gameObject, Shop.ItemCategoryNames.Karts, "Kart", "Racer", "Monster"),
			Category(bar.transform, "Category_Wheels", shop.gameObject, Shop.ItemCategoryNames.Wheels, "Wheels", "Slicks", "Spikes"),
			Category(bar.transform, "Category_Hats", shop.gameObject, Shop.ItemCategoryNames.Hats, "No hat", "Cap", "Crown"),
			Category(bar.transform, "Category_Accessories", shop.gameObject, Shop.ItemCategoryNames.Accessories, "Nothing", "Flag", "Horn"),
			Currencies(bar.transform, shop.gameObject) };
		bar.tabBar = Add<ShopCategoryTabBar>(bar.transform, "TabBar");
		bar.tabBar.transform.localPosition = new Vector3(0, 120, 0);
		// a swipe over the tabs does not scroll the cards
		TouchDetector touchArea = Add<TouchDetector>(bar.tabBar.transform, "TouchArea");
		// The touch area is 400 by 40, spanning the tab row.
		touchArea.gameObject.AddComponent<BoxCollider>().size = new Vector3(400, 40, 1);
		bar.touchDetectors = new TouchDetector[] { touchArea };
		bar.tabBar.tabButtons = new ButtonController[5];
		// Tabs are spaced 80 apart and centered. For i = 0 the x is -160, and for i = 4 it is 160.
		// Each tab's Parameters is its index as text.
		for (int i = 0; i < 5; i++)
		{
			ButtonController tab = Button(bar.tabBar.transform, "Tab" + i, bar.gameObject, "showCategory");
			tab.transform.localPosition = new Vector3(80 * i - 160, 0, 0);
			tab.Parameters = i.ToString();
			tab.gameObject.AddComponent<ButtonSpriteController>().sprite = tab.sprite;
			bar.tabBar.tabButtons[i] = tab;
		}

		// MenuHandler gets its panels only after all of them are built.
		menuHandler.MainMenu = mainMenu.gameObject;
		menuHandler.ShopMenu = shop.gameObject;
		menuHandler.StartScreen = startScreen;

		CrossPromoButton crossPromo = Add<CrossPromoButton>(null, "CrossPromo");
		crossPromo.button = Place(Button(crossPromo.transform, "CrossPromoButton", null, null), 200, -40);

		// the debug console
		DSys dSys = Add<DSys>(null, "DSys");
		// Puts the console and its camera 10000 units below the scene's origin.
		dSys.transform.position = new Vector3(0, -10000, 0);
		// Sized by the DSys constants, with no mipmap chain.
		dSys.texture = new Texture2D(DSys.TextureWidth, DSys.TextureHeight, TextureFormat.ARGB32, false);
		Camera dSysCamera = dSys.gameObject.AddComponent<Camera>();
		dSysCamera.orthographic = true;
		// Uses the same orthographic size as the game camera.
		dSysCamera.orthographicSize = 160;
		dSys.mainView = Add<DMainView>(dSys.transform, "MainView");
		Add<DFileView>(dSys.transform, "FileView");
		Add<DObjectListView>(dSys.transform, "ObjectListView");
		Add<DGameView>(dSys.transform, "GameView");
		Add<DImageView>(dSys.transform, "ImageView");
		// Enumerating a Transform yields its direct children, which are the five views just added.
		// Each is set to local z 10, centered under the DSys camera.
		foreach (Transform view in dSys.transform)
		{
			view.localPosition = new Vector3(0, 0, 10);
		}
	}

	static Goal[] Goals(params int[] counts)
	{
		// One Goal per count. Each tier's xpValue is its position counted from 1. Example:
		// Goals(20, 100) gives a tier needing 20 worth 1 xp, then a tier needing 100 worth 2 xp.
		// An empty argument list gives an empty array.
		Goal[] goals = new Goal[counts.Length];
		for (int i = 0; i < counts.Length; i++)
		{
			goals[i] = new Goal();
			goals[i].requiredCount = counts[i];
			goals[i].xpValue = i + 1;
		}
		return goals;
	}

	static tk2dCameraAnchor Anchor(Transform parent, string name, tk2dCamera camera, float x, float y)
	{
		tk2dCameraAnchor anchor = Add<tk2dCameraAnchor>(parent, name);
		anchor.tk2dCamera = camera;
		// The given x and y, at a fixed depth of 20.
		anchor.transform.localPosition = new Vector3(x, y, 20);
		return anchor;
	}

	static void Currency(Transform parent, string name, CurrencyView.CurrencyType type, float x)
	{
		CurrencyView view = Add<CurrencyView>(parent, name);
		// The row height is fixed at 130, and only x varies. The AddButton has no target, so Tap
		// never matches it.
		view.transform.localPosition = new Vector3(x, 130, 0);
		view.currencyType = type;
		view.text = Text(view.transform, "Amount", "0");
		Button(view.transform, "AddButton", null, null);
	}

	static ShopItemCategory Category(Transform bar, string name, GameObject shop, Shop.ItemCategoryNames category, params string[] items)
	{
		ShopItemCategory panel = Panel(bar, name);
		// Hats and accessories open with a "none" card. It gets id -1, so the real items keep ids
		// 0 and 1.
		bool header = category == Shop.ItemCategoryNames.Hats || category == Shop.ItemCategoryNames.Accessories;
		for (int i = 0; i < items.Length; i++)
		{
			// Prices step by 750 from a free first card. Example: Karts get ids 0, 1 and 2 at 0,
			// 750 and 1500 soft currency, each with amount 0.
			Card(panel.transform, shop, category, header ? i - 1 : i, items[i], CurrencyType.Soft, i * 750, 0);
		}
		return panel;
	}

	// coin bundles 0-3 bought with acorns, acorn bundles 4-7 bought with money, after a header card
	static ShopItemCategory Currencies(Transform bar, GameObject shop)
	{
		ShopItemCategory panel = Panel(bar, "Category_Currencies");
		// The header card has id -1 and is free.
		Card(panel.transform, shop, Shop.ItemCategoryNames.SoftCurrency, -1, "Coins and acorns", CurrencyType.Soft, 0, 0);
		int[] coins = { 1000, 3000, 7000, 16000 }, acorns = { 20, 50, 120, 300 };
		for (int i = 0; i < 4; i++)
		{
			// Coin cards cost hard currency at coins / 100. Example: 1000 coins cost 10 and 16000
			// cost 160. Acorn cards are priced 0 in Money. The two loops add cards interleaved, so
			// children run Item0, Item4, Item1, Item5 and so on after the header.
			Card(panel.transform, shop, Shop.ItemCategoryNames.SoftCurrency, i, coins[i] + " coins", CurrencyType.Hard, coins[i] / 100, coins[i]);
			Card(panel.transform, shop, Shop.ItemCategoryNames.HardCurrency, 4 + i, acorns[i] + " acorns", CurrencyType.Money, 0, acorns[i]);
		}
		return panel;
	}

	static ShopItemCategory Panel(Transform bar, string name)
	{
		ShopItemCategory panel = Add<ShopItemCategory>(bar, name);
		ScrollBox box = panel.gameObject.AddComponent<ScrollBox>();
		// A horizontal scroll box with cards 70 units apart.
		box.scrollDirection = ScrollDirection.Horizontal;
		box.sensitivity = 10;
		box.friction = 0.1f;
		box.itemOffset = 70;
		return panel;
	}

	static void Card(Transform panel, GameObject shop, Shop.ItemCategoryNames category, int id, string name, CurrencyType currency, int price, int amount)
	{
		// The object name comes from the id, so a header card is named "Item-1".
		ShopItem item = Add<ShopItem>(panel, "Item" + id);
		item.gameObject.AddComponent<ScrollableListItem>();
		item.itemCategory = category;
		item.itemID = id;
		item.itemName = name;
		item.currencyType = currency;
		item.price = price;
		item.currencyAmount = amount;
		item.headerPlank = Sprite(item.transform, "Plank");
		item.currencyIcon = Sprite(item.transform, "CurrencyIcon");
		item.caption = Text(item.transform, "Caption", name);
		item.priceCaption = Text(item.transform, "Price", price.ToString());
		item.buyButton = Button(item.transform, "BuyButton", shop, "PurchaseItem", 0, true);
		// Parameters are the category's numeric value and the id, comma-separated. Example: a card
		// with id 2 in a category whose value is n gets "n,2".
		item.buyButton.Parameters = (int)category + "," + id;
		item.infoButton = Button(item.transform, "InfoButton", item.gameObject, "flip");
		Foot(item.buyButton, item.infoButton);
		// Only categories whose value is at or above SoftCurrency get a BioText caption. That
		// includes the currency header and the coin cards.
		if (category >= Shop.ItemCategoryNames.SoftCurrency)
		{
			Text(item.transform, "BioText");
		}
	}
}
