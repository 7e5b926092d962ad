using System;
using System.Collections.Generic;
using System.Linq;
using PrinoLix.Ads;

/// <summary>
/// The game's constants, by area.
/// </summary>
public static class K
{
	public static class Ads
	{
		/// <summary>
		/// Days a stored user age stays valid.
		/// </summary>
		public const int UA_STORAGE_EXPIRE_IN_DAYS = 30;

		/// <summary>
		/// Seconds a load may take before it counts as timed out, and the least gap between
		/// retries of a failed or timed-out load.
		/// </summary>
		public const float MAX_LOAD_TIME_SECS = 30f;
		public const float MIN_LOAD_RETRY_GAPS_SECS = 10f;

		/// <summary>
		/// Per market, the ages below which a player counts as that age for personalised-ad consent.
		/// </summary>
		public static readonly Dictionary<EMarket, int[]> PERSONALISED_AD_CONSENT_AGES = new Dictionary<EMarket, int[]>
		{
			{ EMarket.US, new[] { 13 } },
			{ EMarket.ROW, new[] { 16 } }
		};

		/// <summary>
		/// One way of finding the system for a placement: the systems to look in (main or active),
		/// whether it is for mediated placements (null: both), and the placement ID a system serves.
		/// </summary>
		public class AdSystemSearchMethod
		{
			public bool? _useMediation;
			public bool _isMain;
			public Func<IAdSystem, string> _idMethod;
		}

		/// <summary>
		/// Per ad type: a main system that supports the type serves the placement named after it.
		/// </summary>
		public static readonly Dictionary<EAdType, AdSystemSearchMethod[]> SEARCH_LIST_BY_TYPE = AdType.AD_TYPES.ToDictionary(type => type, type => new[]
		{
			new AdSystemSearchMethod { _isMain = true, _idMethod = adSystem => adSystem.IsAdTypeSupported(type) ? type.ToString() : string.Empty }
		});
	}
}

/// <summary>
/// The markets whose rules on ad consent differ: the US and the rest of the world.
/// </summary>
public enum EMarket
{
	US,
	ROW
}
