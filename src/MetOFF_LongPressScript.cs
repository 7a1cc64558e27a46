/*
 * Forwards long-press, release and pan gestures on this object to the scene's
 * MetronomGUIController handlers while enabled, subscribing in OnEnable and unsubscribing in
 * OnDisable.
 */
using UnityEngine;

public class MetOFF_LongPressScript : MonoBehaviour {

	MetronomGUIController guiController;

	void OnEnable()
	{
		guiController = FindObjectOfType<MetronomGUIController> ();
		GetComponent<TouchScript.Gestures.LongPressGesture>().LongPressed += 
			guiController.MetOFFLongPressed;
		GetComponent<TouchScript.Gestures.ReleaseGesture>().Released += 
			guiController.MetOFFReleased;
		GetComponent<TouchScript.Gestures.Simple.SimplePanGesture>().Panned += 
			guiController.MetOFFPanned;
	}
	
	/// <summary>
	/// Reuses the controller found in OnEnable, so the same delegates are removed from the same
	/// three gesture components.
	/// </summary>
	void OnDisable()
	{
		GetComponent<TouchScript.Gestures.LongPressGesture>().LongPressed -= 
			guiController.MetOFFLongPressed;
		GetComponent<TouchScript.Gestures.ReleaseGesture>().Released -= 
			guiController.MetOFFReleased;
		GetComponent<TouchScript.Gestures.Simple.SimplePanGesture>().Panned -= 
			guiController.MetOFFPanned;
	}

}
