/*
 * Runs a single play session of crossing lanes. NewGame counts the play, takes snapshots of the
 * best score and coin balance, resets the counters, sets Active and builds five road sections.
 * CrossLane, PickupCoin, OnDeath and RevivePlayer update the score, currency and state through
 * GameSettings, SectionManager, Unibill and the UI, sound and leaderboard singletons. Other
 * objects follow the game through the public delegate fields. The timer adds up time across pauses
 * through StartTimer and StopTimer.
 */
using UnityEngine;

using Unibill;

public class GameManager : MonoBehaviour
{
	#region Events

	public delegate void CrossedLaneEventHandler(int lanes, int bestScore, bool newBest);
	public CrossedLaneEventHandler onCrossedLane;

	public delegate void PickedupCoinEventHandler(int coins);
	public PickedupCoinEventHandler onPickedupCoin;
	
	public delegate void GameStateHandler(GameStates state);
	public GameStateHandler onGameStateChange;

	public delegate void RevivePlayerHandler(int reviveLane);
	public RevivePlayerHandler onRevivePlayer;

	public delegate void RetryGameHandler(bool doneLoading);
	public RetryGameHandler onRetryGame;

	#endregion

	#region Logic

	public GameObject[] vehiclePrefabs;
	public BP_Hero player;

	public GameObject snowParticles;

	public Color[] vehicleColors;

	public int lanesCrossed;

	public ObjectRecycler vehicleRecycler;

	public ParticleSystem coinParticles;
	public ParticleSystem bloodParticles;

	public bool playerCanStartMoving;

	public enum GameStates {
		Paused,
		Active,
		GameEnd
	}
	public GameStates gameStates;
	public GameStates currentGameState;

	public int currentBestScore;
	public int beginGameCoinsAmount;
	public int timesPlayedThisSession;

	public float beginGameTime;
	public float totalTime;

	public Texture2D DeathScreenshot;

	/// <summary>
	/// True when today's day of the year matches 25 or 26 December; Awake reads it once to switch
	/// the snow particles on or off.
	/// </summary>
	public bool isChristmas
	{
		get{
			System.DateTime Christmas = new System.DateTime(System.DateTime.UtcNow.Year, 12, 25);
			System.DateTime dayAfterChristmas = new System.DateTime(System.DateTime.UtcNow.Year, 12, 26);

			return System.DateTime.Today.DayOfYear == Christmas.DayOfYear || System.DateTime.Today.DayOfYear == dayAfterChristmas.DayOfYear;
		}
	}

	#endregion

	#region Logic Start

	void Awake()
	{
		if(!Unibiller.Initialised) {
			Unibiller.Initialise();
		}

		// Only raises that come after this subscription reach OnDataLoaded, such as those from
		// GameSettings.UnlockCharacter; NewGame reads bestScore from saveData itself, so its
		// snapshot does not depend on this event.
		GameSettings.instance.onDataloaded += OnDataLoaded;
		// fake recycling on start to avoid garbage collection later
		vehicleRecycler = new ObjectRecycler( vehiclePrefabs, 40);

		snowParticles.SetActive(isChristmas);
	}

	void Start()
	{
		NewGame ();
	}

	void InitializeUI()
	{
		if (onCrossedLane!=null) {
			onCrossedLane(lanesCrossed, GameSettings.instance.bestScore, false);
		}
	}

	#endregion

	#region GameLogic

	void OnDataLoaded(GameSaveData data)
	{
		currentBestScore = data.bestScore;
	}

	#region Player

	public void SetPlayerCanStartMoving(bool shouldMove)
	{
		if (shouldMove) {
			playerCanStartMoving = true;
		} else {
			playerCanStartMoving = false;
		}
	}

	#endregion

	#region GameStates

	/// <summary>
	/// Fades out effects over one second and tells listeners with false; ResetGame raises the same
	/// event with true once the road is rebuilt.
	/// </summary>
	public void RetryGame()
	{
		SoundManager.instance.TransitionToSnapshot(SoundManager.instance.mutefxSnapshot, 1.0f);
		if (onRetryGame != null) {
			onRetryGame(false);
		}
	}
	
	// resets the game state without loading anything
	public void ResetGame()
	{
		// delete everything...

		SectionManager.instance.FreeAllSections ();  

		NewGame ();

		if (onRetryGame != null) {
			onRetryGame(true);
		}
	}

