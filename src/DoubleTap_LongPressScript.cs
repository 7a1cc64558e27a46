using UnityEngine;

public class DoubleTap_LongPressScript : MonoBehaviour {

	MetronomGUIController guiController;

	//This script is attached to buttons

	//Specify the button type and direction according to what is attached
	public MetronomGUIController.SliderValuesTypes type;
	public MetronomGUIController.Directions direction;

	void OnEnable()
	{
		guiController = FindObjectOfType<MetronomGUIController> ();
		GetComponent<TouchScript.Gestures.LongPressGesture>().LongPressed += 
			guiController.SliderLongPressed;
		GetComponent<TouchScript.Gestures.ReleaseGesture>().Released += 
			guiController.SliderReleased;
	}

	void OnDisable()
	{
		GetComponent<TouchScript.Gestures.LongPressGesture>().LongPressed -= 
			guiController.SliderLongPressed;
		GetComponent<TouchScript.Gestures.ReleaseGesture>().Released -= 
			guiController.SliderReleased;
	}


}
