/*
 * Turns a single-finger swipe into a movement direction for Hero.
 */
using UnityEngine;

public class SwipeScript : MonoBehaviour {
	
	public float swipeSensitivity = 10;
	public BP_Hero Hero;
	private Vector2 touchBeginPosition;

	void Update(){
		if ( Input.touchCount == 1 ){
			if ( Input.GetTouch(0).phase == TouchPhase.Began ){
				touchBeginPosition = Input.GetTouch(0).position;
			}
			if ( Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled ){
				// Points from the end touch back to the start, which is why the axes are negated
				// below.
				Vector2 swipeDirection = touchBeginPosition - Input.GetTouch(0).position;
				// Swipes of 10 pixels or less are ignored. The larger axis wins, and clamping that
				// component times 100 to -1..1 gives a unit step, so a 40-pixel rightward swipe
				// yields Vector3.right.
				if(Mathf.Abs(Vector2.Distance(touchBeginPosition, Input.GetTouch(0).position)) > 10){
					if(Mathf.Abs(swipeDirection.x) > Mathf.Abs(swipeDirection.y)){
						Hero.SetSwipeDirection(-Vector3.right * Mathf.Clamp(swipeDirection.x*100,-1,1) * System.Convert.ToInt32(Mathf.Abs(swipeDirection.x) > Mathf.Abs(swipeDirection.y)));
					}
					else{
						Hero.SetSwipeDirection(-Vector3.forward * Mathf.Clamp(swipeDirection.y*100,-1,1) * System.Convert.ToInt32(Mathf.Abs(swipeDirection.y) > Mathf.Abs(swipeDirection.x)));
					}
				}
			}
		}
	}
}
