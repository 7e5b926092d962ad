using UnityEngine;

namespace PrinoLix.Ads
{
	/// <summary>
	/// Extension methods on EAdResult, so callers write result.IsOk() rather than comparing enum
	/// values.
	/// </summary>
	public static class AdResult
	{
		public static bool IsOk(this EAdResult result)
		{
			return default(bool);
		}

		public static bool IsError(this EAdResult result)
		{
			return default(bool);
		}

		public static bool WasAdShown(this EAdResult result)
		{
			return default(bool);
		}

		public static bool WasAdBlocked(this EAdResult result)
		{
			return default(bool);
		}

		public static bool WasAdClicked(this EAdResult result)
		{
			return default(bool);
		}

		public static bool ShouldReward(this EAdResult result, bool shouldRewardAdNotReady)
		{
			return default(bool);
		}
	}
}
