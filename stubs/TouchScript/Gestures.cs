// Stand-in for TouchScript's gestures (press, release, long press, tap, simple pan) the game puts on its objects.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>
    /// Pressed when the gesture's first touch begins.
    /// </summary>
    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;

        internal override void OnFirstTouchBegan()
        {
            if (Pressed != null)
            {
                Pressed(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Released when the gesture's last touch is lifted, wherever it is.
    /// </summary>
    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;

        internal override void OnLastTouchEnding()
        {
            if (Released != null)
            {
                Released(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// LongPressed once when the gesture's touches have been down for TimeToPress seconds without any of them
    /// moving farther than TouchInput.MoveThreshold.
    /// </summary>
    public class LongPressGesture : Gesture
    {
        public const float TimeToPress = 1f;

        private float startTime;
        private bool over;

        public event EventHandler<EventArgs> LongPressed;

        internal override void OnFirstTouchBegan()
        {
            startTime = Time.time;
            over = false;
        }

        internal override void OnTouchMoved(TouchPoint touch)
        {
            if (touch.Moved)
            {
                over = true;
            }
        }

        private void Update()
        {
            // A small allowance for the frame clock's float sums.
            if (over || ActiveTouches.Count == 0 || Time.time - startTime < TimeToPress - 0.0001f)
            {
                return;
            }
            over = true;
            if (LongPressed != null)
            {
                LongPressed(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Only named by the game (the type of a field it never fills), so it recognises nothing.
    /// </summary>
    public class TapGesture : Gesture
    {
    }
}

namespace TouchScript.Gestures.Simple
{
    /// <summary>
    /// PanStarted then Panned on the first move of a touch past TouchInput.MoveThreshold, Panned on every later
    /// move, PanCompleted when the last touch of a started pan is lifted.
    /// </summary>
    public class SimplePanGesture : Gesture
    {
        private bool started;

        public event EventHandler<EventArgs> PanStarted;
        public event EventHandler<EventArgs> Panned;
        public event EventHandler<EventArgs> PanCompleted;

        internal override void OnFirstTouchBegan()
        {
            started = false;
        }

        internal override void OnTouchMoved(TouchPoint touch)
        {
            if (!started)
            {
                if (!touch.Moved)
                {
                    return;
                }
                started = true;
                if (PanStarted != null)
                {
                    PanStarted(this, EventArgs.Empty);
                }
                if (!isActiveAndEnabled)
                {
                    return;
                }
            }
            if (Panned != null)
            {
                Panned(this, EventArgs.Empty);
            }
        }

        internal override void OnLastTouchEnding()
        {
            if (started && PanCompleted != null)
            {
                PanCompleted(this, EventArgs.Empty);
            }
        }
    }
}
