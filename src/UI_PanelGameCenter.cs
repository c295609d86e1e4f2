/*
 * Prompt that asks the player to turn game services on or off; each choice goes to
 * GameSettings.SetGameServices before the panel hides. On enable the panel stays visible only when
 * save settings exist and GameSettings is initialized, and it fills its text from a template.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PanelGameCenter : MonoBehaviour
{
    public Text mainText;

    string origText;
	
	GameSettings gameSettings;
    GameSaveData saveData;

    void Awake()
    {
        // The template is captured once so that each enable formats the original text, not a
        // previous result.
        origText = mainText.text;
    }

	void OnEnable()
    {
        gameSettings = Singleton<GameSettings>.Instance;
        saveData = gameSettings.saveData;
        // If the settings are missing, the panel hides itself and goes no further.
        if ( saveData.settings != null )
        { }
        else
        {
            gameObject.SetActive(false);
            Debug.LogError("Savedata settings unavailable!");
            return;
        }

		gameObject.SetActive(gameSettings.initialized);
        transform.SetAsLastSibling();
		mainText.text = string.Format( origText,"Leaderboards" );
	}

	public void OnClickEnable(){
        GameSettings.instance.SetGameServices( true );
        gameObject.SetActive(false);
	}

	public void OnClickDisable(){
        GameSettings.instance.SetGameServices( false );
        gameObject.SetActive(false);
	}

}
