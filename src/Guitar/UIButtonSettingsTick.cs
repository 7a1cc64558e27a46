using Torvotor.NorbeNix;
using UnityEngine;

namespace Torvotor.Guitar
{
    /// <summary>
    /// A tick of a settings panel: shows a bool setting and switches it.
    /// </summary>
    public class UIButtonSettingsTick : UIButtonState
    {
        public delegate void SettingsTickClick(object sender);

        /// <summary>
        /// Raised when a tick is clicked (Settings.UIButtonSettingsTickHandler stores the new value).
        /// </summary>
        public static new event SettingsTickClick ButtonClicked;

        public Settings.SettingsValuesNames settingsValueName;

        protected override void Start()
        {
            base.Start();
            if (GameManager.Instance.Settings.GetBoolValue(settingsValueName))
            {
                state = BUTTON_STATE.ENABLE;
            }
            else
            {
                state = BUTTON_STATE.NORMAL;
            }
        }

        /// <summary>
        /// Tells the settings, then the scene's GUI manager (e.g. the Metronome tick shows or hides the metronome).
        /// UIBaseButton.ButtonClicked is not raised: its listeners handle the other buttons.
        /// </summary>
        protected override void ButtonClick()
        {
            if (ButtonClicked != null)
            {
                ButtonClicked(this);
            }
            GUISceneManager guiSceneManager = GameManager.Instance.GuiInstance;
            if (guiSceneManager)
            {
                guiSceneManager.UIButtonTouchHandler(this);
            }
        }
    }
}
