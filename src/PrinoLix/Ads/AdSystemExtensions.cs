using UnityEngine;

namespace PrinoLix.Ads
{
	/// <summary>
	/// Extension methods, so any IAdSystem can be queried per placement definition.
	/// </summary>
	public static class AdSystemExtensions
	{
		public static bool IsAdReady(this IAdSystem adSystem, AdPlacementDefinition placementDef)
		{
			return adSystem.GetAdState(placementDef).IsReady();
		}

		public static bool IsAdShowing(this IAdSystem adSystem, AdPlacementDefinition placementDef)
		{
			return adSystem.GetAdState(placementDef) == EAdState.SHOWING;
		}
	}
}
