// The end of a run through the host's commands, then the rules it rests on: the
// reward cooldowns, the rate prompt's conditions, the share messages, the pause's resume rule and
// the death panel's figures.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays runs to their end through the Play host and checks what follows: the death panel, revives,
/// rewards, retry, going home, pause and resume, and the rate and share prompts. The static game
/// field holds the GameManager of the latest Run, which Die and Hit read, so a test must call Run
/// or Die before using it. Save reads the live GameSettings save, so a test that writes to it
/// changes what the game sees at once. A few tests call the managers directly to check their rules
/// case by case.
/// </summary>
public class EndTests {
	static GameManager game;
	static GameSaveData Save { get { return GameSettings.instance.saveData; } }
	static string Label (string name) { return Play.Obj(name).GetComponent<Text>().text; }
	static bool Shown (string name) { return Play.Obj(name) != null; }
	/// <summary>
	/// Gives the seconds from now until the stored time. It is compared with UtcNow, so a time 300
	/// s ahead gives about 300 and a past time a negative number.
	/// </summary>
	static double Cooldown (string time) { return (DateTime.Parse(time) - DateTime.UtcNow).TotalSeconds; }

	/// <summary>Boots with the save's best and plays set, taps Play and waits until the hero may move.</summary>
	static void Run (int best = 0, int played = 0) {
		Play.Start(1);
		// The best score and play count are set after the start but before ToWorld, so the run
		// about to begin uses them.
		Save.bestScore = best;
		Save.timesPlayed = played;
		game = Play.ToWorld();
	}

	/// <summary>Walks across two lanes, is hit by a vehicle in the next and waits for the death panel.</summary>
	static void Die (int best = 0, int played = 0) {
		Run(best, played);
		Play.Do("swipe up");
		// Two crossed lanes give the score of 2 that the death-panel checks expect.
		Play.Until(() => game.lanesCrossed == 2);
		Hit();
		// The first test shows the panel hidden right at the hit, so this 1.5 s wait is what lets
		// it appear.
		Play.Do("wait 1.5");
	}

	/// <summary>The walking hero steps just in front of a vehicle in the nearest lane ahead that has one.</summary>
	static void Hit () {
		Play.Do("swipe up");
		Transform hero = game.player.transform;
		// Among active lanes ahead of the hero that hold vehicles, picks the one with the smallest
		// z.
		VehicleLane lane = Engine.ActiveObjects().Select(g => g.GetComponent<VehicleLane>())
			.Where(l => l != null && l.vehicleList.Count > 0 && l.transform.position.z > hero.position.z).OrderBy(l => l.transform.position.z).First();
		// Of that lane's vehicles, takes the one nearest x = 0.
		Transform car = lane.vehicleList.OrderBy(v => Mathf.Abs(v.transform.position.x)).First().transform;
		// Puts the hero 0.8 units ahead of that vehicle along the lane's direction, at the lane's
		// z, so it is hit within the next 0.05 s.
		hero.position = new Vector3(car.position.x + lane.direction.x * 0.8f, 0, lane.transform.position.z);
		Play.Do("wait 0.05");
		Assert.True(game.player.isDead);
	}

