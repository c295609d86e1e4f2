/*
 * Decides, each time a section calls Initialize, whether this pickup shows a coin, places it on
 * one randomly chosen child of spawnLocations and moves the box trigger over it.
 * SectionManager.instance.lastCoin is a counter shared by every coin pickup, so one section's
 * result changes the next. A hero touching the trigger awards the coin, then hides the pickup.
 */
using UnityEngine;

public class Powerup_Coin : MonoBehaviour
{
	public GameObject theCoin;
	public BoxCollider bcollider;
	public Transform spawnLocations;
	public ParticleSystem particles;

	void Awake()
	{
		if (bcollider == null)
		{
			bcollider = GetComponent<BoxCollider>();
		}
	}

	public void Initialize()
	{
		// A coin appears only when r falls in [40, 65), a 25% chance, unless the counter check
		// below forces one.
		float r = Random.Range(0.0f, 100.0f);
		bool spawnCoin = false;
		if (r >= 40 && r < 65)
		{
			spawnCoin = true;
		}

		// Override if it's the 7th in line
		if (SectionManager.instance.lastCoin == 7)
		{
			spawnCoin = true;
		}

		// Random.Range with ints excludes the upper bound, so the index is always a valid child
		// from 0 to childCount - 1.
		int locationIndex = Random.Range(0, spawnLocations.childCount);

		if (bcollider != null)
		{
			bcollider.enabled = spawnCoin;
		}
		if (theCoin != null)
		{
			theCoin.SetActive(spawnCoin);
		}

		if (spawnCoin)
		{
			SectionManager.instance.lastCoin = 0;
			gameObject.SetActive(true);
			for (int i = 0; i < spawnLocations.childCount; i++)
			{
				if (i == locationIndex)
				{
					theCoin.transform.position = spawnLocations.transform.GetChild(i).transform.position;
					// The collider keeps its own height and takes the coin's local x and z as its
					// center.
					bcollider.center = new Vector3(theCoin.transform.localPosition.x, bcollider.center.y, theCoin.transform.localPosition.z);
					break;
				}
			}
		}

		// A coin resets the counter to 0, and this line then makes it 1. After six calls in a row
		// without a coin the counter reaches 7, so the next call always spawns one.
		SectionManager.instance.lastCoin++;
	}

	void OnTriggerEnter(Collider col)
	{
		BP_Hero player = col.GetComponent<BP_Hero>();
		if (player != null)
		{
			GameManager.instance.PickupCoin();
			SoundManager.instance.Play(SoundManager.instance.soundCoinPickup, Vector3.zero);
			// Deactivating the whole object removes the trigger, so one coin can't be collected
			// twice.
			gameObject.SetActive(false);

			ParticleManager.instance.PlayParticles(ParticleManager.ParticleTypes.Coins, theCoin.transform.position);

		}
	}
}
