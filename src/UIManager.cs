/*
 * Drives the in-game HUD from events: lanes crossed, coin pickups, store balance changes, game
 * state changes and retries. Subscriptions are made in OnEnable and removed in OnDisable, so
 * GameManager and StoreManager must be findable whenever this component is enabled or disabled. On
 * GameEnd, the lane, best, lives and pause elements fade out over two seconds and fade back in
 * over one on Active. The coin text never fades.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class UIManager : MonoBehaviour {

	public Text crossedLanes;
	public Text coins;
	public Text bestScore;
	public Text uiLives;
	public Text newBestText;
	public Image PauseIcon, livesIcon;

	public GameObject uiRetryGameLoadScreen;
	public GameObject notConnectedScreen;
	public GameObject panelDeath;
	public GameObject newBest;
	public GameObject tutorialPanel;
	
	public Animator coinsAnimator;

	private static UIManager _instance;

	public static UIManager instance {
		get {
			if(_instance == null)
				_instance = GameObject.FindObjectOfType<UIManager>();
			return _instance;
		}
	}
	
	private void OnEnable () {
		GameManager.instance.onCrossedLane += UpdateLanes;
		GameManager.instance.onPickedupCoin += UpdateCoins;
		StoreManager.instance.onBalanceChanged += OnBalanceChanged;
		
		GameManager.instance.onGameStateChange += OnGameStateChange;
		GameManager.instance.onRetryGame += OnRetryGame;

		// Balances are shown at once rather than waiting for the first onBalanceChanged. The int
		// casts drop any fractional part before the values widen back to decimal.
		OnBalanceChanged((int)Unibiller.GetCurrencyBalance("coins"), (int)Unibiller.GetCurrencyBalance("lives"));

		// The tutorial panel opens only on the first play of the session.
		if(GameManager.instance.timesPlayedThisSession == 0){
			tutorialPanel.SetActive(true);
		}
	}
	
	private void OnDisable () {
		GameManager.instance.onCrossedLane -= UpdateLanes;
		GameManager.instance.onPickedupCoin -= UpdateCoins;
		StoreManager.instance.onBalanceChanged -= OnBalanceChanged;

		GameManager.instance.onGameStateChange -= OnGameStateChange;
		GameManager.instance.onRetryGame -= OnRetryGame;
	}


	private void OnGameStateChange (GameManager.GameStates state) {
		if(state == GameManager.GameStates.GameEnd){
			// ignoreTimeScale true keeps the fades running even when Time.timeScale is zero.
			crossedLanes.CrossFadeAlpha(0, 2, true);
			newBestText.CrossFadeAlpha(0, 2, true);
			bestScore.CrossFadeAlpha(0, 2, true);
			uiLives.CrossFadeAlpha(0, 2, true);
			PauseIcon.CrossFadeAlpha(0, 2, true);
			livesIcon.CrossFadeAlpha(0, 2, true);
		}else if(state == GameManager.GameStates.Active){
			crossedLanes.CrossFadeAlpha(1, 1, true);
			newBestText.CrossFadeAlpha(1, 1, true);
			bestScore.CrossFadeAlpha(1, 1, true);
			uiLives.CrossFadeAlpha(1, 1, true);
			PauseIcon.CrossFadeAlpha(1, 1, true);
			livesIcon.CrossFadeAlpha(1, 1, true);
		}
	}

	public void OnDeath() {
		// The panel appears after 1.5 seconds of scaled time, because WaitForSeconds follows
		// Time.timeScale.
		if(panelDeath != null)
			StartCoroutine(Activate(panelDeath, 1.5f));
	}

	public void OnRespawn () {
		if(panelDeath != null)
			panelDeath.SetActive(false);
	}

	public void OnNotConnected() {
		if(notConnectedScreen != null)
			notConnectedScreen.SetActive(true);
	}

	private void OnRetryGame (bool doneLoading){
		// Only the first retry phase (doneLoading false) shows the loading screen.
		if(!doneLoading && uiRetryGameLoadScreen != null){
			uiRetryGameLoadScreen.SetActive(true);
		}
	}
	
	/// <summary>
	/// Shows lanes crossed and the best score, and sets the new-best marker's visibility from
	/// isNewBest.
	/// </summary>
	private void UpdateLanes (int lanes, int best, bool isNewBest) {
		if(crossedLanes != null)
			crossedLanes.text = lanes.ToString();

		if(bestScore != null)
			bestScore.text = best.ToString();

		newBest.SetActive(isNewBest);
	}
	
	private void UpdateCoins (int amount) {
		if(coins != null)
			coins.text = amount.ToString();
		
		// Unity's object truthiness treats an unassigned or destroyed Animator as false.
		if(coinsAnimator)
		   coinsAnimator.SetTrigger("Update");
	}
	
	/// <summary>
	/// The coin text is shared with UpdateCoins, so whichever runs last decides whether it shows
	/// run pickups or the wallet balance.
	/// </summary>
	private void OnBalanceChanged (decimal coinsAmount, decimal livesAmount) {
		if(uiLives != null)
		    uiLives.text = livesAmount.ToString();

		if(coins != null)
			coins.text = coinsAmount.ToString();
		
		if(coinsAnimator)
		   coinsAnimator.SetTrigger("Update");
	}
	
	private IEnumerator Activate(GameObject obj, float delay) {
		yield return new WaitForSeconds(delay);
		obj.SetActive(true);
	}
}
