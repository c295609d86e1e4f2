/*
 * Holds a reference to its parent Powerups controller and has no behaviour.
 */
using UnityEngine;

public class PowerUpController : MonoBehaviour {

	
	public Powerups parentController;
	
	public PowerUpController() {
		
	}
}
