/*
 * Settings screen. On enable it copies the gore, music, low-quality and rankings flags from the
 * saved settings into the toggles, shows the bundle version and moves to the front. Each toggle
 * handler writes its flag into the held settings object and passes the whole object to
 * GameSettings.SetSettings. Changes are therefore saved at once, and OK and Cancel both just close
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SettingsPanel : MonoBehaviour {
	public Toggle uiGoreToggle;
	public Toggle uiMusicToggle;
    public Toggle uiLowQualityToggle;
	public Toggle uiGameCenter;
    public Text versionNumber;
	
	SettingsData settings;
	
	void OnEnable()
    {
		// The toggle handlers use this reference, so they must run after an enable.
		settings = GameSettings.instance.saveData.settings;
		if ( uiGoreToggle != null )
        {
			uiGoreToggle.isOn = settings.gore;
		}
		if ( uiMusicToggle != null )
        {
			uiMusicToggle.isOn = settings.music;
		}
        if ( uiLowQualityToggle != null )
        {
            uiLowQualityToggle.isOn = settings.lowQuality;
        }
        if ( uiGameCenter != null )
        {
            uiGameCenter.isOn = settings.rankings;
        }
        if ( versionNumber != null )
        {
            // Shown as "V" followed by the bundle version reported by the native plugin.
            versionNumber.text = string.Format("V{0}", NPBinding.Utility.GetBundleVersion());

        }
        transform.SetAsLastSibling();
	}
	
	public void OnToggleGore()
    {
		if ( uiGoreToggle != null )
        {
			settings.gore = uiGoreToggle.isOn;
		}
		GameSettings.instance.SetSettings( settings );
	}

	public void OnToggleLowQuality()
    {
        if ( uiLowQualityToggle != null )
        {
            settings.lowQuality = uiLowQualityToggle.isOn;
        }
        GameSettings.instance.SetSettings( settings );
    }
	
	public void OnToggleMusic()
    {
		if ( uiMusicToggle != null )
        {
			settings.music = uiMusicToggle.isOn;
		}
		GameSettings.instance.SetSettings( settings );
	}

	public void OnToggleGameCenter()
    {
		if ( uiGameCenter != null )
        {
			settings.rankings = uiGameCenter.isOn;
		}
		GameSettings.instance.SetSettings( settings );
	}

	public void OnRateMe()
    {
        NPBinding.Utility.OpenStoreLink("com.belnoto.roadrun2.android");
	}

    public void OnCancel()
    {
        gameObject.SetActive(false);
    }

    public void OnOk()
    {
        gameObject.SetActive(false); 
    }
}
