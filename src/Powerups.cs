/*
 * Places the powerup PowerupManager picks for this section at a random spawnLocations child and
 * activates it; DisablePowerUp hides the powerup from the latest request, if any.
 */
using UnityEngine;
using System;

public class Powerups : MonoBehaviour {
	
	public Transform spawnLocations;
	BP_Section parentSection;
	
	GameObject powerup;

	void Awake() {
		parentSection = GetComponent<BP_Section>();
	}
	
	/// <summary>
	/// Gets a powerup that's currently in the pool and places it at a random location
	/// </summary>
	public void GetPowerUp() {

		
		powerup = PowerupManager.instance.GetPowerup(parentSection.sectionNumber);

		if(powerup == null) return;
		
		powerup.transform.position = spawnLocation;
		powerup.SetActive(true);
	}
	
	public void DisablePowerUp() {
		if(powerup != null) {
			powerup.SetActive(false);	
		}
	}
	
	Vector3 spawnLocation {
		get {
			// With no children Range(0, 0) returns 0, the loop does not run and this object's own
			// position is used.
			int randomPick = UnityEngine.Random.Range(0, spawnLocations.childCount);
			for (int i = 0; i < spawnLocations.childCount; i++) {
				if(randomPick == i) {
					return spawnLocations.GetChild(i).position;
				}
			}
			
			return transform.position;
		}
	}
	

}
