/*
 * A quit dialog that freezes the game while shown. OnEnable saves the audio pause and time scale
 * before overriding them, and OnCancel restores both before destroying the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CloseApp : MonoBehaviour {
    float savedTimeScale;
    bool audioWasMuted;
    public void OnClose()
    {
        Application.Quit();
    }

    public void OnCancel()
    {
        AudioListener.pause = audioWasMuted;
        Time.timeScale = savedTimeScale;
        Destroy( gameObject );
    }

    void OnEnable()
    {
        audioWasMuted = AudioListener.pause;
        AudioListener.pause = true;
        transform.SetAsLastSibling();
        savedTimeScale = Time.timeScale;
        Time.timeScale = 0f;
    }
}
