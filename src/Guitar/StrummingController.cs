/*
 * Plays looping strumming and fingering patterns on a chords-mode controller while a strumming
 * button is held, timed against the audio DSP clock rather than frame time. A button press chooses
 * a pattern from the shared strumming model, resets the shared index and time fields, and starts
 * one polling coroutine. That coroutine then calls the controller once per due entry until the
 * button is released and all coroutines are stopped. Tempo comes from the settings and is pushed
 * into the model at startup and whenever the saved tempo differs from the model's.
 */
namespace Torvotor.Guitar
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

	public class StrummingController : MonoBehaviour
	{
        #region Members

        private Settings settings;
        private ChordsModeController controller;
        private StrummingModel strummingModel;

        /// <summary>
        /// DSP time at which the next pattern entry is due; the coroutines advance it by each
        /// entry's interval so timing does not drift with frame rate.
        /// </summary>
        private double nextTime;
        private double stopTime;

        private int currentStrummingIndex;
        private int currentSuppressIndex;

        /// <summary>
        /// Set by each strumming button before its pattern starts; it is passed through to
        /// PlayString and selects PlayFingering in PlayStrumming.
        /// </summary>
        private bool playInactiveStrings = false;

        /// <summary>
        /// Each entry is read by index: element 0 is the gap in seconds before that entry plays,
        /// element 1 feeds stopTime, and element 2 is a string id, where -1 plays nothing and -2
        /// plays a random strumming effect in Play.
        /// </summary>
        private List<double[]> activeStrummingPattern;

        #endregion


        #region Private Methods

        private void Awake()
        {
            settings = GameManager.Instance.Settings;
            controller = GetComponent<ChordsModeController>();
            strummingModel = GameManager.Instance.StrummingModel;

            // Pushes the saved tempo into the shared model before any pattern is fetched.
            UpdateTempo(settings.GetIntValue(Settings.SettingsValuesNames.Tempo));
        }

        private void OnEnable()
        {
            // The event is static, so the handler is removed in OnDisable to stop a disabled or
            // destroyed component from still receiving it.
            Settings.OnSettingsChange += OnTempoChange;
        }

        private void OnDisable()
        {
            Settings.OnSettingsChange -= OnTempoChange;
        }

        private void OnTempoChange()
        {
            // The event fires for any settings change, so the model is only updated when the tempo
            // itself differs.
            if (settings.GetIntValue(Settings.SettingsValuesNames.Tempo) != strummingModel.tempo)
            {
                UpdateTempo(settings.GetIntValue(Settings.SettingsValuesNames.Tempo));
            }
        }

        public void UpdateTempo(int tempo)
        {
            strummingModel.UpdateTempo(tempo);
        }

        public void ButtonClick(string buttonName)
        {
            switch (buttonName)
            {
                case "Strumming1Button":
                    playInactiveStrings = false;
                    PlayStrumming(0,true);
                    break;
                case "Strumming2Button":
                    playInactiveStrings = false;
                    PlayStrumming(1);
                    break;
                case "Strumming3Button":
                    playInactiveStrings = true;
                    PlayStrumming(2);
                    break;
                case "Strumming4Button":
					// Strings stay suppressed until ButtonReleased lifts it.
					controller.SuppressStrings(true);
                    break;
                case "Strumming5Button":
                    break;
            }
        }

        public void ButtonReleased()
        {
            // Ends whichever playback loop is running, since none of them exits on its own.
            StopAllCoroutines();
			controller.SuppressStrings(false);
        }

        private void PlayStrumming(int strummingID, bool isWithSuppreess = false)
        {
			// Only one loop may run at a time because every loop shares the index and time fields
			// reset below.
			StopAllCoroutines();

            // The pattern must hold at least one entry, since entry 0 is read straight away.
            activeStrummingPattern = strummingModel.GetStrummingPattern(strummingID);

            currentStrummingIndex = 0;
            currentSuppressIndex = 0;

            stopTime = AudioSettings.dspTime + activeStrummingPattern[currentStrummingIndex][1];
            // Setting nextTime to now makes entry 0 play on the coroutine's first frame without
            // waiting for its gap.
            nextTime = AudioSettings.dspTime;

            if (playInactiveStrings)
            {
                StartCoroutine(PlayFingering());
            }
            else if (isWithSuppreess)
            {
                StartCoroutine(Play());
            }
            else
            {
                StartCoroutine(Play());
            }
        }
        /// <summary>
        /// Polls the DSP clock every frame. For intervals 0.5, 0.25, 0.25 started at t=10: entry 0
        /// plays at 10 and nextTime becomes 10.25; entry 1 plays at 10.25 and nextTime becomes
        /// 10.5; entry 2 plays at 10.5 and wraps, resetting nextTime to now, so nextTime becomes
        /// 11.0. Entry 0's gap is therefore the pause after the last entry.
        /// </summary>
        private IEnumerator Play()
        {
			while (true)
            {
                if (AudioSettings.dspTime >= nextTime)
                {
                    if (activeStrummingPattern[currentStrummingIndex][2] == -2)						
                    {
						controller.PlayRandomStrummingEffect();
                    }
                    else if (activeStrummingPattern[currentStrummingIndex][2] != -1)
                    {
						controller.PlayString((int)activeStrummingPattern[currentStrummingIndex][2],playInactiveStrings);
                    }

                    currentStrummingIndex++;
                    if (currentStrummingIndex >= activeStrummingPattern.Count)
                    {
                        // On wrap, timing restarts from the current DSP time, so any lateness at
                        // the end of a cycle is not carried into the next one.
                        currentStrummingIndex = 0;
                        stopTime = AudioSettings.dspTime + activeStrummingPattern[currentStrummingIndex][1];
                        nextTime = AudioSettings.dspTime;
                    }


                    // Catches up within this frame on entries whose due time has already passed,
                    // and plays entries with a zero gap together, as in a chord.
                    while (AudioSettings.dspTime >= activeStrummingPattern[currentStrummingIndex][0] + nextTime)
                    {
                        nextTime += activeStrummingPattern[currentStrummingIndex][0];
						if (activeStrummingPattern[currentStrummingIndex][2] == -2)						
						{
							controller.PlayRandomStrummingEffect();
						}
						else if (activeStrummingPattern[currentStrummingIndex][2] != -1)
						{
							controller.PlayString((int)activeStrummingPattern[currentStrummingIndex][2],playInactiveStrings);
						}

                        currentStrummingIndex++;
                        if (currentStrummingIndex >= activeStrummingPattern.Count)
                        {
                            currentStrummingIndex = 0;
                            stopTime = AudioSettings.dspTime + activeStrummingPattern[currentStrummingIndex][1];
                            nextTime = AudioSettings.dspTime;
                        }
                    }
                    // Schedules the entry now at currentStrummingIndex relative to the last due
                    // time, not the current time.
                    nextTime += activeStrummingPattern[currentStrummingIndex][0];
                }
                // Waits one frame before checking the clock again.
                yield return 0;
            }
        }

		private IEnumerator PlayWithSuppress()
		{
            while (true)
            {
                if (AudioSettings.dspTime >= nextTime)
                {
					if (currentStrummingIndex == 0)
						print("start pattern1");
					if (activeStrummingPattern[currentStrummingIndex][2] != -1)
					{
						controller.PlayString((int)activeStrummingPattern[currentStrummingIndex][2],playInactiveStrings);
					}

                    currentStrummingIndex++;
                    if (currentStrummingIndex >= activeStrummingPattern.Count)
					{
                        currentStrummingIndex = 0;
						print("end pattern1");
					}
                    
					
                    while (AudioSettings.dspTime >= activeStrummingPattern[currentStrummingIndex][0] + nextTime)
                    {
						if (currentStrummingIndex == 0)
							print("start pattern1");
						if (activeStrummingPattern[currentStrummingIndex][2] != -1)
						{
							controller.PlayString((int)activeStrummingPattern[currentStrummingIndex][2],playInactiveStrings);
						}

                        currentStrummingIndex++;
                        if (currentStrummingIndex >= activeStrummingPattern.Count)
						{
                            currentStrummingIndex = 0;
							print("end pattern2");
						}
                            
                    }
                    nextTime += activeStrummingPattern[currentStrummingIndex][0];
                }

                if (AudioSettings.dspTime >= stopTime)
                {
                    if (activeStrummingPattern[currentSuppressIndex][2] != -1)
                        controller.StopString((int)activeStrummingPattern[currentSuppressIndex][2]);

                    currentSuppressIndex++;
                    if (currentSuppressIndex >= activeStrummingPattern.Count)
                        currentSuppressIndex = 0;

                    while (AudioSettings.dspTime >= activeStrummingPattern[currentSuppressIndex][1] + stopTime)
                    {
                        if (activeStrummingPattern[currentSuppressIndex][2] != -1)
                            controller.StopString((int)activeStrummingPattern[currentSuppressIndex][2]);

                        currentSuppressIndex++;
                        if (currentSuppressIndex >= activeStrummingPattern.Count)
                            currentSuppressIndex = 0;
                    }
                    stopTime += activeStrummingPattern[currentSuppressIndex][1];
                }


                yield return 0;
            }
        }

        private IEnumerator DelayStopString(float delay, int stringID)
        {
            yield return new WaitForSeconds(delay);
            controller.StopString(stringID);
        }

        /// <summary>
        /// Plays the fingering pattern through PlayStringFingering. It differs from Play in two
        /// ways: it plays only the entries that follow with a zero gap in the same frame and does
        /// not catch up on late frames, and when it wraps it keeps adding to nextTime instead of
        /// resetting it to the current time.
        /// </summary>
        private IEnumerator PlayFingering()
        {

            while (true)
            {
                if (AudioSettings.dspTime >= nextTime)
                {
                    
                    if (activeStrummingPattern[currentStrummingIndex][2] != -1)
                    {
                        controller.PlayStringFingering((int)activeStrummingPattern[currentStrummingIndex][2]);
                    }                    

                    currentStrummingIndex++;
                    if (currentStrummingIndex >= activeStrummingPattern.Count)
                        currentStrummingIndex = 0;



                    // Runs of zero-gap entries are played together; this loop ends only when it
                    // reaches an entry with a non-zero gap.
                    while (activeStrummingPattern[currentStrummingIndex][0] == 0)
                    {
                        if (activeStrummingPattern[currentStrummingIndex][2] != -1)
                        {
                            controller.PlayStringFingering((int)activeStrummingPattern[currentStrummingIndex][2]);
                        }
                        currentStrummingIndex++;
                        if (currentStrummingIndex >= activeStrummingPattern.Count)
                            currentStrummingIndex = 0;
                    }

                    nextTime += activeStrummingPattern[currentStrummingIndex][0];
                }

                yield return 0;
            }
        }
        #endregion

    }
}
