/*
 * Plays the player footstep clip with random pitch at the world origin.
 */
using UnityEngine;

public class Sfx_Footsteps : MonoBehaviour {


	public void PlayFootstepSound(){
		SoundManager.instance.PlayRandomPitch(SoundManager.instance.playerFootstep, new Vector3());
	}

}
