/*
 * Moves a vehicle along its own forward axis and asks its lane to respawn it once its rear point
 * passes the lane end. The hero calls OnInPlayerProximity or OutOfPlayerProximity every frame by
 * distance. While near, engine audio plays and CheckRunOverWarning may honk once per encounter.
 * While far, the encounter state is rerolled. OnRespawn recolours the body, places the low-quality
 * shadow and resets the encounter, and quality switches toggle that shadow.
 */
using UnityEngine;

public class BP_Vehicle : MonoBehaviour {

	public GameObject vehicle;
	public Transform FrontPoint;
	public Transform RearPoint;
	public BoxCollider vCollider;
	
	public float speed;
	public Transform endPoint;
	public Transform beginPoint;
	
	
	public Vector3 direction;
	public BP_Section parentSection;
	public GameObject vehicleShadow;

	/// <summary>
	/// Its speed and lane drive movement and respawn; the separate public speed field is what the
	/// hero reads when facing a vehicle that hit it.
	/// </summary>
	public VSettings vehicleSettings = new VSettings();
	 
	
	public AudioClip hornSound;
	public bool hornRandomPitch = true;
	
		
	
	Vector3 	lastPlayerPosition;
	float		firstPlayerEncounterTime;
	/// <summary>
	/// How far ahead of the vehicle along the lane's x the player may be and still be warned.
	/// </summary>
	float 		warningDistance = 7f;
	
	float		waitForHonkTime;
	/// <summary>
	/// Preset true in 70% of encounters by ResetPlayerEncounter, so only the rest can honk; once
	/// true, no further honk until the next reset.
	/// </summary>
	bool		didHonk;
	
	bool 		lowQuality = false;


	public void OnRespawn () {
		if (vehicle != null) {
			Renderer vRenderer = vehicle.GetComponent<Renderer>();

			// Picks a random colour from the game manager's list; Renderer.material gives this
			// vehicle its own material instance.
			vRenderer.material.SetColor("_Color", GameManager.instance.vehicleColors[Random.Range(0, GameManager.instance.vehicleColors.Length)]);
		}
		
		if (vehicleShadow != null) {
			vehicleShadow.SetActive(lowQuality);
			
			if(lowQuality) {
				// Offset follows lane x: a lane direction of (1,0,0) puts the shadow at (0.15,
				// 0.05, 0.4), and (-1,0,0) puts it at (-0.15, 0.05, -0.4).
				vehicleShadow.transform.localPosition 	= Vector3.up * 0.05f + vehicleSettings.lane.direction.x * 0.4f * Vector3.forward + vehicleSettings.lane.direction.x * 0.15f * Vector3.right;
			}
		}

		ResetPlayerEncounter();
	}
	
	
	void Awake () {
		lowQuality = GameSettings.instance.saveData.settings.lowQuality;
		
		
		// Engine audio stays off until the hero first reports proximity.
		vehicleAudio.enabled = false;
		ResetPlayerEncounter();
		
		SettingsManager.instance.onSwitchQuality += OnSwitchQuality;
	}
	
	void OnSwitchQuality (int quality) {
		// Quality level 3 is treated as low quality and shows the shadow; other levels hide it.
		if(quality == 3) {
			lowQuality = true;
			
			if(vehicleShadow != null) {
				vehicleShadow.SetActive(true);
			}
		}
		else if(vehicleShadow != null){
			lowQuality = false;
			vehicleShadow.SetActive(false);
		}
	}
	
	void ResetPlayerEncounter () {
		lastPlayerPosition 			= Vector3.zero;
		firstPlayerEncounterTime 	= 0f;
		// Delay of 0.2–1 s between the first qualifying frame and the honk.
		waitForHonkTime				= Random.Range(0.2f, 1f);
		didHonk						= Random.Range(0, 100) < 70;
	}
	
