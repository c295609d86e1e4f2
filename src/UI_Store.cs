/*
 * Store window. On enable it initialises the billing library if needed, finds its own animator if
 * none is assigned, and shows the store panel when online or the no-connection panel otherwise. In
 * both cases it ends in front of its siblings.
 */
using UnityEngine;
using UnityEngine.UI;
using Unibill;

public class UI_Store : MonoBehaviour {
    public Animator anim;

    public GameObject noConnectionPanel;
    public GameObject storePanel;
    public GameObject fadeBlack;

    void OnEnable() {
        if (!Unibiller.Initialised)
        {
            Unibiller.Initialise(null);
        }
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }    
        

        if (NPBinding.NetworkConnectivity.IsConnected) {
            storePanel.SetActive(true);
            transform.SetAsLastSibling();
        } else
        {
            noConnectionPanel.SetActive(true);
            storePanel.SetActive(false);
            fadeBlack.SetActive( false );
        }
        transform.SetAsLastSibling();
    }

    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }

    public void RestorePurchases()
    {
        StoreManager.instance.RestoreTransactions();
    }

    public void OnCloseNoConnectivityWindow()
    {
        // Hidden first so the window's next open starts without the no-connection panel.
        noConnectionPanel.SetActive(false);
        CloseWindow();
    }
}
