/*
 * Holds shared game constants: gameplay tuning numbers, in-app store product ids, scene names,
 * rating-prompt and share text, ad placement keys, leaderboard ids and a player tint color.
 */
using UnityEngine;

public class Constants {

	public const int POWERUP_COIN_PROBABILITY 						= 25;
	public const int STORE_CHARACTER_PRICE 							= 100;
	/// <summary>
	/// PowerupManager multiplies this by 1.5, so random mystery boxes only appear in sections past
	/// 15.
	/// </summary>
	public const int GAMEPLAY_SPECIALSECTIONS_NTH					= 10;

	public const string STORE_ID_UNLOCK_ALL_CHARACTERS				= "com.belnoto.roadrun2.iap.unlockall";
	public const string STORE_ID_10LIVES							= "com.belnoto.roadrun2.iap.10lives";
	public const string STORE_ID_25LIVES							= "com.belnoto.roadrun2.iap.25lives";
	
	public const string SCENE_PLAYERS 								= "Select Player";
	public const string SCENE_WORLD 								= "World";

	public const string RATEME_TITLE								= "Rate Road Run 2";
	public const string RATEME_MESSAGE 								= "If you enjoy playing Road Run 2, would you mind taking a moment to rate it? Thanks for your support!";
	public const string RATEME_BUTT_LATER 							= "Remind me later";
	public const string RATEME_BUTT_NOW 							= "Rate it now";
	public const string RATEME_BUTT_NEVER 							= "No, thanks";

	/// <summary>
	/// Format strings where {0} takes the reached value and {1} the best one.
	/// </summary>
	public const string SHARE_TEXT									= "I reached {0} on Road Run 2! My top is {1}.";
	public const string SHARE_TITLE									= "I reached {0} on Road Run 2! My top is {1}.";

	public const string WEBSITE_URL									= "http://www.game-studio.example/roadrun2";

	/// <summary>
	/// Ad placement keys; SceneSelectPlayer passes the cross-promo key to AdManager only when an
	/// interstitial for it is cached.
	/// </summary>
	public const string AD_LOC_REVIVE								= "REWARD_REVIVE";
	public const string AD_LOC_FREECOINS							= "REWARD_FREECOINS";
	public const string AD_LOC_DEATHSCREEN							= "INTERSTITIAL_DEATHSCREEN";
	public const string AD_LOC_CROSSPROMO_MAINMENU					= "INTERSTITIAL_CROSSPROMO_MAINMENU";
		
	public const string AD_LOC_REWARD_BACKUP_FREECOINS				= "RR_REWARD_IOS_BACKUP_FREECOINS";
	public const string AD_LOC_REWARD_BACKUP_REVIVE					= "RR_REWARD_IOS_BACKUP_REVIVE";

	public const string RATEME_URL									= "http://www.game-studio.example";
	
	public const string LEADERBOARD_ID 								= "YOUR_LEADERBOARD_ID";
	public const string LEADERBOARD_OS_NAME 						= "Leaderboards";

	public const string APPSTORE_IDENTIFIER							= "com.belnoto.roadrun2.android";
	
	/// <summary>
	/// Declared static rather than const because Color is a struct and cannot be a compile-time
	/// constant; as a public field it can be reassigned.
	/// </summary>
	public static Color COLOR_PLAYER_DARK = new Color(0.3f, 0.3f, 0.3f, 1f);

	public const float FORCE_DIRECTION_DELAYTIME					= 0.1f;
	
	

}
