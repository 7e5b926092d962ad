using UnityEngine;

namespace PrinoLix.Ads
{
	/// <summary>
	/// CreateAssetMenu lets this settings asset be created from Unity's Assets menu.
	/// </summary>
	[CreateAssetMenu]
	public class AdFacadeSettings : SerializableWrapper<AdFacade.Settings>
	{
		private const string LOG_TAG = "[AdFacadeSettings] ";

		public const string NO_PLACEMENT_ID = "(none)";

		public static string[] GetPlacementIDsInEditor()
		{
			return null;
		}
	}
}
