/*
 * Popup for one character that shows whether it is unlocked, its price and its name, with buttons
 * to buy it with money or coins or to choose it. SetPanelForCharacter points the panel at an ID,
 * refreshes it and moves it to a screen position. SetPanelData recomputes every button and label.
 * While the panel is enabled, purchase, data-load and unlock events refresh it, apply a character
 * to selCharacter.gameCharacter, or hide the panel after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Unibill;

public class UI_PanelBuyCharacter : MonoBehaviour
{
    public Button purchaseButton;
    public Button chooseButton;
    public Button purchaseWithCoinsButton;
    public Button unlockedButton;
    public string id;
    public Text nameObj;
    public Text priceObj;
    public Sel_Character selCharacter;

    void OnEnable()
    {
        // These handlers are removed in OnDisable (and OnLoadLevel), so a hidden panel ignores them.
        StoreManager.instance.onItemPurchased += onItemPurchased;
        GameSettings.instance.onDataloaded += onDataLoaded;
        GameSettings.instance.onCharacterUnlock += onCharacterUnlock;
        SetPanelData();
        UIManagerPlayerSelect.instance.onLoadLevelHandler += OnLoadLevel;
    }

    void OnDisable()
    {
        // Uses the same unsubscribe path as the level-load handler; the onLoadLevelHandler
        // subscription itself is left in place.
        OnLoadLevel();
    }

    void OnLoadLevel()
    {
        StoreManager.instance.onItemPurchased -= onItemPurchased;
        GameSettings.instance.onDataloaded -= onDataLoaded;
        GameSettings.instance.onCharacterUnlock -= onCharacterUnlock;
    }

    public void SetPanelForCharacter( Vector2 pos, string id )
    {
        this.id = id;
        // On an inactive panel, SetPanelData activates it, which runs OnEnable and fills the data
        // a second time.
        SetPanelData();
        transform.position = pos;
        transform.SetAsLastSibling();
    }

    public void PurchaseCharacter()
    {
        StoreManager.instance.PurchaseCharacter( this.id );
    }

    void SetPanelData()
    {
        bool unlocked = GameSettings.instance.isCharacterUnlocked(id);
        // An unlocked character shows only the unlocked button. A locked one shows both purchase
        // buttons, and the coin button is clickable only when StoreManager reports enough balance.
        purchaseButton.interactable = !unlocked;
        purchaseWithCoinsButton.interactable = StoreManager.instance.hasEnoughBalance();
        purchaseWithCoinsButton.gameObject.SetActive( !unlocked );
        unlockedButton.gameObject.SetActive( unlocked );
        purchaseButton.gameObject.SetActive( !unlocked );
        priceObj.text = StoreManager.instance.GetPrice( id );
        nameObj.text = GameSettings.instance.characterName( id );
        gameObject.SetActive( true );
        if ( selCharacter != null )
        {
            selCharacter.UpdatePanelTimer();
        }
    }

    void onCharacterUnlock( string id )
    {
        if ( id == this.id && gameObject.activeSelf )
        {
            StartCoroutine( HidePanel( id ) );
        }
    }
    IEnumerator HidePanel( string id )
    {
        yield return new WaitForSeconds( 1.5f );
        // If the panel was pointed at another character during the wait (unlock "a", then
        // SetPanelForCharacter("b")), this.id is "b" and the panel stays open.
        if ( this.id == id )
        {
            gameObject.SetActive( false );
        }
    }

    void onItemPurchased( string id, decimal amount )
    {
        SetPanelData();
        // Applies the purchased item's ID from the event, not this.id. selCharacter must be
        // assigned here and in onDataLoaded.
        GameSettings.instance.SetPlayer( selCharacter.gameCharacter, id );
    }

    void onDataLoaded( GameSaveData data )
    {
        SetPanelData();
        GameSettings.instance.SetPlayer( selCharacter.gameCharacter, selCharacter.storeId );
    }

    public void OnBuyCharacter()
    {
    }

    public void OnCoinBuyCharacter()
    {
        StoreManager.instance.PurchaseCharacterWithCoins( id );
    }

    public void OnChooseCharacter()
    {
        if ( GameSettings.instance.isCharacterUnlocked( id ) )
        {
            GameSettings.instance.SetPlayer( selCharacter.gameCharacter, id );
        }
    }
}
