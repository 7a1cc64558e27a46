/*
 * Models one guitar string as a row of evenly spaced points on a LineRenderer, bends it under
 * touch, animates it, and fades its audio mixer volume while it is suppressed. InitString builds
 * the rest shape in initPoints. StringPull, Release and the two touch entry points write displaced
 * copies into points. The StringShake and PullShake coroutines then animate those displacements
 * frame by frame and push them to the line. Work is limited to points inside the solo-mode camera
 * view plus a two-point margin, except while that camera moves. Several steps share scratch fields
 * (factorY, tmpInt, currentPosition), so each routine recomputes them before use.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Torvotor.Audio;
using Torvotor.Utils;
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;
using TouchScript.Hit;

namespace Torvotor.Guitar
{
    public class GuitarString : MonoBehaviour
    {
        #region Fields

        private int id;
        private float volumeSmoothTime = 0.2f;
        /// <summary>
        /// Mixer parameter faded during suppression; it comes from Id, so Id must be set before
        /// Suppress or PlaySuppressedString run.
        /// </summary>
        private AudioManager.AudioMixerParameters volumeParameter;
        private AudioManager audioManager;
        private float outVolume;
        private float volumeVelocity;

        #region StringLine

        private LineRenderer line;
        /// <summary>
        /// Current, displaced positions, one per moving vertex; exposed live through Points.
        /// </summary>
        private List<Vector3> points;
        /// <summary>
        /// Rest positions captured once in InitString; every displacement is an offset from these.
        /// </summary>
        private List<Vector3> initPoints;
        /// <summary>
        /// alpha and beta are the slope and intercept of the straight line through startPosition
        /// and endPosition, used to measure how far a touch sits above or below the resting string.
        /// </summary>
        private float alpha;
        private float beta;
        /// <summary>
        /// Shared displacement amplitude: set by StringPull, Release and ChordModeStringTouch
        /// before they bend the string, and overwritten by PullShake every frame.
        /// </summary>
        private float factorY;
        private float factorX;
        private float stepX;
        private float yValue;
        private Vector3 tmpPoint;
        private Vector3 currentPosition;
        /// <summary>
        /// Last point passed to Pull; Release and PullShake reuse it after the finger has moved on.
        /// </summary>
        private Vector2 lastTouchPosition;
        private int movingPointsCount;
        /// <summary>
        /// 1 in the solo layout, so vertex 0 stays pinned at startPosition; 0 in the scenic layout.
        /// </summary>
        private int firstMovingStringIndex;
        private int tmpInt;
        /// <summary>
        /// True between the first StringPull and Release; it keeps PullShake looping and stops
        /// StringShake.
        /// </summary>
        private bool pullActive;

        #endregion

        #region StringShake

        /// <summary>
        /// Flips between 1 and -1 each PullShake frame to make the held string jitter.
        /// </summary>
        private float pullShakeDirection = 1f;
        /// <summary>
        /// Maximum StringShake duration in seconds.
        /// </summary>
        private float shakeLength = 2.5f;

        #endregion

        #region StringEffect

        private StringEffect stringEffect;

        #endregion

        #region Visibility optymalization

        private SoloModeCamera soloModeCamera;
        /// <summary>
        /// While true, the visible-range helpers span the whole string.
        /// </summary>
        private bool isCameraMoving;
        /// <summary>
        /// Set while StringShake runs, so StartCameraMoving does not flatten a vibrating string.
        /// </summary>
        private bool isShaking;

        #endregion

        #region Suppress

        private bool isSuppress;
        /// <summary>
        /// Handle of the current delay or fade step, replaced on each step so Suppress can stop
        /// whichever one is running.
        /// </summary>
        private Coroutine suppressRoutine;

        #endregion

        public Vector3 startPosition;
        public Vector3 endPosition;
        public bool hasStripes;

        #endregion

        /// <summary>
        /// Returns the live list, not a copy; edits by callers change the string.
        /// </summary>
        public List<Vector3> Points { get { return points; } }

        #region Id

				/// <summary>
				/// Maps ids 0 to 5 to the String0Volume through String5Volume parameters; any other
				/// id keeps the previous parameter.
				/// </summary>
				public int Id
				{
						get { return id; }
						set { 
							id = value; 
							switch(id){
								case 0:
									volumeParameter = AudioManager.AudioMixerParameters.String0Volume;
									break;
								case 1:
									volumeParameter = AudioManager.AudioMixerParameters.String1Volume;
									break;
								case 2:
									volumeParameter = AudioManager.AudioMixerParameters.String2Volume;
									break;
								case 3:
									volumeParameter = AudioManager.AudioMixerParameters.String3Volume;
									break;
								case 4:
									volumeParameter = AudioManager.AudioMixerParameters.String4Volume;
									break;
								case 5:
									volumeParameter = AudioManager.AudioMixerParameters.String5Volume;
									break;
							}
						}
				}

        #endregion

        #region MonoBehaviour

        private void Start()
        {
            // May be null; the visible-range helpers then fall back to the whole string.
            soloModeCamera = FindObjectOfType<SoloModeCamera>();

            audioManager = AudioManager.Instance;

            // InitString must run before RedrawLine and before any touch call, since both rely on
            // points, stepX and the index bounds it sets.
            InitString();
            RedrawLine();

            stringEffect = FindObjectOfType<GuitarModel>().stringEffect.Spawn(transform);
        }

        private void OnEnable()
        {
            SoloModeCamera.OnCameraStartMoving += StartCameraMoving;
            SoloModeCamera.OnCameraStopMoving += StopCameraMoving;
        }

        private void OnDisable()
        {
            SoloModeCamera.OnCameraStartMoving -= StartCameraMoving;
            SoloModeCamera.OnCameraStopMoving -= StopCameraMoving;

            // Also drops a pending suppression subscription, so a disabled string is not called
            // back.
            ChordsModeController.OnPlayString -= PlaySuppressedString;
        }

        #endregion

        #region StringController

        public float StringPull(Vector2 touchPosition)
        {
            // Only the first call of a pull resets the string, cancels any shake and starts the
            // jitter loop; later calls just move the bend.
            if (!pullActive)
            {
                ResetString();
                StopAllCoroutines();
                pullActive = true;
                StartCoroutine(PullShake());
            }

            // factorY is the touch's vertical distance from the resting line at the same x; with
            // the line y = 0.1x + 2, a touch at (10, 3.5) gives yValue 3 and factorY 0.5.
            yValue = alpha * touchPosition.x + beta;
            factorY = (touchPosition.y - yValue);

            Pull(touchPosition);

            // so tap is still playing string sound
            stringEffect.Touch(currentPointIndex(touchPosition.x));

            return Mathf.Abs(factorY);
        }

        public void Release()
        {
            pullActive = false;
            StopAllCoroutines();

            yValue = alpha * lastTouchPosition.x + beta;
            factorY = (lastTouchPosition.y - yValue);
            // Caps the release amplitude at 0.1 while keeping its side, so -0.4 becomes -0.1.
            factorY = Mathf.Min(Mathf.Abs(factorY), 0.1f) * Mathf.Sign(factorY);

            Pull(lastTouchPosition);

            // StringShake runs because pullActive is now false.
            StartCoroutine(StringShake(1.5f));
        }

        public void ChordModeTouch(Vector2 touchPosition, bool press = false)
        {
            // StopAllCoroutines cancels shakes and pull jitter, and also any suppression fade in
            // progress.
            StopAllCoroutines();

            ChordModeStringTouch(touchPosition, press);
            StartCoroutine(StringShake(1.5f));

            // so tap is still playing string sound
            stringEffect.Touch(currentPointIndex(touchPosition.x));
        }

        public void SoloModeTouch(Vector2 touchPosition)
        {
            StopAllCoroutines();

            SoloModeStringTouch(touchPosition);
            StartCoroutine(StringShake(1.5f));
        }

        #endregion

        #region Points count and order

        /// <summary>
        /// Truncates toward zero; startPosition.x -20 and stepX 0.5 give index 10 for x -15. An x
        /// outside the string gives an index outside the list.
        /// </summary>
        public int currentPointIndex(float positionX)
        {
            return (int)((positionX - startPosition.x) / stepX);
        }

        public int firstVisibleMovingPointIndex()
        {
            // Converts the camera rect's left edge to a point index, widens it by two points and
            // clamps it to the moving range.
            if (soloModeCamera && !isCameraMoving)
            {
                return Mathf.Clamp((int)((soloModeCamera.CameraRect().x -
                    startPosition.x) / stepX) - 2, firstMovingStringIndex, movingPointsCount);
            }
            return firstMovingStringIndex;
        }

        public int lastVisibleMovingPointIndex()
        {
            if (soloModeCamera && !isCameraMoving)
            {
                return Mathf.Clamp((int)((soloModeCamera.CameraRect().x +
                    soloModeCamera.CameraRect().width - startPosition.x) / stepX) + 2, firstMovingStringIndex, movingPointsCount);
            }
            // Callers loop with this as an exclusive bound, so the fallback stops before the last
            // moving point.
            return movingPointsCount - 1;
        }

        #endregion

        #region Suppress String

        public void Suppress(bool value)
        {
            // A change to true starts a fade and a repeated true restarts it. A change to false
            // only clears the flag; the subscription stays until PlaySuppressedString next fires
            // for this string.
            if (this.isSuppress != value)
            {
                this.isSuppress = value;
                if (this.isSuppress)
                {
                    // Unsubscribing first keeps repeated suppression from adding the handler
                    // twice.
                    ChordsModeController.OnPlayString -= PlaySuppressedString;
                    if (suppressRoutine != null)
                    {
                        this.StopCoroutine(suppressRoutine);
                    }
                    // Sets the volume to 0 at once; after 0.1 s SuppressCoroutine eases it down
                    // toward -80.
                    audioManager.AudioMixerSetParameter(volumeParameter, 0f);
                    suppressRoutine = this.StartCoroutine(SuppressDelay(0.1f));
                    ChordsModeController.OnPlayString += PlaySuppressedString;
                }
            }
            else
            {
                if (this.isSuppress)
                {
                    if (suppressRoutine != null)
                    {
                        this.StopCoroutine(suppressRoutine);
                    }
                    audioManager.AudioMixerSetParameter(volumeParameter, 0f);
                    suppressRoutine = this.StartCoroutine(SuppressDelay(0.1f));
                }
            }
        }

        public void PlaySuppressedString(Vector3 touchPos, FretTouchResult fret)
        {
            // Ignores plays of other strings. A play of this string sets its volume back to 0;
            // once suppression has been lifted, the handler also removes itself.
            if (fret.StringIndex == this.Id)
            {
                audioManager.AudioMixerSetParameter(volumeParameter, 0f);
                if (!this.isSuppress)
                {
                    ChordsModeController.OnPlayString -= PlaySuppressedString;
                }
            }
        }

        IEnumerator SuppressDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Stored so Suppress can stop the fade that follows.
            suppressRoutine = StartCoroutine(SuppressCoroutine());
        }

        IEnumerator SuppressCoroutine()
        {
            yield return 0;
            audioManager.AudioMixerGetParameterValue(volumeParameter, out outVolume);
            // Each frame SmoothDamp moves the value toward -80 with a smooth time of 0.2 s, and a
            // new coroutine is chained. The chain ends once the value reaches -75 or lower, short
            // of the target.
            if (outVolume > -75f)
            {
                audioManager.AudioMixerSetParameter(volumeParameter, Mathf.SmoothDamp(outVolume, -80f, ref volumeVelocity,volumeSmoothTime));
                suppressRoutine = StartCoroutine(SuppressCoroutine());
            }
        }

        #endregion

        #region Private

        Vector2 Pull(Vector2 touchPosition)
        {
            tmpInt = lastVisibleMovingPointIndex();
            for (int j = firstVisibleMovingPointIndex(); j < tmpInt; j++)
            {
                // The bend falls off quadratically: factorX is what remains of half the string
                // length after the distance to the touch, over 35. With a half length of 35, a
                // point under the touch moves by factorY, one 17.5 away by 0.25·factorY, and one
                // 35 or more away stays at rest.
                factorX = Mathf.Max(0, (endPosition.x - startPosition.x) / 2 - Mathf.Abs(touchPosition.x - points[j].x)) / 35;
                currentPosition = points[j];
                currentPosition.y = initPoints[j].y + factorY * factorX * factorX;
                points[j] = currentPosition;
            }

            // Left of -15, points from the first visible one up to the touched one are replaced by
            // a straight rise proportional to j, up to the touched point's height.
            if (touchPosition.x < -15)
            {
                tmpInt = currentPointIndex(touchPosition.x);
                for (int j = firstVisibleMovingPointIndex(); j <= tmpInt; j++)
                {
                    currentPosition = points[j];
                    currentPosition.y = initPoints[j].y + (points[tmpInt].y - startPosition.y) / tmpInt * j;
                    points[j] = currentPosition;
                }
            }

            // Saved for Release and PullShake.
            lastTouchPosition = touchPosition;
            return touchPosition;
        }

        void InitString()
        {
            line = this.GetComponent<LineRenderer>();

            // A ChordModeCamera in the scene selects the coarse 15-point layout.
            bool scenicView = FindObjectOfType<ChordModeCamera>() != null;
            if (scenicView)
            {
                movingPointsCount = 15;
                line.SetVertexCount(movingPointsCount + 1);
                // One extra fixed vertex just past endPosition; it is never moved, because all
                // loops stop before movingPointsCount.
                line.SetPosition(movingPointsCount, endPosition + Vector3.right * 0.5f);
                // Copies the material, so changing its texture scale leaves the shared material
                // untouched.
                Material mat = new Material(this.line.material);
                mat.mainTextureScale = new Vector2(0.5f, 1f);
                mat.mainTextureOffset = Vector2.zero;
                this.line.material = mat;
            }
            else
            {
                movingPointsCount = 50;
                line.SetVertexCount(movingPointsCount);
                firstMovingStringIndex = 1;
            }
            factorY = scenicView ? 1f : 0.5f;

            var x1 = startPosition.x;
            var y1 = startPosition.y;
            var z1 = startPosition.z;

            // Spacing that puts the first and last points on start and end; start.x 0 and end.x 49
            // with 50 points give stepX 1.
            stepX = (endPosition.x - x1) / (movingPointsCount - 1);

            var m = (endPosition.y - y1) / (movingPointsCount - 1);

            points = new List<Vector3>();
            for (int i = 0; i < movingPointsCount; i++)
            {
                tmpPoint = new Vector3(x1 + stepX * i, y1 + m * i, z1);
                points.Add(tmpPoint);
                line.SetPosition(i, tmpPoint);
            }

            // Vector3 is a struct, so this is an independent snapshot of the rest shape.
            initPoints = new List<Vector3>(points);

            alpha = (startPosition.y - endPosition.y) / (startPosition.x - endPosition.x);
            beta = startPosition.y - alpha * startPosition.x;
        }

        void SoloModeStringTouch(Vector2 touchPosition)
        {
            ResetString();
            tmpInt = lastVisibleMovingPointIndex();
            for (int j = firstVisibleMovingPointIndex(); j < tmpInt; j++)
            {
                currentPosition = points[j];
                // Solo taps add a broad, shallow dip: the sine of the distance from the touch,
                // plus 25, over 320.
                currentPosition.y = initPoints[j].y - Mathf.Sin(((currentPosition.x - touchPosition.x) + 25) / 320);
                points[j] = currentPosition;
            }
            // so tap is still playing string sound
            stringEffect.Touch(currentPointIndex(touchPosition.x));
        }

        void ChordModeStringTouch(Vector2 touchPosition, bool press = false)
        {
            // A press bends the string to two thirds of a tap.
            if (press)
            {
                factorY = .66f;
            }
            else
            {
                factorY = 1f;
            }

            // Touches within 5 of endPosition.x minus startPosition.x use a narrower wave; others
            // use a wider one. No redraw happens here; the StringShake started by ChordModeTouch
            // pushes the points to the line.
            if (Mathf.Abs((endPosition.x - startPosition.x) - touchPosition.x) < 5)
            {
                tmpInt = lastVisibleMovingPointIndex();
                for (int j = firstVisibleMovingPointIndex(); j < tmpInt; j++)
                {
                    currentPosition = points[j];
                    currentPosition.y = initPoints[j].y - Mathf.Sin(((currentPosition.x - touchPosition.x)
                        + 8) / 6) / 6 * factorY;
                    points[j] = currentPosition;
                }
            }
            else
            {
                tmpInt = lastVisibleMovingPointIndex();
                for (int j = firstVisibleMovingPointIndex(); j < tmpInt; j++)
                {
                    currentPosition = points[j];
                    currentPosition.y = initPoints[j].y - Mathf.Sin(((currentPosition.x - touchPosition.x)
                        + 14) / 8) / 7 * factorY;
                    points[j] = currentPosition;
                }
            }
        }

        void ResetString()
        {
            // Restores every moving point, not only the visible ones, so nothing stays bent
            // outside the view.
            for (int i = firstMovingStringIndex; i < movingPointsCount; i++)
            {
                points[i] = initPoints[i];
            }

            RedrawLine();
        }

        void RedrawLine()
        {
            tmpInt = lastVisibleMovingPointIndex();
            for (int i = firstVisibleMovingPointIndex(); i < tmpInt; i++)
            {
                line.SetPosition(i, points[i]);
            }
        }

        void StartCameraMoving()
        {
            isCameraMoving = true;
            // Flattens the string for the camera move unless a shake is running.
            if (!isShaking)
            {
                ResetString();
            }
        }

        void StopCameraMoving()
        {
            isCameraMoving = false;
        }

        IEnumerator StringShake(float speed = 1.5f)
        {
            float TimeElapsed = 0;
            yield return 0;
            isShaking = true;
            TimeElapsed += Time.deltaTime;
            // Starts one frame after launch and runs while time is under shakeLength and no pull
            // is active.
            while (TimeElapsed < shakeLength && !pullActive)
            {
                tmpInt = lastVisibleMovingPointIndex();
                for (int i = firstVisibleMovingPointIndex(); i < tmpInt; i++)
                {
                    currentPosition = points[i];
                    // Each frame the offset from rest is multiplied by (dt·speed − 1), which flips
                    // it to the other side and shrinks it; dt 0.02 and speed 1.5 give −0.97.
                    currentPosition.y -= (points[i].y - initPoints[i].y) *
                        (2f - Time.deltaTime * speed);
                    points[i] = currentPosition;
                    line.SetPosition(i, points[i]);
                }
                yield return 0;
                TimeElapsed += Time.deltaTime;
            }
            isShaking = false;
            // Ends flat after shakeLength or when a pull starts.
            ResetString();
        }

        IEnumerator PullShake()
        {
            while (pullActive)
            {
                pullShakeDirection *= -1;
                tmpInt = lastVisibleMovingPointIndex();
                for (int i = firstVisibleMovingPointIndex(); i < tmpInt; i++)
                {
                    // Jitter amplitude per point is the smaller of the sine of the distance to the
                    // finger and the distance from startPosition, both over 130. This overwrites
                    // factorY, which StringPull and Release recompute before calling Pull.
                    factorY = Mathf.Min(Mathf.Sin((lastTouchPosition.x - points[i].x) / 130),
                        (points[i].x - startPosition.x) / 130);
                    currentPosition = points[i];
                    currentPosition.y += pullShakeDirection * factorY;
                    points[i] = currentPosition;
                    line.SetPosition(i, points[i]);
                }
                yield return 0;
            }
        }

        #endregion
    }
}
