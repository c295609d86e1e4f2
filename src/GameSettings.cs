/*
 * Holds the persistent GameSaveData and outlives scene loads. Awake loads it from an AES-encrypted
 * JSON file in persistentDataPath and falls back to a bundled Resources asset when that fails.
 * Loading raises onDataloaded, which counts one start. Each mutating method edits saveData and
 * then calls WriteSaveData, which raises onDataChanged and rewrites the whole file. Unlock,
 * selection and reward changes raise their own delegates, and other managers reach it through the
 * instance found by FindObjectOfType.
 */
using UnityEngine;
using System.IO;

using AvoEx;
using Newtonsoft.Json;

public class GameSettings : MonoBehaviour
{
	public delegate void OnCharacterUnlockHandler(string id);
	public OnCharacterUnlockHandler onCharacterUnlock;
	
	public delegate void OnPlayerSelectHandler(string id);
	public OnPlayerSelectHandler onPlayerSelected;

	public delegate void OnDataLoaded(GameSaveData data);
	public OnDataLoaded onDataloaded;

	public delegate void OnRewardVideoHandler();
	public OnRewardVideoHandler onRewardVideo;

	public delegate void OnDataChanged(GameSaveData data);
	public OnDataChanged onDataChanged;

	public GameCharacters selectedPlayer;

	public enum RateMeOptions
	{
		no,
		later,
		rated,
		initial
	}
	
	public GameSaveData saveData;

	private static GameSettings _instance;

	/// <summary>
	/// Only characters that were still locked raise onCharacterUnlock, and the file is written at
	/// most once, and only when something changed.
	/// </summary>
	public void UnlockAllCharacters()
	{
		bool changedData = false;
		for(int i = 0; i < saveData.characters.Length; i++) {
			if(!saveData.characters[i].unlocked) {
				saveData.characters[i].unlocked = true;
				
				if(onCharacterUnlock != null) {
					onCharacterUnlock(saveData.characters[i].id);
				}
				
				changedData = true;
			}
		}
		
		if(changedData)
			WriteSaveData();
	}

	public void OnIAP()
	{
		saveData.hasPurchasedIAP = true;
		WriteSaveData();
	}

	/// <summary>
	/// Every entry whose id matches is set unlocked, even if it was already unlocked, and raises
	/// both onCharacterUnlock and onDataloaded, so load listeners such as GameManager and
	/// LeaderboardManager run again. An unknown id leaves the file unwritten.
	/// </summary>
	public void UnlockCharacter(string id)
	{
		bool changedData = false;

		for(int i = 0; i < saveData.characters.Length; i++) {
			if(saveData.characters[i].id == id) {
				saveData.characters[i].unlocked = true;
				changedData = true;
				
				if(onCharacterUnlock != null) {
					onCharacterUnlock(id);
				}

				if(onDataloaded != null) {
					onDataloaded(saveData);
				}
			}
		}
		
		if(changedData)
			WriteSaveData();
	}

	/// <summary>
	/// The save is written before onPlayerSelected fires, so listeners see the choice already
	/// stored.
	/// </summary>
	public void SetPlayer(GameCharacters character, string id)
	{
		selectedPlayer = character;

		saveData.selectedCharacter = id;

		WriteSaveData ();
		
		if(onPlayerSelected != null) {
			onPlayerSelected(id);
		}
	}

	public void SetLowQuality(bool lowQuality)
	{
		saveData.settings.lowQuality = lowQuality;
		WriteSaveData ();
	}

	public void SetSettings(SettingsData settings)
	{
		saveData.settings = settings;

		WriteSaveData ();
	}

	public int bestScore
	{
		get{
			return saveData.bestScore;
		}
	}

	public int timesPlayed
	{
		get{
			return saveData.timesPlayed;
		}
	}

	public bool hasPurchasedIAP
	{
		get{
			return saveData.hasPurchasedIAP;
		}
	}

	public int timesStarted
	{
		get{
			return saveData.timesStarted;
		}
	}

	public int lastReviveRewardSession
	{
		get{
			return saveData.lastReviveRewardSession;
		}
	}

	public bool isGoreEnabled
	{
		get{
			return saveData.settings.gore;
		}
	}

	public bool isCharacterUnlocked(string id)
	{
		for(int i = 0; i < saveData.characters.Length; i++) {
			if(saveData.characters[i].id == id) {
				return saveData.characters[i].unlocked;
			}
		}
		return false;
	}

