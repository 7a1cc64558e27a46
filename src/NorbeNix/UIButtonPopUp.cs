/*
 * Extends the click button so that, after the base click, it reports the GameObject's name to the
 * nearest IPopUpInterface found on this object or its parents.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Hit;
using TouchScript.Gestures.Simple;

namespace Torvotor.NorbeNix
{
    [RequireComponent(typeof(PressGesture))]
    [RequireComponent(typeof(ReleaseGesture))]
    [RequireComponent(typeof(SimplePanGesture))]
    public class UIButtonPopUp : UIButtonClick
    {

        private IPopUpInterface popUpManager;

        public IPopUpInterface PopUpManager
        {
            get
            {
                // The parent lookup runs on first use and is cached once it finds something. While
                // it finds nothing, it is retried on each access.
                if(popUpManager == null)
                {
                    popUpManager = GetComponentInParent<IPopUpInterface>();
                }
                return popUpManager;
            }
        }

        protected override void ButtonClick()
        {
            base.ButtonClick();
            PopUpManager.ButtonTextClick(gameObject.name);
        }
    }
}
