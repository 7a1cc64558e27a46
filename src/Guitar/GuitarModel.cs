/*
 * Holds the guitar's tunable layout values and link constants, and derives the x position of every
 * fret from them on first request; Awake loads the localized guitar name.
 */
using UnityEngine;
using Torvotor.Utils.Localization;

namespace Torvotor.Guitar
{
    //Class to contain all configurable values of the guitar
    public class GuitarModel : MonoBehaviour
    {
        public enum GuitarModes { SoloMode, ChordMode }
        /// <summary>
        /// In FretsScreenPositionsX each fret is this fraction of the length of the one before it.
        /// </summary>
        public const float fretDistanceRatio = 0.94393057f;
        public int fretsCount = 24;										// fretsCount
        public float fretsLength = 55.84f;								// fret length
        public float firstFretLength = 4.18f;							// first fret length
        public float nutPositionX = -28.93f;							// nut position
        public const float emptyStringAreaWidth = 2f;

        public StringEffect stringEffect;
        public FretNameInfo fretNameInfo;
        public UIMessage messageInfo;
        public float soloModeNormalUIHeight = 0.14f;
        public float soloModeSmallGuitarHeight = 0.095f;

        public const string LINK_TORVOTOR_WEB = "http://vendor.example/";
        public const string LINK_TORVOTOR_FACEBOOK = "https://www.facebook.com/VENDOR_PAGE";

        public const string RATE_US_ANDROID = "market://details?id=APP_PACKAGE_ID";
        public const string RATE_US_IOS = "https://itunes.apple.com/us/app/APP_NAME/idAPP_STORE_ID?ls=1&mt=8";

        private float[] fretsScreenPositionsX;
        /// <summary>
        /// Computed once on first read and cached, so later changes to fretsCount, nutPositionX or
        /// firstFretLength are not reflected. Entry i is the nut plus the first i + 1 fret lengths,
        /// a geometric sum: i = 0 gives -28.93 + 4.18 = -24.75, and i = 1 adds 4.18 * 0.94393 ≈
        /// 3.95 to reach about -20.80.
        /// </summary>
        public float[] FretsScreenPositionsX
        {
            get { 
                if (fretsScreenPositionsX == null)
                {
                    // Assigned before the loop, so the property read in the loop condition returns
                    // this array instead of recursing.
                    fretsScreenPositionsX = new float[fretsCount];
                    for (int i = 0; i < FretsScreenPositionsX.Length; i++)
                    {
                        fretsScreenPositionsX[i] = nutPositionX + firstFretLength
                        * (1f - Mathf.Pow(fretDistanceRatio, i + 1)) / (1f - fretDistanceRatio);
                    }
                }
                return fretsScreenPositionsX; 
            }
        }

        public LocalizedString guitarName;

        public static string RateUsLink()
        {
            return RATE_US_ANDROID;
        }

        private void Awake()
        {
            guitarName.Load();
        }
    }
}
