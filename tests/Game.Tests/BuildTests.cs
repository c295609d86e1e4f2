// Rules the jobs rest on: the object pool, the encrypted save, and the coin price of a character.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildTests {
	const string Jimmy = "com.belnoto.roadrun2.iap.charjimmy", Max = "com.belnoto.roadrun2.iap.charmax";

	[Fact]
	public void ObjectRecyclerHandsOutFreeCopiesThenTheLongestUsed () {
		Play.Start();
		GameObject parent = new GameObject("Pool");
		ObjectRecycler pool = new ObjectRecycler(new[] { Engine.CreatePrefab("a"), Engine.CreatePrefab("b") }, 3, parent.transform);

		Assert.Equal(new[] { "a(Clone)", "b(Clone)", "a(Clone)" }, Enumerable.Range(0, 3).Select(i => parent.transform.GetChild(i).gameObject.name));
		Assert.All(Enumerable.Range(0, 3), i => Assert.False(parent.transform.GetChild(i).gameObject.activeSelf));
		Assert.Empty(pool.getActive);

		GameObject first = pool.nextFree, second = pool.nextFree, third = pool.nextFree;
		Assert.Equal(3, new[] { first, second, third }.Distinct().Count());
		Assert.Equal(3, pool.getActive.Length);
		Assert.Same(first, pool.nextFree);
		Assert.Same(second, pool.nextFree);
		Assert.True(first.activeSelf);

		pool.FreeObject(third);
		Assert.False(third.activeSelf);
		Assert.Equal(new[] { first, second }.ToHashSet(), pool.getActive.ToHashSet());
		Assert.Same(third, pool.nextFree);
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
		Assert.True(DateTime.Parse(save.lastRewardTime) < DateTime.Now && DateTime.Parse(save.lastReviveRewardTime) < DateTime.Now);
		Assert.Equal((1, Jimmy), (save.timesStarted, save.selectedCharacter));

		GameSettings.instance.SetLowQuality(true);
		GameSettings.instance.SetScore(42);
		Assert.DoesNotContain("charjimmy", File.ReadAllText(file));
		Assert.Empty(Engine.errors);

		Play.Start(1, Play.dataPath);
		save = GameSettings.instance.saveData;
		Assert.True(save.settings.lowQuality);
		Assert.Equal((42, 2, "Jimmy"), (save.bestScore, save.timesStarted, GameSettings.instance.characterName(Jimmy)));

		File.WriteAllText(file, "not a save");
		Play.Start(1, Play.dataPath);
		save = GameSettings.instance.saveData;
		Assert.Null(save.characters);
		Assert.Equal((0, 1), (save.bestScore, save.timesStarted));
		Assert.Contains("\"timesStarted\":1", AvoEx.AesEncryptor.DecryptString(File.ReadAllText(file)));
	}

	[Fact]
	public void CharacterCostsAHundredCoins () {
		Play.Start();
		StoreManager store = new GameObject("Store").AddComponent<StoreManager>();
		Unibiller.CreditBalance("coins", 99);
		store.PurchaseCharacterWithCoins(Max);
		Assert.False(GameSettings.instance.isCharacterUnlocked(Max));
		Assert.Equal(99, Unibiller.GetCurrencyBalance("coins"));

		Unibiller.CreditBalance("coins", 1);
		store.PurchaseCharacterWithCoins(Max);
		Assert.True(GameSettings.instance.isCharacterUnlocked(Max));
		Assert.Equal(0, Unibiller.GetCurrencyBalance("coins"));
		Assert.Empty(Engine.errors);

		Play.Start(1, Play.dataPath);
		Assert.True(GameSettings.instance.isCharacterUnlocked(Max));
	}
}
