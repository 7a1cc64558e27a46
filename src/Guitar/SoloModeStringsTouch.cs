/*
 * Turns touches on the guitar string area into solo-mode notes using TouchScript press, pan and
 * release gestures. A press plays the string and fret under each active touch. A pan that starts
 * on a string pulls (bends) that string, while panning with no string pulled plays each new string
 * the finger crosses. GetCurrentTouchStringResult maps a touch point to a string and fret and
 * writes it into the shared fretTouchResult field. The handlers share hit2D, pulledStringIndex and
 * the slide fields, so the state one gesture event leaves behind is the input of the next.
 */
using System;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Hit;
using UnityEngine;
using Torvotor.Audio;
using Torvotor.Utils;

namespace Torvotor.Guitar
{
    /// <summary>
    /// SOLO_MODE
    /// </summary>
    public class SoloModeStringsTouch : MonoBehaviour
    {
        private FretNameInfo fretNameInfo;
        private FretNameInfo spawnedFretNameInfo;
        private GuitarString[] strings;
        /// <summary>
        /// Index of the string being pulled, or -1 when none; the pan-completed and released
        /// handlers act only when it is 0 or more.
        /// </summary>
        private int pulledStringIndex;
        /// <summary>
        /// String last played while panning with no pull, or -1; a note sounds only when the
        /// touched string differs from it.
        /// </summary>
        private int lastPulledPlayed;
        private GuitarModel guitarModel;
        private GuitarAudioManager guitarAudioManager;

        /// <summary>
        /// Reused result object: GetCurrentTouchStringResult fills this same instance and returns
        /// it or null, and callers assign the return back here, so a miss leaves this null until
        /// the next call recreates it.
        /// </summary>
        private FretTouchResult fretTouchResult;

        private Gesture gesture;

        private ITouchHit2D hit2D;

        private int stringsCount;
        private int tmpInt;

        float yRatio;
        float touchSizeY;
        float startTouchSizeY;
        float stringsRatio;

        float touchAreaStartX;
        float touchAreaEndX;
        float emptyStringTouchEndX;


        private SimplePanGesture simplePanGesture;
        private PressGesture pressGesture;
        private ReleaseGesture releaseGesture;

        /// <summary>
        /// Slide state: the start x and time are the point from which slide distance and speed are
        /// measured, the start fret is set only by ResetSlide, and the volume drops on each fret
        /// slide.
        /// </summary>
        private float slideLength;
        private float slideStartX;
        private float slideStartTime;
        private int slideStartFretIndex;
        private bool isSlidePitchRunning;
        private float slideVolume;

        private bool vibrationsEnabled;
        private bool stringPullEnabled;
        private bool soundNamesEnabled;
        private bool stringSlideSoundsEnabled;

        void Awake()
        {
            guitarAudioManager = GameManager.Instance.GuitarAudioManager;
        }

        /// <summary>
        /// fretNameInfo comes from the GuitarModel that InitStrings looks up, so it must be read
        /// after that call.
        /// </summary>
        void Start()
        {
            InitGestures();
            InitStrings();
            fretNameInfo = guitarModel.fretNameInfo;
        }

        private void OnEnable()
        {
            RefreshSettings();
            Settings.OnSettingsChange += RefreshSettings;
        }

        private void OnDisable()
        {
            Settings.OnSettingsChange -= RefreshSettings;
        }

        private void InitStrings()
        {
            // Needs at least two GuitarString children, because strings[0] and the last string set
            // the geometry and several values divide by stringsCount - 1.
            guitarModel = FindObjectOfType<GuitarModel>();
            strings = GetComponentsInChildren<GuitarString>();
            stringsCount = strings.Length;

            // Works out to the vertical distance between the first and last string at their start
            // points.
            startTouchSizeY = (strings[0].startPosition.y - strings[stringsCount - 1].startPosition.y) / (stringsCount - 1) * (stringsCount - 1f);
            // Rate at which that span changes per unit of x: the end span divided by the start
            // span, divided by the x length of string 0.
            yRatio = (strings[0].endPosition.y - strings[stringsCount - 1].endPosition.y) / (strings[0].startPosition.y - strings[stringsCount - 1].startPosition.y) / (strings[0].endPosition.x - strings[0].startPosition.x);
            // Equals stringsCount / (stringsCount - 1), for example 6 / 5 = 1.2 with six strings;
            // scaling the outer span by it adds half a string spacing above and below.
            stringsRatio = 1f / (stringsCount - 1f) * stringsCount;

            // Touches count only between one unit left of the nut and one unit right of the last
            // fret position, and anything left of nut + 1 is an open string.
            touchAreaStartX = guitarModel.nutPositionX - 1;
            touchAreaEndX = guitarModel.FretsScreenPositionsX[guitarModel.fretsCount - 1] + 1;
            emptyStringTouchEndX = touchAreaStartX + 2;

            pulledStringIndex = -1;
            lastPulledPlayed = -1;

            fretTouchResult = new FretTouchResult();
        }

