/*
 * Blocks UGUI input by disabling EventSystem.current. Callers register wants through
 * RequestInputBlocked, and the request tracker built with SetInputBlocked decides which state gets
 * applied.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PrinoLix {
	public static class UGUIInputBlocker {
		#region Constants
		private const string LOG_TAG = "[UGUIInputBlocker] ";
		#endregion


		private static BooleanStateRequests _blockRequests = new BooleanStateRequests(SetInputBlocked);
		private static EventSystem _blockedEventSystem = null;


		public static bool _pIsInputBlocked {
			get { return _blockRequests._pCurrentState; }
		}

		public static void RequestInputBlocked(bool wantBlocked, object requester, int priority = 0) {
			_blockRequests.RequestBooleanState(requester, wantBlocked, priority);
		}
		

		private static void SetInputBlocked(bool wantBlocked) {
			if(wantBlocked) {
				// The disabled EventSystem is remembered so that unblocking re-enables that same
				// one, even if another became current in the meantime.
				if(_blockedEventSystem == null) {
					_blockedEventSystem = EventSystem.current;
					_blockedEventSystem.enabled = false;
				}
			}
			else {
				if(_blockedEventSystem != null) {
					_blockedEventSystem.enabled = true;
					_blockedEventSystem = null;
				}
			}
		}
	}
}
