/*
 * Shows the store's coin balance and lives count, read once at Start and updated from the
 * balance-changed event while enabled. Either text field may be left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sel_Character_CoinsUI : MonoBehaviour
{
	public Text textAmount;
	public Text uiLives;

	void Start()
	{
		if (textAmount != null)
		{
			textAmount.text = StoreManager.instance.currentBalance.ToString();
		}
		if (uiLives != null)
		{
			uiLives.text = StoreManager.instance.currentLives.ToString();
		}
	}

	void OnEnable()
	{
		// Removed again in OnDisable.
		StoreManager.instance.onBalanceChanged += onBalanceChanged;
	}

	void OnDisable()
	{
		StoreManager.instance.onBalanceChanged -= onBalanceChanged;
	}

	/// <summary>
	/// Both counts arrive as decimal values and are shown with their default ToString formatting.
	/// </summary>
	void onBalanceChanged(decimal amountCoins, decimal amountLives)
	{
		if (textAmount != null)
		{
			textAmount.text = amountCoins.ToString();
		}
		if (uiLives != null)
		{
			uiLives.text = amountLives.ToString();
		}
	}
}
