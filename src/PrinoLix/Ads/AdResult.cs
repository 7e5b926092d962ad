/*
 * Extension checks on EAdResult that rely on the enum's ordering: NULL splits errors (below) from
 * successes (above).
 */
using UnityEngine;

namespace PrinoLix.Ads
{
	public static class AdResult
	{
		public static bool IsOk(this EAdResult result)
		{
			return result > EAdResult.NULL;
		}

		public static bool IsError(this EAdResult result)
		{
			return result < EAdResult.NULL;
		}

		public static bool WasAdShown(this EAdResult result)
		{
			// Every value from OK_SKIPPED upward counts as shown.
			return result >= EAdResult.OK_SKIPPED;
		}

		public static bool WasAdBlocked(this EAdResult result)
		{
			return result == EAdResult.OK_BLOCKED;
		}

		public static bool WasAdClicked(this EAdResult result)
		{
			return result == EAdResult.OK_CLICKED;
		}

		public static bool ShouldReward(this EAdResult result, bool shouldRewardAdNotReady)
		{
			// ERROR_NO_AD earns a reward only when the caller opts in through
			// shouldRewardAdNotReady.
			return result >= EAdResult.OK_COMPLETED || (shouldRewardAdNotReady && result == EAdResult.ERROR_NO_AD);
		}
	}
}
