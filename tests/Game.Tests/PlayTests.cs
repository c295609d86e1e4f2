// Play in "World" through the host's commands, then the rules it rests on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests {

	/// <summary>Boots, taps Play, and waits for "World" and then for the opening to let the hero move.</summary>
	static GameManager Run (int seed, float wait = 2.1f) {
		// The seed given to Play.Start keeps the road and vehicle layout the same on every run.
		// Most tests use the default wait of 2.1 s, after the opening.
		Play.Start(seed);
		return Play.ToWorld(wait);
	}

	static BP_Section[] Sections () {
		// Orders by section number, so index 0 is the oldest section still live and Last() is the
		// newest.
		return Engine.ActiveObjects().Select(g => g.GetComponent<BP_Section>()).Where(s => s != null).OrderBy(s => s.sectionNumber).ToArray();
	}

	static bool Sounded (string clip) {
		// A clip counts as sounded while SoundManager has an active child with its name.
		return SoundManager.instance.transform.Cast<Transform>().Any(t => t.name == clip && t.gameObject.activeSelf);
	}

	static bool Shows (string line) {
		// Lines of the screen dump are indented by two spaces, so the prefix stops a match inside
		// another line.
		return Play.Do("screen").Contains("  " + line);
	}

	[Fact]
	public void PlayOpensTheRoadAndTheHeroMovesOnlyAfterTheOpening () {
		// Only 0.5 s is waited, inside the opening, so the swipe up leaves the hero at z −1.9.
		GameManager game = Run(1, 0.5f);
		Play.Do("swipe up", "wait 0.3");
		Assert.Equal(-1.9f, game.player.transform.position.z, 3);
		// Five sections, numbered 0 to 4, are laid 6 units apart.
		Assert.Equal(new[] { 0, 6, 12, 18, 24 }, Sections().Select(s => (int)s.transform.position.z));
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Sections().Select(s => s.sectionNumber));
		Dictionary<BP_Vehicle, float> xs = Sections().SelectMany(s => s.lanes[0].vehicleList).ToDictionary(v => v, v => v.transform.position.x);
		Assert.All(Sections(), s => Assert.NotEmpty(s.lanes[0].vehicleList));
		List<string> screen = Play.Do("screen");
		Assert.Contains("  Canvas/Lanes: \"0\"", screen);
		Assert.Contains("  Canvas/Best: \"0\"", screen);
		Assert.Contains("  Canvas/Tutorial/TutorialText: \"Swipe to move\"", screen);
		Assert.True(GameMusic.instance.audioSource.isPlaying && !GameMusic.instance.audioSource.mute);
		// Default quality: level 5, hard shadows and the secondary light on. Snow shows only when
		// isChristmas is set.
		Assert.Equal(LightShadows.Hard, SettingsManager.instance.primaryLight.shadows);
		Assert.True(SettingsManager.instance.secondaryLight.enabled);
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Assert.Equal(game.isChristmas, game.snowParticles.activeSelf);

		Play.Do("wait 1");
		// A second later the opening is over. The hero has moved forward and every vehicle has
		// moved sideways.
		Assert.True(game.player.transform.position.z > -1.5f);
		Assert.All(xs, v => Assert.NotEqual(v.Value, v.Key.transform.position.x));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SwipesTurnTheHeroAndTheFirstMoveClosesTheTutorial () {
		GameManager game = Run(2);
		BP_Hero hero = game.player;
		Play.Do("swipe up");
		Play.Until(() => hero.transform.position.z > 4.2f);
		Assert.Equal(BP_Hero.PlayerStates.Moving, hero.currentPlayerState);
		// Play begins 2 to 2.3 s after World loads. The first move removes the tutorial.
		Assert.InRange(game.beginGameTime, 2f, 2.3f);
		Assert.True(hero.footstepAudioSource.isPlaying);
		Assert.Null(Play.Obj("Tutorial"));
		float z = hero.transform.position.z, boom = hero.cameraBoom.position.z;
		Assert.True(boom > 0.5f);

		// Moving back does not pull the camera boom back, so its z never drops below the value
		// reached going forward.
		Play.Do("swipe down", "wait 0.2");
		Assert.True(hero.transform.position.z < z);
		Assert.True(hero.cameraBoom.position.z >= boom);
		Play.Do("swipe right", "wait 0.5");
		Assert.True(hero.transform.position.x > 2);
		Assert.False(hero.isDead);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void CrossingALaneScoresAndMovesTheRoadOn () {
		GameManager game = Run(1);
		Play.Do("swipe up");
		// The first crossing shows the count and a "1" popup and plays crossLane. Best is raised
		// to 1, but a first game never shows NewBest.
		Play.Until(() => game.lanesCrossed == 1);
		Play.Do("wait 0.1");
		Assert.True(Shows("Canvas/Lanes: \"1\""));
		Assert.True(Shows("Canvas/ScorePopups/Popup(Clone)/PopupText: \"1\""));
		Assert.True(Sounded("crossLane"));
		Assert.Null(Play.Obj("NewBest"));
		Assert.Equal(1, GameSettings.instance.bestScore);
		Assert.Equal(5, Sections().Length);

		Play.Until(() => game.lanesCrossed == 2);
		// Each crossing adds one section ahead: after 2 crossings the newest is 5, and after 7 it
		// is 10, which is special. Sections from 2 and below have been freed by then.
		Assert.Equal(5, Sections().Last().sectionNumber);
		Play.Until(() => game.lanesCrossed == 7);
		Assert.True(Sections().Last().isSpecial);
		Assert.Equal(10, Sections().Last().sectionNumber);
		Assert.True(Sections().First().sectionNumber > 2);
		Assert.Equal(7, GameSettings.instance.bestScore);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void VehiclesDriveRespawnAndWakeNearTheHero () {
		GameManager game = Run(9);
		VehicleLane lane = Sections()[0].lanes[0];
		// The vehicle furthest along its lane's direction, which is the first to reach the lane
		// end.
		BP_Vehicle first = lane.vehicleList.OrderByDescending(v => v.transform.position.x * lane.direction.x).First();
		Vector3 from = first.transform.position;
		Play.Do("swipe up");
		Assert.Equal(first.vehicleSettings.speed * 2 * Engine.frameLength, Vector3.Dot(first.transform.position - from, lane.direction), 3);
		// Waits for the "!!!" popup, which comes with the vehicle horn.
		Play.Until(() => Shows("Canvas/ScorePopups/Popup(Clone)/PopupText: \"!!!\""));
		Assert.True(Sounded("vehicleHorn"));
		foreach (BP_Vehicle v in game.vehicleRecycler.getActive.Select(g => g.GetComponent<BP_Vehicle>())) {
			// The distance counts to the nearer of the vehicle's front and rear points. Colliders
			// are on only within 5 units and audio only within 10. Distances within 0.5 of either
			// limit are not checked.
			float d = Mathf.Min(Vector3.Distance(game.player.transform.position, v.FrontPoint.position), Vector3.Distance(game.player.transform.position, v.RearPoint.position));
			if (Mathf.Abs(d - 5) > 0.5f) {
				Assert.Equal(d < 5, v.vCollider.enabled);
			}
			if (Mathf.Abs(d - 10) > 0.5f) {
				Assert.Equal(d < 10, v.vehicleAudio.enabled);
			}
		}

		// Once its rear passes the lane end, the vehicle leaves the list and is deactivated. The
		// rearmost vehicle sits off-screen on the side the lane enters from.
		Play.Until(() => !lane.vehicleList.Contains(first));
		Assert.False(first.gameObject.activeSelf);
		Assert.True(first.RearPoint.position.x * lane.direction.x > lane.endPoint.position.x * lane.direction.x);
		BP_Vehicle last = lane.vehicleList.OrderBy(v => v.transform.position.x * lane.direction.x).First();
		Assert.True(Camera.main.WorldToScreenPoint(last.FrontPoint.position).x * lane.direction.x <= (lane.direction.x > 0 ? 0 : -Screen.width));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ACoinPickedUpAddsToTheBalance () {
		GameManager game = Run(9);
		Play.Do("swipe up");
		Play.Until(() => Unibiller.GetCurrencyBalance("coins") == 1);
		// One frame at 0.0167 s lets the coin label catch up with the balance.
		Play.Do("wait 0.0167");
		Assert.True(Shows("Canvas/Coins: \"1\""));
		Assert.True(Sounded("soundCoinPickup"));
		ParticleSystem particles = ParticleManager.instance.coinParticles;
		Assert.True(particles.isPlaying);
		Assert.Equal(0, particles.transform.position.x, 3);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheMysteryBoxBurstsIntoCoins () {
		GameManager game = Run(1);
		GameObject box = PowerupManager.instance.mysteryBox;
		Play.Do("swipe up");
		Play.Until(() => game.lanesCrossed == 3);
		Assert.True(box.activeSelf);
		// Worked example: section 6 starts at z 6 × 6 = 36, and the box waits 2 units before it,
		// at 34.
		Assert.Equal(6 * 6 - 2, box.transform.position.z, 3);
		decimal coins = Unibiller.GetCurrencyBalance("coins");
		Play.Until(() => box.GetComponent<Powerup_MysteryBox>().floorCollider.enabled);
		// Once the box's floor collider turns on, 10 to 19 of its coins are active, and they reach
		// the balance within 0.1 s.
		int burst = box.transform.FindChild("Coins").Cast<Transform>().Count(c => c.gameObject.activeSelf);
		Assert.InRange(burst, 10, 19);
		Play.Do("wait 0.1");
		Assert.True(Unibiller.GetCurrencyBalance("coins") > coins);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheHeroBouncesOffWallsAndEdgesAndABounceLocksTheSwipeBackBriefly () {
		GameManager game = Run(1);
		Transform hero = game.player.transform;
		Play.Do("swipe right");
		float x = 0;
		// Tracks the furthest x until the hero starts moving back. The bounce comes at about x 12.
		Play.Until(() => { bool back = hero.position.x < x; x = Mathf.Max(x, hero.position.x); return back; });
		Assert.InRange(x, 11.8f, 12.2f);
		Assert.True(Sounded("playerDivert"));
		// A swipe right just after the bounce is ignored, and the hero keeps moving back. After
		// 0.1 s more, a swipe right turns it again.
		Play.Do("swipe right", "wait 0.0167");
		Assert.True(hero.position.x < x - 0.2f);
		Play.Do("wait 0.1", "swipe right", "wait 0.05");
		float turned = hero.position.x;
		Play.Do("wait 0.05");
		Assert.True(hero.position.x > turned);

		Play.Do("swipe down");
		float z = 0;
		// Moving back stops at the bottom edge, within 20 pixels of the screen bottom.
		Play.Until(() => { bool back = hero.position.z > z; z = Mathf.Min(z, hero.position.z); return back; });
		Assert.True(Camera.main.WorldToScreenPoint(hero.position).y < 20);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void EveryTenthSectionIsSpecialAndTheFifthBehindIsFreed () {
		GameManager game = Run(1);
		BP_Section tenth = null;
		for (int n = 1; n <= 30; n++) {
			// CrossLane is called directly. Worked example of the live range: at n = 1 it is 0..4,
			// at n = 5 it is 1..8, and at n = 10 it is 6..13.
			game.CrossLane();
			BP_Section[] live = Sections();
			// Each live section once, from four behind to three ahead; each lane ahead has vehicles in its row.
			int first = Math.Max(n - 4, 0);
			Assert.Equal(Enumerable.Range(first, Math.Max(n + 3, 4) - first + 1), live.Select(s => s.sectionNumber));
			Assert.All(live.Where(s => s.sectionNumber > n).SelectMany(s => s.lanes), l => {
				Assert.NotEmpty(l.vehicleList);
				Assert.All(l.vehicleList, v => Assert.Equal(l.transform.position.z, v.transform.position.z, 2));
			});
			Assert.All(live, s => Assert.Equal(s.sectionNumber > 0 && s.sectionNumber % 10 == 0, s.isSpecial));
			tenth = tenth ?? live.FirstOrDefault(s => s.sectionNumber == 10);
			// Section 10 appears when n reaches 7, because 7 + 3 = 10. It is freed at n = 15, when
			// the oldest live section becomes 11.
			Assert.Equal(n >= 7 && n < 15, tenth != null && tenth.gameObject.activeSelf && tenth.sectionNumber == 10);
		}
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LanesSpaceTheirVehiclesCloserFurtherOn () {
		Run(1);
		BP_Section section = Sections()[0];
		VehicleLane lane = section.lanes[0];
		// Each entry gives a section number and the minimum and maximum gap between neighbouring
		// vehicles. At section 3 the gap is 30 to 40; from 150 on it is 8 to 14.
		var bands = new[] { (3, 30f, 40f), (4, 20f, 30f), (9, 16f, 28f), (14, 12f, 25f), (50, 12f, 20f), (100, 8f, 18f), (125, 8f, 16f), (150, 8f, 14f) };
		foreach (var (number, min, max) in bands) {
			// The lane is emptied before renumbering, so OnBegin spawns a fresh row with the new
			// spacing.
			lane.DespawnVehicles();
			section.SetSectionNumber(number);
			lane.OnBegin();
			float[] xs = lane.vehicleList.Select(v => v.transform.position.x).ToArray();
			Assert.True(xs.Length > 1);
			// The list runs in descending x, so each difference is positive. 2.4 is taken off each
			// spacing before the band check.
			Assert.All(xs.Zip(xs.Skip(1), (a, b) => a - b - 2.4f), gap => Assert.InRange(gap, min - 0.001f, max + 0.001f));
		}
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ACoinComesOnAboutAQuarterOfSectionsAndAlwaysAfterSixWithout () {
		Run(1);
		Powerup_Coin coin = Sections()[1].transform.FindChild("CoinPickup").GetComponent<Powerup_Coin>();
		int without = 0, longest = 0, coins = 0;
		// lastCoin counts sections since the last coin. Each Initialize sets it to the current run
		// without a coin plus one, and it resets to 1 when a coin shows.
		SectionManager.instance.lastCoin = 1;
		for (int i = 0; i < 400; i++) {
			coin.Initialize();
			without = coin.theCoin.activeSelf ? 0 : without + 1;
			longest = Math.Max(longest, without);
			coins += coin.theCoin.activeSelf ? 1 : 0;
			Assert.Equal(coin.theCoin.activeSelf, coin.bcollider.enabled);
			Assert.Equal(without + 1, SectionManager.instance.lastCoin);
		}
		// Over 400 draws the longest run without a coin is exactly 6, so the seventh section
		// always has one. 100 to 160 coins is about a quarter.
		Assert.Equal(6, longest);
		Assert.InRange(coins, 100, 160);
		Assert.Equal(coin.theCoin.transform.localPosition.x, coin.bcollider.center.x);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheMysteryBoxComesAtSectionSixOnTheFirstPlayOnly () {
		GameManager game = Run(1);
		PowerupManager powerups = PowerupManager.instance;
		GameObject box = powerups.mysteryBox;
		// On the first play, section 6 hands out the box once. Asking again returns null.
		Assert.Null(powerups.GetPowerup(5));
		Assert.Same(box, powerups.GetPowerup(6));
		Assert.Null(powerups.GetPowerup(6));

		// After a retry there is no box at 6 or 15. Section 16 gives it just once in 200 draws.
		game.RetryGame();
		Play.Do("wait 1.2");
		Assert.Equal(2, GameSettings.instance.timesPlayed);
		Assert.Null(powerups.GetPowerup(6));
		Assert.All(Enumerable.Range(0, 200), i => Assert.Null(powerups.GetPowerup(15)));
		Assert.Equal(1, Enumerable.Range(0, 200).Count(i => powerups.GetPowerup(16) == box));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ANewBestShowsGoldOnlyAfterTheFirstGame () {
		GameManager game = Run(1);
		// In the first game, best rises to 1 without NewBest.
		game.CrossLane();
		Assert.Equal(1, GameSettings.instance.bestScore);
		Assert.Null(Play.Obj("NewBest"));

		game.RetryGame();
		Play.Do("wait 1.2");
		// Equalling best 1 is not a new best. Reaching 2 shows NewBest, plays bestLane and colours
		// the popup gold.
		game.CrossLane();
		Assert.Null(Play.Obj("NewBest"));
		Assert.True(Sounded("crossLane") && !Sounded("bestLane"));
		game.CrossLane();
		Assert.NotNull(Play.Obj("NewBest"));
		Assert.True(Sounded("bestLane"));
		Assert.True(Shows("Canvas/ScorePopups/Popup(Clone)/PopupText: \"<color=\"#FFD250FF\">2</color>\""));
		Assert.Equal(2, GameSettings.instance.bestScore);
		Assert.Empty(Engine.errors);
	}
}
