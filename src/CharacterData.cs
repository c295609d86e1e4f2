/*
 * Serializable record of one character's id, name and unlock state.
 */
using UnityEngine;

[System.Serializable]
public class CharacterData {

	public string id;
	public bool unlocked;
	public string name;

}
