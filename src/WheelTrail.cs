using UnityEngine;

public class WheelTrail : MonoBehaviour
{
    const string DEBUG_LOG_PREFIX = "[WheelTrail] ";
    const float MAX_SCALE_Z = 1.5f;

    [SerializeField] Transform _trail;
    [SerializeField] GameObject _particles;
    [SerializeField] GameObject _axel;

    float _currentZ;
    Vector3 _wheelPosition;

    public bool _isSafeHaven;

    void Awake()
    {
        // Rest position; every offset below is measured from here.
        _wheelPosition = transform.localPosition;
    }

    void Update()
    {
        // Calculate the desired Z scale and position of the wheel trail and particles
        float z = Mathf.Clamp(transform.position.z, 1, MAX_SCALE_Z);
        // World Z is clamped to 1–1.5, e.g. z 1.3 stretches the trail to 1.3 and moves the wheel
        // 0.03 forward from rest.
        Vector3 newPosition = _wheelPosition;
        newPosition.z += (z - 1) / 10;

        // If we are moving backwards then reset the square size and position
        if (z < _currentZ)
        {
            _trail.localScale = new Vector3(1, 1, z);
            transform.localPosition = newPosition;
            _particles.transform.localPosition = newPosition;
            _axel.transform.localPosition = newPosition;
        }

        // If we are moving forward
        else if (z > _currentZ)
        {
            // Set the scale and position everywhere but safe havens
            if (!_isSafeHaven)
            {
                _trail.localScale = new Vector3(1, 1, z);
                transform.localPosition = newPosition;
                _particles.transform.localPosition = newPosition;
                _axel.transform.localPosition = newPosition;
            }
            else
            {
                // In a safe haven, moving forward snaps everything back to rest instead of
                // stretching.
                _trail.localScale = new Vector3(1, 1, 1);
                transform.localPosition = _wheelPosition;
                _particles.transform.localPosition = _wheelPosition;
                _axel.transform.localPosition = _wheelPosition;
            }
        }

        // If we are still then use the calculated Z scale
        else
        {
            // Positions are left as they are; only the trail scale is rewritten.
            _trail.localScale = new Vector3(1, 1, z);
        }

        // Kept to tell forward from backward next frame; it starts at 0, so the first frame counts
        // as forward.
        _currentZ = z;
    }
}
