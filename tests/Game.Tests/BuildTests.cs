// Rules the game rests on: the object pool, the encrypted save, and the coin price of a character.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks three building blocks on their own. The first is the ObjectRecycler pool and the order in
/// which it hands out copies. The second is the first-run save, written encrypted to savedata.lol
/// and read back on a later start, with a broken file replaced. The third is buying a character
/// with coins through Unibiller balances.
/// </summary>
public class BuildTests {
	const string Jimmy = "com.belnoto.roadrun2.iap.charjimmy", Max = "com.belnoto.roadrun2.iap.charmax";

	[Fact]
	public void ObjectRecyclerHandsOutFreeCopiesThenTheLongestUsed () {
		Play.Start();
		GameObject parent = new GameObject("Pool");
		// Asks for two copies of each of the two prefabs under the parent. The first assertion
		// shows they are created inactive and interleaved by prefab.
		ObjectRecycler pool = new ObjectRecycler(new[] { Engine.CreatePrefab("a"), Engine.CreatePrefab("b") }, 2, parent.transform);

		// The amount is per prefab.
		Assert.Equal(new[] { "a(Clone)", "b(Clone)", "a(Clone)", "b(Clone)" }, Enumerable.Range(0, 4).Select(i => parent.transform.GetChild(i).gameObject.name));
		Assert.All(Enumerable.Range(0, 4), i => Assert.False(parent.transform.GetChild(i).gameObject.activeSelf));
		Assert.Empty(pool.getActive);

		// nextFree hands out four distinct copies. With none left free it reuses the longest-used
		// ones first: given[0], then given[1].
		GameObject[] given = Enumerable.Range(0, 4).Select(i => pool.nextFree).ToArray();
		Assert.Equal(4, given.Distinct().Count());
		Assert.Equal(4, pool.getActive.Length);
		Assert.Same(given[0], pool.nextFree);
		Assert.Same(given[1], pool.nextFree);
		Assert.True(given[0].activeSelf);

		// A freed copy is deactivated and becomes the next one handed out, ahead of the active
		// ones.
		pool.FreeObject(given[2]);
		Assert.False(given[2].activeSelf);
		Assert.Equal(new[] { given[0], given[1], given[3] }.ToHashSet(), pool.getActive.ToHashSet());
		Assert.Same(given[2], pool.nextFree);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void GameSettingsReadsTheSeedAndKeepsChangesEncrypted () {
		Play.Start();
		string file = Path.Combine(Play.dataPath, "savedata.lol");
		GameSaveData save = GameSettings.instance.saveData;
		Assert.Equal(new[] { Jimmy, "com.belnoto.roadrun2.ios.charab", Max, "com.belnoto.roadrun2.iap.charlola" }, save.characters.Select(c => c.id));
		Assert.Equal(new[] { "Jimmy", "Ab", "Max", "Lola" }, save.characters.Select(c => c.name));
		Assert.Equal(new[] { true, false, false, false }, save.characters.Select(c => c.unlocked));
		Assert.True(save.settings.gore && save.settings.music && !save.settings.lowQuality && !save.settings.rankings);
		Assert.Equal(("initial", "1.0"), (save.rateMe.type, save.rateMe.gameVersion));
		// Both reward times are stored as date strings, and the first-run values lie in the past.
		Assert.True(DateTime.Parse(save.lastRewardTime) < DateTime.Now && DateTime.Parse(save.lastReviveRewardTime) < DateTime.Now);
		Assert.Equal((1, Jimmy), (save.timesStarted, save.selectedCharacter));

		GameSettings.instance.SetLowQuality(true);
		GameSettings.instance.SetScore(42);
		// Each change is written at once in encrypted form, so the plain character id must not
		// appear in the file.
		Assert.DoesNotContain("charjimmy", File.ReadAllText(file));
		Assert.Empty(Engine.errors);

		Play.Start(1, Play.dataPath);
		save = GameSettings.instance.saveData;
		Assert.True(save.settings.lowQuality);
		// The second start reads the saved score and low-quality choice and counts one more start,
		// giving 2.
		Assert.Equal((42, 2, "Jimmy"), (save.bestScore, save.timesStarted, GameSettings.instance.characterName(Jimmy)));

		File.WriteAllText(file, "not a save");
		Play.Start(1, Play.dataPath);
		save = GameSettings.instance.saveData;
		// An unreadable save starts again from the first-run save.
		Assert.Equal(new[] { true, false, false, false }, save.characters.Select(c => c.unlocked));
		Assert.Equal((0, 1), (save.bestScore, save.timesStarted));
		// The replacement save is written back encrypted and decrypts to JSON with timesStarted at
		// 1.
		Assert.Contains("\"timesStarted\":1", AvoEx.AesEncryptor.DecryptString(File.ReadAllText(file)));
		Play.Do("wait 0.5");
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void CharacterCostsAHundredCoins () {
		Play.Start();
		StoreManager store = new GameObject("Store").AddComponent<StoreManager>();
		// 99 coins is one short of the 100-coin price, so nothing is spent and the character stays
		// locked. One more coin buys it and leaves 0.
		Unibiller.CreditBalance("coins", 99);
		store.PurchaseCharacterWithCoins(Max);
		Assert.False(GameSettings.instance.isCharacterUnlocked(Max));
		Assert.Equal(99, Unibiller.GetCurrencyBalance("coins"));

		Unibiller.CreditBalance("coins", 1);
		store.PurchaseCharacterWithCoins(Max);
		Assert.True(GameSettings.instance.isCharacterUnlocked(Max));
		Assert.Equal(0, Unibiller.GetCurrencyBalance("coins"));
		Assert.Empty(Engine.errors);

		// The unlock survives a restart on the saved folder.
		Play.Start(1, Play.dataPath);
		Assert.True(GameSettings.instance.isCharacterUnlocked(Max));
	}
}
