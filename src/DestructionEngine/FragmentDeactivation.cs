/*
 * Serializable settings for when and how a fragment is deactivated. Clone copies all three fields
 * into a new, independent instance.
 */
using System;
using UnityEngine;

namespace DestructionEngine
{
	[Serializable]
	public class FragmentDeactivation
	{
		public FragmentDeactivation Clone()
		{
			return new FragmentDeactivation
			{
				_deactivateOptions = _deactivateOptions,
				_deactivateTimeout = _deactivateTimeout,
				_fadeoutOptions = _fadeoutOptions
			};
		}

		public EDeactivateOptions _deactivateOptions;
		public float _deactivateTimeout;
		public EFadeoutOptions _fadeoutOptions;
	}
}
