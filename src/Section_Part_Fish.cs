/*
 * Places the fish at a random child of jumpLocations with a random heading, then triggers a jump
 * animation and sound after two to four seconds. Each OnFinishJump call starts this cycle again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Section_Part_Fish : MonoBehaviour
{
	public Transform jumpLocations;
	public Transform fish;
	public Animator anim;

	void Awake()
	{
		if (anim == null)
		{
			anim = GetComponent<Animator>();
		}
	}

	void OnEnable()
	{
		OnFinishJump();
	}

	public void OnFinishJump()
	{
		fish.position = jumpLocations.GetChild(Random.Range(0, jumpLocations.childCount)).position;
		// Random.Range with ints gives a whole-degree heading from 0 to 359.
		fish.rotation = Quaternion.Euler(Vector3.up * Random.Range(0, 360));

		StartCoroutine(Jump(Random.Range(2.0f, 4.0f)));
	}

	IEnumerator Jump(float s)
	{
		yield return new WaitForSeconds(s);
		anim.SetTrigger("Jump");
		SoundManager.instance.PlayRandomPitch(SoundManager.instance.fishJump, transform.position);
	}
}
