using System;
using UnityEngine;

namespace PrinoLix.Ads
{
	public static class AdType
	{
		/// <summary>
		/// Cached once, like AdState.AD_STATES; the elements must not be changed.
		/// </summary>
		public static readonly EAdType[] AD_TYPES = (EAdType[])Enum.GetValues(typeof(EAdType));

		public static bool IsFullscreen(this EAdType type)
		{
			return type == EAdType.INTERSTITIAL || type == EAdType.REWARD_VIDEO || type == EAdType.OFFERWALL;
		}
	}
}
