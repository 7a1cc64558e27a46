// Stand-in for TouchScript's hit types (TouchScript.Hit): what lies under a finger, for the game's touch handlers.
using UnityEngine;

namespace TouchScript.Hit
{
    /// <summary>
    /// What a touch hits: the object under the finger.
    /// </summary>
    public interface ITouchHit
    {
        Transform Transform { get; }
    }

    /// <summary>
    /// A hit on a 2D collider.
    /// </summary>
    public interface ITouchHit2D : ITouchHit
    {
        /// <summary>
        /// The world point under the finger.
        /// </summary>
        Vector2 Point { get; }
    }

    internal sealed class TouchHit2D : ITouchHit2D
    {
        public TouchHit2D(Vector2 point, Collider2D collider)
        {
            Point = point;
            Transform = collider.transform;
        }

        public Vector2 Point { get; private set; }

        public Transform Transform { get; private set; }
    }
}
