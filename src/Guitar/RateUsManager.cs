/*
 * Decides once per launch whether to show the rate-us popup and stores the user's answer in
 * Settings. CheckShowPopUp reads the saved state only on its first call and instantiates the popup
 * prefab on qualifying launches. Click persists the chosen state and, for RateDone, also opens the
 * rating link and logs an analytics event.
 */
using UnityEngine;
using Torvotor.Utils;

namespace Torvotor.Guitar
{
	public class RateUsManager 
	{
        /// <summary>
        /// Available popup states
        /// </summary>
        public enum PopUpStates {
            NotShowed,
            DontShowAgain,
            ShowAgain,
            RateDone
        }

        /// <summary>
        /// Cached saved state, loaded by the first CheckShowPopUp.
        /// </summary>
        private static PopUpStates currentState = PopUpStates.NotShowed;

        /// <summary>
        /// Static, so later calls in the same process return false without rereading settings.
        /// </summary>
        private static bool isChecked;

		private const string PREFAB_PATH = "RateUsPopUp";

		/// <summary>
		/// NotShowed is not stored.
		/// </summary>
		public static void Click(PopUpStates clickState)
		{
			switch(clickState) {
			case PopUpStates.DontShowAgain:
					Settings.Instance.SetValue(Settings.SettingsValuesNames.RateUSPopUpStates, (int)PopUpStates.DontShowAgain);
					break;
				case PopUpStates.ShowAgain:
					Settings.Instance.SetValue(Settings.SettingsValuesNames.RateUSPopUpStates, (int)PopUpStates.ShowAgain);
					break;
				case PopUpStates.RateDone:
					Settings.Instance.SetValue(Settings.SettingsValuesNames.RateUSPopUpStates, (int)PopUpStates.RateDone);
				GameManager.Instance.OpenURL(GuitarModel.RateUsLink());
                    AnalitycsManager.Instance.LogEvent(AnalitycsManager.CustomEvents.RateUs, GuitarModel.RateUsLink());
					break;
			}

		}	

		public static bool CheckShowPopUp()
        {
            if (!isChecked)
            {
                currentState = (PopUpStates)Settings.Instance.GetIntValue(Settings.SettingsValuesNames.RateUSPopUpStates);
                isChecked = true;
                if (currentState == PopUpStates.NotShowed || currentState == PopUpStates.ShowAgain) {
                    int launchCounter = GameManager.Instance.Settings.GetIntValue(Settings.SettingsValuesNames.LaunchCounter);
                    // Shows on launch 2 and on every multiple of 5 (5, 10, 15), as well as on a
                    // counter of 0.
                    if (launchCounter == 2 || (launchCounter % 5) == 0) {
						Show();
                        return true;
					}
				}
			}
            return false;
        }

		static void Show()
		{
			// Loads the prefab from Resources by its RateUsPopUp component and instantiates a
			// copy.
			GameObject.Instantiate(Resources.Load<RateUsPopUp>(PREFAB_PATH));		
		}
	}
}
