// The scenes, built by name when the scripts load them; "Boot" is the first, with the objects
// whose code keeps them across scenes.
using UnityEngine;
using UnityEngine.Audio;

static partial class Scenes {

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
		GameObject audioObject = Make.Prefab("AudioObject");
		audioObject.AddComponent<AudioSource>();
		audioObject.AddComponent<AudioObject>();
		sound.audioPrefab = new[] { audioObject };
		sound.audioMixer = new AudioMixer { name = "Mixer" };
		sound.menuSnapshot = new AudioMixerSnapshot(sound.audioMixer, "Menu");
		sound.gameSnapshot = new AudioMixerSnapshot(sound.audioMixer, "Game");
		sound.mutefxSnapshot = new AudioMixerSnapshot(sound.audioMixer, "MuteFx");
		sound.fullMuteSnapshot = new AudioMixerSnapshot(sound.audioMixer, "FullMute");
		Make.Clips(sound);

		Make.Obj<LeaderboardManager>("LeaderboardManager");
	}
}
