// Stand-in for the maker's AdMob wrapper (the ad network, AdMob, is not rebuilt): no ad is ever loaded,
// so the banner has no height and showing or hiding it changes nothing on screen.
using UnityEngine;

namespace Torvotor.Utils
{
    public class AdMobManager : AdsBase
    {
        private static AdMobManager instance;
        public static AdMobManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AdMobManager();
                }
                return instance;
            }
        }

        public void HideBanner()
        {
            // no banner is loaded
        }

        public void ShowBanner()
        {
            // no banner is loaded
        }

        /// <summary>
        /// The banner's height in the main camera's world units: no banner is loaded, so 0.
        /// </summary>
        public float GetTotalBannerHeightMainCameraUnits()
        {
            return 0f;
        }

        /// <summary>
        /// The highest y the game's objects may take: the top of the main camera's view, less the banner and the margin.
        /// </summary>
        public float GetMaxY(float margin)
        {
            Camera camera = Camera.main;
            return camera.transform.position.y + camera.orthographicSize - GetTotalBannerHeightMainCameraUnits() - margin;
        }
    }
}
