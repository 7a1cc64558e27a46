/*
 * Forwards presses of this button to the scene's SoloModeCamera. Awake finds the camera, and while
 * the button is enabled the inherited press gesture's Pressed event is wired to the camera's
 * MoveCameraButtonHandler. The move type and direction fields are set per button.
 */
#pragma warning disable 0618
using UnityEngine;
using Torvotor.NorbeNix;
using TouchScript.Gestures;

namespace Torvotor.Guitar
{
		/// <summary>
		/// Class represents button moving Camera.
		/// </summary>
		public class MoveCameraButton: UIButtonClick
		{
				public SoloModeCamera.CameraMovesTypes cameraMovesType;
				public SoloModeCamera.CameraMoveDirection cameraMoveDirection;
				private TapGesture tapGesture;
				private SoloModeCamera soloModeCamera;

			#region Awake
				void Awake ()
				{
						base.Awake ();
						soloModeCamera = FindObjectOfType<SoloModeCamera> ();
				}
		    #endregion

        #region MonoBehaviour
        #region OnEnable
        public override void OnEnable ()
				{
						base.OnEnable ();
            // Unity runs Awake before OnEnable, so soloModeCamera is already looked up here. A
            // SoloModeCamera must exist in the scene.
            pressGesture.Pressed += soloModeCamera.MoveCameraButtonHandler;
				}
        #endregion

        #region OnDisable
        public override void OnDisable ()
				{
						base.OnDisable ();
            pressGesture.Pressed -= soloModeCamera.MoveCameraButtonHandler;
				}
				#endregion
        #endregion

    }
}
