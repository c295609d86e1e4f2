// Across the game through the host's commands: low performance, sound, the close prompt
// and the buttons.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives whole sessions through the Play host, giving it text commands and then reading engine
/// state, the pooled sound objects and the reported errors. Each test begins with Play.Start. The
/// tests that pass Play.dataPath start a second time on the saved data to check what was kept.
/// Every test ends by requiring that no engine error was logged.
/// </summary>
public class AcrossTests {

	/// <summary>
	/// Starts with the seed, and with the save folder when one is given, and returns the
	/// GameManager that Play.ToWorld gives.
	/// </summary>
	static GameManager Run (int seed, string folder = null) {
		Play.Start(seed, folder);
		return Play.ToWorld();
	}

	static AudioSource[] Pool () {
		// Reads the pool as the AudioSource of each direct child of the SoundManager object, in
		// child order. Cast is needed because Transform enumerates its children without a type.
		return SoundManager.instance.transform.Cast<Transform>().Select(t => t.GetComponent<AudioSource>()).ToArray();
	}

	/// <summary>The pooled sources playing the clip.</summary>
	static AudioSource[] Sounding (string clip) {
		// A source counts only while its object is active and it is playing, so a finished sound
		// drops out even though its object keeps the name.
		return Pool().Where(s => s.name == clip && s.gameObject.activeSelf && s.isPlaying).ToArray();
	}

	static bool Shows (string line) {
		// The screen dump puts two spaces before each element, so a line such as "
		// Canvas/LowPerformance/LowQuality [button]" matches the start of a whole entry.
		return Play.Do("screen").Contains("  " + line);
	}

	[Fact]
	public void SlowFramesOfferLowQualityWhichIsSavedAndThenNotOfferedAgain () {
		GameManager game = Run(1);
		// Frames of 0.05 s make 20 frames a second, and holding that for 9 s is what brings up the
		// offer.
		Play.Do("framelength 0.05", "wait 9");
		Assert.True(Shows("Canvas/LowPerformance/LowQuality [button]"));
		Play.Do("click LowQuality");
		SettingsManager settings = SettingsManager.instance;
		Assert.Null(Play.Obj("LowPerformance"));
		Assert.Equal(LightShadows.None, settings.primaryLight.shadows);
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.False(settings.secondaryLight.enabled);
		Assert.True(settings.playerProjector.gameObject.activeSelf);
		Assert.All(game.vehicleRecycler.getActive, v => Assert.True(v.GetComponent<BP_Vehicle>().vehicleShadow.activeSelf));
		Assert.True(GameSettings.instance.saveData.settings.lowQuality);

		// A second start on the saved folder must load low quality already on, and the same slow
		// frames then must not offer it again.
		Run(1, Play.dataPath);
		Assert.Equal(LightShadows.None, SettingsManager.instance.primaryLight.shadows);
		Play.Do("framelength 0.05", "wait 9");
		Assert.Null(Play.Obj("LowPerformance"));
		// A scene with no fill light or projector still switches and saves.
		GameSettings.instance.SetLowQuality(false);
		SettingsManager.instance.secondaryLight = null;
		SettingsManager.instance.playerProjector = null;
		SettingsManager.instance.ChangeToLowQuality();
		Assert.True(GameSettings.instance.saveData.settings.lowQuality);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void FivePooledSoundsSnapshotsByStateAndDeathMusic () {
		GameManager game = Run(9);
		// Five pooled sources carry an AudioObject. The later count of five children shows that
		// played sounds go back to the pool rather than adding objects.
		Assert.Equal(5, Pool().Count(s => s.GetComponent<AudioObject>() != null));
		Assert.Equal("Game", SoundManager.instance.audioMixer.currentSnapshot.name);
		Play.Do("swipe up", "wait 0.3");
		AudioSource step = Sounding("playerFootstep").Last();
		Assert.InRange(step.pitch, 0.8f, 1.2f);
		// The player's footstep plays flat (blend 0) at the origin, while the coin bump below
		// plays in 3D at its own place with a 25-unit range.
		Assert.Equal(0, step.spatialBlend);
		Assert.Equal(Vector3.zero, step.transform.position);
		Assert.Equal(1, Sounding("playerDirection").Single().pitch);

		Play.Do("focus lost");
		Assert.Equal("FullMute", SoundManager.instance.audioMixer.currentSnapshot.name);
		// Continue resumes only after a countdown, hence the 3.5 s wait before the Game snapshot
		// comes back.
		Play.Do("click Continue", "wait 3.5");
		Assert.Equal("Game", SoundManager.instance.audioMixer.currentSnapshot.name);

		Play.Until(() => Sounding("coinBump").Any());
		AudioSource bump = Sounding("coinBump")[0];
		Assert.Equal(1, bump.spatialBlend);
		Assert.Equal(25, bump.maxDistance);
		Assert.NotEqual(Vector3.zero, bump.transform.position);
		Play.Do("wait 0.1");
		Assert.Equal(5, SoundManager.instance.transform.childCount);

		AudioSource music = GameMusic.instance.audioSource;
		Play.Until(() => game.player.isDead);
		// Death mutes the music while the death sound plays. After 3.1 s the music is back and no
		// pooled source is still active.
		Assert.True(music.mute && GameMusic.instance.deathSource.isPlaying);
		Play.Do("wait 3.1");
		Assert.False(music.mute);
		Assert.DoesNotContain(Pool(), s => s.gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ClosePromptFreezesTimeAndSoundUntilCancelledAndCloseQuits () {
		Play.Start();
		Play.Do("wait 0.5", "click Exit");
		Assert.True(Shows("Canvas/ClosePrompt(Clone)/ClosePromptText: \"Close the game?\""));
		// Time and sound both freeze while the prompt is open. Back must restore a time scale of 1
		// and unpause sound, and the prompt must be gone.
		Assert.True(Time.timeScale == 0 && AudioListener.pause);
		Play.Do("click Back");
		Assert.True(Time.timeScale == 1 && !AudioListener.pause);
		Assert.Null(Play.Obj("ClosePrompt(Clone)"));

		Play.Do("click Exit");
		Assert.True(Time.timeScale == 0 && AudioListener.pause);
		Play.Do("click Close");
		Assert.True(Engine.quit);
		Assert.Contains("Application quit", Engine.reports);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void PushButtonsSinkTheirLabelsClicksSoundAndTapElementsHover () {
		Play.Start();
		Play.Do("wait 0.5");
		Transform label = Play.Obj("StoreLabel").transform;
		Play.Do("press Store");
		// Pressing Store sinks its label by 3 units and releasing brings it back. The third
		// argument is the number of decimals compared.
		Assert.Equal(-3, label.localPosition.y, 3);
		Play.Do("release Store");
		Assert.Equal(0, label.localPosition.y, 3);

		Text play = Play.Obj("Play").GetComponent<Text>();
		// The label's own colour is kept so the test can check that release returns to it after
		// the white pressed colour.
		Color gold = play.color;
		Play.Do("press Play");
		Assert.Equal(Color.white, play.color);
		Play.Do("release Play");
		Assert.Equal(gold, play.color);
		Assert.NotEmpty(Sounding("buttonClick"));

		// After a second the first click sound has finished, so the Settings click must start a
		// new one.
		Play.Do("wait 1");
		Assert.Empty(Sounding("buttonClick"));
		Play.Do("click Settings");
		Assert.NotEmpty(Sounding("buttonClick"));
		Assert.NotNull(Play.Obj("SettingsWindow"));
		Assert.Empty(Engine.errors);
	}
}
