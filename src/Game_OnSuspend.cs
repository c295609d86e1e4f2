/*
 * Pauses the game when the app loses focus, is suspended or the pause button is pressed, but only
 * while the player is Moving. Entering Paused freezes time, shows the overlay with "PAUSED" and
 * mutes audio through a snapshot. ResumeGame runs a 3-2-1 countdown in real time, because
 * timeScale is 0, then restores time, hides the overlay and sets the state Active. resetCountdown
 * set by a new pause cancels a countdown already running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Game_OnSuspend : MonoBehaviour {

	public Text countdown;
	public Text tapToContinue;
	
	CanvasGroup canvasGroup;

	bool resetCountdown;
	int count;
	
	void Awake () {
		canvasGroup = GetComponent<CanvasGroup>();
	}
	
	// Use this for initialization
	void Start () {
		GameManager.instance.onGameStateChange += onGameStateChange;
	}
	
	void onGameStateChange (GameManager.GameStates state) {
		if(state == GameManager.GameStates.Paused) {
			PauseGame();
			// Pausing mutes immediately; any other state fades back to the game snapshot over one
			// second.
			SoundManager.instance.TransitionToSnapshot(SoundManager.instance.fullMuteSnapshot, 0f);
		}
		else {
			SoundManager.instance.TransitionToSnapshot(SoundManager.instance.gameSnapshot, 1f);
		}
	}
		
	
	void OnApplicationFocus(bool activeApplication) {
		if (!activeApplication) {
			if(GameManager.instance.player.currentPlayerState == BP_Hero.PlayerStates.Static) {
				return;
			}
			
			resetCountdown = true;
			GameManager.instance.SetGameState(GameManager.GameStates.Paused);
		}
	}

	void OnApplicationPause(bool inactiveApplication) {
		if(inactiveApplication) 
		{
			if(GameManager.instance.player.currentPlayerState == BP_Hero.PlayerStates.Static) {
				return;
			}
			
			resetCountdown = true;
			GameManager.instance.SetGameState(GameManager.GameStates.Paused);
		}

	}
	
	void PauseGame () {
		// Ignored unless the game manager has actually entered Paused.
		if(GameManager.instance.currentGameState != GameManager.GameStates.Paused) {
			return;
		}
		
		
		if(tapToContinue != null) {
			tapToContinue.gameObject.SetActive(true);
		}

		resetCountdown = true;
		count = 3;
		Time.timeScale = 0f;
		countdown.text = "PAUSED";
		
		canvasGroup.alpha = 1f;
		canvasGroup.blocksRaycasts = true;
		canvasGroup.interactable = true;
		transform.SetAsLastSibling();
	}
	
	public void onPushPause () {
		if(GameManager.instance.player.currentPlayerState == BP_Hero.PlayerStates.Static) {
			return;
		}
		
		resetCountdown = true;
		GameManager.instance.SetGameState(GameManager.GameStates.Paused);
	}
	
	public void ResumeGame() {
		// Resuming is allowed only from the fresh paused display; once counting starts, count
		// drops below 3, so repeated taps are ignored.
		if(count != 3 || !isPaused || countdown.text != "PAUSED") {
			return;
		}
		
		resetCountdown = false;
		StopAllCoroutines();
		StartCoroutine(StartCountdown());
	}
	
	bool isPaused {
		get {
			return GameManager.instance.currentGameState == GameManager.GameStates.Paused;
		}
	}
	
	bool isCounting {
		get {
			return count > 0;
		}
	}
	
	
	IEnumerator StartCountdown() {
		while (count >= 0) {
			
			if(resetCountdown) {
				resetCountdown = false;
				break;
			}
				
			
			if(count <= 0)
			{
				Time.timeScale = 1f;
				canvasGroup.alpha = 0f;
				canvasGroup.blocksRaycasts = false;
				canvasGroup.interactable = false;
				GameManager.instance.SetGameState(GameManager.GameStates.Active);
				
				break;
			}
			
			if(tapToContinue != null) {
				tapToContinue.gameObject.SetActive(false);
			}
				
			countdown.text = count.ToString();
			// Fades the overlay per step: count 3 gives 0.999, 2 gives 0.666, and 1 gives 0.166.
			canvasGroup.alpha = 1.166f - 0.5f / count;
			
			--count;
			
			// Waits in real time, since scaled time is frozen while paused.
			yield return StartCoroutine(WaitForRealTime(1));
		}
	}
	
	// Use yield WaitForRealTime (5);
	// to wait for five real time seconds.
	public static IEnumerator WaitForRealTime( float delay )
	{ 
	    // Yields each frame until delay real seconds pass; the outer loop runs only once.
	    while( true ) { 
	        float pauseEndTime = Time.realtimeSinceStartup + delay;
	        
	        while( Time.realtimeSinceStartup < pauseEndTime ) { 
	            yield return 0; 
	        }
	        
	        break;
	    }
	}
}
