/*
 * Builds the more-apps screen and routes its button clicks. Awake instantiates the prefab named by
 * AndroidPath from Resources. While enabled, the manager listens to the static button-click and
 * escape events. A click is dispatched on the sender's GameObject name: the back button and escape
 * both return to the last opened mode scene through GameManager, and each app name opens a store
 * link. Every click except the back button is then reported to analytics.
 */
#pragma warning disable 0108
using UnityEngine;
using System;
using Torvotor.Utils;

namespace Torvotor.Guitar
{
    /// <summary>
    /// Instantiates the whole More apps gui
    /// </summary>
    public class MoreAppsGUIManager : MonoBehaviour
    {

        /// <summary>
        /// Resources names of the per-platform GUI prefabs; Awake loads only AndroidPath, whatever
        /// the platform.
        /// </summary>
        public const string AndroidPath = "MoreAppsGUIAndroid";
        public const string IOSPath = "MoreAppsGUIIOS";
        public const string WPPath = "MoreAppsGUIWP";

        #region  Store links for GTORVOTOR apps
				public const string LINK_DINO_THE_BEAST = "market://details?id=pl.torvotor.dinothebeast";
				public const string LINK_BEST_METRONOME = "market://details?id=com.torvotor.metronomedemo";
				public const string LINK_BEST_PIANO = "market://details?id=com.torvotor.piano";
				public const string LINK_PIANO_LESSONS_HITS = "market://details?id=pl.torvotor.pianolessons";
        public const string ELECTRIC_GUITAR_PRO = "market://details?id=pl.torvotor.electricguitarpro";
        public const string CLASSIC_GUITAR = "market://details?id=pl.torvotor.classicguitar";
        public const string LINK_LION = "market://details?id=pl.torvotor.lion";
        #endregion

        #region Awake
        // Use this for initialization
        public void Awake()
				{
						Instantiate(Resources.Load<GameObject>(AndroidPath));
				}
        #endregion

        public void UIButtonTouchHandler(object sender, EventArgs eventArgs)
				{
            // The sender must be a UIBaseButton, because its name is read without a null check.
            // Names not listed below fall through with no action.
            var buttonSender = sender as Torvotor.NorbeNix.UIBaseButton;
            switch (buttonSender.name)
						{
            case "UIBackButton":
                GameManager.Instance.LoadLastOpenModeScene(true);
                break;
						case "dino": 
							GameManager.Instance.OpenURL(LINK_DINO_THE_BEAST);
							break;
						case "best_metronome": 
							GameManager.Instance.OpenURL(LINK_BEST_METRONOME);
							break;
						case "best_piano": 
							GameManager.Instance.OpenURL(LINK_BEST_PIANO);
							break;
						case "piano_lessons_hits": 
							GameManager.Instance.OpenURL(LINK_PIANO_LESSONS_HITS);
							break;
            case "electric_guitar_pro": 
                GameManager.Instance.OpenURL(ELECTRIC_GUITAR_PRO);
              break;
            case "classic_guitar": 
                GameManager.Instance.OpenURL(CLASSIC_GUITAR);
              break;
            case "lion": 
                GameManager.Instance.OpenURL(LINK_LION);
              break;
						}
            // Unmatched names are logged too, with the button name as the event value under
            // OtherApp.
            if (buttonSender.name != "UIBackButton")
            {
                AnalitycsManager.Instance.LogEvent(AnalitycsManager.CustomEvents.OtherApp, buttonSender.name);
            }
				}

				#region OS Driven stores link acces;
				#region Windows
				/// <summary>
				/// Windows store link of the dino app.
				/// </summary>
				/// <returns>The link dino.</returns>
				private string WindowsLinkDino()
				{
					// Desktop and x86/x64 Metro players get the first URL form; ARM Metro, WP8 and
					// every other platform get the second.
					switch (Application.platform)
					{
					case RuntimePlatform.MetroPlayerX86:
					case RuntimePlatform.MetroPlayerX64:
					case RuntimePlatform.WindowsPlayer:
						return "http://apps.microsoft.com/windows/app/00000000-0000-0000-0000-000000000000";
					case RuntimePlatform.MetroPlayerARM:
						return "http://windowsphone.com/s?appid=00000000-0000-0000-0000-000000000000";
					case RuntimePlatform.WP8Player:
						return "http://windowsphone.com/s?appid=00000000-0000-0000-0000-000000000000";
					}
					return "http://windowsphone.com/s?appid=00000000-0000-0000-0000-000000000000";
				}
				#endregion
				#endregion;

        #region MonoBehaviour
        void OnEnable()
        {
            // Both events are static, so removing the handlers in OnDisable stops a disabled or
            // destroyed manager from still being called.
            Torvotor.NorbeNix.UIBaseButton.ButtonClicked += UIButtonTouchHandler;
            Torvotor.NorbeNix.UIEscapeAction.OnEscape += Escape;
        }

        void OnDisable()
        {
            Torvotor.NorbeNix.UIBaseButton.ButtonClicked -= UIButtonTouchHandler;
            Torvotor.NorbeNix.UIEscapeAction.OnEscape -= Escape;
        }

        /// <summary>
        /// Same effect as the back button, but no analytics event is sent.
        /// </summary>
        void Escape()
        {
            GameManager.Instance.LoadLastOpenModeScene(true);
        }
        #endregion
    }
}
