using System;
using System.Collections;
using UnityEngine;

namespace Torvotor.Guitar
{
    /// <summary>
    /// The solo mode's camera: frames the fretboard below the GUI and slides along the neck when a
    /// MoveCameraButton is pressed, never past the nut or the last fret.
    /// </summary>
    public class SoloModeCamera : MonoBehaviour
    {
        /// <summary>
        /// How far one press moves the camera: one fret, or an octave (twelve frets).
        /// </summary>
        public enum CameraMovesTypes
        {
            Fret,
            Octave
        }

        public enum CameraMoveDirection
        {
            Left,
            Right
        }

        public delegate void CameraMoving();

        public static event CameraMoving OnCameraStartMoving;
        public static event CameraMoving OnCameraStopMoving;

        private const int octaveFrets = 12;
        private const float smoothTime = 0.2f;
        private const float arriveDistance = 0.01f;
        private const float defaultStringsHalfSpan = 1.5f;    // used when the scene has no strings

        private Camera cameraMain;
        private float sceneSize;                              // the scene's size, which its GUI is laid out for
        private GuitarModel guitarModel;
        private float stringsHalfSpan;
        private float targetX;
        private float velocity;
        private bool moving;
        private SoloModeGUIManager.GUIStates framedGuiState;

        #region MonoBehaviour

        private void Awake()
        {
            cameraMain = GetComponent<Camera>();
            sceneSize = cameraMain.orthographicSize;
        }

        private void Start()
        {
            guitarModel = FindObjectOfType<GuitarModel>();
            stringsHalfSpan = GetStringsHalfSpan();
            UpdateFraming();
            // start at the nut
            targetX = ClampX(float.MinValue);
            SetX(targetX);
        }

        private void OnEnable()
        {
            Settings.OnSettingsChange += SettingsChanged;
        }

        private void OnDisable()
        {
            Settings.OnSettingsChange -= SettingsChanged;
        }

        #endregion

        #region Public

        /// <summary>
        /// The world rectangle in view (x, y: its left bottom corner).
        /// </summary>
        public Rect CameraRect()
        {
            float halfHeight = cameraMain.orthographicSize;
            float halfWidth = halfHeight * cameraMain.aspect;
            Vector3 position = transform.position;
            return new Rect(position.x - halfWidth, position.y - halfHeight, 2f * halfWidth, 2f * halfHeight);
        }

        /// <summary>
        /// Pressed handler of the MoveCameraButtons: slides the camera by the pressed button's move.
        /// </summary>
        public void MoveCameraButtonHandler(object sender, EventArgs e)
        {
            Component gesture = sender as Component;
            if (gesture == null)
            {
                return;
            }
            MoveCameraButton button = gesture.GetComponent<MoveCameraButton>();
            if (button == null)
            {
                return;
            }

            int frets = button.cameraMovesType == CameraMovesTypes.Octave ? octaveFrets : 1;
            if (button.cameraMoveDirection == CameraMoveDirection.Left)
            {
                frets = -frets;
            }
            MoveToX(ClampX(LeftEdgeOfFret(FretAtLeftEdge() + frets) + HalfWidth()));
        }

        #endregion

        #region Framing

        /// <summary>
        /// Chooses the size and height of the view so that the strings sit in the middle of the screen below the
        /// GUI, which takes its share of the screen's height by the solo mode's GUI state. The view keeps the
        /// scene's size (its GUI is laid out for it) unless the strings need more room.
        /// </summary>
        private void UpdateFraming()
        {
            framedGuiState = CurrentGuiState();
            float guiHeight = framedGuiState == SoloModeGUIManager.GUIStates.DefaultState
                ? guitarModel.soloModeNormalUIHeight
                : guitarModel.soloModeSmallGuitarHeight;

            // the strings (centred on y = 0) and a margin of half a string spacing must fit the lower (1 - guiHeight)
            float boardHalfHeight = stringsHalfSpan * 1.2f;
            cameraMain.orthographicSize = Mathf.Max(sceneSize, boardHalfHeight / (1f - guiHeight));

            Vector3 position = transform.position;
            position.y = guiHeight * cameraMain.orthographicSize;
            transform.position = position;
        }

