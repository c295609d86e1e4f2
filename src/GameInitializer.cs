/*
 * Survives scene loads, copies the bundled savedata text resource to persistent storage only when
 * no copy exists yet, and initialises network connectivity. In Start it initialises billing and
 * loads the Select Player scene. The hero skips vehicle collider and audio updates when no
 * GameInitializer exists.
 */
using UnityEngine;
using System.IO;
using Unibill;

public class GameInitializer : MonoBehaviour {

	public bool doneUni;
	public bool doneGamecenter;
	public bool doneLoading;


	void Awake () {
		DontDestroyOnLoad(gameObject);
		
		if (!File.Exists (Application.persistentDataPath+"/savedata.lol")) {
			string data = (Resources.Load ("savedata") as TextAsset).text;
			
			File.WriteAllText (Application.persistentDataPath+"/savedata.lol",data);
		}
		
		NPBinding.NetworkConnectivity.Initialise ();
	}
	
	// Use this for initialization
	void Start () {
		Unibiller.onBillerReady += OnBillerReady;
		Unibiller.Initialise();
		
		Application.LoadLevel("Select Player");
	}
	
	void OnBillerReady (UnibillState state) {
	}
	
}
