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

		public string _pPlacementID
		{
			get { return null; }
		}

		public EAdType _pAdType
		{
			get { return default(EAdType); }
		}

		public bool _pPrepareOnInit
		{
			get { return default(bool); }
		}

		/// <summary>
		/// An auto-property is not serialized by Unity, so this is runtime-only and null after
		/// loading.
		/// </summary>
		public IAdSystem _pPreferredAdSystem { get; set; }

		public override string ToString()
		{
			return null;
		}
	}
}
