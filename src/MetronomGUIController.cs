/*
 * Runs a metronome panel: it turns button clicks, slider moves and touch gestures into tempo,
 * meter, volume and sound changes, plays the beats, and animates a small movable icon that opens
 * and closes the panel. Clicks arrive through the static UIBaseButton.ButtonClicked event in
 * ButtonClick, which updates state, calls Reload to restart playback when needed, refreshes the
 * texts and saves. Play schedules the first eight beats against AudioSettings.dspTime, one on each
 * of eight audio sources, and the Tick coroutine then schedules each later beat seven intervals
 * ahead while cycling through those sources. A settings object taken from
 * MetronomeManagerScript.Instance is read in Start and LoadSettings, and it is written back and
 * persisted after most changes. Awake finds the UI objects that Start and every handler use, so it
 * has to run first.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.Audio;
using TouchScript.Gestures;
using System.Collections.Generic;
using Torvotor.NorbeNix;
using Torvotor.Utils;

/// <summary>
/// Klasa odpowiedzialna za zarządzanie Metronomem
/// </summary>
public class MetronomGUIController : MonoBehaviour
{
    /// <summary>
    /// Tablica zawierajaca wszystkie AudioSourceNames, ktore sa odpowiedzialne za granie Metronomu.
    /// </summary>
    AudioSourceNames[] audioTab = new AudioSourceNames[]{AudioSourceNames.MetronomAudioSource1, AudioSourceNames.MetronomAudioSource2, 
                                        AudioSourceNames.MetronomAudioSource3, AudioSourceNames.MetronomAudioSource4, 
                                        AudioSourceNames.MetronomAudioSource5, AudioSourceNames.MetronomAudioSource6, 
                                        AudioSourceNames.MetronomAudioSource7, AudioSourceNames.MetronomAudioSource8};

    #region Zmienne

    /// <summary>
    /// Set by ButtonClick when playback starts and cleared by StopMusic; Update, SliderTempoChange
    /// and Reload only act while it is true.
    /// </summary>
    [HideInInspector]
    public bool isPlaying = false;                                    /// Jezeli true to Metronome gra, false to nie.

    /// <summary>
    /// Parent component that holds the icon (metronomOFF), the close button (closeSide), the panel
    /// (metronomeGUI), the background and the base scale locScale. Awake finds it.
    /// </summary>
    private Metronome metronome;

    //Settings Metronome
    private int metrumUp = 2;                                         /// Ilosc klikniec na takt.[domyślnie 2]
    /// <summary>
    /// Only 4 or 8 in this code. The value 8 is what allows the 6-beat meter in MetrumSwitch.
    /// </summary>
    private int metrumDown = 4;                                       /// Postac metrum.[domyślnie 4 bądź 8]

    //Private settings
    private int metrumCounter = 1;                                    /// Licznik Metrum.
    /// <summary>
    /// Shared instance from MetronomeManagerScript; changes made here only last after
    /// MetronomeManagerScript.Instance.SaveSettings is called.
    /// </summary>
    private MetronomeSettings settings;                               /// Ustawienia Metronomu.

    //Timing
    private float interval;                                           /// Odstęp między uderzeniami.
    /// <summary>
    /// Times in dspTime seconds, cast to float; Tick fires when dspTime passes nextTime, and
    /// nextTime then moves on by one interval.
    /// </summary>
    private float nextTime;                                           /// Czas następnego uderzenia.
    private float startTime;                                          /// Czas rozpoczęcia grania.
    /// <summary>
    /// Index into audioTab used by Tick; it runs 0 to 7 and wraps back to 0 when it reaches 8.
    /// </summary>
    private int track;                                                /// Indeks aktualnego AudioSource.
    private int tempo;                                                /// Tempo.
    private int beatsCounter;                                         /// Licznik uderzeń w takcie.
    /// <summary>
    /// Band from 1 to 10 chosen in SliderTempoChange; band n shows tempoNames[n - 1].
    /// </summary>
    private int tempoNameFlag;                                        /// Indeks nazwy tempa.
    private int tapCounter;                                           /// Licznik kliknięć TAP.
    /// <summary>
    /// Loop index kept as a field and used by the loops in several methods, so a loop body must not
    /// call another method that also loops with it.
    /// </summary>
    private int i;
    /// <summary>
    /// Recomputed by Update while playing as the number of whole intervals that nextTime has moved
    /// since startTime, which is how many beats this run has scheduled past its start.
    /// </summary>
    private int additionalCounter;
    /// <summary>
    /// Running sum that Play adds additionalCounter to, so a restart can pick up the bar position.
    /// Example: 4 beats per bar and 10 intervals counted gives 10 % 4 = 2, so the restart begins on
    /// the third beat of the bar.
    /// </summary>
    private int additionalCounter2;

    //Flags
    private bool coroutineSliderOnOff;
    /// <summary>
    /// Set by MetOFFPanned and read and cleared in MetOFFReleased, so a release after a drag snaps
    /// the icon to an edge and a release without a drag opens the panel.
    /// </summary>
    private bool PanMetOFF;
    /// <summary>
    /// Becomes true only when CloseShow has fully grown the close button, and is cleared at the
    /// start of MetronomHide; Escape checks it.
    /// </summary>
    private bool isMetronomeOpen;
    /// <summary>
    /// When true, the next TapTapButton starts a new measurement from the current time. Slider
    /// changes, Play and a gap longer than 2 seconds set it.
    /// </summary>
    private bool firstTap = true;
    /// <summary>
    /// Alternates which of clickOne and clickTwo takes the newest tap time, so delay is always the
    /// newer stamp minus the older one.
    /// </summary>
    private bool whichClick = true;
    /// <summary>
    /// Cleared when a slider change restarts playback and set again by WaitForTempoChange after 0.5
    /// s, which limits immediate restarts to one per window.
    /// </summary>
    private bool allowToChangeTempo = true;
    /// <summary>
    /// Stops a second open animation from starting until MetOFFShow has grown the icon back to full
    /// size.
    /// </summary>
    private bool allowToMetronomeShow = true;
    /// <summary>
    /// Static, so the two metronome sound groups are loaded once for all instances of this class.
    /// </summary>
    private static bool soundsLoaded;

    //Tap tempo
    private double delayFinal;
    /// <summary>
    /// Tap times in dspTime seconds; delay holds the gap between the latest two taps.
    /// </summary>
    private double clickOne;
    private double clickTwo;
    private double delay;
    /// <summary>
    /// Boxed double gaps between taps; TapTapButton averages them to get the tempo.
    /// </summary>
    private ArrayList tapTab = new ArrayList();

    //Movement
    private Vector3 metOFFPosition;
    /// <summary>
    /// Per-frame scale step used by the show and hide coroutines; the zero z part leaves z scale as
    /// it is.
    /// </summary>
    private Vector3 vectorMove = new Vector3(0.05f, 0.05f);

    /// <summary>
    /// Tablica z nazwami tempa.
    /// </summary>
    string[] tempoNames = new string[]{ "Larghissimo ",
                                    "Grave",
                                    "Lento",
                                    "Larghetto",
                                    "Adagio",
                                    "Andante",
                                    "Moderato",
                                    "Allegro",
                                    "Presto",
                                    "Prestissimo"};

    //Coroutine
    IEnumerator coroutineSliderChange;                              /// Generacja Slidera
    /// <summary>
    /// Handle kept so MetOFFReleased can stop the drag-follow loop.
    /// </summary>
    IEnumerator coroutineMeternomeMove;                             /// Poruszanie Metronomu.
    IEnumerator objectSmoothDampCorountine;                         /// Poruszanie obiektem w Metronomie.
    IEnumerator tickCoroutine;                                      /// Odmierzanie uderzeń.
    /// <summary>
    /// Handle kept so StopMusic and Reload can cancel a delayed restart that is still waiting.
    /// </summary>
    IEnumerator intervalPlayCoroutine;                              /// Granie z opóźnieniem po przeładowaniu.

    //Sounds

    private SoundNames soundOfMet;                                    /// Dźwięk metronomu.
    private SoundNames akcentMocny;                                   /// Dźwięk akcentu mocnego.
    private SoundNames akcentSlaby;                                   /// Dźwięk akcentu słabego.
    /// <summary>
    /// Sound chosen for the beat that is about to be scheduled, picked from the three sounds above
    /// it by the accent rules in Play and Tick.
    /// </summary>
    private SoundNames aktualnieGrany;                                /// Dźwięk aktualnie gry.
    private AudioManager audioManager;                                /// Komponent odpowiedzialny za granie dźwięków.

    //Game objects
    private Slider sliderVolume;                                      /// Slider odpowiedzialny za głośność.
    private Slider sliderTempo;                                       /// Slider odpowiedzialny za tempo.
    /// <summary>
    /// A scale of 1.3 on one of these three buttons marks the chosen sound; ButtonClick checks for
    /// it to skip picking the same sound again.
    /// </summary>
    private UIBaseButton changeM0CheckBox;                            /// Przycisk od zmiany muzyki [M0].
    private UIBaseButton changeM1CheckBox;                            /// Przycisk od zmiany muzyki [M1].
    private UIBaseButton changeM2CheckBox;                            /// Przycisk od zmiany muzyki [M2].
    private UIBaseButton playStopCheckBox;                            /// Przycisk od grania bądź nie grania wewnątrz Metronomu.
    private Text tempoTxt;                                            /// Tekst z tempem.
    private Text metrumUpTxt;                                         /// Tekst z metrum górnym.
    private Text metrumDownTxt;                                       /// Tekst z metrum dolnym.
    private Text tempoNameTxt;                                        /// Tekst z nazwą tempa.
    /// <summary>
    /// Shows the grouping for the 5-beat meters, "(2+3)" or "(3+2)", and is empty for the other
    /// meters.
    /// </summary>
    private Text metrum5Txt;                                          /// Tekst z wartościa primadukty metrum.
    /// <summary>
    /// Arrows for the lower meter number. The one that points to the current value is disabled, so
    /// only one of them works at a time.
    /// </summary>
    private Transform arrowUp;                                        /// Strzałka Up.
    private Transform arrowDown;                                      /// Strzałka Down.

    #endregion Zmienne

    /// <summary>
    /// Czy Metronom jest otwarty.
    /// </summary>
    public bool IsMetronomeOpen
    {
        // Read-only view of isMetronomeOpen.
        get { return isMetronomeOpen; }
    }

    /// <summary>
    /// Direction read from DoubleTap_LongPressScript.direction in SliderChange.
    /// </summary>
    public enum Directions
	{
		down,
		up
	}
    /// <summary>
    /// Tells SliderChange which slider a held button changes.
    /// </summary>
    public enum SliderValuesTypes
	{
		tempo,
		volume
	}

    #region Metronome logic

    /// <summary>
    /// Chooses an action from the clicked button's GameObject name. After the switch it always
    /// refreshes the meter texts, stores the sound choice and persists settings, including for
    /// names that match no case.
    /// </summary>
    public void ButtonClick(object sender, System.EventArgs e)
    {
        UIBaseButton button = sender as UIBaseButton;
        switch (button.name)
        {
            // Toggles playback. The flag is set after Play, which does not read it.
            case "play":
                if (!isPlaying)
                {
                    Play();
                    isPlaying = true;
                }
                else
                {
                    StopMusic();
                    isPlaying = false;
                }
                break;
            // One BPM per click. A Unity Slider clamps the value to its own min and max.
            case "arrow_up":
                sliderTempo.value++;
                break;
            case "arrow_down":
                sliderTempo.value--;
                break;
            // Volume moves in steps of 0.05 and stays inside the slider range.
            case "plus":
                sliderVolume.value += 0.05f;
                break;
            case "minus":
                sliderVolume.value -= 0.05f;
                break;
            case "tap_button":
                TapTapButton();
                break;
            // metrumCounter is an index into MetrumSwitch: 1 to 5 with a lower value of 4, and 1
            // to 6 with 8. Reload only runs when an increment will follow, so a click at the top
            // does not restart playback. Example: 4/4 is index 3, and one click gives index 4,
            // which is 5 beats shown as "(2+3)".
            case "arrow_up_metrumUp":
                if((metrumDown == 8 && metrumCounter < 6) || (metrumDown == 4 && metrumCounter < 5))
                    Reload(true);     
                if (metrumCounter < 5 && metrumDown == 4)
                {
                    metrumCounter++;                    
                }
                else if (metrumCounter < 6 && metrumDown == 8)
                {
                    metrumCounter++;
                }
                MetrumSwitch(metrumCounter);
                settings.metronomeMetrumUp = metrumCounter;
                break;
            case "arrow_down_metrumUp":
                // Only lowers the index above 1, then restarts playback after a 0.35 s delay if it
                // is playing.
                if (metrumCounter <= 6 && metrumCounter > 1)
                {
                    metrumCounter--;
                    Reload(true);
                }
                MetrumSwitch(metrumCounter);
                settings.metronomeMetrumUp = metrumCounter;
                break;

            // Switches the lower number to 8 and swaps which arrow is usable; the beats stay the
            // same, so no restart is needed.
            case "arrow_up_metrumDown":
                metrumDown = 8;
                settings.metronomeMetrumDown = metrumDown;
                SetDisable(arrowUp);
                SetActive(arrowDown);
                break;
            case "arrow_down_metrumDown":
                metrumDown = 4;
                // 6 beats exist only over 8, so returning to 4 drops to 5 beats "(3+2)" (index 5),
                // and playback restarts.
                if (metrumUp == 6)
                {
                    metrumUp = 5;
                    metrum5Txt.text = "(3+2)";
                    metrumCounter--;
                    Reload(true);
                }
                settings.metronomeMetrumDown = metrumDown;
                SetDisable(arrowDown);
                SetActive(arrowUp);
                break;

            // Tapping the frame cycles the index and wraps to 1 after the top. Example: over 4,
            // index 5 (3+2) goes back to index 1, which is 2 beats.
            case "frame_metrumUp":
                if (metrumCounter < 5 && metrumDown == 4)
                {
                    metrumCounter++;
                    
                }
                else if (metrumCounter < 6 && metrumDown == 8)
                {
                    metrumCounter++;
                }
                else
                {
                    metrumCounter = 1;
                }
                MetrumSwitch(metrumCounter);
                Reload(true);
                settings.metronomeMetrumUp = metrumCounter;
                break;
            case "frame_metrumDown":
                // Toggles the lower number like the two arrows do. When leaving 8 with 6 beats,
                // the index drops by one, so MetrumSwitch(5) gives 5 beats "(3+2)".
                if (metrumDown == 4)
                {
                    metrumDown = 8;
                    SetDisable(arrowUp);
                    SetActive(arrowDown);                    
                }
                else
                {
                    if (metrumUp == 6)
                    {
                        metrumCounter--;
                        MetrumSwitch(metrumCounter);
                        Reload(true);
                    }
                    metrumDown = 4;
                    SetDisable(arrowDown);
                    SetActive(arrowUp);
                    
                }
                settings.metronomeMetrumDown = metrumDown;
                break;
            // Does nothing if this sound is already picked (scale 1.3). Otherwise it sets the
            // normal, strong and weak sounds, moves the highlight and restarts playback at once so
            // the new sounds are used.
            case "changeMusic0":
                if(changeM0CheckBox.transform.localScale.x < 1.3f)
                { 
                soundOfMet = SoundNames.ClassMet;
                akcentMocny = SoundNames.AkcentMClass;
                akcentSlaby = SoundNames.AkcentSClass;
                changeM0CheckBox.transform.localScale = new Vector3(1.3f, 1.3f, 1);
                changeM1CheckBox.transform.localScale = new Vector3(1, 1, 1);
                changeM2CheckBox.transform.localScale = new Vector3(1, 1, 1);
                Reload(false);
                }
                break;
            case "changeMusic1":
                if (changeM1CheckBox.transform.localScale.x < 1.3f)
                { 
                soundOfMet = SoundNames.CowBell;
                akcentMocny = SoundNames.AkcentMBell;
                akcentSlaby = SoundNames.AkcentSBell;
                changeM0CheckBox.transform.localScale = new Vector3(1, 1, 1);
                changeM1CheckBox.transform.localScale = new Vector3(1.3f, 1.3f, 1);
                changeM2CheckBox.transform.localScale = new Vector3(1, 1, 1);
                Reload(false);
                }
                break;
            case "changeMusic2":
                if (changeM2CheckBox.transform.localScale.x < 1.3f)
                {
                soundOfMet = SoundNames.Wood;
                akcentMocny = SoundNames.AkcentMWood;
                akcentSlaby = SoundNames.AkcentSWood;
                changeM0CheckBox.transform.localScale = new Vector3(1, 1, 1);
                changeM1CheckBox.transform.localScale = new Vector3(1, 1, 1);
                changeM2CheckBox.transform.localScale = new Vector3(1.3f, 1.3f, 1);
                Reload(false);
                }
                break; 
        }
        //Update texts
        MetrumSwitch(metrumCounter);
        metrumUpTxt.text = metrumUp.ToString();
        metrumDownTxt.text = metrumDown.ToString();
        //Save settings
        SaveSoundName();
        MetronomeManagerScript.Instance.SaveSettings();
    } 
    /// <summary>
    /// Klasa odpowiedzialna za wciśnięcie przycisu Escape gdy Metronom jest aktywny.
    /// </summary>
    public void Escape()
    {
        // Only closes the panel once it has fully opened.
        if (isMetronomeOpen)
        {
            MetronomHide();
        }
    }
    /// <summary>
    /// Klasa odpowiedzialna za zdarzenie po wciśnięciu przycisku na Metronomie odpowiedzialnego za Slidera.
    /// </summary>
    /// <param name="sender">Obiekt.</param>
    /// <param name="e">Argument.</param>
    public void SliderLongPressed(object sender, EventArgs e)
    {
        // Starts a coroutine that moves a slider every frame while the button is held; the
        // DoubleTap_LongPressScript on the gesture's object supplies which slider and which
        // direction.
        Gesture gesture = sender as Gesture;
        if (gesture)
        {
            DoubleTap_LongPressScript script = gesture.GetComponent<DoubleTap_LongPressScript>();
            coroutineSliderChange = SliderChange(script);
            coroutineSliderOnOff = true;
            StartCoroutine(coroutineSliderChange);
        }
    }
   
    /// <summary>
    /// Klasa odpowiedzialna za zdarzenie po puszceniu przycisku na Metronomie odpowiedzialnego za Slidera.
    /// </summary>
    /// <param name="sender">Obiekt.</param>
    /// <param name="e">Argument.</param>
    public void SliderReleased(object sender, EventArgs e)
    {        
        // Stops the coroutine that the last long press started; the flag only shows that a long
        // press has started at least once.
        if(coroutineSliderOnOff == true)
            StopCoroutine(coroutineSliderChange);
    }
    /// <summary>
    /// Klasa odpowiedzialna za zdarzenie po puszczeniu przycisku na Metronomie odpowiedzialnego za otwarciu Metronomu
    /// lub jego przesunięcia.
    /// </summary>
    /// <param name="sender">Obiekt.</param>
    /// <param name="e">Argument.</param>
    public void MetOFFReleased(object sender, EventArgs e)
    {
        // Ends the loop that made the icon follow the finger.
        if (coroutineMeternomeMove != null)
        {
            StopCoroutine(coroutineMeternomeMove);
        }

        //Conditions
        if (PanMetOFF)
        {
            // Undoes the 0.2 enlargement that MetOFFLongPressed added.
            metronome.metronomOFF.localScale -= new Vector3(0.2f, 0.2f);

            // The icon counts as outside the scene when it lies within 0.8 * locScale of the
            // right, left or bottom screen edge in world units, or above the limit from
            // AdMobManager.GetMaxY.
            if ((metronome.metronomOFF.position.x > Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - 0.8f * metronome.locScale) ||
                (metronome.metronomOFF.position.x < Camera.main.ScreenToWorldPoint(Vector3.zero).x + 0.8f * metronome.locScale) ||
                (metronome.metronomOFF.position.y < Camera.main.ScreenToWorldPoint(Vector3.zero).y + 0.8f * metronome.locScale) ||
                (metronome.metronomOFF.position.y > Torvotor.Utils.AdMobManager.Instance.GetMaxY(0.8f * metronome.locScale)))	
            {
                metronome.outsideScene = true;
            }
            else
            {
                metronome.outsideScene = false;
            }

            // Compares the room left to the side edge with the room left to the top or bottom edge
            // and snaps the icon along the axis with less room. Example: half-width 3, half-height
            // 5, camera at the origin and icon at (1, 4): room 2 >= 1, so the icon snaps to the
            // top edge.
            if ((Mathf.Abs(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - Camera.main.transform.localPosition.x) - Mathf.Abs(metronome.metronomOFF.localPosition.x)) >=
                (Mathf.Abs(Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y) - Camera.main.transform.localPosition.y - Mathf.Abs(metronome.metronomOFF.localPosition.y)))
            {
                // Above the centre it snaps to the top edge and below it to the bottom edge.
                // Outside the scene the target is the edge itself; otherwise it is inset by 0.8 *
                // locScale. A y target goes with false here and an x target with true below.
                if (metronome.metronomOFF.localPosition.y > 0)
                {
                    if (metronome.outsideScene)
                    {
                        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y, false);
                    }
                    else
                    {
                        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height)).y - 0.8f * metronome.locScale, false);
                    }
                    StartCoroutine(objectSmoothDampCorountine);
                }
                else
                {
                    if (metronome.outsideScene)
                    {
                        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(Vector3.zero).y, false);
                    }
                    else
                    {
                        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(Vector3.zero).y + 0.8f * metronome.locScale, false);
                    }
                    StartCoroutine(objectSmoothDampCorountine);
                }
            }
            else
            {
                // Right of the centre it snaps to the right edge and left of it to the left edge,
                // with the same inset rule.
                if (metronome.metronomOFF.localPosition.x > 0)
                {
                    if (metronome.outsideScene)
                    {
                        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x, true);
                    }
                    else
                    {
                        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - 0.8f * metronome.locScale, true);
                    }
                    StartCoroutine(objectSmoothDampCorountine);
                }
                else
                {
                    if (metronome.outsideScene)
                    {
                        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(Vector3.zero).x, true);
                    }
                    else
                    {
                        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, Camera.main.ScreenToWorldPoint(Vector3.zero).x + 0.8f * metronome.locScale, true);
                    }
                    StartCoroutine(objectSmoothDampCorountine);
                }
            }

        }
        else
        {
            // A release without a drag opens the panel, unless the icon is already moving or an
            // open animation is still running.
            if (metronome.metOFFmove == false && allowToMetronomeShow == true)
            {
                metronome.metOFFmove = true;
                allowToMetronomeShow = false;
                metronome.metronomOFF.localScale -= new Vector3(0.2f, 0.2f);
                // Puts the icon back at the position saved when the press began, and stores that
                // position so closing the panel returns the icon there.
                if (metronome.metronomOFF.localPosition != metronome.tmpMetOFFPosition)
                {
                    metronome.metronomOFF.localPosition = metronome.tmpMetOFFPosition;
                } 
                settings.oldmetOFFposition = metronome.metronomOFF.localPosition;
                MetronomeManagerScript.Instance.SaveSettings();
                MetronomShow();
            }
        }
        // Every release leaves metOFFmove true; in this class only MetOFFHide sets it back to
        // false, which re-enables long presses.
        PanMetOFF = false;
        metronome.metOFFmove = true;

    }
    
    /// <summary>
    /// Klasa odpowiedzialna za zdarzenie po wciśnięciu przycisku na Metronomie odpowiedzialnego za przesunięciu lub otwarciu Metronomu.
    /// </summary>
    /// <param name="sender">Obiekt.</param>
    /// <param name="e">Argument.</param>
    public void MetOFFLongPressed(object sender, EventArgs e)
    {
        // Ignored while the icon is moving. It saves the starting position for MetOFFReleased,
        // starts following the finger and enlarges the icon by 0.2.
        Gesture gesture = sender as Gesture;
        if (gesture && metronome.metOFFmove == false)
        {
            metronome.tmpMetOFFPosition = metronome.metronomOFF.localPosition;
            MetOFF_LongPressScript script = gesture.GetComponent<MetOFF_LongPressScript>();
            coroutineMeternomeMove = MeternomeMove(script);
            StartCoroutine(coroutineMeternomeMove);
            metronome.metronomOFF.localScale += new Vector3(0.2f, 0.2f);            
            // Clearing beforemetOFFtap stops MetOFFShow from replacing the saved icon position
            // with a spot derived from the close button.
            settings.beforemetOFFtap = false;            
            LoadSettings();
            MetronomeManagerScript.Instance.UpdateTempo();
            MetronomeManagerScript.Instance.SaveSettings();
        }         
    }

    /// <summary>
    /// Klasa odpowiedzialna za zdarzenie po wciśnięciu przesunięciu palcem przycisku na Metronomie odpowiedzialnego za przesunięcie lub otwarcie Metronomu.
    /// </summary>
    /// <param name="sender">Obiekt.</param>
    /// <param name="e">Argument.</param> 
    public void MetOFFPanned(object sender, EventArgs e)
    {        
        PanMetOFF = true;
    }

    /// <summary>
    /// Klasa odpowiadająca za zmianę tempa gdy slider z tempem jest przesuwany.
    /// </summary>
    public void SliderTempoChange()
    {
        // Any tempo change restarts tap measurement.
        firstTap = true;
        tempo = (int)sliderTempo.value;
        // While playing, the first change in each 0.5 s window restarts playback at once, and
        // TempoCheck restarts it again after 0.5 s if the tempo has moved since then.
        if (isPlaying == true && allowToChangeTempo == true)
        {
            allowToChangeTempo = false;
            StartCoroutine(WaitForTempoChange());
            StartCoroutine(TempoCheck());
            Reload(false);
        }
        tempoTxt.text = tempo.ToString();
        // Maps BPM to a band. Example: 100 falls in 77 to 108, so flag 6 shows tempoNames[5]. A
        // tempo of 0 or less matches no band and leaves the previous name.
        if (tempo >= 1 && tempo <= 24)
            tempoNameFlag = 1;
        else if (tempo >= 25 && tempo <= 45)
            tempoNameFlag = 2;
        else if (tempo >= 46 && tempo <= 60)
            tempoNameFlag = 3;
        else if (tempo >= 61 && tempo <= 66)
            tempoNameFlag = 4;
        else if (tempo >= 67 && tempo <= 76)
            tempoNameFlag = 5;
        else if (tempo >= 77 && tempo <= 108)
            tempoNameFlag = 6;
        else if (tempo >= 109 && tempo <= 120)
            tempoNameFlag = 7;
        else if (tempo >= 121 && tempo <= 168)
            tempoNameFlag = 8;
        else if (tempo >= 169 && tempo <= 200)
            tempoNameFlag = 9;
        else if (tempo > 200)
            tempoNameFlag = 10;
        // Flag n shows tempoNames[n - 1].
        switch (tempoNameFlag)
        {
            case 1:
                tempoNameTxt.text = tempoNames[0];
                break;
            case 2:
                tempoNameTxt.text = tempoNames[1];
                break;
            case 3:
                tempoNameTxt.text = tempoNames[2];
                break;
            case 4:
                tempoNameTxt.text = tempoNames[3];
                break;
            case 5:
                tempoNameTxt.text = tempoNames[4];
                break;
            case 6:
                tempoNameTxt.text = tempoNames[5];
                break;
            case 7:
                tempoNameTxt.text = tempoNames[6];
                break;
            case 8:
                tempoNameTxt.text = tempoNames[7];
                break;
            case 9:
                tempoNameTxt.text = tempoNames[8];
                break;
            case 10:
                tempoNameTxt.text = tempoNames[9];
                break;	
        }
    }

    /// <summary>
    /// Klasa odpowiadająca za zmianę głośności gdy slider z głośnoscią jest przesuwany.
    /// </summary>
    public void SliderVolumeChange()
    {
        // Applies the volume to all eight metronome sources, then persists it.
        for (i = 0; i < audioTab.Length; i++)
        {
            audioManager.GetAudioSource(audioTab[i]).volume = sliderVolume.value;
        }
        settings.metronomeVolume = sliderVolume.value;
        MetronomeManagerScript.Instance.SaveSettings();
    } 
    /// <summary>
    /// Klasa odpowiadająca za zamknięcie obiektu close na Metronomie.
    /// </summary>
    /// <param name="sender">Obiekt.</param>
    /// <param name="e">Argument.</param> 
    public void CloseClick(object sender, System.EventArgs e)
    {
        // Only a button named "close" closes the panel.
        UIBaseButton button = sender as UIBaseButton;
        switch (button.name)
        {
            case "close":
                MetronomHide();
                MetronomeManagerScript.Instance.SaveSettings();
                break;
        }
    }

    #endregion Metronome logic

    #region Metronome

    private void Awake()
    {
        // Hides the icon at zero scale until the open and close animations grow it.
        metronome = GetComponentInParent<Metronome>();
        metronome.metronomOFF.localScale = new Vector3(0, 0, -1);
        //
        changeM0CheckBox = transform.Find("MeterPlay_Side/ChangeMusic/changeMusic0").GetComponent<UIBaseButton>();
        changeM1CheckBox = transform.Find("MeterPlay_Side/ChangeMusic/changeMusic1").GetComponent<UIBaseButton>();
        changeM2CheckBox = transform.Find("MeterPlay_Side/ChangeMusic/changeMusic2").GetComponent<UIBaseButton>();
        playStopCheckBox = transform.Find("MeterPlay_Side/play").GetComponent<UIBaseButton>();
        tempoTxt = transform.Find("TapVolume_Side/SliderTempo/tempoValue_txt").GetComponent<Text>();
        metrumUpTxt = transform.Find("MeterPlay_Side/Meter/frame_metrumUp/metrumUp_txt").GetComponent<Text>();
        metrumDownTxt = transform.Find("MeterPlay_Side/Meter/frame_metrumDown/metrumDown_txt").GetComponent<Text>();
        tempoNameTxt = transform.Find("TapVolume_Side/tempoName_Txt").GetComponent<Text>();
        metrum5Txt = transform.Find("MeterPlay_Side/Meter/metrum5_txt").GetComponent<Text>();
        sliderVolume = transform.Find("TapVolume_Side/SliderVolume").GetComponent<Slider>();
        sliderTempo = transform.Find("TapVolume_Side/SliderTempo").GetComponent<Slider>();
        arrowDown = transform.Find("MeterPlay_Side/Meter/arrow_down_metrumDown");
        arrowUp = transform.Find("MeterPlay_Side/Meter/arrow_up_metrumDown");

        // The sound groups load once per run because soundsLoaded is static.
        audioManager = AudioManager.Instance;
        //Sounds
        if (soundsLoaded == false)
        {
            soundsLoaded = true;
            audioManager.LoadAudioSourceGroup(AudioSoundsGroupNames.MetronomSoundGroup1, false);
            audioManager.LoadAudioSourceGroup(AudioSoundsGroupNames.MetronomSoundGroup2, false);
        }
    }

    void Start()
    {
        // Must run before any handler that writes to settings.
        settings = MetronomeManagerScript.Instance.settings;

        LoadSettings();
        aktualnieGrany = soundOfMet;
        metrum5Txt.text = string.Empty;
        // settings.metronomeMetrumUp stores the MetrumSwitch index, not the beat count, so
        // LoadSettings puts the index into metrumUp for a moment and MetrumSwitch turns it into
        // beats. Example: stored 4 gives index 4 and 5 beats "(2+3)".
        metrumCounter = metrumUp;
        MetrumSwitch(metrumCounter);
        metrumUpTxt.text = metrumUp.ToString();
        metrumDownTxt.text = metrumDown.ToString();
        // Disables the arrow that points to the current lower number.
        if (metrumDown == 4)
            SetDisable(arrowDown);
        else
            SetDisable(arrowUp);
    }
    private void Update()
    {
        // Counts the beats of the current run for Play's next restart.
        if(isPlaying == true)
        additionalCounter = Mathf.RoundToInt((nextTime - startTime) / interval);
    }
    private void OnEnable()
    {
        // ButtonClicked is static, so this subscription has to be removed in OnDisable to stop a
        // disabled instance from getting clicks.
        UIBaseButton.ButtonClicked += ButtonClick;
    }
    private void OnDisable()
    {
        UIBaseButton.ButtonClicked -= ButtonClick;
        // Disabling the object also stops playback.
        StopMusic();
    }
    /// <summary>
    /// Metoda wyłączająca przycisk metronmu i zmieniajaca mu wyglad.
    /// </summary>
    /// <param name="obj">Obiekt (przycisk w metronomie, tj strzałki do podnoszenia lub opuszczenia miary)</param>
    private void SetDisable(Transform obj) 
    {
        // Blocks clicks and tints the sprite grey and half transparent.
        obj.GetComponent<UIBaseButton>().enabled = false;
        obj.GetComponent<SpriteRenderer>().color = new Color(125f/255f, 125f/255f, 125f/255f, 125f/255f);
    }
    /// <summary>
    /// Metoda włączająca przycisk metronmu i zmieniajaca mu wyglad.
    /// </summary>
    /// <param name="obj">Obiekt (przycisk w metronomie, tj strzałki do podnoszenia lub opuszczenia miary)</param>
    private void SetActive(Transform obj) 
    { 
        // Turns clicks back on and resets the sprite tint.
        obj.GetComponent<UIBaseButton>().enabled = true;
        obj.GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, 255f);
    }
    /// <summary>
    /// Metoda inicjalizujaca wartosci w metronomie na wczytane w setingsach.
    /// </summary>
    public void LoadSettings()
    {
        // Copies tempo, meter, volume and sound from settings into the fields and UI. metrumUp
        // receives the stored index here (see Start).
        tempo = settings.MetronomeTempo;
        sliderTempo.value = tempo;
        tempoTxt.text = tempo.ToString();
        metrumUp = settings.metronomeMetrumUp;
        metrumDown = settings.metronomeMetrumDown;
        sliderVolume.value = settings.metronomeVolume;
        for (i = 0; i < audioTab.Length; i++)
        {
            audioManager.GetAudioSource(audioTab[i]).volume = settings.metronomeVolume;
        }
        // Index 0 is the classic sound, 1 the cow bell, and any other value the wood sound,
        // matching SaveSoundName.
        if (settings.metronomeWhichSound == 0)
        {
            soundOfMet = SoundNames.ClassMet;
            akcentMocny = SoundNames.AkcentMClass;
            akcentSlaby = SoundNames.AkcentSClass;
            changeM0CheckBox.state = UIBaseButton.BUTTON_STATE.ENABLE;
            changeM0CheckBox.transform.localScale = new Vector3(1.3f, 1.3f, 1);
        }
        else if (settings.metronomeWhichSound == 1)
        {
            soundOfMet = SoundNames.CowBell;
            akcentMocny = SoundNames.AkcentMBell;
            akcentSlaby = SoundNames.AkcentSBell;
            changeM1CheckBox.state = UIBaseButton.BUTTON_STATE.ENABLE;
            changeM1CheckBox.transform.localScale = new Vector3(1.3f, 1.3f, 1);
        }
        else
        {
            soundOfMet = SoundNames.Wood;
            akcentMocny = SoundNames.AkcentMWood;
            akcentSlaby = SoundNames.AkcentSWood;
            changeM2CheckBox.state = UIBaseButton.BUTTON_STATE.ENABLE;
            changeM2CheckBox.transform.localScale = new Vector3(1.3f,1.3f,1);
        }
    }
    /// <summary>
    /// Funkcja grająca metronomem oraz przełącza opcje widocznych przycisków w zależności od metryki.
    /// </summary>
    public void Play()
    {
        // Restarting cancels the old Tick loop, so only one loop schedules beats.
        if (tickCoroutine != null)
            StopCoroutine(tickCoroutine);
        startTime = (float)AudioSettings.dspTime;
        nextTime = (float)AudioSettings.dspTime;
        // Seconds per beat; for example 120 BPM gives 0.5 s.
        interval = 60f / tempo;
        additionalCounter2 += additionalCounter;
        // Restarts inside the bar where the beat count says it should be.
        beatsCounter = additionalCounter2 % metrumUp;
        track = 0;
        firstTap = true;
	    // Schedules the first eight beats ahead, beat i on source i at start + i * interval.
	    // Accents: beat 0 is strong; beat 2 is weak for 4 beats or "(2+3)"; beat 3 is weak for 6
	    // beats or "(3+2)"; the rest are normal. Example "(2+3)": strong, normal, weak, normal,
	    // normal.
	    for(i = 0; i < audioTab.Length; i++)
	    {
		    if(beatsCounter == metrumUp || beatsCounter == 0)
		    {
			    aktualnieGrany = akcentMocny;
			    beatsCounter = 0;
		    }
		    else 
		    {
			    if(beatsCounter == 2)
			    {
				    if(metrumUp == 4 || metrumCounter == 4)
				    {
					    aktualnieGrany = akcentSlaby;
				    }
				    else
				    {
					    aktualnieGrany = soundOfMet;
				    }
			    }
			    else if(beatsCounter == 3)
			    {
				    if(metrumUp == 6 || metrumCounter == 5)
				    {
					    aktualnieGrany = akcentSlaby;
				    }
				    else
				    {
					    aktualnieGrany = soundOfMet;
				    }
			    }
			    else
			    {
				    aktualnieGrany = soundOfMet;
			    }
		    }
		    // Counting past metrumUp wraps back to the strong beat on the next pass.
		    audioManager.PlayScheduled(audioTab[i], (nextTime + (interval * i)), aktualnieGrany);
            beatsCounter++;
	    }
        // Moves nextTime to start + interval, so Tick's first schedule at nextTime + 7 * interval
        // lands at start + 8 * interval, the slot right after the eighth pre-scheduled beat.
        nextTime += interval;

        tickCoroutine = Tick();
        StartCoroutine(tickCoroutine);
    }
    /// <summary>
    /// Funkcja zatrzymujaca metronom i resetujaca jego wszelkie wartosci.
    /// </summary>
    public void StopMusic()
    {
        // Cancels both the beat loop and any delayed restart, then silences all eight sources.
        if (tickCoroutine != null)
            StopCoroutine(tickCoroutine);
        if (intervalPlayCoroutine != null)
            StopCoroutine(intervalPlayCoroutine);
        for (i = 0; i < audioTab.Length; i++)
        {
            audioManager.Stop(audioTab[i]);
        }
        // Puts the play button back in its normal state.
        playStopCheckBox.state = UIBaseButton.BUTTON_STATE.NORMAL;
        isPlaying = false;
        track = 0;
        clickOne = 0d;
        clickTwo = 0d;
        delay = 0d;
    }

    /// <summary>
    /// Metoda przeładowująca metronom gdy zmieniane są jakieś ustawienia.
    /// </summary>
    /// <param name="opoznienie">Jeżeli true to przeładowuje z opóźnieniem, jeżeli nie to przeładowuje od razu.</param>
    private void Reload(bool opoznienie)
    {
        // Does nothing when stopped. isPlaying is only true after Play has run, so tickCoroutine
        // is set here.
        if (isPlaying == true)
        {            
            if (intervalPlayCoroutine != null)
                StopCoroutine(intervalPlayCoroutine);
            StopCoroutine(tickCoroutine);
            for (i = 0; i < audioTab.Length; i++)
            {
                audioManager.Stop(audioTab[i]);
            }
            clickOne = 0d;
            clickTwo = 0d;
            delay = 0d;

            // With a delay, playback restarts after 0.35 s, which avoids a restart on every quick
            // click; otherwise it restarts at once.
            if (opoznienie == true)
            {
                intervalPlayCoroutine = IntervalPlay();
                StartCoroutine(intervalPlayCoroutine);
            }
            else
                Play();
        }
    }
    /// <summary>
    /// Metoda przełączająca nazwe składajacą się z iloczynu cyfr.
    /// </summary>
    /// <param name="metrum">Mnożna.</param>
    private void MetrumSwitch(int metrum)
    {
        // Index to beat count: 1 gives 2, 2 gives 3, 3 gives 4, 4 gives 5 "(2+3)", 5 gives 5
        // "(3+2)", and 6 gives 6 only over 8. Index 6 over 4, or any other value, leaves metrumUp
        // as it is.
        switch (metrum)
        {
            case 1:
                metrumUp = 2;
                metrum5Txt.text = string.Empty;
                break;
            case 2:
                metrumUp = 3;
                metrum5Txt.text = string.Empty;
                break;
            case 3:
                metrumUp = 4;
                metrum5Txt.text = string.Empty;
                break;
            case 4:
                metrumUp = 5;
                metrum5Txt.text = "(2+3)";
                break;
            case 5:
                metrumUp = 5;
                metrum5Txt.text = "(3+2)";
                break;
            case 6:
                if (metrumDown == 8)
                {
                    metrumUp = 6;
                    metrum5Txt.text = string.Empty;
                }
                break;
             
        }
    }
    /// <summary>
    /// Metoda odpowiedzialna za staewanie tempa przy pomocy TAP przycisku.
    /// </summary>
    private void TapTapButton() 
    {
	    // Each tap stamps the older of the two slots, so delay is the time since the previous tap.
	    if(whichClick == true)
	    {
		    clickTwo = AudioSettings.dspTime;
		    delay = clickTwo - clickOne;
		    whichClick = false;
	    }
	    else
	    {
		    clickOne = AudioSettings.dspTime;
		    delay = clickOne - clickTwo;
		    whichClick = true;
	    }
	
	    // The gap is stored before it is checked, so a gap over 2 s is removed by the clear below.
	    tapTab.Add(delay);
	    tapCounter++;
	
	    // A pause longer than 2 seconds starts a new tap series.
	    if(delay > 2)
	    {
		    firstTap = true;
		    tapCounter = 0;
		    tapTab.Clear();
	    }
	    else
	    {
            // Averages all kept gaps. Example: gaps of 0.5 and 0.5 average to 0.5 s, and 60 / 0.5
            // gives 120 BPM. The result is capped at 240, and the slider then clamps it to its own
            // range.
            delayFinal = 0d;
            for (i = 0; i < tapTab.Count; i++)
            {
                delayFinal += (double)tapTab[i];
            }
            delayFinal = delayFinal / tapTab.Count;
            tempo = (int)(60d / delayFinal);
            if (tempo > 240)
                tempo = 240;
            sliderTempo.value = tempo;
	    }
	    // Starts the next measurement from this tap. delayFinal is cleared so the next call
	    // averages from zero.
	    if(firstTap == true)
	    {
		    clickOne = AudioSettings.dspTime;
		    firstTap = false;
		    whichClick = true;
		    delay = delayFinal = 0d;
	    }
    }

    private void MetronomShow()
    {
        // Hides the banner while the panel is open; MetOFFShow shows it again after closing.
        Torvotor.Utils.AdMobManager.Instance.HideBanner();

        StopCoroutine(WaitForMetOFFMove());

        // After 0.5 s, WaitForMetOFFMove shrinks the icon and grows the panel, while the icon
        // glides toward the close button's position.
        StartCoroutine(WaitForMetOFFMove());
        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, metronome.closeSide.localPosition.x, metronome.closeSide.localPosition.y);
        StartCoroutine(objectSmoothDampCorountine);

        // The panel starts almost invisible at 0.01 scale, and the background is moved to z 10 and
        // made fully transparent before it fades in.
        metronome.metronomeGUI.localScale = new Vector3(0.01f, 0.01f, 1);
        metronome.backgroundCollider.transform.localPosition = new Vector3(0, 0, 10);
        metronome.backgroundSpriteRenderer.color = new Color(0, 0, 0, 0);
        StartCoroutine(BackgroundShow());
    }

    private void MetronomHide()
    {
        // Cleared first so Escape is ignored during the close animation. The tempo is stored only
        // here, when the panel closes.
        isMetronomeOpen = false;
        settings.MetronomeTempo = tempo;
        MetronomeManagerScript.Instance.SaveSettings();

        // Moves the icon to the close button's spot, so after the panel shrinks it grows back from
        // there.
        metronome.metronomOFF.localPosition = new Vector3(metronome.closeSide.localPosition.x, metronome.closeSide.localPosition.y, -1);

        // Fades the background, shrinks the panel and shrinks the close button together; CloseHide
        // then starts MetOFFShow.
        StartCoroutine(BackgroundHide());
        StartCoroutine(MetOnSettingsHide());
        StartCoroutine(CloseHide());
    }
    private IEnumerator IntervalPlay()
    {
        // The 0.35 s wait used by Reload(true).
        yield return new WaitForSeconds(0.35f);
        Play();
    }
    private IEnumerator WaitForTempoChange()
    {
        // Ends the 0.5 s window that SliderTempoChange opened.
        yield return new WaitForSeconds(0.5f);
        allowToChangeTempo = true;
    }
    /// <summary>
    /// Czeka 0.5 sekundy i sprawdza interwal, w przypadku roznicy interwal=nowe tempo
    /// +przeladowanie metronomu
    /// </summary>
    private IEnumerator TempoCheck()
    {
        yield return new WaitForSeconds(0.5f);
        // Restarts if the tempo moved during the window, so the last slider position is used.
        if (60f/tempo != interval )
        {
            interval = 60f / tempo;
            Reload(true);
        }
    }
    private IEnumerator MetOnSettingsHide()
    {
        // Shrinks the panel by 0.05 per frame until its scale drops below zero, which takes about
        // 21 frames from 1, then sets it to 0.01 so the next open starts small.
        while (metronome.metronomeGUI.localScale.x >= 0)
        {
            metronome.metronomeGUI.localScale -= vectorMove;
            yield return 0;
        }
        if (metronome.metronomeGUI.localScale.x <= 0)
        {
            StopCoroutine(MetShowCoroutine());
            metronome.metronomeGUI.localScale = new Vector3(0.01f, 0.01f, 1);
        }
    }
    private IEnumerator BackgroundShow()
    {
        // The background collider turns on at once, then its alpha grows by 0.02 per frame until
        // it passes 0.9 and is set to exactly 0.9.
        metronome.backgroundCollider.SetActive(true);
        while (metronome.backgroundSpriteRenderer.color.a <= 0.9f)
        {
            metronome.backgroundSpriteRenderer.color += new Color(0, 0, 0, 0.02f);
            yield return 0;
        }
        if (metronome.backgroundSpriteRenderer.color.a >= 0.9f)
        {
            StopCoroutine(BackgroundShow());
            metronome.backgroundSpriteRenderer.color = new Color(0, 0, 0, 0.9f);
        }
    }
    private IEnumerator BackgroundHide()
    {
        // Fades the alpha by 0.02 per frame, then sets it to 0 and turns the collider off so it
        // stops blocking touches.
        while (metronome.backgroundSpriteRenderer.color.a >= 0)
        {
            metronome.backgroundSpriteRenderer.color -= new Color(0, 0, 0, 0.02f);
            yield return 0;
        }
        if (metronome.backgroundSpriteRenderer.color.a <= 0)
        {
            StopCoroutine(BackgroundHide());
            metronome.backgroundSpriteRenderer.color = new Color(0, 0, 0, 0);
            metronome.backgroundCollider.SetActive(false);
        }
    }
    /// <summary>
    /// Coroutine odpowiedzialna za dokładne wybieranie kiedy powinien nastapic dzwiek
    /// </summary>
    private IEnumerator Tick()
    {
        // Checks every frame. Each time dspTime passes nextTime, it schedules one beat seven
        // intervals after nextTime on the next source in turn, so a source is reused only after
        // eight beats. Example at 120 BPM: each beat is scheduled about 3.5 s ahead, and a source
        // is reused after 4 s.
        while (true)
        {
            if (AudioSettings.dspTime > nextTime)
            {
                if (track == 8)
                {
                    track = 0;
                }

                // Same accent rules as the pre-scheduling loop in Play, so the beats stay in step
                // with the bar.
                if (beatsCounter == metrumUp || beatsCounter == 0)
                {
                    aktualnieGrany = akcentMocny;
                    beatsCounter = 0;
                }
                else
                {
                    if (beatsCounter == 2)
                    {
                        if (metrumUp == 4 || metrumCounter == 4)
                        {
                            aktualnieGrany = akcentSlaby;
                        }
                        else
                        {
                            aktualnieGrany = soundOfMet;
                        }
                    }
                    else if (beatsCounter == 3)
                    {
                        if (metrumUp == 6 || metrumCounter == 5)
                        {
                            aktualnieGrany = akcentSlaby;
                        }
                        else
                        {
                            aktualnieGrany = soundOfMet;
                        }
                    }
                    else
                    {
                        aktualnieGrany = soundOfMet;
                    }
                }
                
                audioManager.PlayScheduled(audioTab[track], (nextTime + 7 * interval), aktualnieGrany);

                nextTime += interval;
                track++;
                beatsCounter++;
            }
            yield return 0;
        }
    }

    private IEnumerator WaitForMetOFFMove()
    {
        // The 0.5 s wait lets the icon glide before the icon shrinks and the panel grows together.
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(MetOFFHide());
        StartCoroutine(MetShowCoroutine());

    }
    private IEnumerator MetShowCoroutine()
    {
        // Grows the panel by 0.05 per frame until it passes 1, then snaps it to exactly 1.
        while (metronome.metronomeGUI.localScale.x <= 1)
        {
            metronome.metronomeGUI.localScale += vectorMove;
            yield return 0;
        }
        if (metronome.metronomeGUI.localScale.x >= 1)
        {
            StopCoroutine(MetShowCoroutine());
            metronome.metronomeGUI.localScale = Vector3.one;
        }
    }

    private IEnumerator WaitForMetOFFHide()
    {
        // After 0.5 s, the icon glides from the close button's spot back to the saved position.
        yield return new WaitForSeconds(0.5f);        
        objectSmoothDampCorountine = metronome.CameraSmoothDampToSettingsPosition(metronome.metronomOFF.gameObject, settings.oldmetOFFposition.x, settings.oldmetOFFposition.y);
        StartCoroutine(objectSmoothDampCorountine);
    }
    private IEnumerator MetOFFHide()
    {
        // Shrinks the icon to zero, clears metOFFmove so long presses work again, hides the close
        // button and moves the icon to the saved position, then grows the close button.
        while (metronome.metronomOFF.localScale.x >= 0)
        {
            metronome.metronomOFF.localScale -= vectorMove;
            yield return 0;
        }
        if (metronome.metronomOFF.localScale.x <= 0)
        {            
            metronome.metOFFmove = false;
            metronome.metronomOFF.localScale = Vector3.zero;
            metronome.closeSide.localScale = Vector3.zero;
            metronome.metronomOFF.localPosition = settings.oldmetOFFposition;
            StopCoroutine(MetOFFHide());
            StopCoroutine(CloseShow());
            StartCoroutine(CloseShow());
        }
    }

    /// <summary>
    /// Coroutine od pokazywania obiektu close wewnatrz Metronomu.
    /// </summary>
    private IEnumerator CloseShow()
    {
        // z of -1 brings the close button forward. It grows to 1.2 * locScale, and only then is
        // the panel marked open.
        metronome.closeSide.localPosition = new Vector3(metronome.closeSide.localPosition.x, metronome.closeSide.localPosition.y, -1);
        metronome.closeSide.localScale = Vector3.zero;
        while (metronome.closeSide.localScale.x <= metronome.locScale * 1.2f)
        {
            metronome.closeSide.localScale += vectorMove;
            yield return 0;
        }
        if (metronome.closeSide.localScale.x >= metronome.locScale * 1.2f)
        {
            metronome.closeSide.localScale = new Vector3(metronome.locScale * 1.2f, metronome.locScale * 1.2f, 1);
            isMetronomeOpen = true;
            StopCoroutine(CloseShow());
        }     
    }
    /// <summary>
    /// Coroutine od chowania obiektu close wewnatrz Metronomu.
    /// </summary>
    private IEnumerator CloseHide()
    {
        // Yields before each shrink step. When the scale drops below zero, the close button goes
        // to z -120 and gets its full scale back for the next open, and the icon's scale is zeroed
        // so MetOFFShow grows it from nothing.
        metronome.metOFFmove = true;
        while (metronome.closeSide.localScale.x >= 0)
        {
            yield return 0;
            metronome.closeSide.localScale -= vectorMove;
        }
        if (metronome.closeSide.localScale.x <= 0)
        {
            metronome.closeSide.localPosition = new Vector3(metronome.closeSide.localPosition.x, metronome.closeSide.localPosition.y, -120);
            metronome.closeSide.localScale = new Vector3(metronome.locScale * 1.2f, metronome.locScale * 1.2f, 1);
            metronome.metronomOFF.localScale = Vector3.zero;
            StopCoroutine(CloseHide());
            StartCoroutine(MetOFFShow());
        }
    }

    private IEnumerator MetOFFShow()
    {
        // Only when beforemetOFFtap is still set (any long press clears it) is the saved icon
        // position rebuilt from the close button, lowered by the banner height.
        if (settings.beforemetOFFtap == true)
        {
            settings.oldmetOFFposition.x = metronome.closeSide.transform.localPosition.x;
            settings.oldmetOFFposition.y = metronome.closeSide.transform.localPosition.y - AdMobManager.Instance.GetTotalBannerHeightMainCameraUnits();
            MetronomeManagerScript.Instance.SaveSettings();
        }
        StartCoroutine(WaitForMetOFFHide());
        
        // Grows the icon to locScale and keeps metOFFmove true while it grows, then allows opening
        // again and shows the banner.
        while (metronome.metronomOFF.localScale.x <= metronome.locScale)
        {
            metronome.metOFFmove = true;
            metronome.metronomOFF.localScale += vectorMove;
            yield return 0;
        }
        if (metronome.metronomOFF.localScale.x >= metronome.locScale)
        {
            allowToMetronomeShow = true;
            StopCoroutine(MetOFFShow());
            AdMobManager.Instance.ShowBanner();
        }
    }
    private IEnumerator MeternomeMove(MetOFF_LongPressScript script)
    {
        while(true)
        {
            // The icon follows the pointer each frame. Its y is capped by GetMaxY so it stays
            // below that limit, and z is fixed at -91.
            metOFFPosition.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            metOFFPosition.y = Mathf.Min(Camera.main.ScreenToWorldPoint(Input.mousePosition).y, Torvotor.Utils.AdMobManager.Instance.GetMaxY(0.8f * metronome.locScale));
            metOFFPosition.z = -91;
            metronome.metronomOFF.position = metOFFPosition;
            yield return 0;	
        }
    }
    private IEnumerator SliderChange(DoubleTap_LongPressScript script)
    {
        while (true)
        {
            // Moves the slider once per frame while the button is held: tempo by 1 BPM and volume
            // by 0.02. At 60 frames per second, tempo changes by about 60 BPM each second.
            if (script)
            {
                switch (script.type)
                {
                    case SliderValuesTypes.tempo:
                        if (script.direction == Directions.up)
                        {
                            sliderTempo.value++;
                        }
                        else
                        {
                            sliderTempo.value--;
                        }
                        break;
                    case SliderValuesTypes.volume:
                        if (script.direction == Directions.up)
                        {
                            sliderVolume.value += 0.02f;
                        }
                        else
                        {
                            sliderVolume.value -= 0.02f; 
                        }
                        break;	
                }
            }            
            yield return 0;
        }
    }

    /// <summary>
    /// Ustawia w metronomie nazwe wybranego dźwięku.
    /// </summary>
    public void SaveSoundName()
    {
        // Maps the chosen sound to 0, 1 or 2; any sound other than the first two is saved as 2,
        // matching the wood fallback in LoadSettings.
        if (soundOfMet == SoundNames.ClassMet)
        {
            settings.metronomeWhichSound = 0;
        }
        else if (soundOfMet == SoundNames.CowBell)
        { 
            settings.metronomeWhichSound = 1;
        }
        else
        { 
            settings.metronomeWhichSound = 2; 
        }
    }

    #endregion Metronome
}
