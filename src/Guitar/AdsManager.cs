/*
 * Exposes one shared ad provider, fetching AdMobManager.Instance whenever nothing is cached yet
 * and reusing the cached value afterwards.
 */
using UnityEngine;
using Torvotor.Utils;

namespace Torvotor.Guitar
{
	public class AdsManager
	{
		private static AdsBase currentAds;
		public static AdsBase CurrentAds
		{
			get
			{
				if (currentAds == null)
				{
					currentAds = AdMobManager.Instance;
				}

				return currentAds;
			}
		}
	}
}
