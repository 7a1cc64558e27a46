/*
 * A toggle button that flips its state and plays a bubble animation as soon as it is pressed,
 * rather than on release.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Hit;
using TouchScript.Gestures.Simple;

namespace Torvotor.NorbeNix
{
    public class UIButtonStateBubble : UIButtonState
    {
        protected Animation animatorButton;

        public override void Awake()
        {
            base.Awake();
            // Reads the legacy Animation component on the same object. The bubble clips are played
            // from it by name.
            animatorButton = transform.GetComponent<Animation>();
        }

        public override void TouchDown(ITouchHit2D touch)
        {
            // The base TouchDown is not called, so whatever it does on press is skipped here.
            if (_currentState != BUTTON_STATE.DISABLE)
            {
                // A press on an ENABLE button plays the out clip and sets NORMAL. Any other state
                // plays the in clip and sets ENABLE.
                if (state == BUTTON_STATE.ENABLE)
                {
                    animatorButton.Play("ButtonBubbleOut");
                    state = BUTTON_STATE.NORMAL;
                }
                else
                {
                    animatorButton.Play("ButtonBubbleIn");
                    state = BUTTON_STATE.ENABLE;
                }
                ButtonClick();
            }
        }

        public override void TouchUp(ITouchHit2D touch)
        {
            base.TouchUp(touch);
        }

        public override void TouchMove(ITouchHit2D touch)
        {
            base.TouchMove(touch);
        }

    }
}
