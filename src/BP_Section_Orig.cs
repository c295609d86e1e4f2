using UnityEngine;
using System.Collections.Generic;

public class BP_Section_Orig : MonoBehaviour
{
	public Transform transformPointLaneR;
	public Transform transformPointLaneL;

	public Transform endPointLaneR;
	public Transform endPointLaneL;

	public Vector2 minMaxSpeed;

	public LaneCrosser laneCrosser;

	private float lastFrontX;
	private float vehicleSpeed;

	private List<BP_Vehicle> spawnedVehicles = new List<BP_Vehicle>();

	void Start()
	{
		OnSpawnLane();
	}

	private float spawnOffsetDistance
	{
		get {
			// A new random gap between 1 and 10 units each time it is read.
			return Random.Range(1.0f, 10.0f);
		}
	}

	public void OnSpawnLane()
	{
		if (transformPointLaneL != null)
		{
			SpawnVehicles(Vector3.left, transformPointLaneL, endPointLaneL);
		}
		if (transformPointLaneR != null)
		{
			SpawnVehicles(Vector3.right, transformPointLaneR, endPointLaneR);
		}
		if (laneCrosser != null)
		{
			laneCrosser.Reset();
		}
	}

	/// <summary>
	/// Fills one row with vehicles from transformPoint towards endPoint, all moving at the same
	/// random speed.
	/// </summary>
	private void SpawnVehicles(Vector3 direction, Transform transformPoint, Transform endPoint)
	{
		// iterates until we've filled all the space between the start- and endpoint.
		int s = 0;
		bool breakOut = false;
		float speed = Random.Range(minMaxSpeed.x, minMaxSpeed.y);

		while (!breakOut)
		{
			GameObject veh = GameManager.instance.GetVehicle();
			BP_Vehicle vh = veh.GetComponent<BP_Vehicle>();

			vh.speed = speed;
			vh.endPoint = endPoint;
			vh.beginPoint = transformPoint;
			vh.direction = direction;

			spawnedVehicles.Add(vh);

			veh.transform.rotation = transformPoint.transform.rotation;

			if (s == 0)
			{
				veh.transform.position = transformPoint.transform.position;
			}
			else
			{
				// Each later vehicle is placed from the previous vehicle's front point plus its
				// rear-bumper offset and a random gap multiplied by direction.x.
				veh.transform.position = new Vector3(lastFrontX + vh.rearBumperOffset + spawnOffsetDistance * direction.x, transformPoint.transform.position.y, transformPoint.transform.position.z);
			}

			// Remembers this vehicle's front x as the start for the next one.
			lastFrontX = vh.frontPoint.position.x;

			s++;

			// To prevent a Unity crash
			if (s > 100)
			{
				Debug.LogError ("Failed, got stuck in a while loop.");
				Debug.LogError(lastFrontX + " - " + endPoint.position.x);
				break;
			}

			// Check whether we've got space enough for another car
			if (direction == Vector3.right)
			{
				// Moving right the row is full past endPoint; a vehicle that already sticks out
				// past it is removed through DespawnVehicle.
				breakOut = lastFrontX > endPoint.position.x;
				if (vh.frontPoint.position.x > endPoint.position.x)
				{
					breakOut = true;
					DespawnVehicle(vh, false);
				}
			}
			else
			{
				// The left-moving row mirrors this.
				breakOut = lastFrontX < endPoint.position.x; 
				if (vh.frontPoint.position.x < endPoint.position.x)
				{
					breakOut = true;
					DespawnVehicle(vh, false);
				}
			}
		}
	}

	// Find the "first" vehicle of each row
	private BP_Vehicle findFirstVehicle(BP_Vehicle vehicle)
	{
		Vector3 direction = vehicle.direction;
		float position = vehicle.transform.position.x;
		BP_Vehicle foundVehicle = null;

		for (int i = 0; i < spawnedVehicles.Count; i++)
		{
			// Make sure both vehicles are in the same row
			if (spawnedVehicles[i].direction == direction)
			{
				// Check which vehicle is more far left
				if (direction == Vector3.left)
				{
					if (spawnedVehicles[i].transform.position.x > position)
					{
						foundVehicle = spawnedVehicles[i];
						position = spawnedVehicles[i].transform.position.x;
					}
				}

				if (direction == Vector3.right)
				{
					if (spawnedVehicles[i].transform.position.x < position)
					{
						foundVehicle = spawnedVehicles[i];
						position = spawnedVehicles[i].transform.position.x;
					}
				}

			}
		}

		// Just to be sure
		if (foundVehicle == null)
		{
			return vehicle;
		}

		return foundVehicle;
	}

	/*
	 * Called upon Despawning (free-ing up into object pool)
	 * 
	 * Adds a new vehicle to the scene in the row behind us.
	 */
	private void SpawnNewVehicle(BP_Vehicle removedVehicle)
	{
		bool breakOut = false;
		int s = 0;

		// Each new vehicle goes a random gap behind the row's first one; stops once it lies behind
		// beginPoint, and after at most 21 vehicles.
		while (!breakOut)
		{
			// See which vehicle is 'first' in the direction of 'removedVehicle'
			BP_Vehicle firstVehicleInRow = findFirstVehicle(removedVehicle);

			// Now we've got the furthest vehicle, copy all the properties from this one
			BP_Vehicle newVeh = GameManager.instance.GetVehicle().GetComponent<BP_Vehicle>();

			newVeh.direction =  firstVehicleInRow.direction;
			newVeh.transform.rotation = firstVehicleInRow.transform.rotation;
			newVeh.speed = firstVehicleInRow.speed;
			newVeh.beginPoint = firstVehicleInRow.beginPoint;
			newVeh.endPoint = firstVehicleInRow.endPoint;
			newVeh.transform.position = firstVehicleInRow.transform.position - (firstVehicleInRow.rearBumperOffset + newVeh.frontBumperOffset + spawnOffsetDistance) * newVeh.direction;

			spawnedVehicles.Add(newVeh);

			if (newVeh.direction == Vector3.left)
			{
				breakOut = newVeh.transform.position.x > newVeh.beginPoint.transform.position.x; 
			}
			else if (newVeh.direction == Vector3.right)
			{
				breakOut = newVeh.transform.position.x < newVeh.beginPoint.transform.position.x;
			}

			s++;
			if (s > 20)
			{
				Debug.Log("LOOP");
				break;
			}
		}
	}

	public void DespawnVehicle(BP_Vehicle vehicle, bool respawn = false)
	{
		// Remove from active, spawned vehicles
		for (int s = 0; s < spawnedVehicles.Count; s++)
		{
			if (spawnedVehicles[s] == vehicle)
			{
				spawnedVehicles.RemoveAt(s);
			}
		}

		GameManager.instance.vehicleRecycler.FreeObject(vehicle.gameObject);

		// Spawn a new one
		if (respawn)
		{
			SpawnNewVehicle(vehicle);
		}
	}
}
