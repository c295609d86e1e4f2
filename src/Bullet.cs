/*
 * Moves a pooled bullet forward, choosing a random speed of 10–13 and a lifetime of 3.5–5.5 s on
 * each enable. It ends on timeout, on hitting any shooter, on hitting the hero (killing it), or on
 * hitting a layer 10 object other than its parent. Ending deactivates it and calls parent.Go().
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	public Section_Part_ShootoutPerson parent;
	public float speed = 10f;
	public float activeTime = 3.5f;
	
	float enableTime;
	
	void Update () {
		
		transform.position += transform.forward * speed * Time.deltaTime;
		
		if(enableTime + activeTime < Time.time) {
			EndBulletLife();
		}
	}
	
	void OnEnable () {
		activeTime = Random.Range(3.5f, 5.5f);
		speed = Random.Range(10f, 13f);
		enableTime = Time.time;
	}
	
	void OnTriggerEnter (Collider col) {
		Section_Part_ShootoutPerson shooter = col.GetComponent<Section_Part_ShootoutPerson>();
		BP_Hero hero = col.GetComponent<BP_Hero>();
		
		int layer = col.gameObject.layer;
		
		if(shooter != null)
		{
			EndBulletLife();
		}
		else if(hero != null) {
			hero.Die();
			EndBulletLife();
		}
		else if(layer == 10 && col.gameObject.GetInstanceID() != parent.gameObject.GetInstanceID()) 
		{
			EndBulletLife();
		}
	}
	
	void EndBulletLife () {
		gameObject.SetActive(false);
		parent.Go();
	}
}
