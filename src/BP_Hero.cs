/*
 * Drives the player character each frame: it probes the ground around it to detect drowning, moves
 * along one axis chosen by swipes, and bounces back off obstacles and screen edges. It also turns
 * the model and eases the camera rig toward the farthest forward point reached. All direction
 * changes go through ChangeDirection, which also starts the game timer on the first move from rest
 * and raises onPlayerStateChange. Die and Respawn flip the shared isAlive flag, speed, swipe input
 * and state, and Respawn is also reached from the game manager's retry event. Every frame it
 * enables vehicle colliders and proximity audio only for vehicles near the hero.
 */
using UnityEngine;
using System.Collections;

public class BP_Hero : MonoBehaviour {

	/// <summary>
	/// Raised with Moving on the first direction change from rest, and with Static from Die and
	/// Respawn; each raise checks for null because it has no subscriber by default.
	/// </summary>
	public PlayerStateHandler onPlayerStateChange;

	public Transform 		hero;
	public Transform 		cameraBoom;
	/// <summary>
	/// Evaluated on the hero's x divided by 14 and clamped to -1..1; the result is scaled by
	/// cameraXmovement to give the camera's local x.
	/// </summary>
	public AnimationCurve 	cameraXCurve;

	public float 			speed 							= 5f;
	public float 			cameraXmovement 				= 6f;
	/// <summary>
	/// A vehicle whose front or rear point is closer than this gets its collider enabled, otherwise
	/// disabled; vehicleAudioDistanceThreshold gates proximity audio and the honk check in the same
	/// way.
	/// </summary>
	public float			vehicleColliderDistanceThreshold 	= 5f;
	public float			vehicleAudioDistanceThreshold = 10f;
	
	public GameObject playerMarker;
	public ParticleSystem bloodParticles;
	public MeshFilter playerMesh;
	public MeshRenderer bloodPuddle;

	public AudioSource footstepAudioSource;
	
	public Animator animator;

	public PlayerStates currentPlayerState;

	/// <summary>
	/// Current travel direction; zero means standing still, and leaving zero is what
	/// ChangeDirection treats as the first move.
	/// </summary>
	Vector3 direction;
	/// <summary>
	/// Pending swipe, consumed and reset to zero by CheckUserInput only while the path ahead is
	/// clear.
	/// </summary>
	public Vector3 swipeDirection = Vector3.zero;
	bool isAlive = true;
	/// <summary>
	/// Captured in Start so Respawn can restore it after Die sets speed to zero.
	/// </summary>
	float origSpeed;
	
	/// <summary>
	/// Largest hero z seen while the game is Active; the camera boom follows this value, so it
	/// never moves back until Respawn resets it to 0.
	/// </summary>
	float maxCameraDepth;


	void Start () {
		maxCameraDepth = 0f;
		animator.SetTrigger("Idle");
		
		origSpeed = speed;
	}

	public bool isDead {
		get {
			return !isAlive;
		}
	}
	
	public void SetSwipeDirection (Vector3 dir) {
		swipeDirection = dir;
	}
	
	void OnEnable () {
		// The mesh of the selected character is swapped in before the retry event is subscribed.
		playerMesh.mesh = GameSettings.instance.selectedPlayer.CharacterMesh;
		GameManager.instance.onRetryGame += OnRetryGame;
	}
	
	
	void OnRetryGame(bool doneLoading)
	{
		// Only acts once loading has finished; the respawn point is 1.9 units behind the origin on
		// z.
		if(doneLoading)
		{
			Respawn(Vector3.zero - Vector3.forward * 1.9f);
		}
	}
	
	void CheckUserInput()
	{
		// Casts 0.5 units along the current direction from half a unit up, against layer 10 only
		// (2^10 as a mask); a hit reverses the hero with the old direction passed as
		// lastDirection.
		Ray innerRay = new Ray(transform.position + Vector3.up * 0.5f, direction);
		bool blocked = Physics.Raycast(innerRay, 0.5f, (int)Mathf.Pow(2, 10));

		// While dead or before the game manager allows movement nothing happens, and any pending
		// swipe stays queued.
		if(isAlive && GameManager.instance.playerCanStartMoving)
		{
			
			// swipe first
			if(!blocked)
			{
				// not blocked
				if(swipeDirection != Vector3.zero)
				{
					// Omitting lastDirection marks this as a player choice, which is subject to
					// the forced-direction delay in ChangeDirection.
					ChangeDirection(swipeDirection);
					swipeDirection = Vector3.zero;
				}
			}
			else
			{
				// blocked!
				ChangeDirection(-direction, direction);
			}
		}
	}
	
