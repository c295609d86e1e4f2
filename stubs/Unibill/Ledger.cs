// Stands in for Unibill's currency and purchase records: a ledger kept in a file, as a store keeps it on the device.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Unibill.Impl {
	public class Ledger {
		[JsonProperty] Dictionary<string, decimal> balances = new Dictionary<string, decimal> { { "coins", 0m }, { "lives", 0m } };
		[JsonProperty] Dictionary<string, int> purchases = new Dictionary<string, int>();
		string file;

		// The ledger in the file, or a new one there; each change is written back to it.
		public static Ledger Open(string file) {
			Ledger ledger = File.Exists(file) ? JsonConvert.DeserializeObject<Ledger>(File.ReadAllText(file)) : new Ledger();
			ledger.file = file;
			// JSON writes 15 as 15.0; dividing by one drops the trailing zero again.
			foreach (string currency in new List<string>(ledger.balances.Keys)) {
				ledger.balances[currency] /= 1.000000000000000000000000000000000m;
			}
			return ledger;
		}

		void Save() {
			if (file != null) {
				File.WriteAllText(file, JsonConvert.SerializeObject(this));
			}
		}

		// An unknown currency throws KeyNotFoundException.
		public decimal GetBalance(string currency) {
			return balances[currency];
		}

		public void Credit(string currency, decimal amount) {
			balances[currency] = GetBalance(currency) + amount;
			Save();
		}

		// Refuses, changing nothing, when the balance is short.
		public bool Debit(string currency, decimal amount) {
			if (GetBalance(currency) < amount) {
				return false;
			}
			balances[currency] -= amount;
			Save();
			return true;
		}

		public int GetPurchaseCount(string id) {
			int count;
			purchases.TryGetValue(id, out count);
			return count;
		}

		public void RecordPurchase(string id) {
			purchases[id] = GetPurchaseCount(id) + 1;
			Save();
		}
	}
}