	[Fact]
	public void AVehicleEndsTheRunOnceAndTheDeathPanelShowsItsFigures () {
		Run(1);
		Save.settings.rankings = true;
		NPBinding.GameServices.LocalUser.Authenticate(null);
		int ends = 0;
		float end = 0;
		// Counts GameEnd changes to prove the end fires only once, and keeps the moment it fired
		// for the total-time check.
		game.onGameStateChange += s => { if (s == GameManager.GameStates.GameEnd) { ends++; end = Time.time; } };
		// A pause on the way: the time walked before it counts once.
		Play.Do("swipe up", "wait 0.5");
		float start = game.beginGameTime;
		// The 3.1 s wait covers the three-second resume countdown before walking on.
		Play.Do("click Pause", "click Continue", "wait 3.1");
		Play.Until(() => game.lanesCrossed == 2);
		game.PickupCoin();
		Hit();
		Assert.Equal(0, UIManager.instance.crossedLanes.crossFadeAlpha);
		Assert.True(Camera.main.GetComponent<CameraController>().anim.GetBool("Shake"));
		Assert.True(GameMusic.instance.deathSource.isPlaying && GameMusic.instance.audioSource.mute);
		// With rankings on and the local user signed in, the score of 2 is reported to the
		// leaderboard.
		Assert.Equal(2, NPBinding.GameServices.GetBestScore("YOUR_LEADERBOARD_ID"));
		Assert.NotNull(game.DeathScreenshot);
		Assert.False(Shown("DeathPanel"));

		Play.Do("wait 1.5");
		Assert.Equal(1, ends);
		// A new best (2 over 1) is coloured gold and shows the badge, while BestScore still shows
		// the old best of 1.
		Assert.Equal("<color=\"#FFD250FF\">2</color>", Label("Score"));
		Assert.True(Shown("NewBestBadge"));
		Assert.Equal("1", Label("BestScore"));
		Assert.Equal("+" + Unibiller.GetCurrencyBalance("coins"), Label("CoinsEarned"));
		// totalTime must equal the time from beginGameTime to the end event, to three decimals.
		Assert.Equal(end - start, game.totalTime, 3);
		// The time is shown in minutes with two decimals; for example, 30 s shows as 0.50.
		Assert.Equal((game.totalTime / 60).ToString("0.00"), Label("Time"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ReviveSpendsALifeAndRespawnsBlinkingOnAClearedSection () {
		Die();
		Renderer body = game.player.playerMesh.GetComponent<Renderer>();
		// Revive spends one life, going from 5 to 4, as the Lives label also shows.
		Play.Do("click Revive");
		BP_Section section = SectionManager.instance.currentSection;
		Assert.Equal(4m, Unibiller.GetCurrencyBalance("lives"));
		Assert.Equal("4", Label("Lives"));
		// The hero is placed at the current section's respawn z, alive but hidden, and that
		// section's first lane is cleared of vehicles.
		Assert.Equal(section.respawnPoint.position.z, game.player.transform.position.z, 3);
		Assert.False(game.player.isDead || body.enabled || Shown("DeathPanel"));
		Assert.Empty(section.lanes[0].vehicleList);
		// The blink is over within 0.6 s with the body shown again. After that a swipe must move
		// the hero more than one unit.
		Play.Do("wait 0.6");
		Assert.True(body.enabled);
		Play.Do("swipe up", "wait 0.3");
		Assert.True(game.player.transform.position.z > section.respawnPoint.position.z + 1);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void WithNoLivesTheRewardRevivesOnceASessionAndTheStoreSellsLives () {
		Die();
		// Taking all 5 lives makes Revive open the no-lives panel.
		Unibiller.DebitBalance("lives", 5);
		// Offline, the free revive shows NotConnected and leaves the hero dead. Online it revives
		// and starts a 300 s cooldown.
		Play.Do("click Revive", "offline", "click FreeRevive");
		Assert.True(Shown("NotConnected") && game.player.isDead);
		Play.Do("click CloseNotConnected", "online", "click FreeRevive");
		Assert.False(game.player.isDead || Shown("NoLivesPanel") || Shown("DeathPanel"));
		Assert.InRange(Cooldown(Save.lastReviveRewardTime), 298, 300);

		// On a second death in the same session the free revive is gone, and GetLives opens the
		// store with its 10-lives item.
		Hit();
		Play.Do("wait 1.5", "click Revive");
		Assert.True(Shown("NoLivesPanel"));
		Assert.False(Shown("FreeRevive"));
		Play.Do("click GetLives");
		Assert.True(Shown("Lives10") && !Shown("NoLivesPanel"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void FreeCoinsAddFifteenAndGreyTheButtonForTheCooldown () {
		Die();
		decimal coins = Unibiller.GetCurrencyBalance("coins");
		Play.Do("click FreeCoins");
		// The reward adds 15 coins and updates the Coins label. It also starts the 300 s cooldown,
		// plays the reward animation and disables the button, and sound must not stay paused
		// afterwards.
		Assert.Equal(coins + 15, Unibiller.GetCurrencyBalance("coins"));
		Assert.Equal((coins + 15).ToString(), Label("Coins"));
		Assert.InRange(Cooldown(Save.lastRewardTime), 298, 300);
		Assert.True(UIManager.instance.panelDeath.GetComponent<UI_PanelDeath>().rewardAnim.GetBool("Play"));
		Assert.False(Play.Obj("FreeCoins").GetComponent<Button>().interactable);
		Assert.False(AudioListener.pause);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TryAgainLoadsANewRoadAndTheHeroCanMove () {
		Die();
		// The old road goes on to its special section 10.
		for (int i = 0; i < 6; i++) {
			game.CrossLane();
		}
		Play.Do("click TryAgain");
		Assert.True(Shown("RetryLoadingScreen"));
		Play.Do("wait 1.2");
		Assert.False(Shown("RetryLoadingScreen") || Shown("DeathPanel"));
		// TryAgain rebuilds the road. The lane count goes back to 0 and the play count rises to 2.
		// Five sections stand at z 0 to 24, 6 apart, numbered 0 to 4.
		Assert.Equal((0, 2, "0"), (game.lanesCrossed, Save.timesPlayed, Label("Lanes")));
		BP_Section[] road = Engine.ActiveObjects().Select(g => g.GetComponent<BP_Section>()).Where(s => s != null).ToArray();
		Assert.Equal(new[] { 0, 6, 12, 18, 24 }, road.Select(s => (int)s.transform.position.z).OrderBy(z => z));
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, road.Select(s => s.sectionNumber).OrderBy(n => n));
		// The hero starts at z -1.9, and a swipe must move it past -1.
		Assert.Equal(-1.9f, game.player.transform.position.z, 3);
		Play.Do("swipe up", "wait 0.3");
		Assert.True(game.player.transform.position.z > -1);

		// This run's time only; a revive at the new road's section 10 (made a normal one here) is on it.
		float start = game.beginGameTime;
		SectionManager.instance.specialSectionEvery = 100;
		for (int i = 0; i < 10; i++) {
			game.CrossLane();
		}
		game.player.Die();
		// Time.time minus this run's start must equal the total time at the moment of death.
		Assert.Equal(Time.time - start, game.totalTime, 3);
		Play.Do("wait 1.6", "click Revive");
		BP_Section tenth = Engine.ActiveObjects().Select(g => g.GetComponent<BP_Section>()).Single(s => s != null && s.sectionNumber == 10);
		// The revive places the hero exactly on the tenth section's respawn point and clears that
		// section's first lane.
		Assert.Equal(tenth.respawnPoint.position, game.player.transform.position);
		Assert.Empty(tenth.lanes[0].vehicleList);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void HomeGoesBackToTheMenuAtNormalTimeScale () {
		Die();
		// The road goes on until a river is live: its steps reach GameManager as the scene unloads.
		for (int i = 0; i < 300 && Play.Find<Section_StepsCreator>() == null; i++) {
			game.CrossLane();
		}
		Assert.NotNull(Play.Find<Section_StepsCreator>());
		Time.timeScale = 0; // as a frozen game would leave it
		Play.Do("click Home", "wait 0.1");
		// Home loads the Select Player scene and puts the time scale back to 1.
		Assert.Equal(("Select Player", 1f), (Engine.loadedScene, Time.timeScale));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void PauseFreezesTimeOnlyWhileMovingAndATapCountsDownToResume () {
		Run();
		// Before the first swipe, neither Pause nor a loss of focus pauses the game.
		Play.Do("click Pause", "focus lost");
		Assert.Equal((GameManager.GameStates.Active, 1f), (game.currentGameState, Time.timeScale));
		Play.Do("swipe up", "wait 0.1", "click Pause");
		Assert.Equal((GameManager.GameStates.Paused, 0f, "PAUSED"), (game.currentGameState, Time.timeScale, Label("Countdown")));
		Play.Do("click Continue");
		// Continue counts down 3, 2, 1 on the label, one second apart. After about 3 s in all the
		// game is active at scale 1 and the pause screen is fully transparent.
		Assert.Equal("3", Label("Countdown"));
		Play.Do("wait 1.05");
		Assert.Equal("2", Label("Countdown"));
		Play.Do("wait 2.05");
		Assert.Equal((GameManager.GameStates.Active, 1f), (game.currentGameState, Time.timeScale));
		Assert.Equal(0, Play.Find<Game_OnSuspend>().GetComponent<CanvasGroup>().alpha);
		// Losing focus while moving pauses the game with the PAUSED label.
		Play.Do("focus lost");
		Assert.Equal((GameManager.GameStates.Paused, "PAUSED"), (game.currentGameState, Label("Countdown")));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheTenthPlayAsksForARatingAndSavesTheChoice () {
		// With 9 earlier plays this run is the tenth, and the rate dialog shows 0.6 s after the
		// death panel.
		Die(0, 9);
		Play.Do("wait 0.6");
		Assert.Equal(new[] { "Rate it now", "Remind me later", "No, thanks" }, NPBinding.UI.PendingDialog.Buttons);
		Play.Do("answer Rate it now");
		// Rating opens the store page, and the saved choice is rated with play 10 as the last
		// shown.
		Assert.Contains("URL opened: market://details?id=com.belnoto.roadrun2.android", Engine.reports);
		Play.Start(1, Play.dataPath);
		Assert.Equal(("rated", 10), (Save.rateMe.type, Save.rateMe.lastShown));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ShareSendsTheScoreMessageWithSoundMutedWhileOpen () {
		Die(1);
		// Sharing a new best of 2 over 1 sends the new-best text with a screenshot. Sound stays
		// paused until the share sheet closes.
		Play.Do("click Share");
		Assert.Equal("2! My new best score in Road Run 2. Can you beat me? #roadrun2", NPBinding.Sharing.PendingShare.Text);
		Assert.NotNull(NPBinding.Sharing.PendingShare.Image);
		Assert.True(AudioListener.pause);
		Play.Do("answer closed");
		Assert.False(AudioListener.pause);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void RewardsWaitForTheirCooldownAndTheReviveRewardComesOnceASession () {
		Run();
		AdManager ads = AdManager.instance;
		UI_PanelNoLives noLives = UIManager.instance.panelDeath.GetComponent<UI_PanelDeath>().uiNoLives.GetComponent<UI_PanelNoLives>();
		// With both reward times 5 s in the past, both rewards are ready and the revive percentage
		// is 0.
		Save.lastRewardTime = Save.lastReviveRewardTime = DateTime.UtcNow.AddSeconds(-5).ToString();
		Assert.True(ads.rewardIsReady && ads.reviveRewardIsReady);
		Assert.Equal(0, ads.reviveRewardPercentage);
		// A time 600 s ahead gives 1, so the value is capped. A time 150 s ahead gives about 0.5,
		// which puts the full cooldown at 300 s.
		Save.lastReviveRewardTime = DateTime.UtcNow.AddSeconds(600).ToString();
		Assert.Equal(1, ads.reviveRewardPercentage);
		Save.lastRewardTime = Save.lastReviveRewardTime = DateTime.UtcNow.AddSeconds(150).ToString();
		Assert.False(ads.rewardIsReady || ads.reviveRewardIsReady);
		Assert.InRange(ads.reviveRewardPercentage, 0.49f, 0.5f);

		// The no-lives panel greys its reward button with the time left, and hides it once used.
		Assert.False(ads.reviveRewardWasUsedThisSession);
		noLives.gameObject.SetActive(true);
		Assert.True(noLives.revivePlayerRewardButton.gameObject.activeSelf);
		Assert.False(noLives.revivePlayerRewardButton.interactable);
		// The fill shows the half of the cooldown that remains.
		Assert.InRange(noLives.fillImage.fillAmount, 0.5f, 0.51f);
		noLives.gameObject.SetActive(false);
		// Marking the revive reward as used in this play hides its button the next time the panel
		// opens.
		Save.lastReviveRewardSession = Save.timesPlayed;
		Assert.True(ads.reviveRewardWasUsedThisSession);
		noLives.gameObject.SetActive(true);
		Assert.False(noLives.revivePlayerRewardButton.gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheRatePromptFollowsThePlayCountTheSavedChoiceAndTheVersion () {
		Run();
		// Each case holds the play count, the saved choice, the play it was last shown, the
		// running version and the answer to give, or null where no dialog may show. The save's own
		// version is always 1.0. For example, 10 plays on initial asks; later at 10 waits until
		// 30; no blocks until the version becomes 1.1; rated never asks.
		var cases = new[] {
			(9, "initial", 0, "1.0", null), (10, "initial", 0, "1.0", "Remind me later"),
			(20, "later", 10, "1.0", null), (30, "later", 10, "1.0", "No, thanks"),
			(30, "no", 10, "1.0", null), (30, "no", 10, "1.1", "Remind me later"), (30, "rated", 10, "1.1", null),
		};
		foreach (var (played, type, shown, version, answer) in cases) {
			Save.timesPlayed = played;
			Save.rateMe = new RateMeData { type = type, lastShown = shown, gameVersion = "1.0" };
			NPBinding.Utility.BundleVersion = version;
			Assert.Equal(answer != null, RateMe.instance.ShowRateMe());
			Assert.Equal(answer != null, NPBinding.UI.PendingDialog != null);
			if (answer != null) {
				Play.Do("answer " + answer);
				// No, thanks saves no and Remind me later saves later, each with the current play
				// count as the last shown.
				Assert.Equal((answer == "No, thanks" ? "no" : "later", played), (Save.rateMe.type, Save.rateMe.lastShown));
			}
		}
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheShareMessageFollowsTheScoreAndTheBest () {
		Play.Start();
		ShareManager share = new GameObject("Share").AddComponent<ShareManager>();
		// Score 0 on a best of 0 gives the try-again message, 7 over a best of 5 the new-best one,
		// and 5 equal to the best the plain one.
		Assert.Equal("Woops! I didn't make it far in Road Run 2. How far can you get? #roadrun2", share.GetShareMessage(0, 0));
		Assert.Equal("7! My new best score in Road Run 2. Can you beat me? #roadrun2", share.GetShareMessage(7, 5));
		Assert.Equal("I scored 5 in Road Run 2! My best score is 5. Can you beat me? #roadrun2", share.GetShareMessage(5, 5));
	}

	[Fact]
	public void ResumeComesOnlyFromTheUntouchedPausedScreenAndCountsOnRealTime () {
		Run();
		Game_OnSuspend pause = Play.Find<Game_OnSuspend>();
		Play.Do("swipe up", "wait 0.1", "click Pause", "click Continue");
		float time = Time.time;
		pause.ResumeGame(); // a second tap during the countdown starts no second one
		Play.Do("wait 1.05");
		Assert.Equal("2", pause.countdown.text);
		// Time.time has not moved during the countdown: the game stays frozen while the countdown
		// runs on real time.
		Assert.Equal(time, Time.time);

		// Focus lost during the countdown pauses again and stops it.
		Play.Do("focus lost", "wait 3.1");
		Assert.Equal((GameManager.GameStates.Paused, "PAUSED"), (game.currentGameState, pause.countdown.text));
		Play.Do("click Continue", "wait 3.1");
		Assert.Equal(GameManager.GameStates.Active, game.currentGameState);
		Assert.True(Time.time > time);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheDeathPanelShowsAPlainScoreAndNoPlusWithoutANewBestOrCoins () {
		Die(5);
		// A score of 2 under a best of 5 with no coin picked shows plain numbers, with no gold, no
		// plus sign and no badge.
		Assert.Equal(("2", "5", "0"), (Label("Score"), Label("BestScore"), Label("CoinsEarned")));
		Assert.True(Play.Obj("ScoreTitle").GetComponent<Text>().enabled);
		Assert.False(Shown("NewBestBadge"));
		Assert.Empty(Engine.errors);
	}
}
