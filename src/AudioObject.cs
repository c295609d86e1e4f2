/*
 * Plays one clip through the attached AudioSource, then deactivates its own game object once the
 * source has stopped; a zero position selects non-spatial playback.
 */
using UnityEngine;
using System.Collections;

public class AudioObject : MonoBehaviour
{
	AudioSource src;

	void Awake () {
		src = GetComponent<AudioSource>();
	}
	
	public void Play (AudioClip aClip, Vector3 location) {
		SetLocation(location);
		
		if(src != null) {
			src.pitch = 1f;
			src.clip = aClip;
			
			name = aClip.name;
			
			src.Play();
			StartCoroutine(DisableWhenFinished());
		}
	}
	
	public void PlayRandomPitch (AudioClip aClip, Vector3 location) {
		SetLocation(location);
		
		if (src != null) {
			// Random.Range with floats includes both ends, so the pitch lies between 0.8 and 1.2.
			src.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
			src.clip = aClip;
			
			name = aClip.name;
			
			src.Play();
			StartCoroutine(DisableWhenFinished());
		}
	}
	
	IEnumerator DisableWhenFinished () {
		while(src.isPlaying) {
			yield return new WaitForEndOfFrame();
		}

		gameObject.SetActive(false);
	}
	

	
	void SetLocation (Vector3 location) {
		// Vector3.zero means no position: fully 2D sound with a 500 max distance; any other point
		// gets fully 3D sound fading linearly out to 25 units.
		if (location == Vector3.zero) {
			src.maxDistance = 500f;
			src.dopplerLevel = 1;
	        src.rolloffMode = AudioRolloffMode.Linear;
	        src.spatialBlend = 0.0f;
		} else {
			src.maxDistance = 25f;
			src.dopplerLevel = 2;
	        src.rolloffMode = AudioRolloffMode.Linear;
	        src.spatialBlend = 1.0f;
		}
		
		transform.position = location;
	}
}
