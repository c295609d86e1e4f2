// Stands in for Unibill's currency and purchase records: an in-memory ledger.
using System.Collections.Generic;

namespace Unibill.Impl {
	public class Ledger {
		readonly Dictionary<string, decimal> balances = new Dictionary<string, decimal> { { "coins", 0m }, { "lives", 0m } };
		readonly Dictionary<string, int> purchases = new Dictionary<string, int>();

		// An unknown currency throws KeyNotFoundException.
		public decimal GetBalance(string currency) {
			return balances[currency];
		}

		public void Credit(string currency, decimal amount) {
			balances[currency] = GetBalance(currency) + amount;
		}

		// Refuses, changing nothing, when the balance is short.
		public bool Debit(string currency, decimal amount) {
			if (GetBalance(currency) < amount) {
				return false;
			}
			balances[currency] -= amount;
			return true;
		}

		public int GetPurchaseCount(string id) {
			int count;
			purchases.TryGetValue(id, out count);
			return count;
		}

		public void RecordPurchase(string id) {
			purchases[id] = GetPurchaseCount(id) + 1;
		}
	}
}
