using UnityEngine;
using UnityEngine.Events;

public class BP_Section : MonoBehaviour
{
	public Transform originPoint;
	public Transform attachmentPoint;
	public VehicleLane[] lanes;

	private int _sectionNumber;
	public bool isSpecial;
	public Transform respawnPoint;

	// Required for revive logic
	public bool wasUsedAsReviveLane;

	public int sectionNumber {
		get {
			return _sectionNumber;
		}
	}

	public UnityEvent CallOnSpawn;
	public UnityEvent CallOnDespawn;
	public LaneCrosser laneCrosser;

	public void SetSectionNumber(int n)
	{
		_sectionNumber = n;

		// Section 0 never has an active lane crosser.
		if (laneCrosser != null)
		{
			if (n == 0)
			{
				laneCrosser.gameObject.SetActive(false);
			}
			else
			{
				laneCrosser.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Each lane gets its parent section before OnBegin runs.
	/// </summary>
	public void OnSpawnSection()
	{
		if (laneCrosser != null)
		{
			laneCrosser.Reset();
		}
		CallOnSpawn.Invoke();

		for (int i = 0; i < lanes.Length; i++)
		{
			lanes[i].parentSection = this;
			lanes[i].OnBegin();
		}
	}

	/*
	 * Called when the section gets recycled for later use,
	 *  After being one of the current 'live' sections
	 *  Reset things that are usually done in OnSpawn()/Start()
	 */
	public void OnDespawnSection()
	{
		CallOnDespawn.Invoke();
		// Free an existing lane from vehicles
		for (int i = 0; i < lanes.Length; i++)
		{
			lanes[i].DespawnVehicles();
		}
	}

	/*
	 * Called when we want to use it as the revive lane.
	 */
	public void UseAsReviveLane()
	{
		// De-spawn the lane, but indicate that it was the revive lane.
		// This revive lane functionality asumes all possible sections are active at the start.
		wasUsedAsReviveLane = true;
		OnDespawnSection();
	}

	/*
	 * Called on pausebutton update
	 */
	public void CheckForPreviousRespawnLane()
	{
		// Respawns only once; the flag is cleared afterwards.
		if (wasUsedAsReviveLane)
		{
			OnSpawnSection();
			wasUsedAsReviveLane = false;
		}
	}
}
