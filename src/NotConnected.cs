/*
 * Brings its panel to the front when shown; Close hides it.
 */
using UnityEngine;

public class NotConnected : MonoBehaviour
{
	
	void OnEnable ()
	{
		transform.SetAsLastSibling();
	}

	public void Close ()
	{
		gameObject.SetActive(false);
	}
}
