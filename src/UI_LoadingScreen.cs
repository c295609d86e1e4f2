/*
 * Loading overlay tied to game retries. While enabled it listens for onRetryGame and plays
 * "LoadingDone" once loading is reported finished. Its public methods reset the game, hide the
 * listed panels or hide the overlay.
 */
using UnityEngine;

public class UI_LoadingScreen : MonoBehaviour {
	
	public Animator animator;
    public GameObject[] panelsToHide;

	void OnEnable()
    {
        GameManager.instance.onRetryGame += OnRetryGame;
        transform.SetAsLastSibling();
        if ( animator != null )
        {
            animator.SetTrigger("Play");
        }
    }

    void OnDisable()
    {
        GameManager.instance.onRetryGame -= OnRetryGame;
    }

    public void DoResetGame()
    {
        GameManager.instance.ResetGame();
    }

    public void OnRetryGame( bool doneLoading )
    {
        if ( doneLoading && animator != null )
        {
            animator.SetTrigger("LoadingDone");
        }
    }

    public void HideOpenPanels()
    {
        // Every entry must be assigned; a null element throws here.
        for ( int i = 0; i < panelsToHide.Length; i++ )
        {
            panelsToHide[i].SetActive( false );
        }
    }

    public void DisableLoadingScreen()
    {
        gameObject.SetActive( false );
    }
}
