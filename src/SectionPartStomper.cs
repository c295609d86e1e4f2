/*
 * Runs one stomper through a cycle: it rises, then may slide two units left or right or stay in
 * place, then drops. A random timer (lastMove) gates each step. Its material also fades with the
 * hero's distance along z.
 */
using UnityEngine;

public class SectionPartStomper : MonoBehaviour
{
	public Animator animator;
	public enum animStates
	{
		Up,
		Down,
		DownIdle,
		UpIdle,
		Hor,
		HorReady
	};
	public Renderer materialRenderer;

	private float lastMove;
	private float horX;
	private float origX;
	private Vector3 origPosition;
	private BP_Hero hero;
	private animStates animstate;

	void Awake()
	{
		origX = transform.position.x;
	}

	void OnEnable()
	{
		// Staggers stompers by up to a second before and two seconds after enabling, so they don't
		// all move together.
		lastMove = Time.time + Random.Range(-1.0f, 2.0f);
		hero = GameManager.instance.player;

		SetState(animStates.DownIdle);
	}

	public void SetStomperPosition()
	{
		origPosition = transform.position;
	}

	public void RestartStomper()
	{
		OnEnable();
	}

	public void SetState(animStates state)
	{
		animstate = state;
	}

	void Update()
	{
		if (materialRenderer != null)
		{
			// Alpha is 1 minus a tenth of the z gap: a hero 4 units ahead gives 0.6, and 10 units
			// gives 0.
			materialRenderer.material.SetFloat("_ViewAlpha", 1.0f - (hero.transform.position.z - this.transform.position.z) / 10.0f);
		}
		
		if (Time.time > lastMove && animstate != animStates.Hor)
		{
			// While the state stays DownIdle past lastMove, the Up trigger is set again each
			// frame. UpIdle is never set in this class, only through SetState.
			if (animstate == animStates.DownIdle)
			{
				animator.SetTrigger("Up");
			}
			else if (animstate == animStates.UpIdle)
			{
				float r = Random.Range(0.0f, 10.0f);
				if (r > 5.0f) // 50% chance to do something
				{
					lastMove = Time.time + Random.Range(0.5f, 1.5f);
					// r in (5, 7) targets 2 units left and r in [9, 10] targets 2 units right,
					// both switching to Hor. r in [7, 9) keeps UpIdle and only waits for the next
					// roll.
					if (r < 7)
					{
						SetState(animStates.Hor);
						horX = origX - 2.0f;
					}
					else if (r < 9)
					{
						horX = origX;
					}
					else if (r <= 10)
					{
						SetState(animStates.Hor);
						horX = origX + 2.0f;
					}
				}
			}
			else if (animstate == animStates.HorReady)
			{
				animator.SetTrigger("Down");
			}
		}

		if (animstate == animStates.Hor)
		{
			// Eases 5 times deltaTime of the remaining gap per frame toward horX, keeping the y
			// and z saved by SetStomperPosition.
			transform.position = Vector3.Lerp(transform.position, new Vector3(horX, origPosition.y, origPosition.z), 5 * Time.deltaTime);

			if (Mathf.Abs(transform.position.x - horX) < 0.1f)
			{
				SetState(animStates.HorReady);
				lastMove = Time.time + Random.Range(0.5f, 1.5f);
			}
		}
	}

	public void PlaySmashSound()
	{
		SoundManager.instance.PlayRandomPitch(SoundManager.instance.thomperSmash, transform.position);
	}
}
