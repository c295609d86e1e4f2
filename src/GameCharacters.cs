/*
 * Serializable holder for a single character mesh, so Unity can store it in saved fields.
 */
using UnityEngine;

[System.Serializable]
public class GameCharacters {
	public Mesh CharacterMesh;
}
