/*
 * Extends the click button so a click is passed to the GUI scene manager held by the GameManager
 * singleton.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Hit;
using TouchScript.Gestures.Simple;
using Torvotor.Guitar;

namespace Torvotor.NorbeNix
{
    [RequireComponent(typeof(PressGesture))]
    [RequireComponent(typeof(ReleaseGesture))]
    [RequireComponent(typeof(SimplePanGesture))]
    public class UIButtonSceneManagerClick : UIButtonClick
    {
        private GUISceneManager guiSceneManager;

        public override void OnEnable()
        {
            base.OnEnable();
            // Looked up again on every enable rather than once in Awake.
            guiSceneManager = GameManager.Instance.GuiInstance;
        }

        protected override void ButtonClick()
        {
            // Hands this button to the manager and does not run the base click.
            guiSceneManager.UIButtonTouchHandler(this);
        }
    }
}
