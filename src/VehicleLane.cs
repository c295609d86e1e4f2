/*
 * Keeps a lane filled with recycled vehicles moving along direction. SpawnVehicles places a chain
 * of vehicles from a start point back toward beginPoint with random gaps. When a vehicle is
 * recycled, RespawnVehicle extends the chain behind the rearmost vehicle before freeing it, and
 * DespawnVehicles returns them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleLane : MonoBehaviour {
	
	public Transform beginPoint;
	public Transform endPoint;
	public Vector3 direction;
	public List<BP_Vehicle> vehicleList;
	public BP_Section parentSection;

	private float speed;

	void Awake(){
		// Every vehicle spawned in this lane shares one speed between 3 and 10, and OnBegin picks
		// a new one.
		speed = Random.Range(3.0f,10.0f);
	}

	public void OnBegin(){
		speed = Random.Range(3.0f,10.0f);
		SpawnVehicles();
	}

	/// <summary>
	/// The gap between vehicles narrows as sectionNumber grows; section 60 falls in the below-100
	/// tier and gets 12 to 20.
	/// </summary>
	private float spawnDistance{
		get{
			if(parentSection.sectionNumber < 4){
				return  Random.Range(30.0f,40.0f);
			}
			else if(parentSection.sectionNumber < 9){
				return Random.Range(20.0f,30.0f);
			}
			else if(parentSection.sectionNumber < 14){
				return  Random.Range(16.0f,28.0f);
			}
			else if(parentSection.sectionNumber < 50){
				return Random.Range(12.0f,25.0f);
			}
			else if(parentSection.sectionNumber < 100){
				return Random.Range(12.0f,20.0f);
			}
			else if(parentSection.sectionNumber < 125){
				return Random.Range(8.0f,18.0f);
			}
			else if(parentSection.sectionNumber < 150){
				return Random.Range(8.0f,16.0f);
			}
			else{
				return Random.Range(8.0f,14.0f);
			}

		}
	}

	public void SpawnVehicles(Vector3 respawnPoint = new Vector3()){

		Vector3 spawnPos = Vector3.zero;
		bool wasSpawned = false;
		int count = 0;
		bool Recalculated = false;

		// An empty lane starts at endPoint; a respawn point keeps its x but takes endPoint's y and
		// z.
		if(vehicleList.Count == 0){
			spawnPos = endPoint.position;
		}
		else if(respawnPoint != Vector3.zero){
			spawnPos = new Vector3(respawnPoint.x, endPoint.position.y, endPoint.position.z);
			Recalculated = true;
		}

		while(!wasSpawned){
			BP_Vehicle vehicle = GameManager.instance.GetVehicle().GetComponent<BP_Vehicle>();
			bool offScreen = false;
			Vector3 offScreenPos = spawnPos;

			if(vehicle != null){

				if(Recalculated){
					Vector3 screenPos = Camera.main.WorldToScreenPoint(spawnPos);
					// If the start point is still on screen, a ray from the screen edge the
					// traffic comes from (layer mask 512, 150 units) moves it just off screen, so
					// new vehicles do not appear in view.
					if((screenPos.x < Screen.width && direction == Vector3.left) || (screenPos.x > 0 && direction == Vector3.right)){
						if(screenPos.x < Screen.width && direction == Vector3.left){
							screenPos = new Vector3(Screen.width,screenPos.y,0);
						}
						else if(screenPos.x > 0 && direction == Vector3.right){
							screenPos = new Vector3(0,screenPos.y,0);
						}
						Ray ray = Camera.main.ScreenPointToRay(screenPos);
						RaycastHit hit;
						if(Physics.Raycast(ray, out hit, 150f, 512)){
							spawnPos = hit.point - direction;
							offScreen = true;
							Debug.DrawLine(spawnPos, spawnPos+Vector3.up*5, Color.red, 4);
						}
					}
				}

				float actualDist = spawnDistance;

				if(offScreen){
					float dist = Vector3.Distance(offScreenPos, spawnPos);
					// The ground already covered by that shift is taken off the gap, so spacing
					// behind the previous vehicle stays near the rolled value.
					if(dist < actualDist){
						actualDist = actualDist - dist;
					}
				}

				vehicle.vehicleSettings.speed = speed;
				vehicle.vehicleSettings.lane = this;
				// Places the front bumper one gap behind the current point, then moves the point
				// to this vehicle's rear bumper for the next one.
				vehicle.transform.position = spawnPos - vehicle.frontBumperOffset * direction - (actualDist * direction);

				vehicle.transform.rotation = beginPoint.rotation;


				spawnPos = vehicle.transform.position - vehicle.rearBumperOffset * direction;
				// The chain stops once a vehicle lies beyond beginPoint, or after 26 passes of the
				// loop.
				if(direction == Vector3.right)
					wasSpawned = vehicle.transform.position.x < beginPoint.position.x;
				else
					wasSpawned = vehicle.transform.position.x > beginPoint.position.x;

				vehicleList.Add(vehicle);
				vehicle.OnRespawn();
			}

			count++;
			if(count > 25){
				break;
			}
		}
	}

	public void RespawnVehicle(BP_Vehicle vehicle){
		//Find a new respawn point - The laziest but most safe option is to just pick the furthest spawned from the left or right
		float greatestDistToSpawn = vehicle.transform.position.x;
		BP_Vehicle nextVehicle = vehicle;
		for(int i = 0; i < vehicleList.Count; i++){

			if(direction == Vector3.left){
				if(vehicleList[i].transform.position.x > greatestDistToSpawn){
					greatestDistToSpawn = vehicleList[i].transform.position.x;
					nextVehicle = vehicleList[i]; 
				}
			}
			if(direction == Vector3.right){
				if(vehicleList[i].transform.position.x < greatestDistToSpawn){
					greatestDistToSpawn = vehicleList[i].transform.position.x;
					nextVehicle = vehicleList[i]; 
				}
			}
		}
		// New vehicles are added behind it only once it has reached or passed beginPoint, starting
		// from its rear bumper.
		if((direction == Vector3.right && nextVehicle.transform.position.x >= beginPoint.position.x)||(direction == Vector3.left && nextVehicle.transform.position.x <= beginPoint.position.x))
			SpawnVehicles(new Vector3(nextVehicle.transform.position.x - nextVehicle.rearBumperOffset * direction.x, nextVehicle.transform.position.y, nextVehicle.transform.position.z));
		
		for(int i = 0; i < vehicleList.Count; i++){
			if(vehicleList[i] == vehicle){
				vehicleList.RemoveAt(i);
			}
		}
		GameManager.instance.vehicleRecycler.FreeObject(vehicle.gameObject);
	}

	public void DespawnVehicles(){
		for(int i = 0; i < vehicleList.Count; i++){
			GameManager.instance.vehicleRecycler.FreeObject(vehicleList[i].gameObject);
		}
		
		vehicleList.Clear();
	}
}
