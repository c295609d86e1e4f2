using UnityEngine;

/// <summary>
/// Spins the object around its vertical axis at a steady speed.
/// </summary>
public class Char_Rotator : MonoBehaviour {

	public float speed = 3f;
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(Vector3.up * Time.deltaTime * speed);
	}
}
