/*
 * Tracks smoothed FPS and, after 150 slow frames, reports low performance once, showing a panel
 * unless low quality is already set.
 */
using UnityEngine;

public class PerformanceMeasure : MonoBehaviour {

	public GameObject UILowPerformancePanel;
	
	float deltaTime = 0.0f;
	int slowFrameCount = 0;
	bool changedToLowerSettings = false;
	
    void Update()
    {		
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        
        float fps = 1.0f / deltaTime;
        
        if(!changedToLowerSettings) {
        	// Slow frames are counted in total and never reset, so the 150 need not be
        	// consecutive.
        	if(fps < 30 && slowFrameCount < 150) {
				slowFrameCount++;
			} else if(slowFrameCount >= 150) {
				changedToLowerSettings = true;
				
        		if(UILowPerformancePanel != null && !GameSettings.instance.saveData.settings.lowQuality) {
	        		UILowPerformancePanel.SetActive(true);
	        	}
	        	
        		Debug.Log("LOW PERFORMANCE");
			}
        }
    }
    
}
