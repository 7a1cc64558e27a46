/*
 * Turns TouchScript press, pan and release gestures into a button that clicks only when a touch is
 * pressed and then released on it with no pan in between. Gesture events reach the overridable
 * TouchDown, TouchMove, TouchUp and OutOfButtonTouchUp methods through private listeners. Those
 * methods update the visual state and share two things: the wasPanned flag and the pan gesture's
 * enabled switch.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Hit;
using System;
using TouchScript.Gestures.Simple;

namespace Torvotor.NorbeNix
{
    [RequireComponent(typeof(ReleaseGesture))]
    [RequireComponent(typeof(SimplePanGesture))]
    [RequireComponent(typeof(PressGesture))]
    public class UIButtonClick : UIBaseButton
    {
        protected PressGesture pressGesture;
        protected ReleaseGesture releaseGesture;
        protected SimplePanGesture panGesture;

        /// <summary>
        /// Set by any pan after a press and cleared by the next press. TouchUp skips the click
        /// while it is true.
        /// </summary>
        private bool wasPanned = false;

        private void PressedListener(object sender, EventArgs e)
        {
            ITouchHit hit;
            PressGesture gesture = sender as PressGesture;
            gesture.GetTargetHitResult(out hit);

            // Only hits that implement ITouchHit2D reach TouchDown. Any other hit is ignored.
            ITouchHit2D touch = hit as ITouchHit2D;
            if (touch != null)
            {
                TouchDown(touch);
            }
        }

        private void ReleaseListener(object sender, EventArgs e)
        {
            ITouchHit hit;
            ReleaseGesture gesture = sender as ReleaseGesture;
            gesture.GetTargetHitResult(out hit);

            // A release that does not land on a 2D hit ends the touch without a click.
            ITouchHit2D touch = hit as ITouchHit2D;
            if (touch != null)
            {
                TouchUp(touch);
            }
            else
            {
                OutOfButtonTouchUp();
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
            // Presses and releases on child objects do not trigger this button.
            pressGesture.IgnoreChildren = true;
            releaseGesture.IgnoreChildren = true;
        }

        public override void OnEnable()
        {
            base.OnEnable();

            // Handlers are attached here and removed in OnDisable, so a disabled button receives
            // no gesture events. Unity runs Awake before this, so the cached gestures are already
            // set.
            pressGesture.Pressed += PressedListener;
            releaseGesture.Released += ReleaseListener;
            panGesture.Panned += PanListener;
        }

        public override void OnDisable()
        {
            base.OnDisable();

            pressGesture.Pressed -= PressedListener;
            releaseGesture.Released -= ReleaseListener;
            panGesture.Panned -= PanListener;
        }

        public override void TouchDown(ITouchHit2D touch)
        {
            // Each new press starts out unpanned.
            wasPanned = false;

            base.TouchDown(touch);

            if (_currentState != BUTTON_STATE.DISABLE)
            {
                state = BUTTON_STATE.ENABLE;
            }
        }

        public override void TouchUp(ITouchHit2D touch)
        {
            base.TouchUp(touch);

            // Restores the pan gesture that TouchMove switched off.
            panGesture.enabled = true;

            if (_currentState != BUTTON_STATE.DISABLE)
            {
                state = BUTTON_STATE.NORMAL;
            }
            // With press, drag, release, TouchMove has set wasPanned, so no click fires. With a
            // plain press and release, it clicks.
            if(!wasPanned)
            {
                ButtonClick();
            }
            
        }

        public override void TouchMove(ITouchHit2D touch)
        {
            wasPanned = true;

            base.TouchMove(touch);

            // Only a pressed (ENABLE) button falls back to NORMAL once the touch moves.
            if (_currentState != BUTTON_STATE.DISABLE && _currentState == BUTTON_STATE.ENABLE)
            {
                state = UIBaseButton.BUTTON_STATE.NORMAL;
            }

            // Stops further pan events until the touch ends in TouchUp or OutOfButtonTouchUp.
            panGesture.enabled = false;
        }

        public virtual void OutOfButtonTouchUp()
        {
            // Releasing outside the button resets the pan gesture and the state but never clicks.
            panGesture.enabled = true;

            if (_currentState != BUTTON_STATE.DISABLE)
            {
                state = BUTTON_STATE.NORMAL;
            }
        }

        public override void RebuildButton()
        {
    
            base.RebuildButton();
        }

    }
}