	/// <summary>
	/// Snapshot of direction taken before input each frame, so ChangeDirection can tell whether the
	/// hero was standing still.
	/// </summary>
	Vector3 oldDir = Vector3.zero;
	
	void Update ()
	{
		animator.SetBool("isAlive", isAlive);
		
		// Four downward probes 0.75 units ahead, behind, left and right look for layer 11 within 3
		// units; layerDistance gives 999 when a probe hits nothing.
		float fwdDistance = layerDistance (transform.position + Vector3.up * 0.2f + transform.forward * 0.75f, Vector3.down, 3f, 11);
		float backDistance = layerDistance (transform.position + Vector3.up * 0.2f + -transform.forward * 0.75f, Vector3.down, 3f, 11);
		float leftDistance = layerDistance (transform.position + Vector3.up * 0.2f + -transform.right * 0.75f, Vector3.down, 3f, 11);
		float rightDistance = layerDistance (transform.position + Vector3.up * 0.2f + transform.right * 0.75f, Vector3.down, 3f, 11);
		
		float distance = layerDistance (transform.position + Vector3.up * 0.2f, Vector3.down, 3f, 9);
		
		// Drowning needs all four side hits closer than the central layer 9 hit. With no layer 9
		// below, distance is 999 and side hits at 0.2 count; a side that misses also returns 999,
		// which is not less than 999, so no drowning.
		bool isDrowning = fwdDistance < distance && backDistance < distance && leftDistance < distance && rightDistance < distance;
		animator.SetBool ("isDrowning", isDrowning);
		
		// The isAlive check keeps the water sound from repeating every frame, since Die itself
		// returns early when already dead.
		if(isDrowning && isAlive)
		{
			Die (false);
			SoundManager.instance.Play(SoundManager.instance.playerWater);
		}
	
		oldDir = direction;
		
		CheckUserInput();
		
		transform.Translate(direction * Time.deltaTime * speed);
		
		// Projects next frame's position to the screen; moving past an edge on the current axis
		// turns the hero back with a forced change.
		Vector2 screenPos = Camera.main.WorldToScreenPoint(transform.position + direction * speed * Time.deltaTime);
		
		
		if(direction == Vector3.left && screenPos.x <= 0f)
		{
			ChangeDirection(Vector3.right, Vector3.left);
		}
		else if(direction == Vector3.right && screenPos.x >= Screen.width)
		{
			ChangeDirection(Vector3.left, Vector3.right);
		}
		else if(direction == Vector3.forward && screenPos.y >= Screen.height)
		{
			ChangeDirection(Vector3.back, Vector3.forward);
		}
		else if(direction == Vector3.back && screenPos.y <= 0f)
		{
			ChangeDirection(Vector3.forward, Vector3.back);
		}
			
		if(direction != Vector3.zero && isAlive)
		{	
			Quaternion lookRot = Quaternion.LookRotation(direction);
			// A factor of 20 * deltaTime closes about a third of the remaining angle per frame at
			// 60 fps.
			hero.transform.rotation = Quaternion.Slerp(hero.transform.rotation, lookRot, 20f * Time.deltaTime);
		}
		
		
		// camera
		
		if(GameManager.instance.currentGameState == GameManager.GameStates.Active)
		{
			if(hero.transform.position.z > maxCameraDepth) {
				maxCameraDepth = hero.transform.position.z;
			}
			
			// For example, x = 7 gives 0.5, and any x beyond ±14 maps to the curve's ends.
			float normalizedX = Mathf.Clamp(hero.transform.position.x / 14f, -1f, 1f);
			
			
			Vector3 cameraPos = new Vector3(cameraXCurve.Evaluate(normalizedX) * cameraXmovement, Camera.main.transform.localPosition.y, Camera.main.transform.localPosition.z);
			
			// The boom eases toward (0, 0, maxCameraDepth) at 3 * deltaTime per frame; the
			// camera's own local x eases toward the curve value below.
			cameraBoom.transform.position   = Vector3.Slerp(cameraBoom.transform.position, Vector3.forward * maxCameraDepth, 3f * Time.deltaTime);
			
			
			Camera.main.transform.localPosition   = Vector3.Slerp(Camera.main.transform.localPosition, cameraPos, 3f * Time.deltaTime);
		}
		
		if(animator != null)
		{
			if(direction != Vector3.zero && isAlive)
			{
				animator.SetTrigger("isWalking");
			}
		}
		
		ActivateVehicleColliders();
	
		// Footsteps
		if(isAlive && direction != Vector3.zero)
		{
			// The footstep clip is restarted with a random pitch of 0.85–1.15 each time it ends,
			// and stopped as soon as the hero dies or stands still.
			if(!footstepAudioSource.isPlaying)
			{
				footstepAudioSource.pitch = Random.Range(0.85f, 1.15f);
				footstepAudioSource.Play();
			}
		}
		else if(footstepAudioSource.isPlaying)
		{
			footstepAudioSource.Stop();
		}
	}
	
