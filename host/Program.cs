// The start: plays the Unity player's part. It builds the scenes when the scripts load them, runs
// the frames, and feeds typed commands as the user's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public static class Host {
	public const string Commands = @"Commands:
  wait SECONDS                    run the game for that long
  swipe left|right|up|down        a swipe on the screen
  click NAME                      tap a button, toggle or object (name or path, as 'screen' shows)
  press NAME / release NAME       pointer down / up on an element
  toggle NAME on|off              set a toggle
  focus lost|regained             the app loses focus and pauses, or comes back
  offline / online                network connectivity
  answer BUTTON                   answer the open dialog (or: answer shared|closed for the share sheet)
  framelength SECONDS             length of each frame from now on (default 0.0167)
  screen                          print the scene, game state, balances and the active UI
  quit";

	/// <summary>
	/// Positional arguments: save folder, seed, then screen size as WIDTHxHEIGHT. A missing one
	/// keeps its default: a save folder under the working directory, the tick count as seed, or the
	/// Screen sizes already set.
	/// </summary>
	public static void Main (string[] args) {
		string dataPath = args.Length > 0 ? args[0] : System.IO.Path.Combine(Directory.GetCurrentDirectory(), "save");
		int seed = args.Length > 1 ? int.Parse(args[1]) : Environment.TickCount;
		if (args.Length > 2) {
			// For example '800x480' splits into 800 and 480. The size is set before Boot, so every
			// scene and camera calculation sees it.
			string[] size = args[2].Split('x');
			UnityEngine.Screen.width = int.Parse(size[0]);
			UnityEngine.Screen.height = int.Parse(size[1]);
		}
		Engine.onReport = m => Console.WriteLine("  > " + m);
		Console.WriteLine("Save folder: " + System.IO.Path.GetFullPath(dataPath) + ", seed " + seed + ", screen " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height);
		Boot(dataPath, seed);
		Console.WriteLine(Commands);
		string line;
		// Input ends on the quit command, on Application.Quit from a script (both set
		// Engine.quit), or at end of input, so a piped command file stops by itself.
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			// Blank lines are skipped rather than answered with the unknown-command help.
			if (line.Trim().Length > 0) {
				foreach (string output in Execute(line)) {
					Console.WriteLine(output);
				}
			}
		}
	}

	/// <summary>
	/// A new start from a clean world: the save folder, the random seed, the boot scene, then the
	/// frames until the first scene the scripts load has started.
	/// </summary>
	public static void Boot (string dataPath, int seed) {
		// Engine state goes first, so the previous world's objects are marked destroyed before the
		// other singletons are cleared.
		Engine.Reset();
		Unibiller.Reset();
		NPBinding.Reset();
		// Runs with the same seed get the same sequence from UnityEngine.Random.
		UnityEngine.Random.InitState(seed);
		// Set before the scene loads, so scripts reading saves in Awake see this folder; the
		// setter also creates it.
		Application.persistentDataPath = dataPath;
		// LoadScene calls sceneBuilder, so it must be in place before the first load.
		Engine.sceneBuilder = Scenes.Build;
		Engine.LoadScene("Boot");
		// A script's level load only takes effect at the end of a frame, so frames run until that
		// load has replaced Boot.
		while (Engine.loadedScene == "Boot") {
			Engine.Frame();
		}
		// One more frame is needed because Start is sent at the beginning of a frame, and the new
		// scene only arrived at the end of the last one.
		Engine.Frame();
	}

	/// <summary>Runs one typed command; returns what it prints.</summary>
	public static List<string> Execute (string line) {
		List<string> output = new List<string>();
		// Splits into the command and the rest, so names with spaces survive: 'click Main Camera'
		// gives 'click' and 'Main Camera'.
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		try {
			switch (words[0]) {
			case "wait":
				// Invariant culture lets '0.5' parse in any locale. At the default frame length,
				// 'wait 1' runs 60 frames, because Run stops half a frame short of the target.
				Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "swipe":
				Swipe(arg);
				break;
			case "click":
				Engine.Click(Find(arg));
				// A frame after each input lets its effects, such as Start, deferred destruction
				// and scene loads, happen before the next command.
				Engine.Frame();
				break;
			case "press":
			case "release":
				// Raises only that pointer event, without the button or toggle handling that a
				// click gives.
				Find(arg).GetComponent<EventTrigger>().Raise(words[0] == "press" ? EventTriggerType.PointerDown : EventTriggerType.PointerUp);
				Engine.Frame();
				break;
			case "toggle":
				string[] t = arg.Split(' ');
				// The last word is the state and the rest is the name: 'toggle Low Quality off'
				// finds 'Low Quality' and sets it false. Any word but 'on' means off.
				Find(string.Join(" ", t.Take(t.Length - 1))).GetComponent<Toggle>().isOn = t.Last() == "on";
				Engine.Frame();
				break;
			case "focus":
				// Lost sends OnApplicationFocus(false) then OnApplicationPause(true); regained
				// sends true then false. Any word but 'regained' counts as lost.
				Engine.SendToAll("OnApplicationFocus", arg == "regained");
				Engine.SendToAll("OnApplicationPause", arg != "regained");
				Engine.Frame();
				break;
			case "offline":
			case "online":
				// Only the flag changes and no frame runs, so scripts see the new state on their
				// next frame.
				NPBinding.NetworkConnectivity.IsConnected = words[0] == "online";
				break;
			case "answer":
				// An open dialog takes the answer first. Only without one does it go to the share
				// sheet, where 'shared' completes and any other word closes.
				if (NPBinding.UI.PendingDialog != null) {
					NPBinding.UI.Answer(arg);
				} else {
					NPBinding.Sharing.Close(arg == "shared" ? eShareResult.COMPLETED : eShareResult.CLOSED);
				}
				Engine.Frame();
				break;
			case "framelength":
				Engine.frameLength = float.Parse(arg, CultureInfo.InvariantCulture);
				break;
			case "screen":
				output.AddRange(Screen());
				break;
			case "quit":
				Engine.quit = true;
				break;
			default:
				output.Add("Unknown command. " + Commands);
				break;
			}
		} catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidOperationException || e is NullReferenceException) {
			output.Add("Cannot do that: " + e.Message);
		}
		return output;
	}

	static GameObject Find (string name) {
		// Accepts a name or a slash path as Screen prints it. A miss becomes an ArgumentException,
		// which Execute reports.
		GameObject go = GameObject.Find(name);
		if (go == null) {
			throw new ArgumentException("nothing active is named " + name);
		}
		return go;
	}

	/// <summary>A finger down at the centre of the screen, then up 200 pixels away, one frame each.</summary>
	static void Swipe (string direction) {
		// Uses integer halves: at 1280x720 the finger starts at (640, 360), and 'swipe left' lifts
		// it at (440, 360).
		Vector2 from = new Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2);
		// Up is positive y, since screen coordinates grow upward.
		Vector2 delta = direction == "left" ? new Vector2(-200, 0) : direction == "right" ? new Vector2(200, 0)
			: direction == "up" ? new Vector2(0, 200) : direction == "down" ? new Vector2(0, -200) : throw new ArgumentException("swipe left, right, up or down");
		Engine.touches.Add(new Touch(TouchPhase.Began, from));
		Engine.Frame();
		// Replaces the Began touch with its end, with no Moved phase in between.
		Engine.touches[0] = new Touch(TouchPhase.Ended, from + delta);
		Engine.Frame();
		// Cleared so that later frames see no finger.
		Engine.touches.Clear();
	}

	/// <summary>The scene, the state of play, the balances, then every active UI element with its text or state.</summary>
	public static List<string> Screen () {
		List<string> lines = new List<string>();
		// The camera part appears only while a main camera exists.
		string state = "scene " + Engine.loadedScene + ", time scale " + Time.timeScale + (Camera.main != null ? ", camera at " + Camera.main.transform.position : "");
		GameManager gm = UnityEngine.Object.FindObjectOfType<GameManager>();
		if (gm != null) {
			// Picks the first section in hierarchy order whose number equals lanesCrossed; with 3
			// lanes crossed it is the active section numbered 3.
			BP_Section section = Engine.ActiveObjects().Select(go => go.GetComponent<BP_Section>()).FirstOrDefault(b => b != null && b.sectionNumber == gm.lanesCrossed);
			state += ", game " + gm.currentGameState + ", lanes " + gm.lanesCrossed + (section != null ? " (on " + section.name + ")" : "") + ", hero " + gm.player.currentPlayerState + (gm.player.isDead ? " (dead)" : "");
		}
		lines.Add(state);
		GameSettings gs = GameSettings.instance;
		// The settings part waits until GameSettings is initialized, so early screens show only
		// balances and sign-in.
		lines.Add("coins " + Unibiller.GetCurrencyBalance("coins") + ", lives " + Unibiller.GetCurrencyBalance("lives")
			+ (gs != null && gs.initialized ? ", best " + gs.bestScore + ", played " + gs.timesPlayed + ", character " + gs.saveData.selectedCharacter : "")
			+ ", game services " + (NPBinding.GameServices.LocalUser.IsAuthenticated ? "signed in" : "signed out")
			+ (AudioListener.pause ? ", sound paused" : ""));
		SoundManager sound = SoundManager.instance;
		// The mix line appears only once a snapshot is current.
		if (sound != null && sound.audioMixer.currentSnapshot != null) {
			GameMusic music = GameMusic.instance;
			// The death source wins over the main one, and a muted main source counts as off.
			// 'sounds' lists the active children of the sound manager, or 'none'.
			lines.Add("mix " + sound.audioMixer.currentSnapshot.name + (music == null ? "" : ", music " + (music.deathSource != null && music.deathSource.isPlaying ? "death"
				: music.audioSource.isPlaying && !music.audioSource.mute ? "on" : "off")) + ", sounds " + string.Join(" ", sound.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).DefaultIfEmpty("none")));
		}
		foreach (GameObject go in Engine.ActiveObjects()) {
			// Only UI objects with a parent are listed, so root canvases are skipped.
			if (!(go.transform is RectTransform) || go.transform.parent == null) {
				continue;
			}
			Text text = go.GetComponent<Text>();
			Button button = go.GetComponent<Button>();
			Toggle toggle = go.GetComponent<Toggle>();
			// Text wins: an element with its own enabled, non-empty Text is shown as text even if
			// it is also a button.
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) {
				lines.Add("  " + Path(go) + ": \"" + text.text + "\"");
			} else if (button != null) {
				// Greyed means the button is not interactable or is disabled.
				lines.Add("  " + Path(go) + " [button" + (button.interactable && button.enabled ? "" : ", greyed") + "]");
			} else if (toggle != null) {
				lines.Add("  " + Path(go) + " [toggle " + (toggle.isOn ? "on" : "off") + "]");
			}
		}
		return lines;
	}

	static string Path (GameObject go) {
		// Builds the slash path that Find accepts, for example Canvas/SettingsWindow/Music.
		return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}
}
