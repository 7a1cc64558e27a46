/*
 * Sizes the orthographic camera so the visible width equals the background width plus the ad
 * banner height, then shifts the camera up by the banner height and right by half of it.
 */
using UnityEngine;
using Torvotor.Utils;

namespace Torvotor.Guitar{
	public class ChordModeCamera : MonoBehaviour {

		public const float backgroundWidth = 20.48f;
		public const float backgroundHeight = 15.36f;
		Camera cameraMain;

		Vector3 initPosition = new Vector3(0,-2.2f, -100);

		void Start () {
			cameraMain = GetComponent<Camera>();
			float aspect = cameraMain.aspect;
			float bannerHeight = AdMobManager.Instance.GetTotalBannerHeightMainCameraUnits();
			// Half-height times aspect gives half the width. With aspect 2 and banner 1: size =
			// (10.24 + 0.5) / 2 = 5.37, so the visible width is 21.48.
			cameraMain.orthographicSize = ((backgroundWidth/2)+(bannerHeight/2))/aspect;
			transform.position = initPosition + Vector3.up * bannerHeight + Vector3.right * bannerHeight/2;
		}
	}
}
