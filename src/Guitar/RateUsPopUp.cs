/*
 * Rate-us popup that attaches itself to the main camera on Awake, scales with the camera's
 * orthographic size and sits in front of it. A text button click maps the button name to a
 * RateUsManager state, and the popup then destroys itself.
 */
using UnityEngine;
using Torvotor.Utils;

namespace Torvotor.Guitar
{
	public class RateUsPopUp : MonoBehaviour, IPopUpInterface
	{

        #region Const

        private const float PROJECTED_CAMERA_SCALE = 4;

        #endregion

        #region Awake

        public void Awake()
        {
            transform.parent = Camera.main.transform;
            // Scale is orthographic size divided by 4, so a size of 5.12 gives 1.28 on each axis.
            transform.localScale = Vector3.one * Camera.main.orthographicSize / PROJECTED_CAMERA_SCALE;
            transform.localPosition = Vector3.zero + Vector3.forward*10;
        }
        #endregion

        #region IPopUpInterface

        public void ButtonTextClick(string name)
        {
            switch (name)
            {
                case "RateUsYes":
                    RateUsManager.Click(RateUsManager.PopUpStates.RateDone);
                    break;
                case "RateUsDont":
                    RateUsManager.Click(RateUsManager.PopUpStates.DontShowAgain);
                    break;
                case "RateUsNo":
                    RateUsManager.Click(RateUsManager.PopUpStates.ShowAgain);
                    break;
            }
            // Close runs for any name, including unmatched ones, so every click destroys the
            // popup.
            this.Close();
        }

        public void Close()
        {
            Destroy(this.gameObject);
        }

        public void Show() {

        }
        #endregion
    }
}
