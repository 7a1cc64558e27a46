/*
 * Holds the current effects level as static state, cycles it on request and mirrors it into the
 * boolean SpecialEffects setting. Init reads that setting once and then re-reads it on every
 * settings change. The level reflects stored settings only after Init has run.
 */
namespace Torvotor.Guitar
{
    using UnityEngine;
    public class FxSettingsManager
    {
        public enum FxLevels { AllOn, Off, GuitarOn, GuiOn }
        public enum FxTypes { Guitar, Gui }

        /// <summary>
        /// Indexed by the FxLevels value, so its order must match the enum: AllOn 0, Off 1,
        /// GuitarOn 2, GuiOn 3.
        /// </summary>
        private static string[] levelStrings = new string[] { "All Enabled", "Off", "Guitar On", "Gui On" };

        private static FxLevels fxLevel = FxLevels.AllOn;
        public static FxLevels FxLevel
        {
            get { return fxLevel; }
        }

        public static void Init()
        {
            SetLevel(GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.SpecialEffects));
            Settings.OnSettingsChange += Settings_OnSettingsChange;
        }
        public static string GetFxLevelString()
        {
            return levelStrings[(int)FxLevel];
        }

        /// <summary>
        /// Cycles AllOn, Off, GuitarOn, GuiOn and back to AllOn, then stores only whether the new
        /// level is something other than Off.
        /// </summary>
        public static void ChangeLevel()
        {
            if (fxLevel == FxLevels.GuiOn)
            {
                fxLevel = FxLevels.AllOn;
            }
            else
            {
                fxLevel += 1;
            }
            GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.SpecialEffects, FxLevel != FxLevels.Off);
        }
        private static void Settings_OnSettingsChange()
        {
            SetLevel(GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.SpecialEffects));
        }

        /// <summary>
        /// Only on/off is stored, so true keeps a current GuitarOn or GuiOn and turns Off into
        /// AllOn, while false forces Off. After a fresh start, a stored true therefore yields
        /// AllOn.
        /// </summary>
        private static void SetLevel(bool enabled)
        {
            if (enabled)
            {
                if (fxLevel == FxLevels.Off)
                {
                    fxLevel = FxLevels.AllOn;
                }
            }
            else
            {
                fxLevel = FxLevels.Off;
            }
        }
    }
}
