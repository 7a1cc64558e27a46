/*
 * Runs the credits screen. While the object is enabled, the shared button-click event and the
 * escape action are routed here, and each button's GameObject name picks the action: return to the
 * last open mode scene or open an external page. Awake caches the ScreenRelativePosition of the
 * two credits texts. TouchEffect shifts both texts together by the vertical distance a touch moved
 * inside this object's collider, and keeps the previous touch height in lastMouseTouchY.
 */
namespace Torvotor.Guitar
{
    using Torvotor.NorbeNix;
    using Torvotor.Utils;
    using System;
    using UnityEngine;

    public class CreditsGUIManager : MonoBehaviour
    {
        #region Members
        public float scrollSpeed = 5f;
        private ScreenRelativePosition creditsPosition;
        private ScreenRelativePosition credits2Position;
        private float lastMouseTouchY;
        private bool reset;
        #endregion

        #region Events
        public void UIButtonTouchHandler(object sender, EventArgs eventArgs)
        {
            // The handler listens to a static event shared by every UIBaseButton, so the switch
            // compares the clicked button's GameObject name and does nothing for other names.
            UIBaseButton button = sender as UIBaseButton;
            switch (button.name)
            {
                case "UIBackButton":
                    GameManager.Instance.LoadLastOpenModeScene(true);
                    break;
                case "UITorvotorButton":
                    GameManager.Instance.OpenURL("http://studio.example/");
                    break;
                case "UIFacebookButton":
                    GameManager.Instance.OpenURL("https://www.facebook.com/studio.example");
                    break;
                case "UIRateUsButton":
                    GameManager.Instance.OpenURL(GuitarModel.RateUsLink());
                    break;
            }
        }
        #endregion
        #region Methods
        private void Awake()
        {
            creditsPosition = transform.Find("UICreditsText").GetComponent<ScreenRelativePosition>();
            credits2Position = transform.Find("UICredits2Text").GetComponent<ScreenRelativePosition>();
        }

        private void OnEnable()
        {
            UIBaseButton.ButtonClicked += UIButtonTouchHandler;
            UIEscapeAction.OnEscape += Escape;
        }

        private void OnDisable()
        {
            UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
            UIEscapeAction.OnEscape -= Escape;
        }

        void Escape()
        {
            GameManager.Instance.LoadLastOpenModeScene(true);
        }

        private void TouchEffect(ref bool scrolling, ref Vector2 touchPos)
        {
            scrolling = false;
            if (reset)
            {
                lastMouseTouchY = touchPos.y;
                reset = false;
            }
            // Only touches inside this object's collider scroll, and both texts move by the same
            // delta; for example, a touch moving from y 2.0 to 2.5 adds 0.5 to each
            // horizontalMargin.
            if (GetComponent<Collider2D>().OverlapPoint(touchPos))
            {
                creditsPosition.horizontalMargin += touchPos.y - lastMouseTouchY;
                credits2Position.horizontalMargin += touchPos.y - lastMouseTouchY;
                lastMouseTouchY = touchPos.y;
            }
        }
        #endregion
    }
}
