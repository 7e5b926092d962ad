/*
 * Disables its object the first time it collides with, or enters the trigger of, an object tagged
 * Vehicle or Boat. A flag blocks further hits until the object is enabled again.
 */
using UnityEngine;

public class Destructable : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[Destructable] ";

	private bool _isDestroyed = false;

	private void OnEnable()
	{
		// Taken again from the pool, it can be hit again.
		_isDestroyed = false;
	}

	private void OnCollisionEnter(Collision collision)
	{
		HandleCollision(collision.gameObject);
	}

	private void OnTriggerEnter(Collider other)
	{
		HandleCollision(other.gameObject);
	}

	private void HandleCollision(GameObject otherObj)
	{
		if (_isDestroyed) return;
		if (otherObj.CompareTag("Vehicle") || otherObj.CompareTag("Boat"))
		{
			_isDestroyed = true;
			gameObject.SetActive(false);
		}
	}
}
