/*
 * Plays sound effects by taking a free pooled audio object for each clip, and blends mixer
 * snapshots to follow the game state. The manager survives scene loads, so one pool and one mute
 * state persist across scenes. Muting pauses the global AudioListener instead of changing the
 * mixer, and isMuted mirrors that pause flag.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour {

	public GameObject[] audioPrefab;
	private ObjectRecycler recycler;

	public AudioMixerSnapshot menuSnapshot, gameSnapshot, mutefxSnapshot, fullMuteSnapshot;
	public AudioMixer audioMixer;

	public AudioClip playerDirection, playerDivert, playerHit, playerWater, playerFootstep;
	public AudioClip vehicleEngine, vehicleHorn;
	public AudioClip thomperSmash, crossLane, coinBump, bestLane;
	public AudioClip soundCoinPickup;
	public AudioClip pistolFire, fishWater, fishJump;
	public AudioClip buttonClick;
	public AudioClip selectPlayer, revivePlayer, unlockPlayer;

	/// <summary>
	/// Set to the last non-null snapshot passed to TransitionToSnapshot.
	/// </summary>
	private AudioMixerSnapshot previousSnapshot;

	private bool _isMuted;
	public bool isMuted {
		get { return _isMuted; }
	}

	private static SoundManager _instance;
	public static SoundManager instance {
		get {
			if(_instance == null)
				_instance = GameObject.FindObjectOfType<SoundManager>();
			return _instance;
		}
	}

	private void Awake () {
		DontDestroyOnLoad(gameObject);
		recycler = new ObjectRecycler(audioPrefab, 5, transform);
	}

	
	/// <summary>
	/// States other than Active and GameEnd leave the mixer unchanged; both blends take one second.
	/// </summary>
	public void ChangeMixerOnGameStateChange (GameManager.GameStates state) {
		if(state == GameManager.GameStates.Active){
			TransitionToSnapshot(gameSnapshot, 1f);
		}

		if(state == GameManager.GameStates.GameEnd){
			TransitionToSnapshot(menuSnapshot, 1f);
		}
	}

	public void Play (AudioClip clip, Vector3 location = default(Vector3)) {
		// The location defaults to Vector3.zero; each call takes the recycler's next free object
		// for the clip.
		AudioObject audioObj = recycler.nextFree.GetComponent<AudioObject>();
        audioObj.Play(clip, location);
	}


	
	public void PlayRandomPitch (AudioClip clip, Vector3 location = default(Vector3)) {
		AudioObject audioObj = recycler.nextFree.GetComponent<AudioObject>();
		audioObj.PlayRandomPitch(clip, location);
	}

	/*
	 *  Snapshot stuff.
	 */
	public void TransitionToSnapshot (AudioMixerSnapshot snapshot, float blendTime) {
		// A null snapshot is ignored, so neither the mixer nor previousSnapshot changes.
		if(snapshot != null){
			previousSnapshot = snapshot;
		    snapshot.TransitionTo(blendTime);   
		}
	}

	public void InstantMuteAll () {
		// AudioListener.pause halts all audio sources until InstantUnMuteAll clears it.
		AudioListener.pause = true;
		_isMuted = true;
	}

	public void InstantUnMuteAll () {
		AudioListener.pause = false;
		_isMuted = false;
	}
}
