/*
 * Captures a square snapshot around the player when the game ends and hands it to GameManager as
 * DeathScreenshot. Awake keeps the camera disabled so it draws only when Grab calls Render, and
 * the state-change subscription starts Grab as a coroutine once GameEnd arrives.
 */
using UnityEngine;
using System.Collections;

public class GrabScreenshot : MonoBehaviour {

	public Texture2D tex;
	public RenderTexture _renderTexture;
   
	 
	void Awake(){
		cam = GetComponent<Camera>();
		cam.enabled = false;
	}

	void OnEnable(){
		GameManager.instance.onGameStateChange += OnGameStateChange;
	}

	void OnDisable(){
		GameManager.instance.onGameStateChange -= OnGameStateChange;
	}
 
	void Update(){

	}

	void OnGameStateChange(GameManager.GameStates state){
		if(state == GameManager.GameStates.GameEnd) {
			StartCoroutine(Grab());
		}
	}
	 
   	private IEnumerator Grab() {
		// Waits until the frame has finished rendering before reading pixels.
		yield return new WaitForEndOfFrame(); 

		var rt = new RenderTexture(Screen.width, Screen.height, 16);
		cam.targetTexture = rt;
		_renderTexture = rt;
		cam.Render();
		RenderTexture.active = rt;

		Vector3 pos3d = GameManager.instance.player.transform.position;
		Vector3 pos2d = Camera.main.WorldToScreenPoint(pos3d);

		// The crop is a square of screen height capped at 1024, centred on the player's screen
		// point and clamped inside the screen; on 1920x1080 with the player at x=100, size is 1024
		// and left becomes 0 rather than -412.
		int size = Screen.height;
		if(size > 1024) size = 1024;
		float left = pos2d.x - size*0.5f;
		float top = pos2d.y - size*0.5f;
		if(left + size > Screen.width)
			left = Screen.width - size;
		else if(left < 0f)
			left = 0f;

		if(top + size > Screen.height)
			top = Screen.height - size;
		else if(top < 0f)
			top = 0f;


		Rect imageRect = new Rect(left, top, size, size);

		tex = new Texture2D((int)imageRect.width, (int)imageRect.width, TextureFormat.RGB24, false);
		tex.ReadPixels(imageRect, 0, 0 );
		tex.Apply();
		
		GameManager.instance.DeathScreenshot = tex;
		RenderTexture.active = null;
	}
	
	public Texture2D finalImage {
		get{
			return tex;
		}
	}
	
	private Camera cam;
	private static GrabScreenshot _instance;

	public static GrabScreenshot instance{
		get{
			if (_instance == null) {
				_instance = (GrabScreenshot)FindObjectOfType (typeof(GrabScreenshot));
			}
			return _instance;
		}
	}
}
