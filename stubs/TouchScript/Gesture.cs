// Stand-in for TouchScript's Gesture: the base of the game's gestures; it keeps the touches TouchInput gives it and
// tells the game's handlers where they are.
using System.Collections.Generic;
using TouchScript.Hit;
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>
    /// A gesture on an object. It receives the touches that begin on the object (or on its children) while it is
    /// enabled; disabling it drops the touches it holds.
    /// </summary>
    public abstract class Gesture : MonoBehaviour
    {
        [SerializeField]
        private bool ignoreChildren;

        private List<ITouch> touches;

        /// <summary>
        /// Kept for the callers; the stand-in treats every touch on its own.
        /// </summary>
        public bool CombineTouches
        {
            set { }
        }

        /// <summary>
        /// When set, touches that begin on a child object do not reach this gesture.
        /// </summary>
        public bool IgnoreChildren
        {
            get { return ignoreChildren; }
            set { ignoreChildren = value; }
        }

        /// <summary>
        /// The gesture's touches still down, the earliest first. A lifted touch is still listed while the events
        /// its lift raises run, so that handlers can read where it was lifted.
        /// </summary>
        public IList<ITouch> ActiveTouches
        {
            get { return Touches.AsReadOnly(); }
        }

        private List<ITouch> Touches
        {
            get
            {
                if (touches == null)
                {
                    touches = new List<ITouch>();
                }
                return touches;
            }
        }

        /// <summary>
        /// Kept for the callers; in the stand-in all gestures recognise side by side anyway.
        /// </summary>
        public void AddFriendlyGesture(Gesture gesture)
        {
        }

        /// <summary>
        /// What lies under the first active touch (null where nothing does); true when that lies on this gesture's
        /// object or on one of its children.
        /// </summary>
        public bool GetTargetHitResult(out ITouchHit hit)
        {
            hit = Touches.Count == 0 ? null : Touches[0].Hit;
            return hit != null && IsOnThis(hit.Transform);
        }

        protected void OnDisable()
        {
            Touches.Clear();
        }

        internal void TouchBegan(TouchPoint touch)
        {
            Touches.Add(touch);
            if (Touches.Count == 1)
            {
                OnFirstTouchBegan();
            }
        }

        internal void TouchMoved(TouchPoint touch)
        {
            if (Touches.Contains(touch))
            {
                OnTouchMoved(touch);
            }
        }

        internal void TouchEnded(TouchPoint touch)
        {
            if (!Touches.Contains(touch))
            {
                return;
            }
            if (Touches.Count == 1)
            {
                OnLastTouchEnding();
            }
            Touches.Remove(touch);
        }

        /// <summary>
        /// The gesture's first touch has begun (it is in ActiveTouches).
        /// </summary>
        internal virtual void OnFirstTouchBegan()
        {
        }

        /// <summary>
        /// One of the gesture's touches has moved.
        /// </summary>
        internal virtual void OnTouchMoved(TouchPoint touch)
        {
        }

        /// <summary>
        /// The gesture's last touch is being lifted (it is still in ActiveTouches).
        /// </summary>
        internal virtual void OnLastTouchEnding()
        {
        }

        private bool IsOnThis(Transform hitTransform)
        {
            for (Transform current = hitTransform; current != null; current = current.parent)
            {
                if (current == transform)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
