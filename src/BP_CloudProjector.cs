/*
 * Moves its object along world Z at one unit per second.
 */
using UnityEngine;

public class BP_CloudProjector : MonoBehaviour {
	void Start ()
	{
	
	}
	
	void Update ()
	{		
		transform.position += Vector3.forward*Time.deltaTime;
	}
}
