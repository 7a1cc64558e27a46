/*
 * Checks the screen's width against its height every frame and raises the static OrientationChange
 * event only when the result flips between portrait and landscape. Awake records the starting
 * orientation and Update compares against it. A square screen keeps whatever orientation was last
 * seen, so it never raises the event on its own.
 */
using UnityEngine;

namespace Torvotor.Utils
{
    /// <summary>
    /// Tells the listeners when the screen turns between portrait and landscape.
    /// </summary>
    public class OrientationListener : MonoBehaviour
    {
        public enum Orientation
        {
            Portrait,
            Landscape
        }

        public delegate void OrientationChangeHandler(Orientation orientation);
        public static event OrientationChangeHandler OrientationChange;

        private Orientation orientation;

        void Awake()
        {
            // A screen that is square at start counts as landscape, so no event is raised for it.
            orientation = CurrentOrientation(Orientation.Landscape);
        }

        void Update()
        {
            Orientation current = CurrentOrientation(orientation);
            if (current != orientation)
            {
                orientation = current;
                if (OrientationChange != null)
                {
                    OrientationChange(orientation);
                }
            }
        }

        /// <summary>
        /// The screen's orientation; a square screen keeps the given one.
        /// </summary>
        private static Orientation CurrentOrientation(Orientation square)
        {
            if (Screen.width > Screen.height)
            {
                return Orientation.Landscape;
            }
            if (Screen.width < Screen.height)
            {
                return Orientation.Portrait;
            }
            return square;
        }
    }
}
