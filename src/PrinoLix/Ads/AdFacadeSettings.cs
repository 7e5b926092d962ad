/*
 * A ScriptableObject asset wrapping AdFacade.Settings, with an editor helper that lists the
 * placement IDs from AdFacade's loaded settings.
 */
using System;
using System.Linq;
using UnityEngine;

namespace PrinoLix.Ads
{
	[CreateAssetMenu]
	public class AdFacadeSettings : SerializableWrapper<AdFacade.Settings>
	{
		private const string LOG_TAG = "[AdFacadeSettings] ";

		public const string NO_PLACEMENT_ID = "(none)";

		public static string[] GetPlacementIDsInEditor()
		{
			// The placements are known once AdFacade has loaded its settings.
			var placements = AdFacade._pSettings != null ? AdFacade._pSettings._adPlacements : new AdPlacementDefinition[0];
			// The list starts with NO_PLACEMENT_ID, so placement n sits at index n+1, and with no
			// settings loaded the list is just that entry.
			return Array.ConvertAll(placements, p => p._pPlacementID).Prepend(NO_PLACEMENT_ID).ToArray();
		}
	}
}
