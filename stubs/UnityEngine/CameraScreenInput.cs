// Stand-in for Unity's Camera (orthographic projection only, nothing drawn), Screen and Input. The host moves the
// pointer through Input.mousePosition's setter and presses keys with Engine.PressKey. A change of the screen's
// orientation is reported as a line ("orientation: ...") through Engine.Logged.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        AutoRotation = 5,
    }

    public enum KeyCode
    {
        Escape = 27,
        R = 114,
    }

    public static class Screen
    {
        private static int screenWidth = 1280;
        private static int screenHeight = 720;

        public static int width
        {
            get { return screenWidth; }
        }

        public static int height
        {
            get { return screenHeight; }
        }

        private static ScreenOrientation screenOrientation = ScreenOrientation.LandscapeLeft;

        // A change of orientation is seen: reported as a line.
        public static ScreenOrientation orientation
        {
            get { return screenOrientation; }
            set
            {
                if (value != screenOrientation)
                {
                    Engine.Log("orientation: " + value);
                }
                screenOrientation = value;
            }
        }

        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public static class Input
    {
        // Settable in the stand-in: the host's touch input moves it.
        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.KeyDownThisFrame(key);
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField]
        private bool m_Orthographic = true;
        [SerializeField]
        private float m_OrthographicSize = 5f;

        public bool orthographic
        {
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        // The first active, enabled camera tagged "MainCamera", else the first active, enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object o in Engine.FindLive(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (!c.enabled)
                    {
                        continue;
                    }
                    if (c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                    if (first == null)
                    {
                        first = c;
                    }
                }
                return first;
            }
        }

        // Screen (0,0) is the bottom-left corner; the camera looks along +z from its position.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = m_OrthographicSize;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                eye.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
                eye.y + (position.y / Screen.height * 2f - 1f) * halfHeight,
                eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = m_OrthographicSize;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                ((position.x - eye.x) / halfWidth + 1f) / 2f * Screen.width,
                ((position.y - eye.y) / halfHeight + 1f) / 2f * Screen.height,
                position.z - eye.z);
        }
    }
}
