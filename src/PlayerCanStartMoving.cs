/*
 * Exposes a parameterless method that tells GameManager the player may start moving.
 */
using UnityEngine;

public class PlayerCanStartMoving : MonoBehaviour {

	public void SetPlayerCanStartMoving() {
		GameManager.instance.SetPlayerCanStartMoving(true);
	}
	
}
