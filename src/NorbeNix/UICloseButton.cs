/*
 * A button whose click closes the nearest IPopUpInterface on this object or its parents.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Hit;
using TouchScript.Gestures.Simple;

namespace Torvotor.NorbeNix
{
    public class UICloseButton : UIButtonClick
    {
        public IPopUpInterface popUp;

        public override void Awake()
        {
            base.Awake();
            popUp = GetComponentInParent<IPopUpInterface>();
        }

        protected override void ButtonClick()
        {
                // The base click is not run.
                popUp.Close();
        }
    }
}