        void InitGestures()
        {
            pressGesture = GetComponent<PressGesture>();
            pressGesture.Pressed += PressedHandler;

            simplePanGesture = GetComponent<SimplePanGesture>();
            simplePanGesture.CombineTouches = false;
            simplePanGesture.PanStarted += PanStartedHandler;
            simplePanGesture.Panned += PannedHandler;
            simplePanGesture.PanCompleted += PannedCompletedHandler;

            releaseGesture = GetComponent<ReleaseGesture>();
            releaseGesture.Released += ReleasedHandler;
            releaseGesture.CombineTouches = false;
        }

        void ReleaseGesturesHandlers()
        {
            pressGesture.Pressed -= PressedHandler;

            simplePanGesture.PanStarted -= PanStartedHandler;
            simplePanGesture.Panned -= PannedHandler;
            simplePanGesture.PanCompleted -= PannedCompletedHandler;

            releaseGesture.Released -= ReleasedHandler;
        }

        void OnDestroy()
        {
            ReleaseGesturesHandlers();
        }

        public float GetFretPositionX(int index)
        {
            return 0f;
        }

        public void RefreshSettings()
        {
            vibrationsEnabled = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Vibrations);
            stringPullEnabled = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.StringPull);
            soundNamesEnabled = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.FretSoundNames);
            stringSlideSoundsEnabled = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.StringSlideSounds);
        }

        /// <summary>
        /// Returns true if the position is still at the same pulled string
        /// </summary>
        bool checkIfStillPulled(ITouchHit2D hit2D, int pulledStringIndex)
        {
            // Uses the same horizontal limits as GetCurrentTouchStringResult; outside them the
            // pull ends.
            if (hit2D.Point.x > touchAreaStartX && hit2D.Point.x < touchAreaEndX)
            {
                // Spacing between neighbouring strings at the touch x, taken from the same linear
                // span as GetCurrentTouchStringResult and divided by stringsCount - 1.
                float stringSpacing = (startTouchSizeY + -(strings[0].startPosition.x - hit2D.Point.x) * yRatio) / (stringsCount - 1);
                // The pull holds while the touch stays within 1.2 spacings of stringSpacing * (2.5
                // - pulledStringIndex); drifting farther returns false and PannedHandler releases
                // the string.
                if (Mathf.Abs(stringSpacing * (2.5f - pulledStringIndex) - hit2D.Point.y) <= 1.2f * stringSpacing)
                {
                    return true;
                }
            }
            return false;
        }

        FretTouchResult GetCurrentTouchStringResult(ITouchHit2D hit2D, bool includeOutsideAreaTouches = false)
        {
            // Without includeOutsideAreaTouches, the point must lie inside the touch area in x and
            // inside the widened string band in y; with it, both checks are skipped. Every call in
            // this class uses the default false.
            if (hit2D.Point.x > touchAreaStartX && hit2D.Point.x < touchAreaEndX || includeOutsideAreaTouches)
            {
                // Band height at the touch x: the string span, grown linearly by yRatio per unit
                // of x past string 0's start, then widened by stringsRatio.
                touchSizeY = (startTouchSizeY + -(strings[0].startPosition.x - hit2D.Point.x) * yRatio) * stringsRatio;
                if (Mathf.Abs(hit2D.Point.y) <= touchSizeY / 2 || includeOutsideAreaTouches)
                {
                    if (fretTouchResult == null)
                    {
                        fretTouchResult = new FretTouchResult();
                    }
                    // The top of the band maps to string 0. Example: touchSizeY 6, six strings and
                    // y 2.5 give (3 - 2.5) / 6 * 6 = 0.5, so string 0; y -2.5 gives 5.5, so string
                    // 5. The cast truncates toward zero.
                    fretTouchResult.StringIndex = (int)(((touchSizeY / 2 - hit2D.Point.y) / touchSizeY) * stringsCount);
                    // A negative index can occur only when includeOutsideAreaTouches skips the
                    // band check, and it returns null.
                    if (fretTouchResult.StringIndex >= 0)
                    {
                        if (hit2D.Point.x < emptyStringTouchEndX)
                        {
                            fretTouchResult.FretIndex = 0;
                            return fretTouchResult;
                        }
                        // BinarySearch requires FretsScreenPositionsX in ascending order; on a
                        // miss it returns the complement of the index of the first larger element.
                        tmpInt = Array.BinarySearch(guitarModel.FretsScreenPositionsX, hit2D.Point.x);
                        if (tmpInt < 0)
                        {
                            // Example: positions {2, 4, 6} and x 5 give ~2, so ~tmpInt is 2 and
                            // the fret is 3; an exact hit on 4 gives index 1 and fret 2.
                            fretTouchResult.FretIndex = ~tmpInt + 1;
                        }
                        else
                        {
                            fretTouchResult.FretIndex = tmpInt + 1;
                        }
                        // Fret indices are capped at 24.
                        if (fretTouchResult.FretIndex > 24)
                        {
                            fretTouchResult.FretIndex = 24;
                        }
                        return fretTouchResult;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Records the pulled string and returns the pull amount that GuitarString.StringPull
        /// computes from the current hit2D point, which PannedHandler passes to SetPitch; hit2D
        /// must be set first.
        /// </summary>
        float PullString(int stringIndex)
        {
            pulledStringIndex = stringIndex;
            return strings[stringIndex].StringPull(hit2D.Point);
        }

        /// <summary>
        /// ResetPitch and Release read pulledStringIndex, so the indices are cleared only after
        /// them; resetting lastPulledPlayed lets the next glissando sound on any string.
        /// </summary>
        void ReleaseString()
        {
            ResetSlide();
            guitarAudioManager.ResetPitch(pulledStringIndex);
            strings[pulledStringIndex].Release();
            lastPulledPlayed = -1;
            pulledStringIndex = -1;
        }

        private void SpawnFretInfo(Vector3 position, FretTouchResult fretTouchResult)
        {
            spawnedFretNameInfo = ObjectPoolExtensions.Spawn(fretNameInfo, position);
            spawnedFretNameInfo.Init(fretTouchResult);
        }

        /// <summary>
        /// Restarts slide measurement from the current touch and fret, restores full volume and
        /// re-enables pitch bending; does nothing while hit2D or fretTouchResult is null.
        /// </summary>
        private void ResetSlide()
        {
            if (hit2D != null && fretTouchResult != null)
            {
                isSlidePitchRunning = false;
                slideStartX = hit2D.Point.x;
                slideStartTime = Time.time;
                slideStartFretIndex = fretTouchResult.FretIndex;
                slideVolume = 1f;
            }
        }

        // Pull the pan for the first time
        void PanStartedHandler(object sender, EventArgs e)
        {
            gesture = sender as SimplePanGesture;
            if (gesture != null)
            {
                // Only the first active touch of the pan is followed.
                hit2D = gesture.ActiveTouches[0].Hit as ITouchHit2D;
                if (hit2D != null)
                {
                    fretTouchResult = GetCurrentTouchStringResult(hit2D);
                    if (fretTouchResult != null)
                    {
                        slideStartX = hit2D.Point.x;
                        slideStartTime = Time.time;
                        // This pulls even when string pulling is off in settings; the first Panned
                        // event then releases it because stringPullEnabled is false.
                        PullString(fretTouchResult.StringIndex);
                    }
                }
            }
        }

        // Pull the pan, change tone based on finger positions
        void PannedHandler(object sender, EventArgs e)
        {
            gesture = sender as SimplePanGesture;
            if (gesture != null)
            {
                hit2D = gesture.ActiveTouches[0].Hit as ITouchHit2D;
                if (hit2D != null)
                {
                    if (pulledStringIndex >= 0)
                    {
                        // Leaving the pulled string's band, or having pulls disabled, ends the
                        // pull through ReleaseString.
                        if (checkIfStillPulled(hit2D, pulledStringIndex) && stringPullEnabled)
                        {
                            //pulling the single string, not tones
                            if (stringSlideSoundsEnabled)
                            {
                                // Distance moved since the last slide point; under 1.5 units
                                // nothing slides and the pull keeps bending the pitch.
                                slideLength = Mathf.Abs(slideStartX - hit2D.Point.x);
                                if (slideLength > 1.5f)
                                {
                                    // Once set, pitch bending stops until ResetSlide clears this
                                    // flag on the next press or release.
                                    isSlidePitchRunning = true;
                                    fretTouchResult = GetCurrentTouchStringResult(hit2D);
                                    if (fretTouchResult != null && fretTouchResult.FretIndex != slideStartFretIndex)
                                    {
                                        // Each qualifying move onto a fret other than the start
                                        // fret plays 0.7 times as loud as the last: 0.7, 0.49,
                                        // 0.343 and so on.
                                        slideVolume *= 0.7f;
                                        guitarAudioManager.PlayFretsSlide(fretTouchResult, slideVolume);
                                        strings[fretTouchResult.StringIndex].SoloModeTouch(hit2D.Point);
                                        if (soundNamesEnabled)
                                        {
                                            SpawnFretInfo(hit2D.Point, fretTouchResult);
                                        }
                                    }
                                    //string slide sound
                                    guitarAudioManager.PlayStringSlide(slideLength / (Time.time - slideStartTime));
                                    // The slide sound above is driven by distance over elapsed
                                    // time since the last slide point, which then moves to the
                                    // current touch.
                                    slideStartX = hit2D.Point.x;
                                    slideStartTime = Time.time;
                                }
                            }
                            // While no fret slide has started, the pitch follows the pull amount.
                            if (!isSlidePitchRunning)
                            {
                                guitarAudioManager.SetPitch(pulledStringIndex, PullString(pulledStringIndex));
                            }
                        }
                        else
                        {
                            ReleaseString();
                        }
                    }
                    else
                    {
                        //only single tones without pulling the strings
                        if ((fretTouchResult = GetCurrentTouchStringResult(hit2D)) != null)
                        {
                            // Any touch on a string animates it, but sound plays only when the
                            // string differs from the last one played.
                            slideStartX = hit2D.Point.x;
                            slideStartTime = Time.time;
                            strings[fretTouchResult.StringIndex].SoloModeTouch(hit2D.Point);
                            //glissando
                            if (lastPulledPlayed != fretTouchResult.StringIndex)
                            {
                                lastPulledPlayed = fretTouchResult.StringIndex;
                                PlaySound();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plays the current fretTouchResult at the current hit2D, so both fields must refer to the
        /// same touch.
        /// </summary>
        private void PlaySound()
        {
            guitarAudioManager.Play(fretTouchResult);
            if (soundNamesEnabled)
            {
                SpawnFretInfo(hit2D.Point, fretTouchResult);
            }
            if (vibrationsEnabled)
            {
                Handheld.Vibrate();
            }
        }

        // Released the string after pulling it
        void PannedCompletedHandler(object sender, EventArgs e)
        {
            // Pan completion and finger release can both arrive; the index check makes the second
            // one do nothing after ReleaseString sets it to -1.
            if (pulledStringIndex >= 0)
            {
                ReleaseString();
            }
        }

        //remove the finger from the screen
        //if string was pulled, release it
        void ReleasedHandler(object sender, EventArgs e)
        {
            if (pulledStringIndex >= 0)
            {
                ReleaseString();
            }
        }

        // Press down (happens before Panned)
        // Just touched, not moved yet, play tones
        void PressedHandler(object sender, EventArgs e)
        {
            gesture = sender as PressGesture;
            if (gesture != null)
            {
                // Each touch of the press is handled in turn, and each one overwrites the shared
                // hit2D and fretTouchResult.
                for (int i = 0; i < gesture.ActiveTouches.Count; i++)
                {
                    hit2D = gesture.ActiveTouches[i].Hit as ITouchHit2D;
                    if (hit2D != null && (fretTouchResult = GetCurrentTouchStringResult(hit2D)) != null)
                    {
                        // A new press restarts slide tracking and clears any pitch bend on that
                        // string before playing.
                        ResetSlide();
                        strings[fretTouchResult.StringIndex].SoloModeTouch(hit2D.Point);
                        guitarAudioManager.ResetPitch(fretTouchResult.StringIndex);
                        PlaySound();
                    }
                }
            }
        }

    }
}
