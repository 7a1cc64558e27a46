using UnityEngine;

namespace Torvotor.Utils
{
    /// <summary>
    /// Keeps the object at a distance from the top right corner of the main camera's view:
    /// verticalMargin in from the right edge, horizontalMargin down from the top edge.
    /// </summary>
    public class ScreenRelativePosition : MonoBehaviour
    {
        public float verticalMargin;
        public float horizontalMargin;

        void LateUpdate()
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return;
            }
            Vector3 cameraPosition = camera.transform.position;
            Vector3 position = transform.position;
            position.x = cameraPosition.x + camera.orthographicSize * camera.aspect - verticalMargin;
            position.y = cameraPosition.y + camera.orthographicSize - horizontalMargin;
            transform.position = position;
        }
    }
}
