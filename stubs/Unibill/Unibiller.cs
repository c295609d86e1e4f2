// Stands in for Unibill's Unibiller: catalogue from Resources, a ledger in the save folder, and no payment (every purchase fails).
using System;
using System.Linq;
using Newtonsoft.Json;
using Unibill;
using Unibill.Impl;
using UnityEngine;

public static class Unibiller {
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;

	static Ledger ledger = new Ledger();
	static PurchasableItem[] items = new PurchasableItem[0];

	public static bool Initialised { get; private set; }

	public static PurchasableItem[] AllPurchasableItems {
		get { return items.ToArray(); }
	}

	public static PurchasableItem[] AllNonConsumablePurchasableItems {
		get { return items.Where(i => !i.consumable).ToArray(); }
	}

	// Loads the catalogue, Resources/<catalogue>.json ("unibill" when null), and the ledger in the save
	// folder, then raises onBillerReady.
	public static void Initialise(string catalogue = null) {
		TextAsset asset = Resources.Load(catalogue ?? "unibill") as TextAsset;
		if (asset == null) {
			throw new InvalidOperationException("Billing catalogue not found in Resources: " + (catalogue ?? "unibill"));
		}
		items = JsonConvert.DeserializeObject<PurchasableItem[]>(asset.text);
		ledger = Ledger.Open(System.IO.Path.Combine(Application.persistentDataPath, "ledger.json"));
		Initialised = true;
		Engine.Report("Billing ready: " + items.Length + " products");
		if (onBillerReady != null) {
			onBillerReady(UnibillState.SUCCESS);
		}
	}

	public static int GetPurchaseCount(PurchasableItem item) {
		return ledger.GetPurchaseCount(item.Id);
	}

	public static void CreditBalance(string currency, decimal amount) {
		ledger.Credit(currency, amount);
	}

	public static bool DebitBalance(string currency, decimal amount) {
		return ledger.Debit(currency, amount);
	}

	public static decimal GetCurrencyBalance(string currency) {
		return ledger.GetBalance(currency);
	}

	// Nothing is paid here, so every purchase fails.
	public static void initiatePurchase(string id, string payload) {
		Engine.Report("Purchase failed: " + id + " (billing stand-in: unpaid)");
		if (onPurchaseFailed != null) {
			onPurchaseFailed(new PurchaseFailedEvent(FindItem(id), "unpaid"));
		}
	}

	// Restores only what RecordPurchase recorded; it never counts a purchase itself.
	public static void restoreTransactions() {
		int restored = items.Count(i => !i.consumable && ledger.GetPurchaseCount(i.Id) > 0);
		Engine.Report(restored == 0 ? "Restore: nothing to restore" : "Restore: " + restored + " restored");
		if (onTransactionsRestored != null) {
			onTransactionsRestored(true);
		}
	}

	// For tests only (the host never calls it): records a paid purchase of a catalogue item and raises onPurchaseComplete.
	public static void RecordPurchase(string id) {
		PurchasableItem item = FindItem(id);
		if (item == null) {
			throw new ArgumentException("Not in the billing catalogue: " + id);
		}
		ledger.RecordPurchase(id);
		Engine.Report("Purchase complete: " + id);
		if (onPurchaseComplete != null) {
			onPurchaseComplete(item);
		}
	}

	// Clears the ledger, purchases, catalogue, Initialised and every subscriber.
	public static void Reset() {
		ledger = new Ledger();
		items = new PurchasableItem[0];
		Initialised = false;
		onBillerReady = null;
		onPurchaseComplete = null;
		onTransactionsRestored = null;
		onPurchaseFailed = null;
	}

	static PurchasableItem FindItem(string id) {
		return items.FirstOrDefault(i => i.Id == id);
	}
}
