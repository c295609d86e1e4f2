// Stands in for Unibill's purchasable item: one product of the billing catalogue.
public class PurchasableItem {
	public string Id { get; private set; }
	public string localizedTitle { get; private set; }
	public string localizedPriceString { get; private set; }
	public bool consumable { get; private set; }

	// The parameter names match the keys of the catalogue file, Resources/unibill.json.
	public PurchasableItem(string id, string title, string price, bool consumable) {
		Id = id;
		localizedTitle = title;
		localizedPriceString = price;
		this.consumable = consumable;
	}
}
