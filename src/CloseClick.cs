/*
 * Subscribes the scene's MetronomGUIController.CloseClick to the static UIBaseButton.ButtonClicked
 * event while enabled, and removes it on disable.
 */
using UnityEngine;
using Torvotor.NorbeNix;

public class CloseClick : MonoBehaviour
{
	MetronomGUIController guiController;

	void OnEnable()
	{
		guiController = FindObjectOfType<MetronomGUIController> ();
		UIBaseButton.ButtonClicked += guiController.CloseClick;
	}
	
	void OnDisable()
	{
		UIBaseButton.ButtonClicked -= guiController.CloseClick;
	}
}
