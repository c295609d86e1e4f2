/*
 * Reports one lane crossing to GameManager when the Player enters this trigger, until Reset rearms
 * it.
 */
using UnityEngine;

public class LaneCrosser : MonoBehaviour {

	private bool wasTriggered;

	public void Reset(){
		wasTriggered = false;
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player" && !wasTriggered){
			GameManager.instance.CrossLane();
			wasTriggered = true;
		}
	}
}
