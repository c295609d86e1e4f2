/*
 * Aims this shooter at a random enemy after a random delay, then fires the single bullet object
 * from the weapon with a muzzle flash. Coroutines are started and stopped by name, so OnEnable,
 * OnDisable and Go can cancel runs already in progress.
 */
using UnityEngine;
using System.Collections;

public class Section_Part_ShootoutPerson : MonoBehaviour
{
	public Transform[] enemies;
	public Transform weapon;
	public GameObject bullet;

	public float initialWait;
	public float initTime;

	public GameObject flash;

	private Transform chosenEnemy;
	
	public void OnSpawn()
	{
		StartCoroutine("initiateGo");
	}

	IEnumerator initiateGo()
	{
		yield return new WaitForSeconds(initialWait);
		Go();
	}

	void OnEnable()
	{
		// Stopping both coroutines first keeps a re-enable from stacking a second timer or firing
		// loop on top of the old one.
		StopCoroutine("FireWeapon");
		StopCoroutine("initiateGo");
		initialWait = Random.Range(0.0f, 5.0f);
		OnSpawn();
	}

	void OnDisable()
	{
		StopCoroutine("FireWeapon");
	}

	public void Go()
	{
		StopCoroutine("FireWeapon");
		chosenEnemy = enemies[Random.Range(0, enemies.Length)];
		transform.LookAt(chosenEnemy.transform, Vector3.up);

		StartCoroutine("FireWeapon");
	}

	IEnumerator FireWeapon()
	{
		// Shoot activates the bullet, so the loop ends after one shot. If the bullet is already
		// active, nothing is fired.
		while (!bullet.activeInHierarchy)
		{
			yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));

			// The flash stays on for about one frame before and one frame after the shot.
			flash.SetActive(true);
			yield return new WaitForEndOfFrame();

			Shoot();

			yield return new WaitForEndOfFrame();
			flash.SetActive(false);
		}
	}

	void Shoot()
	{
		bullet.transform.position = weapon.position;
		// Local rotation spreads the shot by up to 9 degrees either side of the parent's aim.
		bullet.transform.localRotation = Quaternion.Euler(Vector3.up * Random.Range(-9.0f, 9.0f));

		bullet.SetActive(true);

		SoundManager.instance.PlayRandomPitch(SoundManager.instance.pistolFire, weapon.position);
	}
}