        private void SettingsChanged()
        {
            if (guitarModel != null && CurrentGuiState() != framedGuiState)
            {
                // keep the fret at the left edge where it is
                float leftEdge = transform.position.x - HalfWidth();
                UpdateFraming();
                targetX = ClampX(leftEdge + HalfWidth());
                if (!moving)
                {
                    SetX(targetX);
                }
            }
        }

        private static SoloModeGUIManager.GUIStates CurrentGuiState()
        {
            return (SoloModeGUIManager.GUIStates)GameManager.Instance.Settings.GetIntValue(Settings.SettingsValuesNames.SoloModeGuiState);
        }

        /// <summary>
        /// Half the height the strings take: the largest distance of a string from y = 0.
        /// </summary>
        private float GetStringsHalfSpan()
        {
            float halfSpan = 0f;
            foreach (GuitarString guitarString in FindObjectsOfType<GuitarString>())
            {
                halfSpan = Mathf.Max(halfSpan, Mathf.Max(Mathf.Abs(guitarString.startPosition.y), Mathf.Abs(guitarString.endPosition.y)));
            }
            if (halfSpan <= 0f)
            {
                halfSpan = defaultStringsHalfSpan;
            }
            return halfSpan;
        }

        #endregion

        #region Moving

        private float HalfWidth()
        {
            return cameraMain.orthographicSize * cameraMain.aspect;
        }

        /// <summary>
        /// Camera x with the view between the nut and the last fret, each with the margin that is still touchable.
        /// </summary>
        private float ClampX(float x)
        {
            float halfWidth = HalfWidth();
            float min = guitarModel.nutPositionX - GuitarModel.emptyStringAreaWidth / 2f + halfWidth;
            float max = guitarModel.FretsScreenPositionsX[guitarModel.fretsCount - 1] + GuitarModel.emptyStringAreaWidth / 2f - halfWidth;
            if (max < min)
            {
                return (min + max) / 2f;
            }
            return Mathf.Clamp(x, min, max);
        }

        /// <summary>
        /// The view's left edge that shows the fret (0: the nut) first.
        /// </summary>
        private float LeftEdgeOfFret(int fret)
        {
            fret = Mathf.Clamp(fret, 0, guitarModel.fretsCount);
            float fretX = fret == 0 ? guitarModel.nutPositionX : guitarModel.FretsScreenPositionsX[fret - 1];
            return fretX - GuitarModel.emptyStringAreaWidth / 2f;
        }

        /// <summary>
        /// The fret (0: the nut) nearest to the left edge of the view where the camera is heading.
        /// </summary>
        private int FretAtLeftEdge()
        {
            float leftEdge = targetX - HalfWidth();
            int nearest = 0;
            for (int fret = 1; fret <= guitarModel.fretsCount; fret++)
            {
                if (Mathf.Abs(LeftEdgeOfFret(fret) - leftEdge) < Mathf.Abs(LeftEdgeOfFret(nearest) - leftEdge))
                {
                    nearest = fret;
                }
            }
            return nearest;
        }

        private void MoveToX(float x)
        {
            targetX = x;
            if (!moving && Mathf.Abs(transform.position.x - targetX) > arriveDistance)
            {
                StartCoroutine(Move());
            }
        }

        private IEnumerator Move()
        {
            moving = true;
            velocity = 0f;
            if (OnCameraStartMoving != null)
            {
                OnCameraStartMoving();
            }
            while (Mathf.Abs(transform.position.x - targetX) > arriveDistance)
            {
                SetX(Mathf.SmoothDamp(transform.position.x, targetX, ref velocity, smoothTime));
                yield return null;
            }
            SetX(targetX);
            moving = false;
            if (OnCameraStopMoving != null)
            {
                OnCameraStopMoving();
            }
        }

        private void SetX(float x)
        {
            Vector3 position = transform.position;
            position.x = x;
            transform.position = position;
        }

        #endregion
    }
}
