/*
 * Kills any hero entering this trigger; other colliders are ignored.
 */
using UnityEngine;

public class DeathCollider : MonoBehaviour {
	
	void OnTriggerEnter (Collider col) {
		BP_Hero hero = col.GetComponent<BP_Hero>();
		
		if(hero != null) {
			hero.Die();
		}
	}
}
