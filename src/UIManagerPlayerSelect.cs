/*
 * Opens the player-select menu windows, starts play, and runs first-launch setup once GameSettings
 * data is available. If the data is already loaded in Awake it is handled at once; otherwise the
 * code waits for the onDataloaded event.
 */
using UnityEngine;

public class UIManagerPlayerSelect : MonoBehaviour {

	public GameObject StoreWindow, settingsWindow, gameCenterWindow;
	public delegate void LoadLevelHandler();
	public LoadLevelHandler onLoadLevelHandler;
	public GameObject loadPlayScreen;

	private static UIManagerPlayerSelect _instance;
	public static UIManagerPlayerSelect instance {
		get {
			if(_instance == null)
				_instance = FindObjectOfType<UIManagerPlayerSelect>();
			return _instance;
		}
	}

	private void Awake () {
		if(GameSettings.instance.initialized){
			OnDataLoaded(GameSettings.instance.saveData);
		}else{
			GameSettings.instance.onDataloaded += OnDataLoaded;
		}
	}
	
	public void OpenStore () {
		if(StoreWindow != null){
			StoreWindow.SetActive(true);
		}
	}
	
	public void OpenSettings () {
		if(settingsWindow != null)
			settingsWindow.SetActive(true);
	}
	
	public void OnPlay () {
		// Listeners run before the load screen is shown.
		if(onLoadLevelHandler != null)
			onLoadLevelHandler();

		if(loadPlayScreen != null)
			loadPlayScreen.SetActive(true);
	}
	
	public void OpenGameCenterEnableWindow () {
		if(gameCenterWindow){
			gameCenterWindow.SetActive(true);
		}
	}

	private void OnDataLoaded (GameSaveData data) {
		// On the first start with zero lives, five starting lives are credited through
		// StoreManager.
		if(data.timesStarted == 1 && StoreManager.instance.currentLives == 0)
			StoreManager.instance.InitialCredits();

		// The game center window opens only on the first start, before any game has been played.
		if(data.timesStarted == 1 && data.timesPlayed == 0 && gameCenterWindow != null)
			gameCenterWindow.SetActive(true);
	}
}
