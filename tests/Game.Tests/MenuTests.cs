// The menu through the host, then the rules it rests on: the character fallback,
// the buy panel's button states, and the store's outcomes with the billing stand-in.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests {
	/// <summary>
	/// Jimmy is the character that starts unlocked and the fallback when a saved selection is
	/// locked; Max costs 100 coins, Lola has too high a price for the 50 left after that; Ab is the
	/// one the RestorePurchases button unlocks.
	/// </summary>
	const string P = "com.belnoto.roadrun2.", Jimmy = P + "iap.charjimmy", Ab = P + "ios.charab", Max = P + "iap.charmax", Lola = P + "iap.charlola";

	/// <summary>
	/// Reads GameSettings.instance on every access, so after Play.Start builds a new instance the
	/// tests see the current save, not the one from before the restart.
	/// </summary>
	static GameSaveData Save { get { return GameSettings.instance.saveData; } }
	static string Label (string name) { return Play.Obj(name).GetComponent<Text>().text; }
	/// <summary>
	/// A null lookup counts as hidden, so every visibility check in these tests depends on Play.Obj
	/// not finding objects that are off.
	/// </summary>
	static bool Shown (string name) { return Play.Obj(name) != null; }
	static Button Button (string name) { return Play.Obj(name).GetComponent<Button>(); }
	static bool Unlocked (string id) { return GameSettings.instance.isCharacterUnlocked(id); }

	[Fact]
	public void LaunchOpensTheMenuAndASecondLaunchKeepsProgress () {
		Play.Start();
		Assert.Equal("Select Player", Engine.loadedScene);
		Assert.Contains("Billing ready: 7 products", Engine.reports);
		Assert.True(File.Exists(Path.Combine(Play.dataPath, "savedata.lol")));
		Assert.Equal(1, Save.timesStarted);
		Play.Do("wait 0.5", "click Settings", "toggle Music off");
		StoreManager.instance.CreditRewardCoins();

		// Passing the same data path reloads savedata.lol instead of starting fresh, so the start
		// count becomes 2, Music stays off and the 15 reward coins credited before the restart
		// survive.
		Play.Start(1, Play.dataPath);
		Play.Do("wait 0.5");
		Assert.Equal("Select Player", Engine.loadedScene);
		Assert.Equal(2, Save.timesStarted);
		Assert.False(Save.settings.music);
		Assert.Equal(("15", "5"), (Label("Coins"), Label("Lives")));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void FirstStartGivesFiveLivesOnceAndAsksForRankings () {
		Play.Start();
		Assert.Equal(("5", "0"), (Label("Lives"), Label("Coins")));
		// Worked example: 135 credited plus one CreditRewardCoins call shows 150, so the reward is
		// 15 coins and the five lives are a one-time grant on the first start.
		Unibiller.CreditBalance("coins", 135);
		StoreManager.instance.CreditRewardCoins();
		Play.Do("wait 0.5");
		Assert.Equal(("5", "150"), (Label("Lives"), Label("Coins")));
		Assert.True(Shown("RankingsWindow"));

		Play.Do("click Play");
		// Returning to the menu after Play still shows 5 lives, so entering World from the menu
		// leaves the lives balance untouched.
		Application.LoadLevel("Select Player");
		Play.Do("wait 0.5");
		Assert.Equal(5m, Unibiller.GetCurrencyBalance("lives"));
		// Max costs 100 coins: 150 − 100 leaves the 50 checked next.
		Play.Do("click Max", "click BuyWithCoins");
		Assert.Equal("50", Label("Coins"));

		Play.Start(1, Play.dataPath);
		Play.Do("wait 0.5");
		// After a restart the rankings prompt stays closed, so it is asked only on the first
		// start.
		Assert.False(Shown("RankingsWindow"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TapOnAnUnlockedCharacterSelectsItThenPlayLoadsWorld () {
		Play.Start();
		Unibiller.CreditBalance("coins", 100);
		// Exactly 100 coins are enough to buy Max. The 2-second wait outlasts the panel's close
		// delay after a coin purchase, which is 1.4 to 1.6 seconds. The following clicks on Jimmy
		// and then Max show that tapping an unlocked tile selects it at once.
		Play.Do("wait 0.5", "click Max", "click BuyWithCoins", "wait 2", "click Jimmy", "wait 0.5", "click Max");
		Assert.Equal(Max, Save.selectedCharacter);
		Assert.True(Shown("Max/RR_Arrow"));
		Assert.False(Shown("Jimmy/RR_Arrow"));
		Assert.True(Shown("selectPlayer"));
		Transform model = Play.Obj("Max/Model").transform;
		// Selecting a tile scales its model to 1.07 for a moment. Half a second later it is back
		// at 1 and tinted white.
		Assert.Equal(Vector3.one * 1.07f, model.localScale);
		Play.Do("wait 0.5");
		Assert.Equal(Vector3.one, model.localScale);
		Assert.Equal(Color.white, model.GetComponent<MeshRenderer>().material.color);
		GameCharacters chosen = Play.Obj("Max").GetComponent<Sel_Character>().gameCharacter;
		Assert.Empty(Engine.errors);

		Play.Do("click Play");
		Assert.Equal("World", Engine.loadedScene);
		// World receives the very GameCharacters object held by the tapped tile, not a copy made
		// from the saved id.
		Assert.Same(chosen, GameSettings.instance.selectedPlayer);

		// Left without Play, the menu's tiles no longer listen to the selection.
		Application.LoadLevel("Select Player");
		Play.Do("wait 0.5");
		Application.LoadLevel("World");
		Play.Do("wait 0.1");
		// Checked after World has loaded a second time, which shows that leaving the menu removes
		// the tiles' handlers from onPlayerSelected.
		Assert.Null(GameSettings.instance.onPlayerSelected);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SavedSelectionStaysOnlyWhileUnlockedElseFallsBackToTheFirst () {
		Play.Start();
		GameSettings.instance.UnlockCharacter(Max);
		// SetPlayer with a null character stores only the id, and the next start must resolve it
		// against the unlock state.
		GameSettings.instance.SetPlayer(null, Max);
		Play.Start(1, Play.dataPath);
		Play.Do("wait 0.5");
		Assert.Equal(Max, Save.selectedCharacter);
		Assert.True(Shown("Max/RR_Arrow"));

		// Lola is still locked, so on restart the selection falls back to Jimmy and the arrow
		// moves with it.
		GameSettings.instance.SetPlayer(null, Lola);
		Play.Start(1, Play.dataPath);
		Play.Do("wait 0.5");
		Assert.Equal(Jimmy, Save.selectedCharacter);
		Assert.True(Shown("Jimmy/RR_Arrow"));
		Assert.False(Shown("Lola/RR_Arrow"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LockedCharacterOpensTheBuyPanelUntilLeftAlone () {
		Play.Start();
		Play.Do("wait 0.5", "click Lola");
		// With zero coins the coin button is disabled for a locked character. The panel shows the
		// character's name and the store price.
		Assert.Equal(("Lola", "$0.99"), (Label("CharacterName"), Label("CharacterPrice")));
		Assert.False(Button("BuyWithCoins").interactable);
		// Left alone, the panel is still open at 2.8 s and gone by 3.1 s.
		Play.Do("wait 2.8");
		Assert.True(Shown("BuyPanel"));
		Play.Do("wait 0.3");
		Assert.False(Shown("BuyPanel"));

		// Clicking the background closes the panel without changing the selection.
		Play.Do("click Lola", "click Background");
		Assert.False(Shown("BuyPanel"));
		Assert.Equal(Jimmy, Save.selectedCharacter);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void BuyPanelButtonsFollowTheLockAndTheCoins () {
		Play.Start();
		Play.Do("wait 0.5", "click Max");
		Assert.True(Shown("Buy") && Shown("BuyWithCoins") && !Shown("Choose"));
		Assert.True(Button("Buy").interactable);
		Assert.False(Button("BuyWithCoins").interactable);

		// The tile is clicked again after the credit so the panel reads the new balance. 100 coins
		// is enough to enable the coin button.
		Unibiller.CreditBalance("coins", 100);
		Play.Do("click Max");
		Assert.True(Button("BuyWithCoins").interactable);

		// Unlocking while the panel is open swaps Buy and BuyWithCoins for Choose straight away,
		// with no further click.
		GameSettings.instance.UnlockCharacter(Max);
		Assert.True(Shown("Choose") && !Shown("Buy") && !Shown("BuyWithCoins"));
		Play.Do("click Jimmy", "click Max", "click Choose");
		Assert.Equal(Max, Save.selectedCharacter);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void BuyingWithCoinsTakesAHundredAndUnlocks () {
		Play.Start();
		Unibiller.CreditBalance("coins", 150);
		Play.Do("wait 0.5", "click Max", "click BuyWithCoins");
		Assert.Equal(50m, Unibiller.GetCurrencyBalance("coins"));
		Assert.True(Unlocked(Max));
		// A coin purchase leaves the start count at 1, so buying does not reload the game. The
		// panel then closes between 1.4 and 1.6 s.
		Assert.Equal(1, Save.timesStarted);
		Assert.True(Play.Obj("Max/Confetti").GetComponent<ParticleSystem>().isPlaying);
		Play.Do("wait 1.4");
		Assert.True(Shown("BuyPanel"));
		Play.Do("wait 0.2");
		Assert.False(Shown("BuyPanel"));

		// With 50 coins left, Lola's coin purchase changes neither the balance nor the lock.
		Play.Do("click Lola", "click BuyWithCoins");
		Assert.Equal(50m, Unibiller.GetCurrencyBalance("coins"));
		Assert.False(Unlocked(Lola));
		Assert.Empty(Engine.errors);

		// The unlock is saved, so it survives a restart that reuses the data path.
		Play.Start(1, Play.dataPath);
		Assert.True(Unlocked(Max));
	}

	[Fact]
	public void PurchaseFailsUnpaidAndRestoreFindsNothing () {
		Play.Start();
		// The store's banner comes first, in the store window; the failed Buy after it shows its own.
		Play.Do("wait 0.5", "click Store", "click Lives25", "click CloseStore", "click Max", "click Buy");
		// A Buy with no recorded payment is reported as failed, turns the status banner red and
		// leaves Max locked. The banner hides between 4.9 and 5.1 s.
		Assert.Contains(Engine.reports, r => r.StartsWith("Purchase failed: " + Max));
		Assert.Equal("Purchase failed", Label("Status"));
		Assert.Equal(Color.red, Play.Find<StoreStatus>().background.color);
		Assert.False(Unlocked(Max));
		Play.Do("wait 4.9");
		Assert.True(Shown("Status"));
		Play.Do("wait 0.2");
		Assert.False(Shown("Status"));

		Play.Do("click Store", "click Restore");
		Assert.Equal("Restoring transactions...", Label("Status"));
		Assert.Contains("Restore: nothing to restore", Engine.reports);
		// With nothing to restore, only the first of the four characters stays unlocked.
		Assert.Equal(new[] { true, false, false, false }, Save.characters.Select(c => c.unlocked));

		Play.Do("click CloseStore", "click RestorePurchases");
		Assert.True(Unlocked(Ab));
		// The buy panel, hidden by then, neither opens nor selects the locked character it showed.
		Assert.False(Shown("BuyPanel"));
		Assert.Equal(Jimmy, Save.selectedCharacter);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void StoreGrantsPaidPurchasesAndRestoresThem () {
		Play.Start();
		Play.Do("wait 0.5", "click Max");
		// Recording a payment while Max's panel is open completes the purchase. It unlocks and
		// selects Max, sets hasPurchasedIAP and shows unlockPlayer.
		Unibiller.RecordPurchase(Max);
		Assert.Equal("Purchase complete!", Label("Status"));
		Assert.True(Unlocked(Max) && Save.hasPurchasedIAP);
		Assert.Equal(Max, Save.selectedCharacter);
		Assert.True(Shown("unlockPlayer"));

		Unibiller.RecordPurchase(P + "iap.unlockall");
		Assert.All(Save.characters, c => Assert.True(c.unlocked));

		// The locks are cleared only in memory. Restore then finds both recorded purchases, Max
		// and unlock-all, and unlocks everyone again.
		foreach (CharacterData c in Save.characters) {
			c.unlocked = false;
		}
		Play.Do("click Store", "click Restore");
		Assert.Contains("Restore: 2 restored", Engine.reports);
		Assert.All(Save.characters, c => Assert.True(c.unlocked));
		// The owned unlock-all item becomes unclickable, while a lives pack can still be bought.
		Assert.False(Button("UnlockAll").interactable);
		Assert.True(Button("Lives10").interactable);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void StoreShowsItsItemsOrTheNoConnectionPanel () {
		Play.Start();
		// The "screen" command returns the visible UI as lines of the form `  path: "text"`, which
		// the loop matches exactly.
		var screen = Play.Do("wait 0.5", "click Store", "screen");
		foreach (var (item, title, price) in new[] { ("UnlockAll", "Unlock all characters", "$2.99"), ("Lives10", "10 Lives", "$0.99"), ("Lives25", "25 Lives", "$1.99") }) {
			Assert.Contains("  Canvas/StoreWindow/StorePanel/" + item + "/Title: \"" + title + "\"", screen);
			Assert.Contains("  Canvas/StoreWindow/StorePanel/" + item + "/Price: \"" + price + "\"", screen);
		}
		Play.Do("click CloseStore");
		Assert.False(Shown("StoreWindow"));

		// Offline, the store window shows NoConnection instead of its item panel, and its Ok
		// button closes the whole window.
		Play.Do("offline", "click Store");
		Assert.True(Shown("NoConnection"));
		Assert.False(Shown("StorePanel"));
		Play.Do("click NoConnectionOk");
		Assert.False(Shown("StoreWindow"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SettingsShowTheSaveAndSaveEachToggle () {
		Play.Start();
		Play.Do("wait 0.5", "click Settings");
		// Default toggles: Gore and Music on, LowQuality and Rankings off.
		Assert.Equal(new[] { true, true, false, false }, new[] { "Gore", "Music", "LowQuality", "Rankings" }.Select(n => Play.Obj(n).GetComponent<Toggle>().isOn));
		Assert.Equal("V1.0", Label("Version"));
		AudioSource music = Play.Obj("MenuMusic").GetComponent<AudioSource>();
		Assert.True(music.isPlaying && !music.mute);

		Play.Do("toggle Music off", "toggle Gore off", "toggle LowQuality on");
		// The save file is stored AES-encrypted. Decrypting it right after the toggles shows each
		// change written at once, in the field order lowQuality, gore, music.
		string saved = AvoEx.AesEncryptor.DecryptString(File.ReadAllText(Path.Combine(Play.dataPath, "savedata.lol")));
		Assert.Contains("\"lowQuality\":true,\"gore\":false,\"music\":false", saved);
		// Turning Music off mutes the menu music instead of stopping it.
		Assert.True(music.mute);
		Play.Do("toggle Music on");
		Assert.False(music.mute);

		// Rate then Ok opens the store listing and closes Settings.
		Play.Do("click RateMe", "click Ok");
		Assert.Contains("URL opened: market://details?id=com.belnoto.roadrun2.android", Engine.reports);
		Assert.False(Shown("SettingsWindow"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void RankingsOptInSignsInAndOut () {
		Play.Start();
		Play.Do("wait 0.5");
		Assert.Equal("Enable Leaderboards to compare your best score?", Label("RankingsText"));
		// Declining signs nobody in, keeps rankings off and swaps the leaderboard button for its
		// off version.
		Play.Do("click Disable");
		Assert.False(Shown("RankingsWindow") || Save.settings.rankings || NPBinding.GameServices.LocalUser.IsAuthenticated);
		Assert.True(Shown("LeaderboardOff") && !Shown("Leaderboard"));

		// The off button reopens the prompt. Enabling there saves the choice and signs the local
		// user in.
		Play.Do("click LeaderboardOff", "click Enable");
		Assert.True(Save.settings.rankings && NPBinding.GameServices.LocalUser.IsAuthenticated);
		Assert.True(Shown("Leaderboard") && !Shown("LeaderboardOff"));
		Play.Do("click Leaderboard");
		Assert.Contains("Leaderboard shown: YOUR_LEADERBOARD_ID, best 0", Engine.reports);

		// Turning rankings off in Settings signs the user out again and brings back the off
		// button.
		Play.Do("click Settings", "toggle Rankings off");
		Assert.False(NPBinding.GameServices.LocalUser.IsAuthenticated);
		Assert.True(Shown("LeaderboardOff"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void MenuSnapshotNoCrossPromoReadyEventAndNarrowScreens () {
		// Screen.width is set back in finally so later tests run at 1280. The camera sits at z
		// −10.5 at 960 wide and at −8 at 1280.
		Screen.width = 960;
		try {
			Play.Start();
			int ready = 0;
			// Subscribed after start-up. Calling Unibiller.Initialise again raises the ready event
			// once.
			CharactersManager.instance.onCharacterManagerReady += () => ready++;
			Play.Do("wait 0.5");
			Assert.Equal("Menu", SoundManager.instance.audioMixer.currentSnapshot.name);
			// No interstitial is reported while the menu opens.
			Assert.DoesNotContain(Engine.reports, r => r.StartsWith("Interstitial"));
			Assert.Equal(-10.5f, Camera.main.transform.position.z, 3);
			Unibiller.Initialise();
			Assert.Equal(1, ready);
		} finally {
			Screen.width = 1280;
		}
		Play.Start();
		Play.Do("wait 0.5");
		Assert.Equal(-8f, Camera.main.transform.position.z, 3);
		Assert.Empty(Engine.errors);
	}
}
