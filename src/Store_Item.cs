/*
 * Binds one store button to a product ID. On enable it fills the price and title from the
 * StoreManager and listens for restored purchases; PurchaseMe passes the ID to
 * StoreManager.PurchaseCharacter.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreItem
{
    public string id;
    public string description;
}
	
public class Store_Item : MonoBehaviour {
    public string iapID;

    public Text priceLabel;
    public Text titleLabel;

    public Button purchaseButton;
    public bool disableOnPurchased;

    void OnEnable()
    {
        StoreManager.instance.onPurchasesRestored += onPurchasesRestored;
        if ( priceLabel != null )
        {
            priceLabel.text = StoreManager.instance.GetPrice( iapID );
        }
        if ( titleLabel != null )
        {
            titleLabel.text = StoreManager.instance.GetTitle( iapID );
        }
    }
    
    void OnDisable()
    {
        StoreManager.instance.onPurchasesRestored -= onPurchasesRestored;
    }
	
	public void PurchaseMe()
    {
        StoreManager.instance.PurchaseCharacter( iapID );
    }

    void onPurchasesRestored( PurchasableItem item )
    {
        if ( item.Id == iapID && purchaseButton != null && disableOnPurchased == true )
        {
            // Inside this branch the IDs already match, so the expression is false and the button
            // always becomes non-interactive.
            purchaseButton.interactable = !(item.Id == iapID);
        }
    }
}
