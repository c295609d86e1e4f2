/*
 * Serializable save record: play counts, reward times kept as strings, chosen character, best
 * score, purchase flag, characters, settings and rating-prompt state.
 */
using System;

[System.Serializable]
public class GameSaveData {
	public int timesPlayed;
	public int timesStarted;
	
	public String lastRewardTime;
	public String lastReviveRewardTime;
	
	public int lastReviveRewardSession;
	
	public String selectedCharacter;
	public int bestScore;
	
	public bool hasPurchasedIAP;
	
	public CharacterData[] characters;
	
	public SettingsData settings;
	public RateMeData rateMe;
}
