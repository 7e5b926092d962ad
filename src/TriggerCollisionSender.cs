/*
 * Forwards this object's trigger enter, stay and exit messages to UnityEvents set in the
 * inspector, passing the other collider's GameObject; an event left unassigned is skipped.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerCollisionSender : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		_OnTriggerEnter?.Invoke(other.gameObject);
	}

	private void OnTriggerStay(Collider other)
	{
		_OnTriggerStay?.Invoke(other.gameObject);
	}

	private void OnTriggerExit(Collider other)
	{
		_OnTriggerExit?.Invoke(other.gameObject);
	}

	private const string DEBUG_LOG_PREFIX = "[TriggerCollisionSender] ";

	[SerializeField]
	private UnityEvent<GameObject> _OnTriggerEnter;

	[SerializeField]
	private UnityEvent<GameObject> _OnTriggerStay;

	[SerializeField]
	private UnityEvent<GameObject> _OnTriggerExit;
}
