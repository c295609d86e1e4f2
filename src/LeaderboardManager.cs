/*
 * Keeps game-services sign-in in line with the saved rankings setting. Whenever GameSettings loads
 * or writes its data, it signs in if rankings are on and signs out if they are off. Scores are
 * reported and the leaderboard UI opened under one constant leaderboard ID. It survives scene
 * loads, and OnEnable and OnDisable add and remove its handlers.
 */
using UnityEngine;

using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class LeaderboardManager : MonoBehaviour 
{
	
	#region Logic
	
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

	private Leaderboard leaderboard;
	
	#endregion

	#region Logic Start
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// If GameSettings has not loaded yet, the handler waits for onDataloaded; otherwise it runs at
	/// once. onDataChanged fires on every save, so switching rankings in the settings takes effect
	/// right away.
	/// </summary>
	void OnEnable()
	{
		if(!GameSettings.instance.initialized) {
			GameSettings.instance.onDataloaded += OnDataLoaded;
		} else {
			OnDataLoaded(GameSettings.instance.saveData);
		}

		GameSettings.instance.onDataChanged += OnDataLoaded;

		Authenticate ();
	}

	void OnDisable()
	{
		GameSettings.instance.onDataloaded -= OnDataLoaded;
		GameSettings.instance.onDataChanged -= OnDataLoaded;
	}
	#endregion

	#region Logic Code

	void Authenticate()
	{
		if (GameSettings.instance.saveData == null) {
			return;
		}

		if(!NPBinding.GameServices.LocalUser.IsAuthenticated && GameSettings.instance.saveData.settings.rankings) {
			NPBinding.GameServices.LocalUser.Authenticate(OnAuthenticate);
		}
	}

	/// <summary>
	/// Does nothing unless rankings are enabled and the user is already signed in.
	/// </summary>
	public void ReportScore(int score)
	{
		if(GameSettings.instance.saveData.settings.rankings && NPBinding.GameServices.LocalUser.IsAuthenticated) {
			NPBinding.GameServices.ReportScoreWithID (LEADERBOARD_ID, score, OnReportScoreSuccess);
		}
	}

	/// <summary>
	/// When signed out, it tries one sign-in and reopens with retry false, so a sign-in that
	/// succeeds but still leaves the user unauthenticated ends there instead of looping.
	/// </summary>
	public void OpenLeaderboardUI(bool retry = true)
	{
		if(NPBinding.GameServices.LocalUser.IsAuthenticated) {
			NPBinding.GameServices.ShowLeaderboardUIWithID(LEADERBOARD_ID, eLeaderboardTimeScope.ALL_TIME, delegate(string _error){
				Debug.LogError("Leaderboard Error: " + _error);
			});
		} else {
			if(!retry) {
				return;
			}
			NPBinding.GameServices.LocalUser.Authenticate(delegate (bool _success, string _error) {
				if(_success) {
					OpenLeaderboardUI(false);
				}
			});
		}
	}
	
	#region Callbacks
	
	private void OnReportScoreSuccess(bool success, string error)
	{
	}

	/// <summary>
	/// Signing in here uses a logging callback rather than OnAuthenticate, so this path does not
	/// create the leaderboard object.
	/// </summary>
	private void OnDataLoaded(GameSaveData data)
	{
		if(data.settings.rankings) {
			
			if(!NPBinding.GameServices.LocalUser.IsAuthenticated) {
				NPBinding.GameServices.LocalUser.Authenticate(delegate (bool _success, string _error) {
					Debug.Log("Authent: " + _success + ", Error: " + _error);
				});
			}
			else {
				Authenticate();
			}
		} else {
			if(NPBinding.GameServices.LocalUser.IsAuthenticated) {
				NPBinding.GameServices.LocalUser.SignOut(delegate (bool _success, string _error) {
					if(!_success) {
						Debug.LogError(_error);
					}
				});
			}
		}
	}
	
	/// <summary>
	/// The leaderboard object is created only when game services report themselves available,
	/// whatever the authenticated flag says.
	/// </summary>
	private void OnAuthenticate(bool authenticated, string error)
	{
		if(NPBinding.GameServices.IsAvailable()) {
			leaderboard = NPBinding.GameServices.CreateLeaderboardWithID(LEADERBOARD_ID);
		} else {
			Debug.Log("GAMESERVICES NOT AVAILABLE: " + error);
		}
	}
	
	#endregion
	
	#endregion

	#region Standard Singleton code
	
	private static LeaderboardManager _instance;
	
	public static LeaderboardManager instance
	{
		get{
			if(_instance == null) {
				_instance = FindObjectOfType<LeaderboardManager>();
			}
			return _instance;
		}
	}
	
	#endregion
}
