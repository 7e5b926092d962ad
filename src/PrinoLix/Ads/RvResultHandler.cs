using System;
using UnityEngine;

namespace PrinoLix.Ads
{
	public class RvResultHandler
	{
		private const string LOG_TAG = "[RvResultHandler] ";

		/// <summary>
		/// Default wait, in the same unit as Update's dt, before the fallback continue. 1f is one
		/// second when dt is in seconds.
		/// </summary>
		private const float FALLBACK_ON_CONTINUE_TIME_DEFAULT = 1f;

		private float _fallbackOnContinueTime;

		private bool _isPausingForAd;

		private bool _isWaitingForOnContinue;

		private bool _giveRewardOnClose;

		private bool _isDelayingOnContinue;

		private float _waitingForOnContinueTimer;

		public DAdResultCallback _OnContinue;

		public Action _OnMissingOnContinue;

		/// <summary>
		/// dt must be the elapsed time since the last call, in the unit of _fallbackOnContinueTime.
		/// </summary>
		public void Update(float dt)
		{
		}

		public void OnApplicationPause(bool pause)
		{
		}

		public bool PreShowRewardVideo()
		{
			return default(bool);
		}

		public void OnRewardVideoClosed()
		{
		}

		public void OnRewardVideoComplete()
		{
		}

		private void CheckHandleMissingOnContinue()
		{
		}

		private void Continue(EAdResult result)
		{
		}
	}
}
