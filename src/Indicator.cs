/*
 * Holds two inspector-assigned UI rect transforms, a root and a mark.
 */
using UnityEngine;

public class Indicator : MonoBehaviour
{
	private void Update()
	{
	}

	private const string DEBUG_LOG_PREFIX = "[Indicator] ";

	[SerializeField]
	private RectTransform _root;

	[SerializeField]
	private RectTransform _mark;
}
