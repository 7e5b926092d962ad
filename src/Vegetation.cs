using UnityEngine;

public class Vegetation : MonoBehaviour
{
    const string DEBUG_LOG_PREFIX = "[Vegetation] ";

    Vector3 _originalPosition;
    Quaternion _originalRotation;
    bool _hasImpact;

    /// <summary>
    /// Pushes a wheel once until Reset.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (_hasImpact) return;

        if (other.tag == "Wheel")
        {
            Vector3 direction = other.transform.position - transform.position;
            // Flattened to the XZ plane so the push never lifts or sinks the wheel.
            direction = Vector3.Scale(direction, new Vector3(1, 0, 1));
            // Expects an ImpactReceiver on the wheel or a parent; the force is fixed at 15.
            other.transform.GetComponentInParent<ImpactReceiver>().AddImpact(direction, 15);
            _hasImpact = true;
        }
        else
        {
            Debug.LogError(DEBUG_LOG_PREFIX + "Unknown tag name: " + other.tag);
        }
    }

    /// <summary>
    /// Must run before Reset, which restores this stored pose.
    /// </summary>
    public void Initialise()
    {
        _originalPosition = transform.position;
        _originalRotation = transform.rotation;
    }

    /// <summary>
    /// Shows the plant again, ready for a new impact, while its terrain section is in use. The
    /// section hides it itself when it goes back to the pool.
    /// </summary>
    public void SetKeepVegetationActive(bool isKeepActive)
    {
        if (isKeepActive)
        {
            gameObject.SetActive(true);
            _hasImpact = false;
        }
    }

    public void Reset()
    {
        transform.position = _originalPosition;
        transform.rotation = _originalRotation;
        _hasImpact = false;
    }
}
