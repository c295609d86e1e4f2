/*
 * Pause button that pauses the game through GameManager when clicked. It follows game state
 * changes: a play icon while paused, a pause icon while active, and the button is disabled at game
 * end.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Pause_Button : MonoBehaviour
{
    public Image image;
    public Sprite playSprite;
    public Sprite pauseSprite;
    public Button button;
    public CanvasGroup canvasGroup;

    void Awake()
    {
        // These subscriptions are added in Awake and are never removed.
        GameManager.instance.player.onPlayerStateChange += OnPlayerStateChange;
        GameManager.instance.onGameStateChange += OnGameStateChange;
    }
    void OnGameStateChange(GameManager.GameStates state)
    {
        if (state == GameManager.GameStates.Paused)
        {
            image.sprite = playSprite;
        }
        else if (state == GameManager.GameStates.Active)
        {
            image.sprite = pauseSprite;
        }
        // States other than Paused and Active leave the sprite as it was; the button stays enabled
        // in every state except GameEnd.
        button.enabled = state != GameManager.GameStates.GameEnd;
    }

    void OnPlayerStateChange( BP_Hero.PlayerStates state )
    {
    }
    
    public void OnPauseClick()
    {
        GameManager.instance.SetGameState(GameManager.GameStates.Paused);
    }
}
