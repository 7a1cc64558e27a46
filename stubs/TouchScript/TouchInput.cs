// Stand-in for TouchScript's touch input: the host feeds fingers down, moves and lifts in screen pixels; each touch
// goes to the gestures on the topmost collider under it and on that collider's parents, unless it lands on a UI
// slider, which takes it as Unity's event system does.
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Hit;
using UnityEngine;

namespace TouchScript
{
    /// <summary>
    /// A finger on the screen, as the gestures see it.
    /// </summary>
    public interface ITouch
    {
        /// <summary>
        /// The topmost collider under the finger where it is now, or null off every collider.
        /// </summary>
        ITouchHit Hit { get; }
    }

    internal sealed class TouchPoint : ITouch
    {
        public TouchPoint(Vector2 position)
        {
            StartPosition = position;
            Position = position;
            Gestures = new List<Gesture>();
        }

        public Vector2 StartPosition { get; private set; }

        public Vector2 Position { get; set; }

        /// <summary>
        /// Set once the finger has gone farther than TouchInput.MoveThreshold from where it went down.
        /// </summary>
        public bool Moved { get; set; }

        /// <summary>
        /// The gestures the touch was given when it began.
        /// </summary>
        public List<Gesture> Gestures { get; private set; }

        public ITouchHit Hit
        {
            get { return TouchInput.HitAt(Position); }
        }
    }

    /// <summary>
    /// The host's touch input (stand-in only).
    /// </summary>
    public static class TouchInput
    {
        /// <summary>
        /// How far, in screen pixels, a finger must move from where it went down to pan (and to spoil a long press).
        /// </summary>
        public const float MoveThreshold = 5f;

        private static readonly Dictionary<int, TouchPoint> touches = new Dictionary<int, TouchPoint>();
        private static int sliderTouch = -1;

        /// <summary>
        /// Finger id goes down at a screen position.
        /// </summary>
        public static void Begin(int id, Vector2 screenPosition)
        {
            if (touches.ContainsKey(id))
            {
                End(id);
            }
            Input.mousePosition = new Vector3(screenPosition.x, screenPosition.y, 0f);
            if (Camera.main != null && UnityEngine.UI.Slider.PointerDown(Camera.main.ScreenToWorldPoint(screenPosition)))
            {
                sliderTouch = id;
                return;
            }

            TouchPoint touch = new TouchPoint(screenPosition);
            touches[id] = touch;
            TouchHit2D hit = HitAt(screenPosition);
            if (hit != null)
            {
                touch.Gestures.AddRange(GesturesFor(hit.Transform));
            }
            foreach (Gesture gesture in touch.Gestures)
            {
                if (Receives(gesture))
                {
                    gesture.TouchBegan(touch);
                }
            }
        }

        /// <summary>
        /// Finger id moves to a screen position.
        /// </summary>
        public static void Move(int id, Vector2 screenPosition)
        {
            Input.mousePosition = new Vector3(screenPosition.x, screenPosition.y, 0f);
            if (id == sliderTouch && Camera.main != null)
            {
                UnityEngine.UI.Slider.PointerMove(Camera.main.ScreenToWorldPoint(screenPosition));
                return;
            }

            TouchPoint touch;
            if (!touches.TryGetValue(id, out touch))
            {
                return;
            }
            touch.Position = screenPosition;
            float dx = screenPosition.x - touch.StartPosition.x;
            float dy = screenPosition.y - touch.StartPosition.y;
            if (dx * dx + dy * dy > MoveThreshold * MoveThreshold)
            {
                touch.Moved = true;
            }
            foreach (Gesture gesture in touch.Gestures)
            {
                if (Receives(gesture))
                {
                    gesture.TouchMoved(touch);
                }
            }
        }

        /// <summary>
        /// Finger id is lifted where it last was.
        /// </summary>
        public static void End(int id)
        {
            if (id == sliderTouch)
            {
                UnityEngine.UI.Slider.PointerUp();
                sliderTouch = -1;
                return;
            }
            TouchPoint touch;
            if (!touches.TryGetValue(id, out touch))
            {
                return;
            }
            touches.Remove(id);
            foreach (Gesture gesture in touch.Gestures)
            {
                if (Receives(gesture))
                {
                    gesture.TouchEnded(touch);
                }
            }
        }

        /// <summary>
        /// The topmost enabled collider on an active object under a screen position (smallest world z; on a tie
        /// the one created last), or null. Colliders behind the camera are out of its view and not hit.
        /// </summary>
        internal static TouchHit2D HitAt(Vector2 screenPosition)
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return null;
            }
            Vector3 world = camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
            Vector2 point = new Vector2(world.x, world.y);

            Collider2D top = null;
            foreach (Collider2D collider in UnityEngine.Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy || !collider.OverlapPoint(point)
                    || collider.transform.position.z <= camera.transform.position.z)
                {
                    continue;
                }
                if (top == null || IsAbove(collider, top))
                {
                    top = collider;
                }
            }
            return top == null ? null : new TouchHit2D(point, top);
        }

        private static bool IsAbove(Collider2D collider, Collider2D other)
        {
            float z = collider.transform.position.z;
            float otherZ = other.transform.position.z;
            if (z != otherZ)
            {
                return z < otherZ;
            }
            return collider.GetInstanceID() > other.GetInstanceID();
        }

        /// <summary>
        /// The enabled gestures on the target and on its parents, the target's first; a parent's gesture that
        /// ignores children is left out.
        /// </summary>
        private static List<Gesture> GesturesFor(Transform target)
        {
            List<Gesture> all = new List<Gesture>(UnityEngine.Object.FindObjectsOfType<Gesture>());
            all.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));

            List<Gesture> result = new List<Gesture>();
            for (Transform current = target; current != null; current = current.parent)
            {
                foreach (Gesture gesture in all)
                {
                    if (gesture.transform != current || !gesture.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (current != target && gesture.IgnoreChildren)
                    {
                        continue;
                    }
                    result.Add(gesture);
                }
            }
            return result;
        }

        private static bool Receives(Gesture gesture)
        {
            return gesture != null && gesture.isActiveAndEnabled;
        }
    }
}
