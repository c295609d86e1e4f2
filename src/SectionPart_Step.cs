/*
 * Holds a step's renderer, its cell size and grid coordinates.
 */
using UnityEngine;

public class SectionPart_Step : MonoBehaviour
{
	public MeshRenderer step;

	public float xzDimension = 1.497f;

	public int depth;
	public int x;

	void Awake()
	{
		
	}
}