	void CheckRunOverWarning (BP_Hero player) {
		if(player.isDead || didHonk) {
			return;
		}
		
		// Early exits keep only a player who is alive, not yet honked at, ahead of the vehicle
		// within warningDistance on x, and within 1.5 on z. For a right lane with the car at x =
		// 0, a player at x = 5 passes, while one at x = 8 is rejected.
		if(vehicleSettings.lane.direction.x > 0f && 
		   transform.position.x + vehicleSettings.lane.direction.x * warningDistance < player.transform.position.x) {
			return;
		}
		
		if(vehicleSettings.lane.direction.x < 0f &&
		   transform.position.x + vehicleSettings.lane.direction.x * warningDistance > player.transform.position.x) {
			return;
		}
		
		if(vehicleSettings.lane.direction.x > 0f && transform.position.x > player.transform.position.x) {
			return;
		}
		
		
		if(vehicleSettings.lane.direction.x < 0f && transform.position.x < player.transform.position.x) {
			return;
		}
		
		if(Mathf.Abs(transform.position.z - player.transform.position.z) > 1.5f) {
			return;
		}
		
		// Estimated from the player's movement since the last call; on the first call
		// lastPlayerPosition is zero, which the condition below excludes.
		float playerSpeedReal = (Vector3.Distance(player.transform.position, lastPlayerPosition) / Time.deltaTime);
		
		// Qualifies when the vehicle is faster than the player or the player got closer since the
		// last check.
		if( (vehicleSettings.speed - playerSpeedReal > 0f && lastPlayerPosition != Vector3.zero) || 
				Vector3.Distance(lastPlayerPosition, transform.position) > Vector3.Distance(player.transform.position, transform.position)) {
			
			if(firstPlayerEncounterTime == 0f) {
				firstPlayerEncounterTime = Time.time;
			}
				
			// Honks once waitForHonkTime seconds have passed since the first qualifying frame of
			// this encounter.
			if(Time.time - waitForHonkTime > firstPlayerEncounterTime) {
				didHonk = true;
		
				// A per-vehicle horn clip takes precedence over the shared one.
				AudioClip c = hornSound != null ? hornSound : SoundManager.instance.vehicleHorn;
				
				if(hornRandomPitch) {
					SoundManager.instance.PlayRandomPitch(c);
				}
				else {
					SoundManager.instance.Play(c);
				}
	
				ScorePopups.instance.PlayVehicleWarningIcon(frontPoint.position);
			}
			
			Debug.DrawLine(transform.position, transform.position + vehicleSettings.lane.direction * warningDistance, Color.green);
		}
		
		lastPlayerPosition = player.transform.position;
	}
	
	void Update () {
		// Moves along the transform's forward axis at the settings speed, not along
		// lane.direction.
		transform.position += transform.forward * vehicleSettings.speed * Time.deltaTime;

		// Only lanes pointing exactly right or left are checked against the end point.
		if(vehicleSettings.lane != null) {
			if(vehicleSettings.lane.direction == Vector3.right) {
				if(RearPoint.position.x > vehicleSettings.lane.endPoint.position.x) {
					vehicleSettings.lane.RespawnVehicle(this);
				}
			}
			
			if(vehicleSettings.lane.direction == Vector3.left) {
				if(RearPoint.position.x < vehicleSettings.lane.endPoint.position.x) {
					vehicleSettings.lane.RespawnVehicle(this);
				}
			}
		}
	}
	
	public AudioSource vehicleAudio;
	
	public void OnInPlayerProximity (BP_Hero player) {
		// Pitch is randomised once per encounter, when audio is re-enabled.
		if(!vehicleAudio.enabled) {
			vehicleAudio.enabled = true;
			vehicleAudio.pitch = Random.Range(0.8f, 1.2f);
		}
		
		if(!vehicleAudio.isPlaying) {
			vehicleAudio.Play();
		}
		
		CheckRunOverWarning(player);
	}
	
	public void OutOfPlayerProximity () {
		if(vehicleAudio.enabled) {
			vehicleAudio.enabled = false;
		}
		
		// Runs every frame while the player is far, so each new approach gets fresh honk odds and
		// delay.
		ResetPlayerEncounter();
	}
	
	public void SetPosition (Vector3 attachPoint) {
		transform.position = attachPoint;
	}

		
	public Transform frontPoint {
		get {
			return FrontPoint.transform;
		}
	}
	/// <summary>
	/// Bumper offsets are measured from the transform origin, so front plus rear offsets equal
	/// vehicleLength only when the origin lies on the line between the two points.
	/// </summary>
	public float vehicleLength {
		get {
			return Vector3.Distance(FrontPoint.position, RearPoint.position);
		}
	}
	public float rearBumperOffset {
		get {
			return Vector3.Distance(RearPoint.position, transform.position);
		}
	}
	public float frontBumperOffset {
		get {
			return Vector3.Distance(FrontPoint.position, transform.position);
		}
	}

	[System.Serializable]
	public class VSettings {
		public string name;
		public float speed;
		public VehicleLane lane;
	}
}
