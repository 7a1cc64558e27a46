/*
 * Abstract scene base that relays autorotation changes to static subscribers and requires each
 * subclass to handle UI button touches.
 */
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;


namespace Torvotor.NorbeNix
{
    public abstract class GUISceneManager : MonoBehaviour {

	public delegate void AutorotationChange(bool value);
	public static event AutorotationChange OnAutorotationChange;

	public const string SurveyLink = "https://play.google.com/store/apps/details?id=com.example.app";

	/// <summary>
	/// The null check skips raising the event when no handler is subscribed.
	/// </summary>
	protected void OnAutorotationChanged(bool value) {
		if (OnAutorotationChange != null) {
		OnAutorotationChange(value);
		}
	 }
	public abstract void UIButtonTouchHandler (object sender);
}
}
