using UnityEngine;

public class Sel_Character_Camera : MonoBehaviour
{	
	void Start ()
	{
		float wishScreenRatio = 16.0f / 9.0f;
		float realScreenRatio = (float) Screen.width / Screen.height;

		// Only screens narrower than 16:9 move the camera back, the narrower the more; e.g. 4:3
		// gives ratio 0.75 and a shift of 2.5 units.
		float ratio = (realScreenRatio / wishScreenRatio);

		if (ratio < 0.99f)
		{
			transform.position += -Vector3.forward * (1.0f - ratio) * 10.0f;
		}
	}
}
