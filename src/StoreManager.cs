/*
 * Wraps Unibiller for in-app purchases and the two virtual currencies, coins and lives. Outcomes
 * are reported through this class's delegates and an on-screen status element. Handlers stay
 * attached to Unibiller events only while the component is enabled. Completed or restored
 * purchases unlock characters in GameSettings, and coin or life changes call UpdateBalance so
 * listeners receive fresh balances.
 */
using UnityEngine;

public class StoreManager : MonoBehaviour {

	public delegate void PurchasesRestoredHandler(PurchasableItem item);
	public PurchasesRestoredHandler onPurchasesRestored;

	public delegate void ItemPurchasedHandler(string id, decimal coinsLeft);
	public ItemPurchasedHandler onItemPurchased;

	public delegate void BalanceChangedHandler(decimal coinsAmount, decimal livesAmount);
	public BalanceChangedHandler onBalanceChanged;

	public GameObject storeStatus;
	/// <summary>
	/// Created from the storeStatus prefab by the first ShowStatus call.
	/// </summary>
	StoreStatus storeStatusElement;

	private static StoreManager _instance;
	public static StoreManager instance {
		get {
			if(_instance == null) {
				_instance = GameObject.FindObjectOfType<StoreManager>();
			}
			return _instance;
		}
	}

	void OnEnable () {
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onPurchaseComplete += onPurchaseComplete;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseFailed += onPurchaseFailed;
		
		// The Initialised check stops a re-enabled component from initialising the biller a second
		// time.
		if(!Unibiller.Initialised)
			Unibiller.Initialise(null);
	}

	void OnDisable() {
		Unibiller.onBillerReady -= onBillerReady;
		Unibiller.onPurchaseComplete -= onPurchaseComplete;
		Unibiller.onTransactionsRestored -= onTransactionsRestored;
		Unibiller.onPurchaseFailed -= onPurchaseFailed;
	}

	void onBillerReady(UnibillState state) {
	}

	void onTransactionsRestored (bool success) {
		// After a successful restore, each non-consumable bought at least once is passed to
		// listeners. The unlock-all item also unlocks every character and is recorded through
		// GameSettings.OnIAP.
		if(!success)
			return;
		
		PurchasableItem [] items = Unibiller.AllNonConsumablePurchasableItems;
		for (int i = 0; i < items.Length; ++i) {
			if(Unibiller.GetPurchaseCount(items[i]) > 0) {
				if(items[i].Id == "com.belnoto.roadrun2.iap.unlockall"){
					UnlockAllCharacters();
					GameSettings.instance.OnIAP();
				}

				if(onPurchasesRestored != null)
					onPurchasesRestored(items[i]);
			}
		}
	}
	
	void onPurchaseFailed( Unibill.PurchaseFailedEvent purchaseEvent ) {
		ShowStatus("Purchase failed", true);
	}
	
	/// Called when a purchase completes.
	void onPurchaseComplete (PurchasableItem item) {
		// The unlock-all product unlocks every character here. Whatever the product is, its id is
		// also passed to UnlockCharacter further down.
		if(item.Id == "com.belnoto.roadrun2.iap.unlockall"){
			UnlockAllCharacters();
		}
		
		// Listeners get the item id and the coin balance read straight after the purchase.
		if(onItemPurchased != null)
			onItemPurchased(item.Id, Unibiller.GetCurrencyBalance("coins"));
		
		UpdateBalance();
		ShowStatus("Purchase complete!");
		
		GameSettings.instance.UnlockCharacter(item.Id);
		SoundManager.instance.Play(SoundManager.instance.unlockPlayer);
		GameSettings.instance.OnIAP();
	}

	private void ShowStatus (string msg, bool isError = false) {
		// The message is parented under the open store UI if one exists, otherwise under the
		// object tagged UI.
		Transform parent = null;
		UI_Store store = FindObjectOfType<UI_Store>();

		if(store != null){
			parent = store.transform;
		}else{
			// When no store is open, this line needs an object tagged UI to exist.
			parent = GameObject.FindGameObjectWithTag("UI").transform;
		}
		
		// The status element is created once and reused, placed anew, for every later message.
		if(storeStatusElement == null){
		    storeStatusElement = GameObject.Instantiate(storeStatus).GetComponent<StoreStatus>();
		}
        // With worldPositionStays false the element keeps its local layout under the new parent;
        // SetAsLastSibling draws it above its siblings.
        storeStatusElement.transform.SetParent(parent, false);
        storeStatusElement.transform.SetAsLastSibling();

		storeStatusElement.Setup(msg, isError);
		storeStatusElement.gameObject.SetActive(true);
	}

	private void UnlockAllCharacters () {
		GameSettings.instance.UnlockAllCharacters();
	}

	public void RestoreTransactions () {
		ShowStatus("Restoring transactions...");
		
		// The result arrives later through onTransactionsRestored.
		Unibiller.restoreTransactions();
	}

	public void PurchaseCharacter (string id) {
		ShowStatus("Processing...");
		
		// The outcome arrives later through onPurchaseComplete or onPurchaseFailed.
		Unibiller.initiatePurchase(id, string.Empty);
	}
	
	public void PurchaseCharacterWithCoins (string id) {
		// Each coin unlock costs 100 coins. If the debit returns false, nothing is unlocked and no
		// balance update is sent.
		if(Unibiller.DebitBalance("coins", 100)){
			GameSettings.instance.UnlockCharacter(id);
			UpdateBalance();
			SoundManager.instance.Play(SoundManager.instance.unlockPlayer);
		}
	}
	
	public void CreditRewardCoins () {
		// Each reward adds 15 coins, then pushes the new balances to listeners.
		Unibiller.CreditBalance("coins", 15);
		UpdateBalance();
	}

	public void InitialCredits () {
		// Grants 5 lives; UIManagerPlayerSelect calls this on the first start when lives are zero.
		Unibiller.CreditBalance("lives", 5);
		UpdateBalance();
	}
	
	public void UpdateBalance () {
		if(onBalanceChanged != null)
			onBalanceChanged(Unibiller.GetCurrencyBalance("coins"), Unibiller.GetCurrencyBalance("lives"));
	}

	/// <summary>
	/// Linear search over all products; an unknown id yields an empty string.
	/// </summary>
	public string GetPrice (string id) {
		string price = string.Empty;
		
		PurchasableItem [] items = Unibiller.AllPurchasableItems;
		
		for (int i = 0; i < items.Length; i++)
		{
			if(items[i].Id == id)
				return items[i].localizedPriceString;
		}
		
		return price;
	}

	/// <summary>
	/// Same lookup as GetPrice, returning the localized title, or an empty string when the id is
	/// unknown.
	/// </summary>
	public string GetTitle (string id) {
		string title = string.Empty;
		
		PurchasableItem [] items = Unibiller.AllPurchasableItems;

		for (int i = 0; i < items.Length; i++)
		{
			if(items[i].Id == id)
				return items[i].localizedTitle;
		}
		
		return title;
	}

	public decimal currentBalance {
		get {
			return Unibiller.GetCurrencyBalance("coins");
		}
	}

	public decimal currentLives {
		get {
			return Unibiller.GetCurrencyBalance("lives");
		}
	}

	/*
	 * Can we afford a character?
	 */
	public bool hasEnoughBalance () {
		// The price is inclusive: with a price of 100, a balance of exactly 100 is enough.
		if(Unibiller.GetCurrencyBalance("coins") >= GameSettings.instance._CHARACTER_COIN_PRICE){
			return true;
		}else{
			return false;
		}
	}
}
