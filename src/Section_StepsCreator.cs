using UnityEngine;
using System.Collections.Generic;

public class Section_StepsCreator : MonoBehaviour
{
	public int maxX = 6;
	public int maxDepth = 8;
	public BP_Section parentSection;

	private int x;
	private int amount;
	private int depth = -1;
	private Vector3 lastPosition;
	private List<Vector2> stepList = new List<Vector2>();

	public GameObject[] step;
	public Transform firstStep;

	public Animator fishAnimator;

	private int previousSectionNumber;
	private int previousTimesPlayed;
	private int reviveIndex;

	private ObjectRecycler steps;

	void Awake()
	{
		// Pool of 12 step objects.
		steps = new ObjectRecycler(step, 12, null);
	}

	void OnEnable()
	{
		GameManager.instance.onRevivePlayer += OnRevivePlayer;
	}

	void OnDisable()
	{
		GameManager.instance.onRevivePlayer -= OnRevivePlayer;

		// Free up all objects
		GameObject[] objs = steps.getActive;
		for (int o = 0; o < objs.Length; o++)
		{
			objs[o].SetActive(false);
		}
	}

	void OnRevivePlayer(int lane)
	{
		// Marks this run as revived, so OnDespawn keeps the current steps for the rest of it.
		reviveIndex = GameSettings.instance.timesPlayed;
	}

	private void ResetSettings()
	{
		lastPosition = new Vector3(Random.Range(-3.0f, 3.0f), firstStep.position.y, firstStep.position.z);
		amount = 0;
		depth = -1;
		x = 0;

		stepList.Clear();
	}

	public void OnSpawn()
	{
		// This Logic is used to avoid extra spawning actions. Has got a reason to be there.
		if (previousSectionNumber == parentSection.sectionNumber && previousTimesPlayed == GameSettings.instance.timesPlayed)
		{
			Debug.Log("Previous section == same as now");
			return;
		}

		// We assume side walls and forward steps are available. Respawn Idea!
		OnDespawn();
		ResetSettings();

		// Spawn an amount of 3d voxels
		while (depth < maxDepth - 2)
		{
			// Create a child
			SectionPart_Step spst = steps.nextFree.GetComponent<SectionPart_Step>();
			Vector3 direction = chooseDirection;
			int iterator = 0;

			// The first step sits at the start position and the second always goes forward.
			if (amount == 0)
			{
				direction = Vector3.zero;
			}
			else if (amount == 1)
			{
				direction = Vector3.forward;
			}
			else
			{
				// Check for edgecases or too high of a wall. Try again (no forward, no side if there's a nearby wall on the back)
				while (x + Mathf.RoundToInt(direction.x) < -(maxX) || x + Mathf.RoundToInt(direction.x) > maxX || hasBackyardNeighbor(new Vector2(x + direction.x, depth + direction.z), direction))
				{
					if (iterator > 20)
					{
						direction = Vector3.forward;
						Debug.Log("FORCED FORWARD");
						break;
					}
					// Pick a safe direction
					direction = chooseDirection;

					iterator++;
				}
			}

			// For sections below 50, the last rows (depth from maxDepth - 5) go straight forward.
			if (parentSection.sectionNumber < 50)
			{
				if (depth >= maxDepth - 5)
				{
					direction.x = 0;
					direction.z = 1;
				}
			}

			// We know it's a valid direction, take the 'baby step'
			x += Mathf.RoundToInt(direction.x);
			depth += Mathf.RoundToInt(direction.z);

			// Activate
			spst.gameObject.SetActive(true);

			// Store position
			spst.x = x;
			spst.depth = depth;

			// Calculate final position = <direction> x <BlowupSize>
			spst.transform.position = lastPosition + direction * spst.xzDimension;

			if (amount == 0)
			{
				// The respawn point is set one unit ahead of the first step.
				parentSection.respawnPoint.position = spst.transform.position + Vector3.forward;
			}

			lastPosition = spst.transform.position;

			stepList.Add(new Vector2(spst.x, spst.depth));

			amount++;
		}

		previousSectionNumber = parentSection.sectionNumber;
		previousTimesPlayed = GameSettings.instance.timesPlayed; 

		if (fishAnimator != null)
		{
			fishAnimator.SetTrigger("OnSpawn");
		}
	}

	public void OnDespawn()
	{
		// This Logic is used to avoid extra spawning actions. Has got a reason to be there.
		if (reviveIndex == GameSettings.instance.timesPlayed || (previousSectionNumber == parentSection.sectionNumber && previousTimesPlayed == GameSettings.instance.timesPlayed))
		{
			return;
		}

		GameObject[] objs = steps.getActive;
		for (int o = 0; o < objs.Length; o++)
		{
			objs[o].SetActive(false);
		}
	}

	// We must know whether there's a neighbor in here.
	private bool hasBackyardNeighbor(Vector2 pos, Vector3 dir)
	{
		bool hasNeighbor = false;
		// Cycle through all created steps in this section
		for (int s = 0; s < stepList.Count; s++)
		{
			// An occupied cell or, for sideways moves, the cell directly behind counts as blocked.
			if (stepList[s] == pos) // Exactly on the pos you specified!
				hasNeighbor = true;
			if (stepList[s] == pos + Vector2.down && dir != Vector3.forward) // One down, it's dangerous. because if you come climbing down, it'll block your path!
				hasNeighbor = true;
		}
		return hasNeighbor;
	}

	private Vector3 chooseDirection
	{
		get {
			// Left, forward and right are equally likely.
			int r = Random.Range(0, 3);

			Vector3 direction = Vector3.zero;
			if (r == 0)
			{
				direction = Vector3.left;
			}
			if (r == 1)
			{
				direction = Vector3.forward;
			}
			if (r == 2)
			{
				direction = Vector3.right;
			}
			return direction;
		}
	}
}