	/// <summary>
	/// Returns the nearest hit distance within dist on the single given layer, or 999 if nothing is
	/// hit; RaycastAll results are unordered, hence the loop.
	/// </summary>
	float layerDistance (Vector3 position, Vector3 direction, float dist, int layer) {
		Ray ray = new Ray(position, direction);
		
		RaycastHit[] hits = Physics.RaycastAll(ray, dist, 1 << layer);
		
		float d = 999f;
		
		for(int i = 0; i < hits.Length; i++) {
			RaycastHit hit  = hits[i];
			
			if(hit.distance < d) {
				d = hit.distance;
			}
		}
		
		return d;
	}
	/// <summary>
	/// Set on a forced change: for FORCE_DIRECTION_DELAYTIME seconds afterwards, a player choice
	/// equal to previousDirection is ignored, so a swipe straight back into the obstacle or edge
	/// does not undo the bounce.
	/// </summary>
	Vector3 previousDirection = Vector3.zero;
	float forceDirectionTime;
	
	void ChangeDirection (Vector3 direction, Vector3 lastDirection = new Vector3()) {
		// oldDir is zero only if the hero stood still at the start of this frame, so the timer and
		// Moving state start once per run.
		if(oldDir == Vector3.zero && direction != Vector3.zero)
		{
			GameManager.instance.StartTimer();
			GameManager.instance.OnPlayerStartsMoving();
			currentPlayerState = PlayerStates.Moving;
	
			if (onPlayerStateChange != null) {
				onPlayerStateChange(currentPlayerState);
			}
		
		}

		// Player choice into the direction just bounced from: applied only after the delay,
		// silently, and previousDirection is left set.
		if(lastDirection == Vector3.zero && direction == previousDirection) {
			if(forceDirectionTime + Constants.FORCE_DIRECTION_DELAYTIME < Time.time) {
				this.direction = direction;
			}
		}
		else if(lastDirection != Vector3.zero) {
			// Forced change: the delay starts now, and the direction being left is remembered as
			// previousDirection.
			forceDirectionTime = Time.time;
			previousDirection = lastDirection;
			this.direction = direction;
			
			
			SoundManager.instance.Play(SoundManager.instance.playerDivert);
		}
		else if(lastDirection == Vector3.zero && this.direction != direction) {
			// Player choice of a new direction clears previousDirection; choosing the current
			// direction again matches no branch and does nothing.
			this.direction = direction;
			previousDirection = Vector3.zero;
			
			
			SoundManager.instance.Play(SoundManager.instance.playerDirection);
		}
	}
	
