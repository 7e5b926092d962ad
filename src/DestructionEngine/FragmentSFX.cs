/*
 * Serializable sound and particle settings for fragments. Clone returns a field-by-field copy that
 * shares the same emitter prefab reference.
 */
using System;
using UnityEngine;

namespace DestructionEngine
{
	[Serializable]
	public class FragmentSFX
	{
		public FragmentSFX Clone()
		{
			return new FragmentSFX
			{
				_fragmentEmitter = _fragmentEmitter,
				_chanceToPlay = _chanceToPlay,
				_playOnlyOnce = _playOnlyOnce,
				_mixMultipleSounds = _mixMultipleSounds,
				_emitersMax = _emitersMax,
				_particleTimeout = _particleTimeout
			};
		}

		public GameObject _fragmentEmitter;

		public int _chanceToPlay;

		public bool _playOnlyOnce;

		public bool _mixMultipleSounds;

		public int _emitersMax;

		public float _particleTimeout;
	}
}
