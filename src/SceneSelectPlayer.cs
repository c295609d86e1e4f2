/*
 * On load, resets the time scale, fades to the menu audio snapshot over 0.5 s and shows a cached
 * cross-promo interstitial.
 */
using UnityEngine;

public class SceneSelectPlayer : MonoBehaviour {
	
	void Awake() {
		Time.timeScale = 1;
		SoundManager.instance.TransitionToSnapshot(SoundManager.instance.menuSnapshot, 0.5f);
		
		if(AdManager.instance.hasCachedInterstitial(Constants.AD_LOC_CROSSPROMO_MAINMENU)) {
			AdManager.instance.ShowAd(Constants.AD_LOC_CROSSPROMO_MAINMENU, true);
		}
	}
	
}
