/*
 * Coin thrown from a mystery box: Explode launches it with random impulse and spin and starts two
 * watcher coroutines, and trigger contacts either play a bump sound once or credit one pickup to
 * GameManager; OnEnable resets flags and animator for reuse.
 */
using UnityEngine;
using System;
using System.Collections;

public class MysteryBox_Coin : MonoBehaviour {
	
	public Powerup_MysteryBox belongsTo;
	
	public Rigidbody rb;
	public Animator anim;
		
	public BoxCollider triggerCollider;
	public BoxCollider collisionCollider;
	
	bool wasPickedUp;
	bool bumped;
	
	void Awake() {
		if(rb == null) { 
			rb = GetComponent<Rigidbody>();
		}
		
		if(anim == null) {
			anim = GetComponent<Animator>();
		}
		
		rb.isKinematic = true;
	}
	
	void OnEnable() {
		 bumped = false;
	
		 anim.enabled = true;
		 anim.SetBool("isActive", true);
		 
		 triggerCollider.enabled = false;
		 triggerCollider.enabled = true;
		 
		 wasPickedUp = false;
	}
	
	public void Explode(Vector3 origin) {
		transform.position = origin;
		rb.isKinematic = false;
		
		float randomForce = UnityEngine.Random.Range(5f, 15f);
		float randomHeight = UnityEngine.Random.Range(2f, 15f);
		
		// Horizontal only, each axis in -1..1, so its length reaches about 1.41; added to an
		// upward push of 2 to 15 it gives a random arc.
		Vector3 randomDirection = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
		
		rb.AddForce(randomDirection * randomForce + (Vector3.up * randomHeight), ForceMode.Impulse);
		rb.AddTorque(UnityEngine.Random.insideUnitSphere*20f, ForceMode.Impulse);
	
		StartCoroutine("CheckIfFalling");
		StartCoroutine("CheckForFloor");
	}
	
	void OnTriggerEnter( Collider col ) {
	
		// Any trigger contact stops both watchers, even one that matches neither branch below.
		StopCoroutine("CheckIfFalling");
		StopCoroutine("CheckForFloor");
	
		if(col.gameObject.layer == 14) {
			// Bumped
			if(!bumped) {
				triggerCollider.enabled = true;
				
				SoundManager.instance.PlayRandomPitch(SoundManager.instance.coinBump, transform.position);
				bumped = true;
			}
		} else if(col.GetComponent<BP_Hero>() != null) {
			// Pickup one of Heroes
			if(!wasPickedUp) {
				SoundManager.instance.Play(SoundManager.instance.soundCoinPickup, Vector3.zero);
				GameManager.instance.PickupCoin();
				anim.SetBool("isActive", false);
				wasPickedUp = true;
			}
		}

	}

	
	public void DisableCoin() {
		StopCoroutine("CheckIfFalling");
		StopCoroutine("CheckForFloor");
		gameObject.SetActive(false);
	}
	
	IEnumerator CheckForFloor() {
		while(!bumped) {
			Ray ray = new Ray(transform.position, Vector3.down);
			// The mask 1<<11 selects layer 11 only; the solid collider is on only while no such
			// surface lies within 5 units below.
			collisionCollider.enabled = !Physics.Raycast(ray, 5f, 1<<11);
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	IEnumerator CheckIfFalling() {
		// After 2.5 s, a coin still moving faster than 1 unit per second is taken as falling and
		// disabled.
		yield return new WaitForSeconds(2.5f);
		if(rb.velocity.magnitude > 1f) {
			DisableCoin();
		}
	}
	
}
