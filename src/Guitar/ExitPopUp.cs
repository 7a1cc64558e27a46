/*
 * Exit confirmation pop-up whose button texts route to quitting, closing or rate-us; closing
 * destroys this object. Awake parents it to the main camera and scales it by orthographicSize / 4
 * so it keeps its screen size (size 6 gives scale 1.5). It then places it 10 units in front of the
 * camera.
 */
using UnityEngine;


namespace Torvotor.Guitar
{
    using Torvotor.NorbeNix;
    using TouchScript.Gestures;

    public class ExitPopUp : MonoBehaviour, IPopUpInterface
    {

        private const float PROJECTED_CAMERA_SCALE = 4f;	// orthographic size for which the scale was set to 1

        public void ButtonTextClick(string name)
        {
            print(name);
            switch (name)
            {
                // Application.Quit ends the player application; in the editor it has no effect.
                case "Yes":
                    Application.Quit();
                    break;
                case "No":
                    Close();
                    break;
                case "RateUs":
                    RateUs();
                    break;
            }
        }
        public void Awake()
        {
            transform.parent = Camera.main.transform;
            transform.localScale = Vector3.one * Camera.main.orthographicSize / PROJECTED_CAMERA_SCALE;

            transform.localPosition = Vector3.zero + Vector3.forward * 10f;
        }

        public void Close()
        {
            Destroy(gameObject);
        }

        public void RateUs()
        {
            RateUsManager.Click(RateUsManager.PopUpStates.RateDone);
        }

        public void Show() { }

    }

}
