/*
 * Shows either the leaderboard button or the disabled button, according to the saved rankings
 * setting. If settings are already loaded they are applied at once; otherwise the first data load
 * applies them. Later data changes keep the buttons in step while the panel is enabled.
 */
using VoxelBusters.NativePlugins;
using UnityEngine.UI;
using UnityEngine;

public class UI_PanelLeaderboardButtons : MonoBehaviour {
	public Button buttonEnabled;
	public Button buttonDisabled;
	
    void OnEnable()
    {
        if ( GameSettings.instance.initialized )
        {
            OnDataChanged( GameSettings.instance.saveData );
        }
        else
        {
            GameSettings.instance.onDataloaded += OnDataLoaded;
        }
        GameSettings.instance.onDataChanged += OnDataChanged;
    }

    void OnDisable()
    {
        // Removing a handler that was never added does nothing, so this works whichever path
        // OnEnable took.
        GameSettings.instance.onDataloaded -= OnDataLoaded;
        GameSettings.instance.onDataChanged -= OnDataChanged;
    }

    void OnDataLoaded( GameSaveData data )
    {
        buttonEnabled.gameObject.SetActive( data.settings.rankings );
        buttonDisabled.gameObject.SetActive( !data.settings.rankings );
    }

    void OnDataChanged( GameSaveData data )
    {
        buttonEnabled.gameObject.SetActive( data.settings.rankings );
        buttonDisabled.gameObject.SetActive( !data.settings.rankings );
    }

    public void OnClickGameCenterButton()
    {
        LeaderboardManager.instance.OpenLeaderboardUI( true );
    }

    public void OnClickDisabledButton()
    {
        UIManagerPlayerSelect.instance.OpenGameCenterEnableWindow();
    }
}
