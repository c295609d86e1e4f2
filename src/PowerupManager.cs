/*
 * Lazily found singleton that decides, per section, whether the single mystery box object is
 * handed out.
 */
using UnityEngine;

public class PowerupManager : MonoBehaviour {

	static PowerupManager _instance;
	
    public static PowerupManager instance
    {
        get
        {
            // Looked up in the scene on first access and cached; if none exists it stays null and
            // is searched again next time.
            if (_instance == null)
                _instance = GameObject.FindObjectOfType<PowerupManager> ();
            return _instance;
        }
    }
    
    
    public enum PowerupTypes {
    	MysteryBox
    }
    
    public GameObject mysteryBox;
    
    int lastMysteryBoxSession;
    
    void Awake() {

    	
    }
		
	public GameObject GetPowerup (int lane) {
		
		GameObject returnObject = null;
		
		// When GameSettings.timesPlayed is 1, section 6 gets a free box; otherwise sections above
		// 15 get one by chance, and either way at most once per timesPlayedThisSession value.
		if(GameSettings.instance.timesPlayed == 1 && !mysteryBox.activeSelf && lane == 6 && lastMysteryBoxSession != GameManager.instance.timesPlayedThisSession) {
			returnObject = mysteryBox;
			lastMysteryBoxSession = GameManager.instance.timesPlayedThisSession;
		} else if(!mysteryBox.activeSelf && lastMysteryBoxSession != GameManager.instance.timesPlayedThisSession && lane > Constants.GAMEPLAY_SPECIALSECTIONS_NTH*1.5) {
			int randomPick = UnityEngine.Random.Range(0,100);
			// Integer Range excludes 100, so 50 to 54 is 5 of 100 values, a 5% chance.
			if(randomPick >= 50 && randomPick < 55) {
				returnObject = mysteryBox;
				lastMysteryBoxSession = GameManager.instance.timesPlayedThisSession;
			}
		}
	
		return returnObject;
	}
}
