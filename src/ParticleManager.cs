/*
 * Plays one of three preassigned particle systems at a given world position. The manager is
 * reached through a singleton that is found in the scene the first time it is used. Each call
 * reuses and moves the one system assigned to that type; it never spawns a new one.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour {
	public ParticleSystem coinParticles;
	public ParticleSystem bloodParticles;
	public ParticleSystem bamParticles;

	public enum ParticleTypes {Coins, Blood, Bam};

	private static ParticleManager _instance;
	public static ParticleManager instance {
		get {
			// Cached on first access by searching the scene; stays null while no ParticleManager
			// exists.
			if(_instance == null)
				_instance = GameObject.FindObjectOfType<ParticleManager>();
			return _instance;
		}
	}

	public void PlayParticles (ParticleTypes type, Vector3 position) {
		ParticleSystem particles = null;

		if(type == ParticleTypes.Coins) {
			particles = coinParticles;
		}else if(type == ParticleTypes.Blood) {
			particles = bloodParticles;
		}else if (type == ParticleTypes.Bam) {
			particles = bamParticles;
		}

		// If the field for the chosen type is unassigned, particles stays null and the call does
		// nothing.
		if(particles != null) {
			particles.transform.position = position;
			particles.Play();
		}
	}

}