	void ActivateVehicleColliders () {
		// Without a GameInitializer in the scene, vehicle colliders and audio are left untouched.
		if(FindObjectOfType<GameInitializer>() == null) {
			return;
		}
		
		
		GameObject[] vehicles = GameManager.instance.vehicleRecycler.getActive;
		for(int i = 0; i < vehicles.Length; i++) {
			BP_Vehicle v = vehicles[i].GetComponent<BP_Vehicle>();
			
			if(v != null) {
				// Distance is checked to both ends, so a long vehicle counts as near when either
				// bumper is in range.
				if(Vector3.Distance(transform.position, v.frontPoint.position) < vehicleColliderDistanceThreshold || 
				   Vector3.Distance(transform.position, v.RearPoint.position) < vehicleColliderDistanceThreshold) {
					
					if(v.vCollider != null) {
						v.vCollider.enabled = true;
					}
				}
				else {
					if(v.vCollider != null) {
						v.vCollider.enabled = false;
					}
				}
				
				
				// sound
				if(Vector3.Distance(transform.position, v.frontPoint.position) < vehicleAudioDistanceThreshold || 
				   Vector3.Distance(transform.position, v.RearPoint.position) < vehicleAudioDistanceThreshold) {
					
					v.OnInPlayerProximity(this);
				}
				else {
					v.OutOfPlayerProximity();
				}
			}
		}
	}
	
	void OnTriggerEnter (Collider col) {
		// Hits are ignored unless the collider has a parent and the animator's isWalking bool is
		// true.
		if(col.transform.parent == null || !animator.GetBool("isWalking")) {
			return;
		}
		
		BP_Vehicle v = col.transform.parent.GetComponent<BP_Vehicle>();
		
		if(v != null && isAlive) {
			// Turns the model toward a point behind the vehicle along its direction, 15 times its
			// speed away.
			animator.transform.parent.transform.LookAt(v.transform.position - v.direction * v.speed * 15f);
			Die();
			
			SoundManager.instance.Play(SoundManager.instance.playerHit);
		}
	}
	
	public void Respawn (Vector3 respawnPosition) {
		animator.SetBool("Idle", true);
		animator.SetBool("isWalking", false);
		animator.SetBool("isAlive", true);
		animator.SetTrigger("ResetPlayer");
		
		isAlive = true;
		
		playerMarker.SetActive(true);
		speed = origSpeed;
		// Zero direction makes the next ChangeDirection count as the first move again.
		direction = Vector3.zero;
		
		animator.transform.parent.rotation = Quaternion.identity;
		
		maxCameraDepth = 0f;
		
		GameManager.instance.SetGameState(GameManager.GameStates.Active);
		transform.position = respawnPosition;
		
		// Swipe input is re-enabled here because Die disables it.
		if (GetComponent<SwipeScript>() != null) {
			GetComponent<SwipeScript>().enabled = true;
		}
		
		
		currentPlayerState = PlayerStates.Static;
		
		if (onPlayerStateChange != null) {
			onPlayerStateChange(currentPlayerState);
		}
		
		
		// Started last, after the state is reported Static.
		StartCoroutine(ReviveBlinkPlayer());
	}
	
	public void Die (bool bloodSpray = true) {
		// Makes Die idempotent; the game manager is told of a death only once per life.
		if(!isAlive) {
			return;
		}
		
		GameManager.instance.OnDeath();
		
		if(bloodPuddle != null) {
			// The puddle's visibility follows the gore setting at the moment of death.
			bloodPuddle.enabled = GameSettings.instance.isGoreEnabled;
		}
		
		playerMarker.SetActive(false);
		
		isAlive = false;
		
		// Zero speed stops the Translate in Update until Respawn restores origSpeed.
		speed = 0f;
		
		if (GetComponent<SwipeScript>() != null) {
			GetComponent<SwipeScript>().enabled = false;
		}
		
		currentPlayerState = PlayerStates.Static;
		
		if (onPlayerStateChange != null) {
			onPlayerStateChange(currentPlayerState);
		}
	}
	
	/// <summary>
	/// Toggles the renderer five times at 0.1 s scaled-time steps: off, on, off, on, off. Because
	/// the count is odd it ends hidden, so the last line forces it visible.
	/// </summary>
	IEnumerator ReviveBlinkPlayer () {
		int blinks = 5;
		Renderer meshRenderer = playerMesh.GetComponent<Renderer>();
		
		while(blinks > 0) {
			meshRenderer.enabled = ! meshRenderer.enabled;
			blinks--;
			
			yield return new WaitForSeconds(0.1f);
		}
		
		meshRenderer.enabled = true;
	}
	
	public delegate void PlayerStateHandler (PlayerStates playerState);
	public enum PlayerStates {
		Static,
		Moving
	}
}
