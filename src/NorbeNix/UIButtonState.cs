/*
 * Connects the TouchScript press, release and pan gestures on this object to UIBaseButton's touch
 * handlers, and turns the button into a toggle. Each press flips between NORMAL and ENABLE and
 * fires ButtonClick, while a disabled button ignores presses. The pan gesture is switched off
 * after its first move and back on after release. Awake caches the gestures before OnEnable
 * subscribes to them.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Hit;
using System;
using TouchScript.Gestures.Simple;
using Torvotor.Guitar;

namespace Torvotor.NorbeNix
{
    [RequireComponent(typeof(PressGesture))]
    [RequireComponent(typeof(ReleaseGesture))]
    [RequireComponent(typeof(SimplePanGesture))]
    public class UIButtonState : UIBaseButton
    {
        private PressGesture pressGesture;
        private ReleaseGesture releaseGesture;
        private SimplePanGesture panGesture;

        private void TapListener(object sender, EventArgs e)
        {
            ITouchHit hit;
            PressGesture gesture = sender as PressGesture;
            gesture.GetTargetHitResult(out hit);

            ITouchHit2D touch = hit as ITouchHit2D;
            if (touch != null)
            {
                TouchDown(touch);
            }
        }

        private void TapUpListener(object sender, EventArgs e)
        {
            ITouchHit hit;
            ReleaseGesture gesture = sender as ReleaseGesture;
            gesture.GetTargetHitResult(out hit);

            ITouchHit2D touch = hit as ITouchHit2D;
            if (touch != null)
            {
                TouchUp(touch);
            }
            else
            {
                // A release with no 2D hit still turns panning back on, so the button does not
                // stay without pan after the finger leaves it.
                panGesture.enabled = true;
            }
        }

        private void PanListener(object sender, EventArgs e)
        {
            ITouchHit hit;
            SimplePanGesture gesture = sender as SimplePanGesture;
            gesture.GetTargetHitResult(out hit);

            ITouchHit2D touch = hit as ITouchHit2D;
            if (touch != null)
            {
                TouchMove(touch);
            }
        }

        public virtual void Awake()
        {
            pressGesture = GetComponent<PressGesture>();
            releaseGesture = GetComponent<ReleaseGesture>();
            panGesture = GetComponent<SimplePanGesture>();
        }

        public override void OnEnable()
        {
            base.OnEnable();
 
            pressGesture.Pressed += TapListener;
            releaseGesture.Released += TapUpListener;
            panGesture.Panned += PanListener;
        }

        public override void OnDisable()
        {
            base.OnDisable();

            pressGesture.Pressed -= TapListener;
            releaseGesture.Released -= TapUpListener;
            panGesture.Panned -= PanListener;
        }

        public override void TouchDown(ITouchHit2D touch)
        {
            base.TouchDown(touch);

            // The click is only sent when the button was not disabled. HOVER and NORMAL both
            // toggle to ENABLE.
            if (_currentState != BUTTON_STATE.DISABLE)
            {
                if(state == BUTTON_STATE.ENABLE)
                {
                    state = BUTTON_STATE.NORMAL;
                }
                else
                {
                    state = BUTTON_STATE.ENABLE;
                }
                ButtonClick();
            }
        }

        public override void TouchUp(ITouchHit2D touch)
        {
            base.TouchUp(touch);

            panGesture.enabled = true;
        }

        public override void TouchMove(ITouchHit2D touch)
        {
            base.TouchMove(touch);

            // The move is forwarded to the base handler first, so the list is unblocked before
            // panning stops.
            panGesture.enabled = false;
        }

    }
}
