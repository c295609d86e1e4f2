/*
 * Colours a UI Text on hover, resets it with a click sound on release, and handles the Play and
 * restore-purchase buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapElement : MonoBehaviour {

	public Text element;
	public UIManagerPlayerSelect playerSelectManager;
	public Color hoverColor = Color.white;
	
	private Color origColor;

	void Awake(){
		// Overrides any assigned Text with this object's own, whose colour at Awake is what
		// Release restores.
		element = GetComponent<Text>();
		origColor = element.color;
	}

	public void Hover(){
		element.color = hoverColor;
	}

	public void Release(){
		element.color = origColor;
		SoundManager.instance.Play(SoundManager.instance.buttonClick, new Vector3());
	}

	public void OnPlay(){
		if(playerSelectManager != null){
			playerSelectManager.OnPlay();
		}
		Application.LoadLevel("World");

	}

	public void OnRestorePurchases(){
		GameSettings.instance.UnlockCharacter("com.belnoto.roadrun2.ios.charab");
	}

}
