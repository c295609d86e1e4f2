/*
 * End-of-run panel. On enable it fills the score, best, coin and time labels, moves to the front,
 * plays "Activate" and sets the free-coins button from ad readiness. A rewarded-video event plays
 * the reward animation, refreshes that button and plays the coin sound. The buttons lead to
 * revive, retry, home, the store and native sharing, and OnScreenLoaded chooses between a rate
 * prompt and an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class UI_PanelDeath : MonoBehaviour
{
    public Animator anim;
    public Animator rewardAnim;
    public Text uiScore;
    public Text uiBestScore;
    public Text uiCoins;
    public Text uiTime;
    public Text scoreTitle;
    public GameObject isBestScore;
    public GameObject uiNoLives;
    public GameObject uiStore;
    public Button uiFreeCoinsButton;

    public Texture2D shareWatermark;
    public Texture2D shareimage;

    public Image reviveOutlineImage;

    public CanvasGroup canvasGroup;

    void OnEnable()
    {
        GameSettings.instance.onRewardVideo += OnRewardVideo;
        SetScores();
        transform.SetAsLastSibling();
        anim.enabled = true;
        anim.SetTrigger("Activate");
        SetRewardButton();
    }

    void OnDestroy()
    {
        // Null-checked because the settings singleton may already be gone when this panel is
        // destroyed.
        if ( GameSettings.instance != null )
        {
            GameSettings.instance.onRewardVideo -= OnRewardVideo;
        }
    }

    void OnDisable()
    {
        // Leaves the panel transparent for its next enable.
        canvasGroup.alpha = 0f;
        GameSettings.instance.onRewardVideo -= OnRewardVideo;
    }

    public void ShowReward()
    {
        // Ad caching is requested before the connectivity check, so it runs even when offline.
        AdManager.instance.CacheAds();
        if ( !NPBinding.NetworkConnectivity.IsConnected )
        {
            UIManager.instance.OnNotConnected();
            return;
        }
        // Game audio is muted before the ad plays and is not unmuted here.
        SoundManager.instance.InstantMuteAll();

        AdManager.instance.ShowReward( "REWARD_FREECOINS" );
    }

    void OnRewardVideo()
    {
        if ( rewardAnim != null )
        {
            rewardAnim.SetTrigger("Play");
        }
        SetRewardButton();
        SoundManager.instance.Play( SoundManager.instance.soundCoinPickup );
    }

    void SetRewardButton()
    {
        if ( uiFreeCoinsButton != null )
        {
            uiFreeCoinsButton.interactable = AdManager.instance.rewardIsReady;
        }
    }

    void SetScores()
    {
        int score = GameManager.instance.lanesCrossed;
        int best = GameManager.instance.currentBestScore;
        // True when the saved best is above GameManager's currentBestScore, which the best label
        // shows. A new best highlights the score with a colour tag, shows the best marker and
        // hides the score title.
        bool newBest = GameSettings.instance.bestScore > GameManager.instance.currentBestScore;
        if ( isBestScore != null )
        {
            isBestScore.SetActive( newBest );
        }
        if ( uiScore != null )
        {
            if ( newBest )
            {
                uiScore.text = "<color=\"#FFD250FF\">"+score.ToString()+"</color>";
            }
            else
            {
                uiScore.text = score.ToString();
            }
        }
        if ( uiBestScore != null )
        {
            uiBestScore.text = best.ToString();
        }
        if ( scoreTitle != null )
        {
            scoreTitle.enabled = !newBest;
        }
        // Coins earned this run. For example, a balance of 150 against 120 at the start shows
        // "+30". Zero shows "0", and a loss shows "-5" from ToString's own sign.
        int coins = (int)StoreManager.instance.currentBalance - GameManager.instance.beginGameCoinsAmount;
        if ( uiCoins != null )
        {
            string sign = string.Empty;
            if ( coins > 0 )
            {
                sign = "+";
            }
            uiCoins.text = sign + coins.ToString();
        }
        if ( uiTime != null )
        {
            // Divided by 60 and shown with two decimals, so a totalTime of 90 gives "1.50".
            uiTime.text = (GameManager.instance.totalTime/60f).ToString("0.00");
        }
    }

    public void OnBuyLivesClick()
    {
        if ( uiStore != null )
        {
            uiStore.SetActive( true );
        }
    }

    public void OnReviveClick()
    {
        // Reviving needs at least one unit of the "lives" currency; otherwise the no-lives panel
        // opens.
        if ( Unibiller.GetCurrencyBalance( "lives") >= 1 )
        {
            GameManager.instance.RevivePlayer();
        }
        else
        {
            uiNoLives.SetActive( true );
        }
    }

    public void OnTryAgainClick()
    {
        GameManager.instance.RetryGame();
    }

    public void OnHomeClick()
    {
        // Time scale is global and survives a level load, so it is reset to 1 before leaving.
        Time.timeScale = 1f;
        Application.LoadLevel( "Select Player" );
    }

    public void OnScreenLoaded()
    {
        bool showedRateMe = RateMe.instance.ShowRateMe();
        // The interstitial shows only when no rate prompt appeared and the session play count is a
        // multiple of 10, such as 10 or 20 (0 also qualifies).
        if ( !showedRateMe && GameManager.instance.timesPlayedThisSession % 10 == 0 )
        {
            AdManager.instance.ShowAd( "INTERSTITIAL_DEATHSCREEN", false );
        }
    }

    public void OnShareScoreClick()
    {
        if ( shareimage != null )
        {
            string sharetext = ShareManager.instance.GetShareMessage( GameManager.instance.lanesCrossed, GameManager.instance.currentBestScore );
            ShareSheet shareSheet	=	new ShareSheet();
		    shareSheet.Text			=	sharetext;
            shareSheet.AttachImage( shareimage );
		    // Audio is muted only when the sheet can be shown, and the callback unmutes it
		    // whatever the share result.
		    if ( shareSheet.IsReadyToShowView )
		    {
                SoundManager.instance.InstantMuteAll();
                NPBinding.Sharing.ShowView( shareSheet, delegate(eShareResult result) { 
                    SoundManager.instance.InstantUnMuteAll();
                } );
            }
        }
    }
}
