/*
 * Panel shown when the player has no lives. It can open the store or play a revive reward video,
 * and the reward button is hidden once the revive reward has been used this session. While
 * enabled, a coroutine refreshes the button and a fill image every three seconds.
 */
using System.Collections;
using VoxelBusters.NativePlugins;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using VoxelBusters.Utility;

public class UI_PanelNoLives : MonoBehaviour {
	public GameObject uiStore;
    public Button revivePlayerRewardButton;
    public Image fillImage;

    bool refresh;

    void OnEnable()
    {
        transform.SetAsLastSibling();
        revivePlayerRewardButton.gameObject.SetActive(!AdManager.instance.reviveRewardWasUsedThisSession);
        refresh = true;
        // Started by name so that OnDisable can stop it by the same name.
        StartCoroutine("SetReviveRewardButton");
    }

    void OnDisable()
    {
        refresh = false;
        StopCoroutine("SetReviveRewardButton");
    }

    IEnumerator SetReviveRewardButton()
    {
        while ( refresh )
        {
            if ( revivePlayerRewardButton != null )
            {
                revivePlayerRewardButton.interactable = AdManager.instance.reviveRewardIsReady;
            }
            // The fill is the complement of the reward percentage, so 0.25 gives 0.75.
            fillImage.fillAmount = 1f - AdManager.instance.reviveRewardPercentage;
            // WaitForSeconds uses scaled time, so a time scale of 0 stalls the refresh.
            yield return new WaitForSeconds(3f);
        }
    }

	public void CloseWindow()
    {
        gameObject.SetActive( false );
    }

    public void OpenStore()
    {
        gameObject.SetActive( false );
        if ( uiStore != null )
        {
            uiStore.SetActive( true );
        }
    }

    public void ShowReward()
    {
        AdManager.instance.CacheAds();
        if ( !NPBinding.NetworkConnectivity.IsConnected )
        {
            UIManager.instance.OnNotConnected();
            return;
        }

        AdManager.instance.ShowReviveReward( "REWARD_REVIVE" );
        gameObject.SetActive( false );
    }
}
