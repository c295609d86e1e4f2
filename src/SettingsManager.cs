/*
 * Applies the saved quality setting to the lights, the Unity quality level and a player projector
 * when the scene wakes, and can switch to low quality at runtime. Low quality removes primary
 * shadows, selects quality index 3, disables the secondary light and shows the projector.
 * Otherwise the code uses hard shadows, index 5 and the secondary light. While low quality is on,
 * game state changes show the projector only in the Active state.
 */
using UnityEngine;

public class SettingsManager : MonoBehaviour {

	public Light primaryLight;
    public Light secondaryLight;
    public Projector playerProjector;

	/// <summary>
	/// Copy of the saved settings, read again from GameSettings in ChangeToLowQuality.
	/// </summary>
	private SettingsData settings;

	private static SettingsManager _instance;
	public delegate void SwitchQualityHandler(int quality);
	public SwitchQualityHandler onSwitchQuality;

	public static SettingsManager instance {
		get{
			if(_instance == null)
				_instance = GameObject.FindObjectOfType<SettingsManager>();
			return _instance;
		}
	}

	private void Awake(){
		GameManager.instance.onGameStateChange += OnGameStateChange;
		settings = GameSettings.instance.saveData.settings;

		//Apply settings from GameSettings.

		if(settings != null){
			if(settings.lowQuality){
			   primaryLight.shadows = LightShadows.None;
		       // The second argument true applies expensive quality changes, such as
		       // anti-aliasing, immediately.
		       QualitySettings.SetQualityLevel(3, true);
			}else{
			   primaryLight.shadows = LightShadows.Hard;
		       QualitySettings.SetQualityLevel(5, true);
			}

	        if(secondaryLight != null){
                secondaryLight.enabled = !settings.lowQuality;
	        }

	        if(playerProjector != null){
                // The projector is active exactly when low quality is on.
                playerProjector.gameObject.SetActive(settings.lowQuality);
	        }
		}
	}

	private void OnGameStateChange (GameManager.GameStates state) {
		if(settings.lowQuality && playerProjector != null){
			playerProjector.gameObject.SetActive(state == GameManager.GameStates.Active);
		}
	}

	public void ChangeToLowQuality () {
		settings = GameSettings.instance.saveData.settings;
		if(settings != null){
			primaryLight.shadows = LightShadows.None;
		    QualitySettings.SetQualityLevel(3, true);
            if(secondaryLight != null){
                secondaryLight.enabled = false;
            }
		    if(playerProjector != null){
		        playerProjector.gameObject.SetActive(true);
		    }

		    if(onSwitchQuality != null)
				onSwitchQuality(3);

		    if(GameSettings.instance != null)
				GameSettings.instance.SetLowQuality(true);
		}
	}
}
