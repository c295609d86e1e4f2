// The play scene "World": the managers of a run, the road of sections, the hero under the camera,
// and the HUD and panels.
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes {

	/// <summary>
	/// Builds the play scene as root objects. The camera rig comes first because the hero and the
	/// snow need its boom. The hero comes before the settings because the player projector hangs
	/// under the hero. The interface is built next, and the managers after it.
	/// </summary>
	static void World () {
		// The boom is the rig's root; the camera hangs 10 up and 6 back on it and is pitched 55
		// degrees down, so the view moves wherever the boom moves.
		Transform boom = Make.Obj("CameraBoom").transform;
		GameObject cam = Make.Obj("Main Camera", boom, new Vector3(0, 10, -6));
		cam.transform.localRotation = Quaternion.Euler(55, 0, 0);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// With no events given, Make.Anim only adds an animator, or reuses the one already there.
		cam.AddComponent<CameraController>().anim = Make.Anim(cam);
		// Sits at the camera's local origin with no rotation of its own, so the screenshot camera
		// shares the main camera's position and view.
		GameObject shot = Make.Obj("ScreenshotCamera", cam.transform);
		shot.AddComponent<Camera>();
		shot.AddComponent<GrabScreenshot>();

		BP_Hero hero = Hero(boom);
		SettingsManager settings = Make.Obj<SettingsManager>("SettingsManager");
		settings.primaryLight = Make.Obj<Light>("Sun");
		settings.secondaryLight = Make.Obj<Light>("FillLight");
		settings.playerProjector = Make.Obj<Projector>("PlayerProjector", hero.transform);
		// Before the managers their OnDisable reaches, since a scene unloads in this order.
		Interface(settings);

		// The single car prefab is built here, once; the colours are red, green, a blue (0.2, 0.4,
		// 1) and a yellow (1, 0.8, 0.2).
		GameManager game = Make.Obj<GameManager>("GameManager");
		game.vehiclePrefabs = new[] { Vehicle() };
		game.vehicleColors = new[] { Color.red, Color.green, new Color(0.2f, 0.4f, 1f, 1f), new Color(1f, 0.8f, 0.2f, 1f) };
		// The snow is parented to the boom, so it travels with the camera rig.
		game.snowParticles = Make.Obj<ParticleSystem>("Snow", boom).gameObject;
		game.player = hero;

		Make.Obj<StoreManager>("StoreManager").storeStatus = StoreStatus();
		Make.Obj<AdManager>("AdManager");
		Make.Obj<RateMe>("RateMe");
		Make.Obj<ShareManager>("ShareManager");

		ParticleManager particles = Make.Obj<ParticleManager>("ParticleManager");
		particles.coinParticles = Make.Obj<ParticleSystem>("CoinParticles", particles.transform);
		particles.bloodParticles = Make.Obj<ParticleSystem>("BloodParticles", particles.transform);
		particles.bamParticles = Make.Obj<ParticleSystem>("BamParticles", particles.transform);

		// The mystery box is built inactive, one object for the whole scene.
		Make.Obj<PowerupManager>("PowerupManager").mysteryBox = MysteryBox();
		SectionManager sections = Make.Obj<SectionManager>("SectionManager");
		// The two normal prefabs differ only in which way their lane's traffic runs.
		sections.sectionPrefabs = new[] { NormalSection("Section"), NormalSection("SectionLeft", true) };
		sections.specialSectionPrefabs = SpecialSections();

		GameMusic music = Make.Obj<GameMusic>("GameMusic");
		// Both sources sit on one object, each with a blank clip of the given length in seconds:
		// 120 for the music and 3 for the death music.
		music.audioSource = Make.Audio(music.gameObject, "music", 120);
		music.deathSource = Make.Audio(music.gameObject, "deathMusic", 3);
	}

	/// <summary>The HUD and the panels of a run, on the canvas (tagged UI, where store messages go).</summary>
	static void Interface (SettingsManager settings) {
		// A null parent makes the canvas a root object.
		GameObject canvas = Make.UI("Canvas", null);
		canvas.tag = "UI";
		RectTransform ui = (RectTransform)canvas.transform;
		// The canvas takes the screen's size at the moment the scene is built.
		ui.sizeDelta = new Vector2(Screen.width, Screen.height);
		UIManager hud = canvas.AddComponent<UIManager>();
		hud.crossedLanes = Make.Label("Lanes", ui);
		hud.bestScore = Make.Label("Best", ui);
		hud.coins = Make.Label("Coins", ui);
		hud.uiLives = Make.Label("Lives", ui);
		hud.livesIcon = Make.UI<Image>("LivesIcon", ui);
		// NewBest starts hidden; its text is a child, so it shows and hides along with it.
		hud.newBest = Make.UI("NewBest", ui, false);
		hud.newBestText = Make.Label("NewBestText", hud.newBest.transform, "NEW BEST!");

		ScorePopups popups = Make.UI<ScorePopups>("ScorePopups", ui);
		popups.CanvasRect = ui;
		// The popup template gets a RectTransform like the other UI. Its "Play" clip calls
		// DoDisable after one second.
		GameObject popup = Make.Prefab("Popup");
		popup.AddComponent<RectTransform>();
		ScorePopupsPopup scorePopup = popup.AddComponent<ScorePopupsPopup>();
		scorePopup.textField = Make.Label("PopupText", popup.transform);
		scorePopup.anim = Make.Anim(popup, ("Play", "DoDisable", 1f));
		popups.scorePopupPrefab = new[] { popup };

		// The pause screen shows by its canvas group; a tap on "Continue" counts down.
		Game_OnSuspend suspend = Make.UI<Game_OnSuspend>("PauseScreen", ui);
		// At alpha 0, and with raycasts and interaction off, the pause screen is invisible and
		// lets taps pass through until it is shown.
		CanvasGroup group = suspend.gameObject.AddComponent<CanvasGroup>();
		group.alpha = 0;
		group.blocksRaycasts = group.interactable = false;
		suspend.countdown = Make.Label("Countdown", suspend.transform);
		suspend.tapToContinue = Make.Label("Continue", suspend.transform, "Tap to continue");
		// The Continue label is made clickable by adding a Button directly to it; it starts
		// hidden.
		suspend.tapToContinue.gameObject.AddComponent<Button>().onClick.AddPersistentListener(suspend, "ResumeGame");
		suspend.tapToContinue.gameObject.SetActive(false);

		UI_Pause_Button pause = Make.UI<UI_Pause_Button>("Pause", ui);
		// One Image serves as both the pause button's image and the HUD's pause icon.
		pause.image = hud.PauseIcon = pause.gameObject.AddComponent<Image>();
		pause.button = pause.gameObject.AddComponent<Button>();
		pause.button.onClick.AddPersistentListener(suspend, "onPushPause");
		// Blank sprites named Play and Pause stand for the two button states.
		pause.playSprite = new Sprite { name = "Play" };
		pause.pauseSprite = new Sprite { name = "Pause" };

		// The tutorial starts hidden; its "Close" clip calls OnTutorialEnd after half a second.
		Tutorial_Swipe tutorial = Make.UI<Tutorial_Swipe>("Tutorial", ui, false);
		tutorial.anim = Make.Anim(tutorial.gameObject, ("Close", "OnTutorialEnd", 0.5f));
		Make.Label("TutorialText", tutorial.transform, "Swipe to move");
		hud.tutorialPanel = tutorial.gameObject;

		UI_PanelDeath death = Make.UI<UI_PanelDeath>("DeathPanel", ui, false);
		Transform d = death.transform;
		// The "Activate" clip calls OnScreenLoaded half a second in.
		death.anim = Make.Anim(death.gameObject, ("Activate", "OnScreenLoaded", 0.5f));
		death.canvasGroup = death.gameObject.AddComponent<CanvasGroup>();
		death.scoreTitle = Make.Label("ScoreTitle", d, "SCORE");
		death.uiScore = Make.Label("Score", d);
		death.isBestScore = Make.Label("NewBestBadge", d, "NEW BEST").gameObject;
		death.uiBestScore = Make.Label("BestScore", d);
		death.uiCoins = Make.Label("CoinsEarned", d);
		death.uiTime = Make.Label("Time", d);
		// Each Make.Button with the death panel as target wires its click to that method of the
		// panel.
		Make.Button("Revive", d, death, "OnReviveClick");
		Make.Button("TryAgain", d, death, "OnTryAgainClick");
		Make.Button("Home", d, death, "OnHomeClick");
		death.uiFreeCoinsButton = Make.Button("FreeCoins", d, death, "ShowReward");
		death.rewardAnim = Make.Anim(death.uiFreeCoinsButton.gameObject);
		Make.Button("Share", d, death, "OnShareScoreClick");
		Make.Button("BuyLives", d, death, "OnBuyLivesClick");
		// A blank 512 by 512 texture is given as the share image.
		death.shareimage = new Texture2D(512, 512);
		hud.panelDeath = death.gameObject;

		UI_PanelNoLives noLives = Make.UI<UI_PanelNoLives>("NoLivesPanel", ui, false);
		Make.Label("NoLivesText", noLives.transform, "No lives left");
		noLives.revivePlayerRewardButton = Make.Button("FreeRevive", noLives.transform, noLives, "ShowReward");
		// The timer image is a child of the free-revive button, so it hides along with the button.
		noLives.fillImage = Make.UI<Image>("FreeReviveTimer", noLives.revivePlayerRewardButton.transform);
		Make.Button("GetLives", noLives.transform, noLives, "OpenStore");
		Make.Button("CloseNoLives", noLives.transform, noLives, "CloseWindow");
		death.uiNoLives = noLives.gameObject;

		UI_Store shop = StoreWindow(ui, false, ("Lives10", "10lives"), ("Lives25", "25lives"));
		// A single store window is shared by the death panel and the no-lives panel.
		death.uiStore = noLives.uiStore = shop.gameObject;

		NotConnected offline = Make.UI<NotConnected>("NotConnected", ui, false);
		Make.Label("NotConnectedText", offline.transform, "No internet connection");
		Make.Button("CloseNotConnected", offline.transform, offline, "Close");
		hud.notConnectedScreen = offline.gameObject;

		// Its button switches to low quality and hides the panel (the scene's SetActive(false) call).
		GameObject slow = Make.UI("LowPerformance", ui, false);
		Make.Label("LowPerformanceText", slow.transform, "The game runs slowly: switch to low quality?");
		Make.Button("LowQuality", slow.transform, settings, "ChangeToLowQuality").onClick.AddPersistentListener(slow, "SetActive");
		// Only PerformanceMeasure holds the low-performance panel.
		Make.Obj<PerformanceMeasure>("PerformanceMeasure").UILowPerformancePanel = slow;

		// Try again: the loading screen hides the panels, resets the game, and when loading is done
		// lets the hero move and closes.
		UI_LoadingScreen loading = Make.UI<UI_LoadingScreen>("RetryLoadingScreen", ui, false);
		loading.gameObject.AddComponent<PlayerCanStartMoving>();
		// On "Play" the panels are hidden 0.1 s before the reset; on "LoadingDone" the hero may
		// move 0.1 s before the screen is disabled.
		loading.animator = Make.Anim(loading.gameObject, ("Play", "HideOpenPanels", 0.4f), ("Play", "DoResetGame", 0.5f),
			("LoadingDone", "SetPlayerCanStartMoving", 0.4f), ("LoadingDone", "DisableLoadingScreen", 0.5f));
		// Exactly these four panels are hidden; the tutorial, pause and low-performance panels are
		// not in the list.
		loading.panelsToHide = new[] { death.gameObject, noLives.gameObject, shop.gameObject, offline.gameObject };
		Make.Label("LoadingText", loading.transform, "Loading...");
		hud.uiRetryGameLoadScreen = loading.gameObject;

		// The opening screen uncovers the road; its clip lets the hero move.
		UITransitionLoadingScreen opening = Make.UI<UITransitionLoadingScreen>("OpeningScreen", ui);
		// The opening screen is the one screen here left active when the scene starts.
		opening.unload = true;
		opening.gameObject.AddComponent<PlayerCanStartMoving>();
		opening.anim = Make.Anim(opening.gameObject, ("Unload", "SetPlayerCanStartMoving", 1f));
	}

	/// <summary>
	/// The hero: a trigger box and a kinematic body on the root; the body turns to its heading and
	/// holds the animated model; the marker, the blood puddle and the footsteps beside it.
	/// </summary>
	static BP_Hero Hero (Transform boom) {
		// The root sits at z -1.9, on the first section's sidewalk (z -3 to -1).
		BP_Hero hero = Make.Obj<BP_Hero>("Hero", null, new Vector3(0, 0, -1.9f));
		GameObject go = hero.gameObject;
		go.tag = "Player";
		// Centred half a unit up, the 1-high box spans y 0 to 1, standing on the ground rather
		// than sinking into it.
		Make.Box(go, new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1, 0.6f), true);
		// Unity reports trigger contacts only when one of the two colliders has a rigidbody. Here
		// it is kinematic, so physics never moves the hero.
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<SwipeScript>().Hero = hero;
		hero.cameraBoom = boom;
		// A straight line from (-1, -1) to (1, 1): inside that range the curve returns its input,
		// so 0.5 gives 0.5.
		hero.cameraXCurve = new AnimationCurve(new Keyframe(-1, -1), new Keyframe(1, 1));
		hero.footstepAudioSource = Make.Audio(go, "footsteps", 0.4f);
		// The body turns and the root does not, so the trigger box and marker keep their
		// orientation.
		hero.hero = Make.Obj("Body", hero.transform).transform;
		GameObject model = Make.Obj("Model", hero.hero);
		hero.playerMesh = model.AddComponent<MeshFilter>();
		model.AddComponent<MeshRenderer>();
		model.AddComponent<Sfx_Footsteps>();
		// The "isWalking" clip calls PlayFootstepSound 0.25 s in; the event lives on the model,
		// beside Sfx_Footsteps.
		hero.animator = Make.Anim(model, ("isWalking", "PlayFootstepSound", 0.25f));
		hero.playerMarker = Make.Obj("Marker", hero.transform);
		hero.bloodPuddle = Make.Obj<MeshRenderer>("BloodPuddle", hero.transform);
		// The puddle stays hidden until something enables its renderer.
		hero.bloodPuddle.enabled = false;
		return hero;
	}

	/// <summary>A vehicle facing its +z: body, bumpers, its trigger box, engine sound and shadow.</summary>
	static GameObject Vehicle () {
		BP_Vehicle v = Make.Prefab("Car").AddComponent<BP_Vehicle>();
		Transform t = v.transform;
		v.vehicle = Make.Obj<MeshRenderer>("Body", t).gameObject;
		// These points sit at z ±1.2, the two ends of the 2.4-long trigger box.
		v.FrontPoint = Make.Obj("FrontPoint", t, new Vector3(0, 0, 1.2f)).transform;
		v.RearPoint = Make.Obj("RearPoint", t, new Vector3(0, 0, -1.2f)).transform;
		v.vCollider = Make.Box(Make.Obj("Collider", t), new Vector3(0, 0.5f, 0), new Vector3(1, 1, 2.4f), true);
		v.vehicleAudio = Make.Audio(v.gameObject, "engine", 1);
		v.vehicleShadow = Make.Obj("Shadow", t);
		return v.gameObject;
	}

	/// <summary>
	/// A normal section, 6 long: the sidewalk, one lane at z 1 (to the right, or to the left), side
	/// walls, the lane crosser, a coin on one of three spots of the lane and two powerup spots on the
	/// sidewalk.
	/// </summary>
	static GameObject NormalSection (string name, bool left = false) {
		// Six long from local z -3, so the section spans -3 to 3.
		BP_Section s = Section(name, 6);
		Transform t = s.transform;
		// The sidewalk spans z -3 to -1 and the road -1 to 3; together they cover the section
		// without a gap.
		Make.Box(Make.Obj("Sidewalk", t), new Vector3(0, -0.5f, -2), new Vector3(26, 1, 2), false, 9);
		GameObject road = Make.Obj("Road", t);
		Make.Box(road, new Vector3(0, -0.5f, 1), new Vector3(26, 1, 4), false, 9);
		SpecialEventTexture texture = road.AddComponent<SpecialEventTexture>();
		texture.mRenderer = road.AddComponent<MeshRenderer>();
		texture.christmasTexture = new Texture2D(256, 256);

		VehicleLane lane = Make.Obj<VehicleLane>("Lane", t, new Vector3(0, 0, 1));
		lane.direction = left ? Vector3.left : Vector3.right;
		// Traffic starts 22 to one side, beyond the walls at ±13. A yaw of 90 turns a vehicle's +z
		// to +x and -90 turns it to -x, so each vehicle starts out facing its lane's direction.
		lane.beginPoint = Make.Obj("BeginPoint", lane.transform, new Vector3(left ? 22 : -22, 0, 0)).transform;
		lane.beginPoint.localRotation = Quaternion.Euler(0, left ? -90 : 90, 0);
		lane.endPoint = Make.Obj("EndPoint", lane.transform, new Vector3(left ? -22 : 22, 0, 0)).transform;
		s.lanes = new[] { lane };

		Powerup_Coin coin = Make.Obj<Powerup_Coin>("CoinPickup", t);
		// The 1-unit trigger is centred on the lane at z 1.
		coin.bcollider = Make.Box(coin.gameObject, new Vector3(0, 0.5f, 1), Vector3.one, true);
		coin.theCoin = Make.Obj("Coin", coin.transform);
		// Three coin spots across the lane at x -4, 0 and 4, z 1; the two powerup spots are at x
		// -1 and 1, z -2, on the sidewalk.
		coin.spawnLocations = Spots("CoinSpots", coin.transform, 1, -4, 0, 4);
		Powerups powerups = s.gameObject.AddComponent<Powerups>();
		powerups.spawnLocations = Spots("PowerupSpots", t, -2, -1, 1);
		// Listeners run in the order they were added: the coin is initialised before the powerup
		// is chosen.
		s.CallOnSpawn.AddPersistentListener(coin, "Initialize");
		s.CallOnSpawn.AddPersistentListener(powerups, "GetPowerUp");
		s.CallOnDespawn.AddPersistentListener(powerups, "DisablePowerUp");
		return s.gameObject;
	}

	/// <summary>
	/// A section `length` long, from local z -3: its attachment and respawn points, side walls
	/// (layer 10) and the lane crosser at its start.
	/// </summary>
	static BP_Section Section (string name, float length) {
		BP_Section s = Make.Prefab(name).AddComponent<BP_Section>();
		Transform t = s.transform;
		// The attachment point is 3 past the far end. A section whose origin goes there starts at
		// its own local -3, right at this section's end. For example, with length 6 the end is at
		// 3 and the next section's start lands at 6 - 3 = 3.
		s.attachmentPoint = Make.Obj("AttachmentPoint", t, new Vector3(0, 0, length)).transform;
		s.respawnPoint = Make.Obj("RespawnPoint", t, new Vector3(0, 0, -2)).transform;
		// Each wall is 1 wide, centred at x ±13, and runs the section's whole span from z -3 to
		// length - 3.
		Make.Box(Make.Obj("WallLeft", t, new Vector3(-13, 0, 0)), new Vector3(0, 1, length / 2 - 3), new Vector3(1, 2, length), false, 10);
		Make.Box(Make.Obj("WallRight", t, new Vector3(13, 0, 0)), new Vector3(0, 1, length / 2 - 3), new Vector3(1, 2, length), false, 10);
		s.laneCrosser = Make.Obj<LaneCrosser>("LaneCrosser", t, new Vector3(0, 0, -2.75f));
		// Forty wide and half a unit deep, the box spans z -3 to -2.5. That is the section's first
		// half unit, and it reaches past both walls.
		Make.Box(s.laneCrosser.gameObject, Vector3.zero, new Vector3(40, 2, 0.5f), true);
		return s;
	}

	/// <summary>
	/// Makes one child per x, each at height 0 and the given z. With no x values the holder is left
	/// empty.
	/// </summary>
	static Transform Spots (string name, Transform parent, float z, params float[] xs) {
		Transform spots = Make.Obj(name, parent).transform;
		foreach (float x in xs) {
			Make.Obj("Spot", spots, new Vector3(x, 0, z));
		}
		return spots;
	}

	/// <summary>
	/// The mystery box, off until a section places it: its trigger, the box the coins burst from,
	/// their pool and the floor (layer 14) they bump on.
	/// </summary>
	static GameObject MysteryBox () {
		GameObject go = Make.Obj("MysteryBox");
		// Off until placed. Built inactive, so its components stay idle until something activates
		// it.
		go.SetActive(false);
		Powerup_MysteryBox box = go.AddComponent<Powerup_MysteryBox>();
		Make.Box(go, new Vector3(0, 0.5f, 0), new Vector3(1.5f, 1, 1.5f), true);
		box.anim = Make.Anim(go);
		box.mysteryBoxTransform = Make.Obj("Box", go.transform, new Vector3(0, 0.5f, 0)).transform;
		box.coinHolder = Make.Obj("Coins", go.transform).transform;
		// A 26 by 12 solid floor whose top is at y 0, on layer 14.
		box.floorCollider = Make.Box(Make.Obj("Floor", go.transform), new Vector3(0, -0.5f, 0), new Vector3(26, 1, 12), false, 14);
		GameObject coin = Make.Prefab("MysteryCoin");
		MysteryBox_Coin c = coin.AddComponent<MysteryBox_Coin>();
		c.rb = coin.AddComponent<Rigidbody>();
		c.anim = Make.Anim(coin);
		// The coin gets a 1-unit trigger for pickup and a smaller 0.4 solid box for collisions,
		// such as bumping on the floor.
		c.triggerCollider = Make.Box(coin, Vector3.zero, Vector3.one, true);
		c.collisionCollider = Make.Box(coin, Vector3.zero, new Vector3(0.4f, 0.4f, 0.4f));
		box.mysteryCoinPrefab = new[] { coin };
		return go;
	}
}
