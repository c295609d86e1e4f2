/*
 * Registers itself with the GameManager in Awake so the game can play its "Close" animation when
 * play begins; the object hides when the tutorial ends.
 */
using UnityEngine.UI;
using UnityEngine;

public class Tutorial_Swipe : MonoBehaviour {
    public Animator anim;

    void Awake()
    {
        GameManager.instance.tutorialSwipe = this;
    }

    public void OnBeganPlaying()
    {
        if ( gameObject.activeSelf )
        {
            anim.SetTrigger( "Close" );
        }
    }

    public void OnTutorialEnd()
    {
        gameObject.SetActive( false );
    }
}
