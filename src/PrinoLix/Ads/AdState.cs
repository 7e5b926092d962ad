/*
 * Helpers over EAdState: a cached array of all its values and a ready check.
 */
using System;
using UnityEngine;

namespace PrinoLix.Ads
{
	public static class AdState
	{
		public static readonly EAdState[] AD_STATES = (EAdState[])Enum.GetValues(typeof(EAdState));

		public static bool IsReady(this EAdState adState)
		{
			return adState == EAdState.READY;
		}
	}
}
