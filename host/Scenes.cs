// The scenes, built by name when the scripts load them; "Boot" is the first, with the objects
// whose code keeps them across scenes.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

static partial class Scenes {

	/// <summary>
	/// Called by Engine.LoadScene while building. An unknown name only logs an error, leaving an
	/// empty scene.
	/// </summary>
	public static void Build (string name) {
		switch (name) {
		case "Boot":
			Boot();
			break;
		case "Select Player":
			SelectPlayer();
			break;
		case "World":
			World();
			break;
		default:
			Debug.LogError("No scene named " + name);
			break;
		}
	}

	static void Boot () {
		Make.Obj<GameInitializer>("GameInitializer");
		Make.Obj<GameSettings>("GameSettings");

		SoundManager sound = Make.Obj<SoundManager>("SoundManager");
		// The audio object is a prefab, not a scene object, and is the only entry of
		// SoundManager's audioPrefab array.
		GameObject audioObject = Make.Prefab("AudioObject");
		audioObject.AddComponent<AudioSource>();
		audioObject.AddComponent<AudioObject>();
		sound.audioPrefab = new[] { audioObject };
		// All four snapshots belong to this one mixer; Screen prints the current one's name.
		sound.audioMixer = new AudioMixer { name = "Mixer" };
		sound.menuSnapshot = new AudioMixerSnapshot(sound.audioMixer, "Menu");
		sound.gameSnapshot = new AudioMixerSnapshot(sound.audioMixer, "Game");
		sound.mutefxSnapshot = new AudioMixerSnapshot(sound.audioMixer, "MuteFx");
		sound.fullMuteSnapshot = new AudioMixerSnapshot(sound.audioMixer, "FullMute");
		Make.Clips(sound);

		Make.Obj<LeaderboardManager>("LeaderboardManager");
	}

	/// <summary>
	/// The store window of both scenes: its items (name, product id without the common prefix),
	/// a restore button when asked, and the no-connection panel.
	/// </summary>
	static UI_Store StoreWindow (Transform ui, bool restore, params (string name, string id)[] items) {
		UI_Store shop = Make.UI<UI_Store>("StoreWindow", ui, false);
		Transform s = shop.transform;
		shop.fadeBlack = Make.UI<Image>("FadeBlack", s).gameObject;
		shop.storePanel = Make.UI("StorePanel", s, false);
		foreach (var (name, id) in items) {
			// No listener is given here; the item's PurchaseMe is added next as a persistent one.
			Button buy = Make.Button(name, shop.storePanel.transform, null, null);
			Store_Item item = buy.gameObject.AddComponent<Store_Item>();
			buy.onClick.AddPersistentListener(item, "PurchaseMe");
			// The product id is the shared prefix followed by the short id, so ('Lives10',
			// '10lives') ends in '10lives'.
			item.iapID = "com.belnoto.roadrun2.iap." + id;
			item.purchaseButton = buy;
			// Only the unlock-all item is disabled once bought.
			item.disableOnPurchased = id == "unlockall";
			item.titleLabel = Make.Label("Title", buy.transform);
			item.priceLabel = Make.Label("Price", buy.transform);
		}
		if (restore) {
			// Added only when restore is true.
			Make.Button("Restore", shop.storePanel.transform, shop, "RestorePurchases");
		}
		Make.Button("CloseStore", shop.storePanel.transform, shop, "CloseWindow");
		shop.noConnectionPanel = Make.UI("NoConnection", s, false);
		Make.Label("NoConnectionText", shop.noConnectionPanel.transform, "No internet connection");
		Make.Button("NoConnectionOk", shop.noConnectionPanel.transform, shop, "OnCloseNoConnectivityWindow");
		return shop;
	}

	/// <summary>The prefab of StoreManager's status banner.</summary>
	static GameObject StoreStatus () {
		// A prefab kept out of the scene and handed to StoreManager as storeStatus; its normal and
		// error backgrounds are white and red.
		GameObject prefab = Make.Prefab("StoreStatus");
		StoreStatus status = prefab.AddComponent<StoreStatus>();
		status.background = prefab.AddComponent<Image>();
		status.statusText = Make.Label("Status", prefab.transform);
		status.backgroundNormal = Color.white;
		status.backgroundError = Color.red;
		return prefab;
	}
}
