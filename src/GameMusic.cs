/*
 * Plays background music and sets its mute from the music setting whenever save data loads or
 * changes. It can also mute the music while a death clip plays and restore the setting afterwards.
 * The instance is found on first access and cached.
 */
using UnityEngine;
using System.Collections;

public class GameMusic : MonoBehaviour {

	public AudioSource audioSource;
	public AudioSource deathSource;
	
	void OnEnable () {
		GameSettings.instance.onDataloaded += OnData;
		GameSettings.instance.onDataChanged += OnData;
	}
	
	void OnDisable () {
		GameSettings.instance.onDataloaded -= OnData;
		GameSettings.instance.onDataChanged -= OnData;
	}
	
	void OnData(GameSaveData data) {
		if(!audioSource.isPlaying && data.settings.music) {
			audioSource.Play();
		}
		
		if(audioSource != null) {
			// mute if sound not allowed
			audioSource.mute = !data.settings.music;
		}
	}
	
	public void PlayDeathMusic () {
		if(audioSource != null && deathSource != null) {
			StartCoroutine(DeathMusic());
		}
	}
	
	IEnumerator DeathMusic () {
		audioSource.mute = true;
		deathSource.Play();
		
		// Polls once per frame end until the death clip stops.
		while(deathSource.isPlaying) {
			yield return new WaitForEndOfFrame();
		}
		
		audioSource.mute = !GameSettings.instance.saveData.settings.music;
	}
	
	private static GameMusic _instance;
	public static GameMusic instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<GameMusic>();
				
			}
			
			return _instance;
		}
	}
}
