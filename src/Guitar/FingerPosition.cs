using UnityEngine;

namespace Torvotor.Guitar
{
    /// <summary>
    /// One finger dot of the small guitar in the chords library.
    /// </summary>
    public class FingerPosition : MonoBehaviour
    {
        private Vector3 position;

        /// <summary>
        /// Shows the dot of the string at the local position.
        /// </summary>
        public void SetUp(int stringIndex, Vector2 localPosition)
        {
            position = transform.localPosition;
            position.x = localPosition.x;
            position.y = localPosition.y;
            transform.localPosition = position;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides the dot (the string is open or muted).
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