	public RateMeData rateMeData
	{
		get{
			return saveData.rateMe;
		}
	}

	public string characterName(string id)
	{
		for(int i = 0; i < saveData.characters.Length; i++) {
			if(saveData.characters[i].id == id) {
				return saveData.characters[i].name;
			}
		}

		return "Unknown";
	}

	/// <summary>
	/// Listeners hear onDataChanged before serialisation on every save, even one that changes
	/// nothing. The whole object is written each time, replacing the previous file.
	/// </summary>
	private void WriteSaveData()
	{
		if(onDataChanged != null) {
			onDataChanged(saveData);
		}

		string asText = Newtonsoft.Json.JsonConvert.SerializeObject(saveData);
		
		asText = AvoEx.AesEncryptor.Encrypt(asText);
		
		System.IO.File.WriteAllText(Application.persistentDataPath + "/savedata.lol", asText);
	}
	 
	void Awake()
	{
		// Subscribing before loading means the first raise below reaches DataLoaded, which counts
		// this start and saves it.
		onDataloaded += DataLoaded;
		
		DontDestroyOnLoad(gameObject);
		saveData = LoadSaveData();
		
		if (onDataloaded!=null) {
			onDataloaded(saveData);
		}
	}
	
	// methods

	private GameSaveData LoadSaveData()
	{
		string asText = string.Empty;
		// A missing, unreadable or undecryptable file falls back to the first-run save in
		// Resources, discarding the old contents.
		try {
			asText = System.IO.File.ReadAllText(Application.persistentDataPath + "/savedata.lol");
			asText = AesEncryptor.DecryptString(asText);
		} catch(System.Exception e) {
			Debug.Log("OOPS " + e.Message);
			// create new file
			asText = AesEncryptor.DecryptString((Resources.Load("savedata") as TextAsset).text);
		}

		saveData = JsonConvert.DeserializeObject<GameSaveData>(asText);

		return saveData;
	}
	
	private void DataLoaded(GameSaveData data)
	{
		// Once per launch: later raises of onDataloaded (an unlock) leave the count alone.
		onDataloaded -= DataLoaded;
		data.timesStarted++;
		WriteSaveData ();
	}

	public bool initialized
	{
		get{
			return saveData != null;
		}
	}

	#region Logic

	public void IncreaseTimesPlayed()
	{
		saveData.timesPlayed++;
		WriteSaveData ();
	}

	/// <summary>
	/// Only a strictly higher score is stored: with a best of 12, a score of 12 returns and a score
	/// of 13 is saved.
	/// </summary>
	public void SetScore(int score)
	{
		if(score <= saveData.bestScore) {
			return;
		}

		saveData.bestScore = score;
		WriteSaveData ();
	}

	/// <summary>
	/// AdManager passes the end of the cooldown, the current UTC time plus rewardCooldown, as a
	/// string; onRewardVideo fires before the write.
	/// </summary>
	public void SetLastRewardTime(string time)
	{
		saveData.lastRewardTime = time;

		// callback for when the reward becomes available
		if(onRewardVideo != null) {
			onRewardVideo();
		}

		WriteSaveData ();
	}

	/// <summary>
	/// Storing timesPlayed makes AdManager.reviveRewardWasUsedThisSession true until the next
	/// NewGame raises timesPlayed; the save is written before GameManager revives the player.
	/// </summary>
	public void SetLastReviveRewardTime(string time)
	{
		saveData.lastReviveRewardTime = time;
		saveData.lastReviveRewardSession = timesPlayed;
		WriteSaveData ();

		GameManager.instance.RevivePlayer ();
	}

	public void Save()
	{
		WriteSaveData ();
	}

	public void SetGameServices(bool active)
	{
		saveData.settings.rankings = active;
		WriteSaveData ();
	}

	/// <summary>
	/// Stores the option's enum name, a fixed version string and the current play count as the
	/// point it was last shown.
	/// </summary>
	public void SetRateMe (RateMeOptions option)
	{
		saveData.rateMe.type = option.ToString();
		saveData.rateMe.gameVersion = "1.0";
		saveData.rateMe.lastShown = timesPlayed;

		WriteSaveData ();
	}

	#endregion

	#region Standard Singleton code

	public static GameSettings instance
	{
		get{
			if(_instance == null) {
				_instance = FindObjectOfType<GameSettings>();
			}
			return _instance;
		}
	}

	#endregion

	#region debug

	public int _CHARACTER_COIN_PRICE = 100;

	#endregion
}
