/*
 * Settles the result of one reward video show when the SDK's closed and completed events may
 * arrive in either order. PreShowRewardVideo opens a wait; completed then closed, or closed then
 * completed, continues with OK_COMPLETED. A close without completion starts the timer in Update,
 * which continues with OK_SKIPPED once the fallback time passes; Continue reports through
 * _OnContinue once per show.
 */
using System;
using UnityEngine;

namespace PrinoLix.Ads
{
	public class RvResultHandler
	{
		private const string LOG_TAG = "[RvResultHandler] ";

		private const float FALLBACK_ON_CONTINUE_TIME_DEFAULT = 1f;

		private float _fallbackOnContinueTime = FALLBACK_ON_CONTINUE_TIME_DEFAULT;

		private bool _isPausingForAd;

		private bool _isWaitingForOnContinue;

		private bool _giveRewardOnClose;

		private bool _isDelayingOnContinue;

		private float _waitingForOnContinueTimer;

		public DAdResultCallback _OnContinue;

		public Action _OnMissingOnContinue;

		public void Update(float dt)
		{
			// The timer stops while the app is paused for the ad.
			if (!_isDelayingOnContinue || _isPausingForAd)
				return;
			_waitingForOnContinueTimer += dt;
			// With the 1 s default, a completion 0.4 s after close still rewards; none by 1 s
			// gives OK_SKIPPED.
			if (_waitingForOnContinueTimer >= _fallbackOnContinueTime)
				Continue(_giveRewardOnClose ? EAdResult.OK_COMPLETED : EAdResult.OK_SKIPPED);
		}

		public void OnApplicationPause(bool pause)
		{
			_isPausingForAd = pause;
		}

		/// <summary>
		/// False while the previous ad still waits for its result.
		/// </summary>
		public bool PreShowRewardVideo()
		{
			if (_isWaitingForOnContinue)
				return false;
			_isWaitingForOnContinue = true;
			_isDelayingOnContinue = false;
			_giveRewardOnClose = false;
			_waitingForOnContinueTimer = 0f;
			return true;
		}

		/// <summary>
		/// Closed before completed: the completed call may still follow, within the fallback time.
		/// </summary>
		public void OnRewardVideoClosed()
		{
			if (_giveRewardOnClose)
				Continue(EAdResult.OK_COMPLETED);
			else
				_isDelayingOnContinue = _isWaitingForOnContinue;
		}

		public void OnRewardVideoComplete()
		{
			_giveRewardOnClose = true;
			if (_isDelayingOnContinue)
				Continue(EAdResult.OK_COMPLETED);
		}

		private void CheckHandleMissingOnContinue()
		{
		}

		private void Continue(EAdResult result)
		{
			if (!_isWaitingForOnContinue)
				return;
			_isWaitingForOnContinue = false;
			_isDelayingOnContinue = false;
			_OnContinue?.Invoke(result);
		}
	}
}
