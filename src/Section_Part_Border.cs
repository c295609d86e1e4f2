/*
 * Sets the animator's nextState trigger after a random one to two second wait, first from Start
 * and then whenever OnFinishAnimation is called.
 */
using UnityEngine;
using System.Collections;

public class Section_Part_Border : MonoBehaviour
{
	public Animator anim;

	void Start()
	{
		OnFinishAnimation();
	}

	public void OnFinishAnimation()
	{
		StartCoroutine(NextAnim(Random.Range(1.0f, 2.0f)));
	}

	IEnumerator NextAnim(float t)
	{
		yield return new WaitForSeconds(t);
		if (anim != null)
		{
			anim.SetTrigger("nextState");
		}
	}
}
