/*
 * Passes Unibill readiness on through onCharacterManagerReady. Awake subscribes first, then either
 * starts Unibill or, when it is already initialised, calls the handler at once with SUCCESS so
 * listeners are still told. The handler ignores the state it receives, and OnDestroy unsubscribes.
 */
using UnityEngine;

using Unibill;

public class CharactersManager : MonoBehaviour
{
	#region Events

	public delegate void CharacterManagerReady();
	public CharacterManagerReady onCharacterManagerReady;

	#endregion

	#region Standard Singleton code

	private static CharactersManager _instance;

	public static CharactersManager instance
	{
		get{
			if(_instance == null) {
				_instance = FindObjectOfType<CharactersManager>();
			}
			return _instance;
		}
	}

	#endregion

	void Awake()
	{
		Unibiller.onBillerReady += OnBillerReady;

		if (!Unibiller.Initialised){
			//Initialise Unibill
			Unibiller.Initialise();
		} else {
			OnBillerReady(UnibillState.SUCCESS);
		}
	}

	void OnDestroy()
	{
		Unibiller.onBillerReady -= OnBillerReady;
	}

	void OnBillerReady(UnibillState State)
	{
		if (onCharacterManagerReady!=null) {
			onCharacterManagerReady();
		}
	}
}
