// The placeholder prefabs of protoSandbox: blank hierarchies with the components and inspector values the
// scripts use, kept under one prefab root (out of the scene) that each build of the scene makes anew.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Root of every prefab built here; BeginPrefabs replaces it, so this field and the two below
	/// hold only the latest build.
	/// </summary>
	static Transform prefabs;
	/// <summary>
	/// The one sprite collection that every Sprite call assigns; it must be set before any sprite
	/// is made.
	/// </summary>
	static tk2dSpriteCollectionData spriteSheet;
	/// <summary>
	/// Built once per BeginPrefabs and handed to both PausePopup and CrashedPopup, so the two share
	/// one level-up prefab.
	/// </summary>
	static Transform levelUpPopup;

	/// <summary>
	/// Must run before every other builder here, since they all parent under prefabs and read
	/// spriteSheet. DestroyImmediate removes the old root at once rather than at the end of the
	/// frame, so the old and new hierarchies never exist side by side when the scene is rebuilt.
	/// </summary>
	static void BeginPrefabs()
	{
		// Unity's bool test is false both before the first build and after the root has been
		// destroyed.
		if (prefabs)
		{
			Object.DestroyImmediate(prefabs.gameObject);
		}
		prefabs = PlayerLoop.MakePrefab(new GameObject("Prefabs")).transform;
		spriteSheet = Add<tk2dSpriteCollectionData>(prefabs, "SpriteSheet");
		// The collection gets only these nine names and no textures.
		spriteSheet.spriteNames = new string[] { "Icon_LOADING", "Icon_CONNECTION", "Icon_NO_CONNECTION", "Icon_EXP",
			"Coin_1", "Coin_2", "Coin_3", "Coin_4", "Coin_5" };
		// The tk2dSpriteCollection points back at the data, so Level can reach the sheet through
		// GetComponent<tk2dSpriteCollection>.
		spriteSheet.gameObject.AddComponent<tk2dSpriteCollection>().spriteCollection = spriteSheet;
		// This comes last because its button sprites need spriteSheet to be set already.
		levelUpPopup = LevelUpPopup();
	}

	static GameObject Obj(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// Setting parent keeps the world position, so the local position is reset to put the child
		// at its parent's origin.
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	/// <summary>
	/// Every component builder goes through here, making one new child per call, named as given and
	/// carrying only T.
	/// </summary>
	static T Add<T>(Transform parent, string name) where T : Component
	{
		return Obj(parent, name).AddComponent<T>();
	}

	/// <summary>
	/// A bare marker child at (x, y) on the parent's plane with z 0, used for anchors, mount points
	/// and rows.
	/// </summary>
	static Transform At(Transform parent, string name, float x, float y)
	{
		Transform t = Obj(parent, name).transform;
		t.localPosition = new Vector3(x, y, 0);
		return t;
	}

	static tk2dTextMesh Text(Transform parent, string name, string text = "")
	{
		tk2dTextMesh mesh = Add<tk2dTextMesh>(parent, name);
		// The MeshRenderer gives the text a renderer, which Program.PrintScreen requires to be
		// enabled before it lists a text; the text starts empty, and PrintScreen skips empty
		// texts.
		mesh.gameObject.AddComponent<MeshRenderer>();
		mesh.text = text;
		return mesh;
	}

	static tk2dSprite Sprite(Transform parent, string name)
	{
		tk2dSprite sprite = Add<tk2dSprite>(parent, name);
		sprite.gameObject.AddComponent<MeshRenderer>();
		// Every sprite shares spriteSheet; a sprite made before BeginPrefabs sets it would get a
		// null collection.
		sprite.collection = spriteSheet;
		return sprite;
	}

	static ButtonController Button(Transform parent, string name, GameObject target, string command, ButtonController.AnchorPosition anchor = 0, bool icon = false)
	{
		GameObject go = Obj(parent, name);
		// Buttons sit on the UIComponent layer with a 40 by 20 collider, which Foot narrows to 30
		// for some of them.
		go.layer = LayerMask.NameToLayer("UIComponent");
		go.AddComponent<BoxCollider>().size = new Vector3(40, 20, 1);
		ButtonController button = go.AddComponent<ButtonController>();
		// Program.Up finds a button by its TargetObject's name and its Command; when either is
		// null, as most callers here pass, only a hold line that gives the name or parent/name
		// reaches it.
		button.TargetObject = target;
		button.Command = command;
		// An anchor of 0 is the AnchorPosition member whose value is 0.
		button.screenAnchorPosition = anchor;
		button.sprite = Sprite(go.transform, "sprite");
		if (icon)
		{
			button.icon = Sprite(go.transform, "icon");
		}
		return button;
	}

	static ButtonController Place(ButtonController button, float x, float y)
	{
		// Returns the same button, so the call can wrap the button's creation.
		button.transform.localPosition = new Vector3(x, y, 0);
		return button;
	}

	// a card's buy and info buttons side by side at its foot, below the leaderboard's rows and narrow enough to stay
	// apart from the next card's
	static void Foot(ButtonController buy, ButtonController info)
	{
		// Boxes 30 wide at x −17 and 17 cover −32 to −2 and 2 to 32, leaving a gap of 4. With
		// items 70 apart, the next item's boxes start at 38, clear of this item's edge at 32.
		Place(buy, -17, -125).GetComponent<BoxCollider>().size = new Vector3(30, 20, 1);
		Place(info, 17, -125).GetComponent<BoxCollider>().size = new Vector3(30, 20, 1);
	}

	// a popup's buttons side by side at that height, 100 apart: at the foot of the screen, or just above it for the
	// popups that come over the result popup
	static void SideBySide(float y, params ButtonController[] buttons)
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			// x = 100·i − 50·(n − 1) centres the row on 0: two buttons land at −50 and 50, three
			// at −100, 0 and 100, four at −150, −50, 50 and 150. With 40-wide colliders,
			// neighbouring buttons never touch.
			Place(buttons[i], 100 * i - 50 * (buttons.Length - 1), y);
		}
	}

	static ParticleSystem Particles(Transform parent, string name)
	{
		return Add<ParticleSystem>(parent, name);
	}

	static AudioClip Clip(string name, float length)
	{
		// Nothing is loaded into the clip here; it carries only a name and a length, so code that
		// reads its length still gets a duration.
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}

	static AudioSource Audio(Transform parent, string name, float clipLength)
	{
		AudioSource source = Add<AudioSource>(parent, name);
		// Keeps the source silent until a script plays it.
		source.playOnAwake = false;
		source.clip = Clip(name, clipLength);
		return source;
	}

	static SfxPlayer Sfx(Transform parent, string name, int clips)
	{
		SfxPlayer player = Add<SfxPlayer>(parent, name);
		player.gameObject.AddComponent<AudioSource>();
		player.clips = new AudioClip[clips];
		for (int i = 0; i < clips; i++)
		{
			// Clip i is the player's name with i appended, each 0.5 s long; index 4, which
			// SoundKey.Playback names, exists only when clips is at least 5.
			player.clips[i] = Clip(name + i, 0.5f);
		}
		return player;
	}

	static Transform Blank(string name)
	{
		// Builds holder/Sprite and returns the holder, which is the Sprite's parent, not the
		// sprite.
		return Sprite(Obj(prefabs, name).transform, "Sprite").transform.parent;
	}

	static Transform Hat(string name)
	{
		Transform hat = Blank(name);
		// HatController goes on the holder, not on its Sprite child.
		hat.gameObject.AddComponent<HatController>();
		return hat;
	}

	// the platform the kart starts on: its ground is under the kart's wheels at the spawn point
	static Transform StartDam()
	{
		Transform dam = Blank("StartDam");
		Obj(dam, "SpawnPoint");
		GameObject ground = Obj(dam, "Ground");
		ground.layer = LayerMask.NameToLayer("Level");
		// The box is 1 high and centred at y −1.5, so its top is at −1.0. That is exactly where a
		// wheel of radius 0.5, centred on a −0.5 mount, reaches when the body is at the spawn
		// point. Being 10 deep around z −3, the box spans z −8 to 2 and covers the plane at z 0.
		ground.transform.localPosition = new Vector3(0, -1.5f, -3);
		ground.AddComponent<BoxCollider>().size = new Vector3(12, 1, 10);
		return dam;
	}

	static Transform Level()
	{
		// The level object is tagged Level. Its chunk, chunk mesh, dust and coin are separate
		// prefabs under the root, and the level only references them.
		Level level = Add<Level>(prefabs, "Level");
		level.gameObject.tag = "Level";
		LevelChunk chunk = Add<LevelChunk>(prefabs, "LevelChunk");
		GameObject ground = Obj(chunk.transform, "Collider");
		ground.layer = LayerMask.NameToLayer("Level");
		BoxCollider box = ground.AddComponent<BoxCollider>();
		// A centre of SCALE_X/2 with a size of SCALE_X makes the box run from x 0 to SCALE_X in
		// the chunk's space, with its top face at y 0 and a depth of 10 around z 0.
		box.center = new Vector3(LevelChunk.SCALE_X * 0.5f, -0.5f, 0);
		box.size = new Vector3(LevelChunk.SCALE_X, 1, 10);
		chunk.colliderObject = ground.transform;
		// colliders holds that same box, so both fields reach one collider.
		chunk.colliders = new Collider[] { box };
		chunk.meshPrefab = Add<ChunkMesh>(prefabs, "ChunkMesh").transform;
		level.levelChunkPrefab = chunk.transform;
		level.materials = new Material[] { new Material(Shader.Find("Diffuse")) };
		level.propSpriteCollection = spriteSheet.GetComponent<tk2dSpriteCollection>();
		level.dustParticleEmitterPrefab = Particles(prefabs, "Dust").transform;

		// coinPrefab is the plain root that holds the Coin child, not the Coin object itself, and
		// the coin's BoxCollider is left unsized here.
		Transform coinRoot = Obj(prefabs, "Coin").transform;
		Coin coin = Add<Coin>(coinRoot, "Coin");
		coin.gameObject.AddComponent<BoxCollider>();
		coin.sprite = Sprite(coin.transform, "Sprite");
		coin.particleSystemPrefab = Particles(prefabs, "CoinParticles").transform;
		coin.animationSpeed = 0.1f;
		level.coinPrefab = coinRoot;

		CoinGroup group = level.gameObject.AddComponent<CoinGroup>();
		group.rowCount = 3;
		group.coinPositions = new CoinLine[] { new CoinLine(3), new CoinLine(3), new CoinLine(3) };
		// Four cells of the 3 by 3 grid are set: the middle of row 0, both ends of row 1 and the
		// middle of row 2. They form a diamond around the centre cell, which stays as CoinLine(3)
		// made it.
		group.coinPositions[0].coins[1] = group.coinPositions[1].coins[0] = group.coinPositions[1].coins[2] = group.coinPositions[2].coins[1] = true;
		return level.transform;
	}

	static Transform Kart(string name)
	{
		// The kart is a plain root with one Body child that holds the physics, the controller and
		// every mount point, so the mounts move with the body.
		Transform kart = Obj(prefabs, name).transform;
		GameObject body = Obj(kart, "Body");
		body.tag = "KartBody";
		body.AddComponent<Rigidbody>();
		body.AddComponent<BoxCollider>().size = new Vector3(3, 1, 1);
		KartController controller = body.AddComponent<KartController>();
		body.AddComponent<StuntTracker>();
		body.AddComponent<LevelUpdater>();
		Sprite(body.transform, "Sprite");
		// The body box is 3 by 1, so wheel mounts at x ±1.2 and y −0.5 lie on its bottom face, 0.3
		// in from each end. The centre of mass sits 0.3 below the middle.
		controller.wheelPositions = new Transform[] { At(body.transform, "FrontWheel", 1.2f, -0.5f), At(body.transform, "RearWheel", -1.2f, -0.5f) };
		controller.driverPosition = At(body.transform, "DriverPosition", 0, 0.8f);
		controller.centerOfMass = At(body.transform, "CenterOfMass", 0, -0.3f);
		At(body.transform, "AccessorySlot", -0.8f, 0.6f);
		controller.jumpForce = 400;
		controller.jumpForcePosition = new Vector3(0.5f, 0, 0);
		controller.comboTrailMaterial = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
		controller.comboTrailLength = 0.5f;
		controller.comboTrailStartHeight = 1;
		return kart;
	}

	static Transform Wheel(string name)
	{
		Wheel wheel = Add<Wheel>(prefabs, name);
		WheelCollider collider = wheel.gameObject.AddComponent<WheelCollider>();
		// The radius is 0.5 with 0.3 of suspension distance.
		collider.radius = 0.5f;
		collider.suspensionDistance = 0.3f;
		wheel.wheelCollider = collider;
		// The wheel keeps the sprite's transform, not the sprite component.
		wheel.sprite = Sprite(wheel.transform, "Sprite").transform;
		wheel.particleSystem = Particles(wheel.transform, "Dust");
		return wheel.transform;
	}

	static GameObject Limb(Transform ragdoll, string name, float x, float y)
	{
		// Each limb is its own rigid body with a 0.6 square box at the given point on the ragdoll.
		GameObject limb = At(ragdoll, name, x, y).gameObject;
		limb.AddComponent<Rigidbody>();
		limb.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 1);
		limb.AddComponent<Limb>();
		return limb;
	}

	static Transform Driver()
	{
		Ragdoll ragdoll = Add<Ragdoll>(prefabs, "Driver");
		ragdoll.mass = 1;
		GameObject head = Limb(ragdoll.transform, "Head", 0, 1.2f);
		head.AddComponent<Head>().suckerParticlePrefab = Particles(prefabs, "Sucker").transform;
		head.AddComponent<FaceController>();
		Obj(head.transform, "Face").AddComponent<Quad>();
		// headBody reuses the Rigidbody that Limb put on the head.
		ragdoll.headBody = head.GetComponent<Rigidbody>();
		GameObject hip = Limb(ragdoll.transform, "Hip", 0, 0);
		Obj(hip.transform, "Tail").AddComponent<Tail>();
		// There is one hand, at (0.6, 0.6), with a HingeJoint that gets no connected body here;
		// the array holds only that joint.
		ragdoll.handToKartJoints = new HingeJoint[] { Limb(ragdoll.transform, "Hand", 0.6f, 0.6f).AddComponent<HingeJoint>() };
		return ragdoll.transform;
	}

	static Transform HeadStartPowerup()
	{
		HeadStartPowerup powerup = Add<HeadStartPowerup>(prefabs, "HeadStartPowerup");
		powerup.gameObject.AddComponent<TrailRenderer>();
		powerup.gameObject.AddComponent<AudioSource>();
		// longevity is 3 and force 2000, and the one 1-second Boost clip is paired with the
		// object's AudioSource.
		powerup.longevity = 3;
		powerup.force = 2000;
		powerup.particleEffect = Particles(powerup.transform, "Boost");
		powerup.soundClips = new AudioClip[] { Clip("Boost", 1) };
		return powerup.transform;
	}

	static Transform TimePowerup()
	{
		TimePowerup powerup = Add<TimePowerup>(prefabs, "TimePowerup");
		powerup.gameObject.AddComponent<AudioSource>();
		powerup.activationOrder = 1;
		powerup.soundClips = new AudioClip[] { Clip("Time", 1) };
		// The Clock particles are only a child; no field holds them.
		Particles(powerup.transform, "Clock");
		return powerup.transform;
	}

	static Transform RevivalPowerup()
	{
		RevivalPowerup powerup = Add<RevivalPowerup>(prefabs, "RevivalPowerup");
		powerup.gameObject.AddComponent<AudioSource>();
		// Of the three power-ups built here, only this one sets activationType, to OnCrash.
		powerup.activationType = PowerupActivationType.OnCrash;
		powerup.emitParticles = true;
		powerup.particleSystem = Particles(powerup.transform, "Revive");
		powerup.soundClips = new AudioClip[] { Clip("Revive", 1) };
		return powerup.transform;
	}

	static Transform PowerupSelector()
	{
		PowerupSelector selector = Add<PowerupSelector>(prefabs, "PowerupSelector");
		selector.topBarAnchor = Add<tk2dCameraAnchor>(selector.transform, "TopBar");
		// The top bar anchor sits 130 above the selector, and the back button sits 200 left of it.
		selector.topBarAnchor.transform.localPosition = new Vector3(0, 130, 0);
		Place(Button(selector.topBarAnchor.transform, "BackButton", null, "showMenu"), -200, 0);
		selector.offerButton = Place(Button(selector.transform, "OfferButton", null, "GetPromotions"), -150, -100);
		Transform panel = Obj(selector.transform, "Panel").transform;
		selector.playButton = Place(Button(panel, "PlayButton", null, "startGame"), 150, -100);
		string[] names = { "Head start", "Extra time", "Insurance" };
		for (int i = 0; i < 3; i++)
		{
			PowerupSelectorItem item = Add<PowerupSelectorItem>(panel, "Powerup" + i);
			// Items at x −70, 0 and 70 get PowerupType 0, 1 and 2, the names in order, and prices
			// 5, 10 and 15.
			item.transform.localPosition = new Vector3(70 * i - 70, 0, 0);
			item.powerupType = (PowerupType)i;
			item.powerupName = names[i];
			item.price = 5 + 5 * i;
			item.itemsLeftCaption = Text(item.transform, "Count", "X0");
			item.priceCaption = Text(item.transform, "Price");
			// The buy and info buttons have no target or command, and every item names them alike,
			// so a typed hold line reaches one only through the parent/name form, such as
			// Powerup0/BuyButton.
			item.buyButton = Button(item.transform, "BuyButton", null, null);
			item.infoButton = Button(item.transform, "InfoButton", null, null);
			Foot(item.buyButton, item.infoButton);
			item.lockIcon = Sprite(item.transform, "Lock");
			item.unlockInfo = Obj(item.transform, "UnlockInfo");
			item.unlockLevel = Text(item.unlockInfo.transform, "UnlockLevel");
			item.icon = Sprite(item.transform, "Icon");
			item.description = Text(item.transform, "Description", names[i]);
		}
		return selector.transform;
	}

	static GoalProgressView[] GoalViews(Transform parent)
	{
		// Three views, each with its own icon, done icon and three captions; every popup that
		// calls this gets a fresh set.
		GoalProgressView[] views = new GoalProgressView[3];
		for (int i = 0; i < 3; i++)
		{
			views[i] = Add<GoalProgressView>(parent, "Goal" + i);
			views[i].goalIcon = Sprite(views[i].transform, "Icon");
			views[i].doneIcon = Sprite(views[i].transform, "Done");
			views[i].goalNameCaption = Text(views[i].transform, "Name");
			views[i].prizeCaption = Text(views[i].transform, "Prize");
			views[i].goldPrizeCaption = Text(views[i].transform, "Gold");
		}
		return views;
	}

	static Transform PausePopup()
	{
		PausePopup popup = Add<PausePopup>(prefabs, "PausePopup");
		popup.exitButton = Button(popup.transform, "ExitButton", null, null);
		popup.continueButton = Button(popup.transform, "ContinueButton", null, null);
		popup.retryButton = Button(popup.transform, "RetryButton", null, null);
		// At y −150, exit, continue and retry land at x −100, 0 and 100.
		SideBySide(-150, popup.exitButton, popup.continueButton, popup.retryButton);
		popup.textContent = Text(popup.transform, "Score");
		popup.coinText = Text(popup.transform, "Coins");
		popup.goalViews = GoalViews(popup.transform);
		popup.levelupPopupPrefab = levelUpPopup;
		return popup.transform;
	}

	static Transform CrashedPopup()
	{
		CrashedPopup popup = Add<CrashedPopup>(prefabs, "CrashedPopup");
		popup.playAgainButton = Button(popup.transform, "PlayAgainButton", null, null);
		popup.menuButton = Button(popup.transform, "MenuButton", null, null);
		SideBySide(-150, popup.playAgainButton, popup.menuButton);
		popup.scoreText = Text(popup.transform, "Score");
		popup.coinsText = Text(popup.transform, "Coins");
		popup.headerText = Text(popup.transform, "Header");
		popup.goalViews = GoalViews(popup.transform);
		popup.XPBar = Sprite(popup.transform, "XPBar").transform;
		// The goal-gold prefab goes under the prefab root, not under the popup, and each call to
		// this method builds it again.
		GoalGoldReward gold = Add<GoalGoldReward>(prefabs, "GoalGold");
		gold.text = Text(gold.transform, "Text");
		popup.goalGoldPrefab = gold.transform;
		// XPStar sits on a bare sprite made directly under the root; the popup keeps that sprite's
		// transform.
		popup.XPStarPrefab = Sprite(prefabs, "XPStar").gameObject.AddComponent<XPStar>().transform;
		popup.levelUpPopUpPrefab = levelUpPopup;
		return popup.transform;
	}

	static Transform LevelUpPopup()
	{
		LevelUpPopUp popup = Add<LevelUpPopUp>(prefabs, "LevelUpPopup");
		popup.levelText = Text(popup.transform, "Level");
		// BeginPrefabs builds this popup once, with its continue button at (0, −150).
		popup.continueButton = Place(Button(popup.transform, "ContinueButton", null, null), 0, -150);
		popup.particleSystem = Particles(popup.transform, "Stars");
		return popup.transform;
	}

	static Transform GoalCompletedPopup()
	{
		GoalCompletedPopup popup = Add<GoalCompletedPopup>(prefabs, "GoalCompletedPopup");
		popup.goalIcon = Sprite(popup.transform, "Icon");
		popup.goalNameCaption = Text(popup.transform, "Name");
		return popup.transform;
	}

	static Transform Popup(string name)
	{
		Popup popup = Add<Popup>(prefabs, name);
		// The generic popup also carries a MenuPanel, and its two buttons go to x −50 and 50.
		popup.gameObject.AddComponent<MenuPanel>();
		popup.caption = Text(popup.transform, "Caption");
		popup.text = Text(popup.transform, "Text");
		popup.button0 = Button(popup.transform, "Button0", null, null);
		popup.button1 = Button(popup.transform, "Button1", null, null);
		SideBySide(-150, popup.button0, popup.button1);
		return popup.transform;
	}

	static Transform PurchaseCoinsPopup()
	{
		PurchaseCoinsPopup popup = Add<PurchaseCoinsPopup>(prefabs, "PurchaseCoinsPopup");
		popup.headerText = Text(popup.transform, "Header", "Not enough $");
		popup.messageText = Text(popup.transform, "Message", "Buy # $ for % &?");
		popup.okButton = Button(popup.transform, "OkButton", null, null);
		popup.cancelButton = Button(popup.transform, "CancelButton", null, null);
		SideBySide(-150, popup.okButton, popup.cancelButton);
		return popup.transform;
	}

	static Transform OutOfHeartsPopup()
	{
		OutOfHeartsPopup popup = Add<OutOfHeartsPopup>(prefabs, "OutOfHeartsPopup");
		// These buttons target the popup itself, so a typed line names them by the popup object's
		// name and the command, which is how Program.Up matches them.
		popup.purchaseLivesButton = Button(popup.transform, "PurchaseButton", popup.gameObject, "PurchaseLives");
		popup.purchaseLivesButton.Caption = "Refill for %";
		SideBySide(-150, popup.purchaseLivesButton, Button(popup.transform, "AskButton", popup.gameObject, "RequestLives"),
			Button(popup.transform, "CloseButton", popup.gameObject, "close"));
		return popup.transform;
	}

	static Transform HeartsReceivedPopup()
	{
		HeartsReceivedPopup popup = Add<HeartsReceivedPopup>(prefabs, "HeartsReceivedPopup");
		// A vertical ScrollBox with items 20 apart. Each entry is the HeartRequest prefab, with a
		// name text, a 16-wide avatar and a send button 80 to the right.
		popup.requestList = Add<ScrollBox>(popup.transform, "List").gameObject;
		popup.requestList.GetComponent<ScrollBox>().scrollDirection = ScrollDirection.Vertical;
		popup.requestList.GetComponent<ScrollBox>().itemOffset = 20;
		LifeReceivedEntry entry = Add<LifeReceivedEntry>(prefabs, "HeartRequest");
		entry.gameObject.AddComponent<ScrollableListItem>();
		Text(entry.transform, "Name");
		Add<LBImageFrame>(entry.transform, "Avatar").width = 16;
		Place(Button(entry.transform, "SendButton", null, null), 80, 0);
		popup.requestObjectPrefab = entry.transform;
		// The close button sits at y −60, above where SideBySide would have put it.
		Button(popup.transform, "CloseButton", popup.gameObject, "close").transform.localPosition = new Vector3(0, -60, 0);
		return popup.transform;
	}

	static Transform InvitePopup()
	{
		InvitePopup popup = Add<InvitePopup>(prefabs, "InvitePopup");
		popup.emailButton = Button(popup.transform, "EmailButton", popup.gameObject, "sendEmail");
		popup.facebookButton = Button(popup.transform, "FacebookButton", popup.gameObject, "sendFacebookPost");
		popup.twitterButton = Button(popup.transform, "TwitterButton", popup.gameObject, "sendTweet");
		// Four buttons land at x −150, −50, 50 and 150.
		SideBySide(-150, popup.emailButton, popup.facebookButton, popup.twitterButton, Button(popup.transform, "CloseButton", popup.gameObject, "close"));
		return popup.transform;
	}

	static Transform CreditsPopup()
	{
		CreditsPopup popup = Add<CreditsPopup>(prefabs, "CreditsPopup");
		Text(popup.transform, "Credits", "Credits");
		popup.closeButton = Place(Button(popup.transform, "CloseButton", null, null), 0, -150);
		return popup.transform;
	}

	// one per TutorialPhase; the popup's button goes to TutorialManager (TutorialPopup.Awake), and
	// ShowTutorial points those of the store, power-up and challenge popups at GameCamera
	static Transform[] TutorialPopups()
	{
		// Index i is TutorialPhase i, from 0 to 6, so the seven entries cover Shop through
		// DifficultyLevelup; the three nulls fall on ShopGameplay, Powerup and Challenge.
		string[] commands = { "HidePopup", "HideTutorialInGameplay", "HidePopup", null, null, null, "HidePopup" };
		Transform[] popups = new Transform[commands.Length];
		for (int i = 0; i < commands.Length; i++)
		{
			// The object name and text come from the enum's ToString. For Shop, Generic and
			// ShopGameplay, which share their values with aliases, the enum does not fix which of
			// the two names ToString gives.
			TutorialPopup popup = Add<TutorialPopup>(prefabs, "Tutorial" + (TutorialPhase)i);
			Text(popup.transform, "Text", ((TutorialPhase)i).ToString());
			ButtonController ok = Place(Button(popup.transform, "OkButton", null, commands[i], 0, true), 0, -150);
			// Only the Shop popup releases buttons on close.
			popup.releaseButtonsOnClose = i == (int)TutorialPhase.Shop;
			popups[i] = popup.transform;
			if (i == (int)TutorialPhase.Powerup)
			{
				// Only the power-up popup gets a stroke sprite on its button and a PowerupPopup
				// with three 2-second phases, whose objects are SpeedBoost, ExtraTime and
				// Insurance.
				ok.stroke = Sprite(ok.transform, "stroke");
				PowerupPopup phases = popup.gameObject.AddComponent<PowerupPopup>();
				phases.okButton = ok;
				phases.phaseTimes = new float[] { 2, 2, 2 };
				phases.phaseObjects = new GameObject[] { Particles(popup.transform, "SpeedBoost").gameObject, Particles(popup.transform, "ExtraTime").gameObject, Obj(popup.transform, "Insurance") };
				// The score text sits at the origin of the third phase object and its target 30
				// above it, so both belong to that phase's object.
				phases.insuranceScoreText = Text(phases.phaseObjects[2].transform, "Score", "715517");
				phases.insuranceScoreTextTarget = At(phases.phaseObjects[2].transform, "Target", 0, 30);
				// Each call builds a new TextShatter prefab under the root.
				phases.textShatter = TextShatter();
			}
		}
		return popups;
	}

	static Transform TextShatter()
	{
		ScoreTextShatter shatter = Add<ScoreTextShatter>(prefabs, "TextShatter");
		shatter.text = Text(shatter.transform, "Text");
		return shatter.transform;
	}

	static Transform StuntFeedback()
	{
		StuntCompletedFeedback feedback = Add<StuntCompletedFeedback>(prefabs, "StuntCompleted");
		feedback.nameCaption = Text(feedback.transform, "Name");
		// The scale spring starts at Spring's defaults, stiffness 0.3 and damping 0.8. Going from
		// length 0 toward a rest length of 1, one Calculate gives a velocity of (1 − 0)·0.3·0.8 =
		// 0.24 and a length of 0.24.
		feedback.scaleSpring = feedback.gameObject.AddComponent<Spring>();
		feedback.lifeTime = 1.5f;
		return feedback.transform;
	}

	// leaderboard: the list, its rows, the status indicator with the sign-in button, the tournament timer and popups
	static Transform Leaderboard()
	{
		Leaderboard board = Add<Leaderboard>(prefabs, "Leaderboard");
		board.topAnchor = Add<LBAnchor>(board.transform, "TopAnchor").transform;
		// The list runs between a top anchor 120 above the board and a bottom anchor 100 below it,
		// and both anchors are handed to the list as well.
		board.topAnchor.localPosition = new Vector3(0, 120, 0);
		board.bottomAnchor = At(board.transform, "BottomAnchor", 0, -100);
		board.rankUpPopup = RankUpPopup();
		board.tournamentEndPopup = TournamentEndPopup();
		LBList list = Add<LBList>(board.transform, "List");
		// Both row prefabs, the plain one and the invite one, are built directly under the prefab
		// root.
		list.itemPrefab = ListItem("LBItem", false);
		list.inviteItemPrefab = ListItem("LBInviteItem", true);
		list.itemTransform = Obj(list.transform, "Items").transform;
		list.topAnchor = board.topAnchor;
		list.bottomAnchor = board.bottomAnchor;
		list.sensitivity = 10;
		list.friction = 0.1f;
		list.width = 100;
		board.list = list;
		board.lbSwitch = Add<Switch>(board.transform, "Switch");
		// The BoxCollider is required, because Switch.Update turns this.collider on or off every
		// frame.
		board.lbSwitch.gameObject.AddComponent<BoxCollider>();
		// Switch.Start works out the bar's travel from the bounds of these two sprites.
		board.lbSwitch.back = Sprite(board.lbSwitch.transform, "Back");
		board.lbSwitch.bar = Sprite(board.lbSwitch.transform, "Bar");
		board.timer = Add<TournamentTimer>(board.transform, "Timer");
		board.timer.dayText = Text(board.timer.transform, "Days");
		board.timer.hoursText = Text(board.timer.transform, "Hours");
		board.timer.minutesText = Text(board.timer.transform, "Minutes");
		board.timer.secondsText = Text(board.timer.transform, "Seconds");
		board.status = Sprite(board.transform, "Status").gameObject.AddComponent<LBStatusIndicator>();
		board.status.facebookLogin = Obj(board.transform, "FacebookLogin");
		// The sign-in button targets the board object with LoginFacebook.
		Button(board.status.facebookLogin.transform, "LoginButton", board.gameObject, "LoginFacebook");
		board.atlas = Add<LBImageAtlas>(board.transform, "Atlas");
		board.atlas.material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
		return board.transform;
	}

	static LBListItem ListItem(string name, bool invite)
	{
		LBListItem item = Add<LBListItem>(prefabs, name);
		// The invite variant holds only its button, and the row parts are skipped.
		if (invite)
		{
			Button(item.transform, "InviteButton", item.gameObject, "invite");
			return item;
		}
		Row(item.transform);
		// FindChild looks up the children that Row just made, so the names here must match Row's.
		item.image = item.transform.FindChild("image").GetComponent<LBImageFrame>();
		item.nameText = item.transform.FindChild("name").GetComponent<tk2dTextMesh>();
		item.rankText = item.transform.FindChild("rank").GetComponent<tk2dTextMesh>();
		item.scoreText = item.transform.FindChild("score").GetComponent<tk2dTextMesh>();
		item.challengeButton = Button(item.transform, "ChallengeButton", item.gameObject, "challenge");
		return item;
	}

	static Transform RivalItem()
	{
		LBListItem item = ListItem("RivalItem", false);
		// A regular row item with a DynamicLeaderBoardItem added.
		item.gameObject.AddComponent<DynamicLeaderBoardItem>();
		return item.transform;
	}

	// a player's row: children rank, name, score and image
	static Transform Row(Transform row)
	{
		Text(row, "rank");
		Text(row, "name");
		Text(row, "score", "0");
		LBImageFrame image = Add<LBImageFrame>(row, "image");
		// Images are 16 by 16. The score starts at 0 while rank and name start empty, so
		// PrintScreen lists none of a fresh row's texts except the score.
		image.width = image.height = 16;
		return row;
	}

	static Transform RankUpPopup()
	{
		RankUpPopup popup = Add<RankUpPopup>(prefabs, "RankUpPopup");
		// Two rows 20 apart, at y 10 and −10, with the share and close buttons at x −50 and 50 on
		// y −125.
		popup.players = new Transform[] { Row(At(popup.transform, "Player0", 0, 10)), Row(At(popup.transform, "Player1", 0, -10)) };
		SideBySide(-125, Button(popup.transform, "ShareButton", popup.gameObject, "shareOnFacebook"), Button(popup.transform, "CloseButton", popup.gameObject, "close"));
		return popup.transform;
	}

	static Transform TournamentEndPopup()
	{
		TournamentEndPopup popup = Add<TournamentEndPopup>(prefabs, "TournamentEndPopup");
		popup.nameTexts = new tk2dTextMesh[3];
		popup.scoreTexts = new tk2dTextMesh[3];
		popup.images = new LBImageFrame[3];
		for (int i = 0; i < 3; i++)
		{
			// Rows land at y 20, 0 and −20, and FindChild fetches each row's parts by Row's child
			// names.
			Transform row = Row(At(popup.transform, "Place" + i, 0, 20 - 20 * i));
			popup.nameTexts[i] = row.FindChild("name").GetComponent<tk2dTextMesh>();
			popup.scoreTexts[i] = row.FindChild("score").GetComponent<tk2dTextMesh>();
			popup.images[i] = row.FindChild("image").GetComponent<LBImageFrame>();
		}
		// The global row sits 30 below the last place row.
		popup.globalItem = Row(At(popup.transform, "Global", 0, -50));
		SideBySide(-125, Button(popup.transform, "ShareButton", popup.gameObject, "shareOnFacebook"), Button(popup.transform, "CloseButton", popup.gameObject, "close"));
		return popup.transform;
	}
}
