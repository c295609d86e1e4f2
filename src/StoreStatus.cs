/*
 * Shows a status message, tinted for errors, and hides itself about five seconds after the latest
 * Setup call.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreStatus : MonoBehaviour {

	public Text statusText;
    public Color backgroundNormal;
    public Color backgroundError;
    public Image background;
    
	float lastUpdateTime;

    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
	
	public void Setup( string text, bool error = false )
    {
        background.color = error ? backgroundError : backgroundNormal;
		statusText.text = text;
		gameObject.SetActive( true );
		lastUpdateTime = Time.time;
	}

	void Update()
    {
		// Example: Setup at Time.time 12 hides the message on the first frame after 17. Calling
		// Setup again restarts the five seconds.
		if ( Time.time > lastUpdateTime + 5f )
        {
			gameObject.SetActive(false);
		}
	}
}
