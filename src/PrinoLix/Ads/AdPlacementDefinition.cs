using System;
using UnityEngine;

namespace PrinoLix.Ads
{
	/// <summary>
	/// Serializable, so Unity stores these fields inline in whatever asset or component holds a
	/// definition.
	/// </summary>
	[Serializable]
	public class AdPlacementDefinition
	{
		private const string LOG_TAG = "[AdPlacementDefinition] ";

		[SerializeField]
		private string _placementID;

		[SerializeField]
		private EAdType _adType;

		[SerializeField]
		private bool _prepareOnInit;

		/// <summary>
		/// Read by AdFacade: a shared placement is left out of the lookup by ID; the supported ad
		/// types decide which systems may serve it; mediation picks the matching search methods.
		/// </summary>
		public bool _isShared;

		public EAdType[] _supportedAdTypes;

		public bool _useMediation;

		public string _pPlacementID
		{
			get { return _placementID; }
		}

		public EAdType _pAdType
		{
			get { return _adType; }
		}

		/// <summary> The placement ID and ad type by the names AdFacade reads them with. </summary>
		public string _ID
		{
			get { return _placementID; }
		}

		public EAdType _type
		{
			get { return _adType; }
		}

		public bool _pPrepareOnInit
		{
			get { return _prepareOnInit; }
		}

		/// <summary>
		/// An auto-property is not serialized by Unity, so this is runtime-only and null after
		/// loading.
		/// </summary>
		public IAdSystem _pPreferredAdSystem { get; set; }

		public override string ToString()
		{
			return "(" + _placementID + ", " + _adType + ")";
		}
	}
}