	public void NewGame()
	{
		// timesPlayed is raised and saved before anything else, so the timesPlayed > 1 test in
		// CrossLane already counts this play.
		GameSettings.instance.IncreaseTimesPlayed ();

		currentBestScore = GameSettings.instance.saveData.bestScore;
		beginGameCoinsAmount = (int)StoreManager.instance.currentBalance;
		lanesCrossed = 0;
		totalTime = 0f;
		
		timesPlayedThisSession++;

		SetGameState (GameStates.Active);

		// create new road
		for(int i = 0; i < 5; i++) {
			SectionManager.instance.CreateSection();
		}

		InitializeUI ();
	}

	public void StartTimer()
	{
		beginGameTime = Time.time;
	}

	public void StopTimer()
	{
		// Accumulates across pauses: each Paused or GameEnd adds the span since the last start or
		// stop, so a second stop adds nothing and the resume (time frozen while paused) goes on
		// from there.
		totalTime += Time.time - beginGameTime;
		beginGameTime = Time.time;
	}

	/// <summary>
	/// Only Paused and GameEnd touch the timer; going Active leaves beginGameTime alone, so timing
	/// resumes only through StartTimer.
	/// </summary>
	public void SetGameState(GameStates state)
	{
		currentGameState = state;

		if(state == GameStates.Paused || state == GameStates.GameEnd) {
			StopTimer();
		}
		SoundManager.instance.ChangeMixerOnGameStateChange (state);

		if(onGameStateChange != null) {
			onGameStateChange(state);
		}
	}

	#region Events

	public void OnPlayerStartsMoving()
	{
		if(tutorialSwipe != null) {
			tutorialSwipe.OnBeganPlaying();
		}
	}

	#endregion

	#endregion

	#region Vehicle

	public GameObject GetVehicle()
	{
		return vehicleRecycler.nextFree;
	}

	#endregion

	#region Actions

	public void CrossLane()
	{
		lanesCrossed++;
		
		SectionManager.instance.ChangeSection();

		GameSettings.instance.SetScore (lanesCrossed);

		// currentBestScore is the snapshot from NewGame, while bestScore was just raised by
		// SetScore: with a best of 10, crossing lane 11 stores 11 and gives true. It stays false
		// in the very first game, when timesPlayed is 1.
		bool newBest = GameSettings.instance.bestScore > currentBestScore && GameSettings.instance.timesPlayed > 1;

		if (onCrossedLane!=null) {
			onCrossedLane(lanesCrossed, currentBestScore, newBest);
		}

		if (!newBest) {
			SoundManager.instance.Play (SoundManager.instance.crossLane, Vector3.zero);
		} else {
			SoundManager.instance.Play (SoundManager.instance.bestLane, Vector3.zero);
		}
	}

	public void PickupCoin()
	{
		// Credits one coin and reports the whole new balance, not just the coin picked up.
		Unibiller.CreditBalance("coins", 1);
		
		if (onPickedupCoin!=null) {
			onPickedupCoin((int)Unibiller.GetCurrencyBalance("coins"));
		}
	}

	public void OnDeath()
	{
		// GameEnd is set first, which stops the timer before the UI, leaderboard and music react.
		SetGameState (GameStates.GameEnd);

		UIManager.instance.OnDeath ();

		LeaderboardManager.instance.ReportScore (lanesCrossed);
		
		GameMusic.instance.PlayDeathMusic ();

		SetPlayerCanStartMoving (false);
	}

	#endregion

	#region Revive Player

	/// <summary>
	/// Called by GameSettings.SetLastReviveRewardTime. Puts the player at the current section's
	/// respawn point, marks that lane for revives, raises onRevivePlayer with its section number,
	/// then debits one life and refreshes the store balance before movement is allowed again.
	/// </summary>
	public void RevivePlayer()
	{
		BP_Section usedSection = SectionManager.instance.currentSection;
		Vector3 respawnPoint = usedSection.respawnPoint.position;
		player.Respawn (respawnPoint);
		usedSection.UseAsReviveLane ();
		SectionManager.instance.InitializePreviousReviveLanes ();
		UIManager.instance.OnRespawn ();
		if (onRevivePlayer != null) {
			onRevivePlayer(usedSection.sectionNumber);
		}

		Unibiller.DebitBalance ("lives", 1);
		StoreManager.instance.UpdateBalance ();

		SoundManager.instance.Play (SoundManager.instance.revivePlayer, Vector3.zero);

		SetPlayerCanStartMoving (true);
	}

	#endregion

	#endregion

	#region Standard Singleton code

	[HideInInspector] public Tutorial_Swipe tutorialSwipe;

	private static GameManager _instance;

	public static GameManager instance
	{
		get{
			if(_instance == null) {
				_instance = FindObjectOfType<GameManager>();
			}
			return _instance;
		}
	}

	#endregion

}
