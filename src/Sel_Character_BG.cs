/*
 * Closes the buy panel when this object is clicked, unless the pointer is over a UI element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Sel_Character_BG : MonoBehaviour
{
	public UI_PanelBuyCharacter panel;

	public void OnMouseUpAsButton()
	{
		if (panel != null && !EventSystem.current.IsPointerOverGameObject())
		{
			panel.gameObject.SetActive(false);
		}
	}
}
