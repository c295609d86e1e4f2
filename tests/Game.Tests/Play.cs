// Shared by the tests: each starts the game from a clean world through the host, on a new save
// folder, and drives it by the host's typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play {
	public static string dataPath;

	/// <summary>Boots the game on a new save folder (or the given one) up to "Select Player".</summary>
	public static void Start (int seed = 1, string folder = null) {
		dataPath = folder ?? Directory.CreateTempSubdirectory("game-test").FullName;
		Host.Boot(dataPath, seed);
	}

	/// <summary>Runs typed commands; returns what they print.</summary>
	public static List<string> Do (params string[] commands) {
		return commands.SelectMany(Host.Execute).ToList();
	}

	/// <summary>Runs frames until done, for at most the given seconds; fails if it never is.</summary>
	public static void Until (Func<bool> done, float seconds = 15) {
		for (float t = 0; t < seconds && !done(); t += Engine.frameLength) {
			Do("wait 0.0167");
		}
		Assert.True(done());
	}

	/// <summary>Taps Play, waits for "World", then the given seconds (by default until the hero may move).</summary>
	public static GameManager ToWorld (float wait = 2.1f) {
		Do("click Play");
		Until(() => Engine.loadedScene == "World");
		Do("wait " + wait);
		return Find<GameManager>();
	}

	public static T Find<T> () where T : Object {
		return Object.FindObjectOfType<T>();
	}

	public static GameObject Obj (string name) {
		return GameObject.Find(name);
	}
}
