/*
 * Plays the shared button-click clip through the sound manager.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour {

	public void PlaySound () {
		SoundManager.instance.Play(SoundManager.instance.buttonClick);
		
	}
}
