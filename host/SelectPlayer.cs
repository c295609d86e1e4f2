// The menu scene "Select Player": the character tiles and their buy panel, the balances, the store,
// settings and rankings windows, and the play loading screen.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static partial class Scenes {

	static void SelectPlayer () {
		Make.Obj<SceneSelectPlayer>("SceneSelectPlayer");
		GameObject cam = Make.Obj("Main Camera", null, new Vector3(0, 1.5f, -8));
		// The tag and the enabled Camera below are what Camera.main looks for.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<Sel_Character_Camera>();
		Make.Obj<EventSystem>("EventSystem");

		GameObject canvas = Make.UI("Canvas", null);
		canvas.tag = "UI";
		Transform ui = canvas.transform;
		UIManagerPlayerSelect manager = canvas.AddComponent<UIManagerPlayerSelect>();
		Sel_Character_CoinsUI balance = Make.UI<Sel_Character_CoinsUI>("Balance", ui);
		balance.textAmount = Make.Label("Coins", balance.transform);
		balance.uiLives = Make.Label("Lives", balance.transform);
		// Only the Play tap gets the manager. Tap calls its method on the TapElement itself.
		Tap("Play", ui, "OnPlay").playerSelectManager = manager;
		Tap("RestorePurchases", ui, "OnRestorePurchases");
		// Push buttons call the manager after the click sound.
		Push("Store", ui, manager, "OpenStore");
		Push("Settings", ui, manager, "OpenSettings");
		UI_PanelLeaderboardButtons boards = Make.UI<UI_PanelLeaderboardButtons>("LeaderboardButtons", ui);
		boards.buttonEnabled = Make.Button("Leaderboard", boards.transform, boards, "OnClickGameCenterButton");
		// Both the enabled and the disabled leaderboard button are made, and the panel holds each
		// one.
		boards.buttonDisabled = Make.Button("LeaderboardOff", boards.transform, boards, "OnClickDisabledButton");

		UI_PanelBuyCharacter panel = Make.UI<UI_PanelBuyCharacter>("BuyPanel", ui, false);
		Transform p = panel.transform;
		panel.nameObj = Make.Label("CharacterName", p);
		panel.priceObj = Make.Label("CharacterPrice", p);
		panel.purchaseButton = Make.Button("Buy", p, panel, "PurchaseCharacter");
		panel.purchaseWithCoinsButton = Make.Button("BuyWithCoins", p, panel, "OnCoinBuyCharacter");
		// The same Button serves as both chooseButton and unlockedButton.
		panel.chooseButton = panel.unlockedButton = Make.Button("Choose", p, panel, "OnChooseCharacter");

		// Three store items, plus a restore button.
		UI_Store shop = StoreWindow(ui, true, ("UnlockAll", "unlockall"), ("Lives10", "10lives"), ("Lives25", "25lives"));

		UI_SettingsPanel settings = Make.UI<UI_SettingsPanel>("SettingsWindow", ui, false);
		Transform t = settings.transform;
		settings.uiGoreToggle = Make.Toggle("Gore", t, settings, "OnToggleGore");
		settings.uiMusicToggle = Make.Toggle("Music", t, settings, "OnToggleMusic");
		settings.uiLowQualityToggle = Make.Toggle("LowQuality", t, settings, "OnToggleLowQuality");
		settings.uiGameCenter = Make.Toggle("Rankings", t, settings, "OnToggleGameCenter");
		settings.versionNumber = Make.Label("Version", t);
		Make.Button("RateMe", t, settings, "OnRateMe");
		Make.Button("Ok", t, settings, "OnOk");
		Make.Button("Cancel", t, settings, "OnCancel");

		UI_PanelGameCenter rankings = Make.UI<UI_PanelGameCenter>("RankingsWindow", ui, false);
		// The text keeps its {0} format placeholder.
		rankings.mainText = Make.Label("RankingsText", rankings.transform, "Enable {0} to compare your best score?");
		Make.Button("Enable", rankings.transform, rankings, "OnClickEnable");
		Make.Button("Disable", rankings.transform, rankings, "OnClickDisable");

		// The close prompt's prefab: cancelling destroys the prompt, so its button opens a new copy each time.
		GameObject prompt = Make.Prefab("ClosePrompt");
		prompt.AddComponent<RectTransform>();
		UI_CloseApp close = prompt.AddComponent<UI_CloseApp>();
		Make.Label("ClosePromptText", prompt.transform, "Close the game?");
		Make.Button("Close", prompt.transform, close, "OnClose");
		Make.Button("Back", prompt.transform, close, "OnCancel");
		// The Exit button gets no persistent target. Its listener copies the prefab under the
		// canvas on every click, keeping local layout. Copies are named ClosePrompt(Clone), so a
		// copy's button is clicked as Canvas/ClosePrompt(Clone)/Close.
		Push("Exit", ui, null, null).onClick.AddListener(() => Object.Instantiate(prompt).transform.SetParent(ui, false));

		UITransitionLoadingScreen loading = Make.UI<UITransitionLoadingScreen>("LoadingScreen", ui, false);
		// The tuple reads as trigger, method and delay, like an Animator event: setting Load sends
		// LoadScene to the screen one second later in scaled time.
		loading.anim = Make.Anim(loading.gameObject, ("Load", "LoadScene", 1f));
		// The windows are handed to the manager only after all of them are built.
		manager.StoreWindow = shop.gameObject;
		manager.settingsWindow = settings.gameObject;
		manager.gameCenterWindow = rankings.gameObject;
		manager.loadPlayScreen = loading.gameObject;

		// After the windows, so that the store items still find it when the scene unloads.
		Make.Obj<StoreManager>("StoreManager").storeStatus = StoreStatus();
		Make.Obj<AdManager>("AdManager");
		Make.Obj<CharactersManager>("CharactersManager");
		GameMusic music = Make.Obj<GameMusic>("MenuMusic");
		music.audioSource = Make.Audio(music.gameObject, "menuMusic", 120);

		// Placed behind the tiles at z 5, and also given the buy panel.
		Make.Obj<Sel_Character_BG>("Background", null, new Vector3(0, 0, 5)).panel = panel;
		string[] names = { "Jimmy", "Ab", "Max", "Lola" };
		string[] ids = { "iap.charjimmy", "ios.charab", "iap.charmax", "iap.charlola" };
		// names and ids run in parallel by index, so both arrays must keep the same length.
		for (int i = 0; i < names.Length; i++) {
			// Tiles sit 3 apart, centred on x 0: -4.5, -1.5, 1.5 and 4.5.
			Sel_Character tile = Make.Obj<Sel_Character>(names[i], null, new Vector3(i * 3 - 4.5f, 0, 0));
			tile.storeId = "com.belnoto.roadrun2." + ids[i];
			tile.UIPanel = panel;
			tile.playerSelectManager = manager;
			tile.gameCharacter.CharacterMesh = new Mesh();
			tile.charRenderer = Make.Obj<MeshRenderer>("Model", tile.transform);
			tile.gizmoName = Make.Obj("NamePoint", tile.transform, new Vector3(0, 2.2f, 0)).transform;
			// The arrow starts hidden.
			Make.Obj("RR_Arrow", tile.transform, new Vector3(0, 3, 0)).SetActive(false);
			tile.particles = Make.Obj<ParticleSystem>("Confetti", tile.transform);
			// The confetti object starts inactive.
			tile.particles.gameObject.SetActive(false);
			// A click on the tile raises its PointerClick trigger, which calls TapPlayer.
			// Engine.Click then also sends OnMouseUpAsButton, since the tile is not UI.
			Make.OnPointer(tile.gameObject, EventTriggerType.PointerClick, tile, "TapPlayer");
		}
	}

	/// <summary>A push button with its label: pressed, the label moves down; a click sounds, then calls the method.</summary>
	static Button Push (string name, Transform parent, Object target, string method) {
		// Made without a listener, so the sound listener is added first and runs before the
		// target's method.
		Button b = Make.Button(name, parent, null, null);
		b.gameObject.AddComponent<UI_Push_Button>();
		b.onClick.AddPersistentListener(b.gameObject.AddComponent<ButtonSound>(), "PlaySound");
		b.onClick.AddPersistentListener(target, method);
		// The label child is named NAMELabel and shows NAME, so 'click Store' targets the button
		// and 'StoreLabel' its text.
		Make.Label(name + "Label", b.transform, name);
		return b;
	}

	/// <summary>A text tap element: colours on press, clicks on release, and calls its method on a tap.</summary>
	static TapElement Tap (string name, Transform parent, string method) {
		// The element is its own label, so its object name is also its shown text.
		Text text = Make.Label(name, parent, name);
		text.color = new Color(1, 0.8f, 0, 1);
		TapElement tap = text.gameObject.AddComponent<TapElement>();
		Make.OnPointer(tap.gameObject, EventTriggerType.PointerDown, tap, "Hover");
		Make.OnPointer(tap.gameObject, EventTriggerType.PointerUp, tap, "Release");
		// Engine.Click raises down, up, then click, so Hover and Release run before the method.
		Make.OnPointer(tap.gameObject, EventTriggerType.PointerClick, tap, method);
		return tap;
	}
}
