/*
 * Slide-in settings panel kept as a single lazily created instance: the first Instance access
 * loads a mode-specific prefab, and the clone's Awake hides it. Show and Close only set a target
 * margin and start the Move coroutine when none is running, so a call during a slide just turns
 * that slide around. Closing also shows the ad banner again and saves the tempo slider value.
 */
namespace Torvotor.Guitar
{
    using System.Collections;
    using Torvotor.Utils;
    using UnityEngine.UI;
    using UnityEngine;

    public class SettingsPanel : MonoBehaviour, IPopUpInterface
    {
        #region Members
        private const float inMargin = -0.01f;
        private const float width = 7f;
        private const float initCameraSize = 4.05f;
        private float smoothTime = 0.2f;
        private float velocity;
        private bool moving;
        private ScreenRelativePosition screenRelativePosition;
        private float targetMargin;
        private float outMargin;
        private static SettingsPanel instance;
        #endregion
        #region Properties
        public static SettingsPanel Instance
        {
            get
            {
                // Unity's null check also catches a destroyed instance. Every scene except the
                // solo one uses the chord prefab. Instantiate runs the clone's Awake, which
                // already stores the clone in instance and deactivates it.
                if (!instance)
                {
                    if (GameManager.Instance.CurrentScene == GameManager.Scenes.SoloModeScene)
                    {
                        instance = Resources.Load<SettingsPanel>("UI/SoloModeSettingsPanel");
                    }
                    else
                    {
                        instance = Resources.Load<SettingsPanel>("UI/ChordModeSettingsPanel");
                    }
                    instance = Instantiate(instance);
                }
                return instance;
            }
        }
        #endregion
        #region Methods
        private void Awake()
        {
            instance = this;
            screenRelativePosition = GetComponent<ScreenRelativePosition>();
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            instance = null;
        }

  
        private void OnEnable()
        {
            // On each enable the panel scales with the camera relative to size 4.05 and parks just
            // off-screen; for example, size 8.1 gives scale 2 and outMargin -14.
            float newScale = Camera.main.orthographicSize / initCameraSize;
            transform.localScale = new Vector3(newScale, newScale, 1);
            outMargin = -width * newScale;
            screenRelativePosition.verticalMargin = outMargin;
        }

        public void Show()
        {
            AdMobManager.Instance.HideBanner();
            targetMargin = inMargin;
            // If a close slide is running, only the target changes. The same coroutine slides back
            // in and leaves the panel active, because the target is no longer outMargin.
            if (!moving)
            {
                gameObject.SetActive(true);
                StartCoroutine(Move());
            }
        }

        public void Close()
        {
            if (isActiveAndEnabled)
            {
                AdMobManager.Instance.ShowBanner();
                targetMargin = outMargin;
                if (!moving)
                {
                    StartCoroutine(Move());
                }
                SaveSettings();
            }
        }

        private void SaveSettings()
        {
                GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.Tempo,
                transform.FindChild("Tempo/TempoSlider/Slider").GetComponent<SliderSettings>().GetSliderValue());
            GameManager.Instance.SaveSettings();
        }

        IEnumerator Move()
        {
            moving = true;
            // SmoothDamp carries velocity between frames and between calls, and the loop stops
            // once the margin is within 0.01 of the target rather than exactly on it.
            while (Mathf.Abs(targetMargin - screenRelativePosition.verticalMargin) > 0.01f)
            {
                screenRelativePosition.verticalMargin = Mathf.SmoothDamp(screenRelativePosition.verticalMargin, targetMargin, ref velocity, smoothTime);
                yield return 0;
            }
            if (targetMargin == outMargin)
            {
                // The code after SetActive(false) still runs in this step, so moving is reset
                // before the coroutine ends.
                gameObject.SetActive(false);
            }
            moving = false;
        }

        public void ShowHide()
        {
            if (isActiveAndEnabled)
            {
                Close();
            }
            else
            {
                Show();
            }
        }

        public void Hide()
        {
            if (isActiveAndEnabled)
            {
                Close();
            }
        }

        public void ButtonTextClick(string name)
        {

        }
        #endregion
    }
}
