/*
 * Settings entry that cycles the effects level each time its ReleaseGesture fires and shows the
 * localized title followed by the level name, such as "title: Off". Awake fetches the gesture
 * before OnEnable subscribes to it. Start loads the title and finds the child Text, both of which
 * ReloadText needs.
 */
namespace Torvotor.Guitar
{
    using Torvotor.Utils.Localization;
    using System;
    using TouchScript.Gestures;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(ReleaseGesture))]
    public class FxTextSettings : MonoBehaviour
    {
        public Torvotor.Utils.Localization.LocalizedString title;

        private ReleaseGesture releaseGesture;

        private Text text;

        public void Awake()
        {
            releaseGesture = GetComponent<ReleaseGesture>();
        }

        public void Start()
        {
            title.Load();
            text = GetComponentInChildren<Text>();
            ReloadText();
        }

        public void OnEnable()
        {
            releaseGesture.Released += ReleaseListener;
        }
        public void OnDisable()
        {
            releaseGesture.Released -= ReleaseListener;
        }

        private void ReloadText()
        {
            text.text = title.Text + ": " + FxSettingsManager.GetFxLevelString();
        }
        private void ReleaseListener(object sender, EventArgs e)
        {
            FxSettingsManager.ChangeLevel();
            ReloadText();
        }
    }
}
