/*
 * Drives one character on the selection screen. It shows the character lit when unlocked and dark
 * when locked. It shows the arrow and a flicker when this character is selected, and confetti the
 * first time it's unlocked. A tap on a locked character opens the buy panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Sel_Character : MonoBehaviour
{
	public Text uiName;
	public Transform gizmoName;
	public string storeId;
	public Renderer charRenderer;
	public GameObject character;
	public GameObject arrow;
	public UI_PanelBuyCharacter UIPanel;
	public ParticleSystem particles;

	public GameCharacters gameCharacter;

	public UIManagerPlayerSelect playerSelectManager;

	float inactiveTime;
	bool isUnlocked;

	/// <summary>
	/// Handlers are removed in onLoadLevel and OnDisable, so however the screen is left none stays
	/// subscribed.
	/// </summary>
	void OnEnable()
	{
		StoreManager.instance.onPurchasesRestored += onPurchasesRestored;
		GameSettings.instance.onPlayerSelected += onPlayerSelected;
		GameSettings.instance.onCharacterUnlock += onCharacterUnlock;
		playerSelectManager.onLoadLevelHandler += onLoadLevel;
	}

	void OnDisable()
	{
		onLoadLevel();
	}

	void onLoadLevel()
	{
		StoreManager.instance.onPurchasesRestored -= onPurchasesRestored;
		GameSettings.instance.onPlayerSelected -= onPlayerSelected;
		GameSettings.instance.onCharacterUnlock -= onCharacterUnlock;
		playerSelectManager.onLoadLevelHandler -= onLoadLevel;
	}

	void Start()
	{
		// Start applies the saved unlock and selection state once; later changes arrive through
		// the events subscribed in OnEnable.
		onDataLoaded(GameSettings.instance.saveData);
	}

	void onPurchasesRestored(PurchasableItem item)
	{
		if (item.Id == storeId)
		{
			GameSettings.instance.UnlockCharacter(storeId);
		}
	}

	void onDataLoaded(GameSaveData data)
	{
		for (int i = 0; i < data.characters.Length; i++)
		{
			if (data.characters[i].id == storeId)
			{
				SetUnlockedColor(data.characters[i].unlocked);

				if (data.characters[i].unlocked)
				{
					// isUnlocked records a character that is already unlocked at load, so
					// onCharacterUnlock won't play confetti for it.
					isUnlocked = true;
				}
				break;
			}
		}

		// If the saved selection is locked, this resets it to gameCharacter with a fixed store id.
		// The character matching the saved id re-applies the selection through SetPlayer.
		if (!GameSettings.instance.isCharacterUnlocked(data.selectedCharacter))
		{
			// Current player selected is not unlocked. Choose first one.
			GameSettings.instance.SetPlayer(gameCharacter, "com.belnoto.roadrun2.iap.charjimmy");
		}
		else if (data.selectedCharacter == storeId)
		{
			CheckIsPlayerSelected();
		}
	}

	void onPlayerSelected(string id)
	{

		if (arrow == null)
		{
			// The arrow is looked up by child name only if it wasn't assigned in the inspector.
			arrow = transform.FindChild("RR_Arrow").gameObject;
		}

		// Every character receives this event, so only the one whose storeId matches shows its
		// arrow and flickers.
		arrow.SetActive((storeId == id));

		if (id == storeId)
		{
			StartCoroutine(FlickerPlayer());
		}
	}

	// Apply the correct color to our character.
	void SetUnlockedColor(bool unlocked)
	{
		if (charRenderer == null)
		{
			return;
		}

		if (unlocked)
		{
			charRenderer.material.color = Color.white;
		}
		else
		{
			charRenderer.material.color = Constants.COLOR_PLAYER_DARK;
		}
	}

	void CheckIsPlayerSelected()
	{		
		if (GameSettings.instance.isCharacterUnlocked(storeId))
		{
			GameSettings.instance.SetPlayer(gameCharacter, storeId);
		}
	}

	void onCharacterUnlock(string id)
	{
		if (id == storeId)
		{
			SetUnlockedColor(true);

			// Show the Confetti!
			if (!isUnlocked)
			{
				particles.gameObject.SetActive(true);
				particles.Play();

				isUnlocked = true;
			}

		}
	}

	public void TapPlayer()
	{
		// A tap on a locked character opens the buy panel at the name gizmo's screen position and
		// starts the inactivity timer. A tap on an unlocked character selects it and closes the
		// panel.
		if (!GameSettings.instance.isCharacterUnlocked(storeId))
		{
			// Open Panel.
			UIPanel.SetPanelForCharacter(RectTransformUtility.WorldToScreenPoint(Camera.main, gizmoName.position), storeId);
			UIPanel.selCharacter = this;
			inactiveTime = Time.time;
			StartCoroutine(CheckInactive());
		}
		else
		{
			CheckIsPlayerSelected();
			UIPanel.gameObject.SetActive(false);
			SoundManager.instance.Play(SoundManager.instance.selectPlayer, Vector3.zero);
		}
	}

	public void UpdatePanelTimer()
	{
		// Pushes back the three-second auto-close deadline checked in CheckInactive.
		inactiveTime = Time.time;
	}

	IEnumerator FlickerPlayer()
	{
		// Four 0.085 s steps alternate dark and enlarged (1.07) with white at normal scale, ending
		// white and scale 1 after about 0.34 s.
		for (int i = 0; i < 4; i++)
		{
			if (i % 2 == 1)
			{
				charRenderer.material.color = Color.white;
				charRenderer.transform.localScale = Vector3.one;
			}
			else
			{
				charRenderer.material.color = Constants.COLOR_PLAYER_DARK;
				charRenderer.transform.localScale = Vector3.one * 1.07f;
			}
			yield return new WaitForSeconds(0.085f);
		}
	}

	IEnumerator CheckInactive()
	{
		// Hides the panel once three seconds pass without UpdatePanelTimer. The loop ends as soon
		// as the panel is inactive for any reason.
		while (UIPanel.gameObject.activeSelf)
		{
			if (Time.time > inactiveTime + 3)
			{
				UIPanel.gameObject.SetActive(false);
			}
			yield return new WaitForEndOfFrame();
		}
	}	
}
