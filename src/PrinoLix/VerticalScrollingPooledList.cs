/*
 * Vertical form of the pooled scrolling list: it only fixes the scroll axis, so the base lays
 * elements out from the top downward.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PrinoLix {
	public class VerticalScrollingPooledList : ScrollingPooledListBase {
		#region Constants
		private const string LOG_TAG = "[VerticalScrollingPooledList] ";
		#endregion


		#region Protected Properties
		protected override RectTransform.Axis _pScrollAxis {
			get { return RectTransform.Axis.Vertical; }
		}
		#endregion
	}
}
