using UnityEngine;

/// <summary>
/// Takes a push, such as a wheel running into a plant, and eases its transform back to where it
/// rests.
/// </summary>
public class ImpactReceiver : MonoBehaviour
{
    const string DEBUG_LOG_PREFIX = "[ImpactReceiver] ";
    const float RECOVER_RATE = 5f;

    [SerializeField] float _mass = 10f;

    Vector3 _restPosition;
    Vector3 _offset;

    void Awake()
    {
        _restPosition = transform.localPosition;
    }

    /// <summary> The push moves the transform by force / mass along direction. </summary>
    public void AddImpact(Vector3 direction, float force)
    {
        _offset += direction.normalized * force / _mass;
    }

    void Update()
    {
        _offset = Vector3.Lerp(_offset, Vector3.zero, RECOVER_RATE * Time.deltaTime);
        transform.localPosition = _restPosition + _offset;
    }
}
