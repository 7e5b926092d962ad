/*
 * A Unity component with no behaviour, holding only a log-prefix constant.
 */
using UnityEngine;

public class ProjectAnalyticsDelayedInit : MonoBehaviour
{
	private const string LOG_TAG = "[ProjectAnalyticsDelayedInit] ";
}
