// Stands in for Unibill's purchase failure event.
namespace Unibill {
	public class PurchaseFailedEvent {
		public PurchasableItem PurchasedItem { get; private set; }
		public string Message { get; private set; }

		public PurchaseFailedEvent(PurchasableItem item, string message) {
			PurchasedItem = item;
			Message = message;
		}
	}
}
