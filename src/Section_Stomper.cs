/*
 * Switches a section's stompers off when the player is revived in this section, and on again for
 * any other section. The stopped flag makes StopStompers and StartStompers do nothing when they're
 * already in the requested state.
 */
using UnityEngine;

public class Section_Stomper : MonoBehaviour
{
	public SectionPartStomper[] stompers;
	public BP_Section parentSection;

	bool stopped;

	void Awake()
	{
		GameManager.instance.onRevivePlayer += onRevivePlayer;
	}

	void onRevivePlayer(int lane)
	{
		if (parentSection.sectionNumber == lane)
		{
			StopStompers();
		}
		else
		{
			StartStompers();
		}
	}

	/// <summary>
	/// Records each stomper's current position as its resting place and clears stopped, so a later
	/// StopStompers call takes effect.
	/// </summary>
	public void OnSpawnStomper()
	{
		for (int i = 0; i < stompers.Length; i++)
		{
			stompers[i].gameObject.SetActive(true);
			stompers[i].SetStomperPosition();
		}
		stopped = false;
	}

	public void StopStompers()
	{
		if (stopped)
		{
			return;
		}
		for (int i = 0; i < stompers.Length; i++)
		{
			stompers[i].gameObject.SetActive(false);
		}
		stopped = true;
	}

	public void StartStompers()
	{
		if (!stopped)
		{
			return;
		}
		for (int i = 0; i < stompers.Length; i++)
		{
			stompers[i].gameObject.SetActive(true);
		}
		stopped = false;
	}
}
