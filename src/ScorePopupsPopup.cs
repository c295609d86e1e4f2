/*
 * Sets a popup's text and then fires its animator's "Play" trigger; DoDisable hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePopupsPopup : MonoBehaviour
{
    public Animator anim;
    public Text textField;

    public void Play(string text)
    {
        textField.text = text;
        anim.SetTrigger("Play");
    }

    public void DoDisable()
    {
        gameObject.SetActive(false);
    }
}
