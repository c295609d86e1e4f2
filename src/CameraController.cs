/*
 * Subscribes in Awake to game state changes and fires the animator's Shake trigger on GameEnd.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public Animator anim;

	void Awake () {
		GameManager.instance.onGameStateChange += OnGameStateChange;
	}
	
	void OnGameStateChange (GameManager.GameStates state) {
		if(state == GameManager.GameStates.GameEnd) {
			anim.SetTrigger("Shake");
		}
	}
}
