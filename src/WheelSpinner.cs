/*
 * Spins the object about its local x axis at _speed degrees per second, independent of frame rate.
 */
using UnityEngine;

public class WheelSpinner : MonoBehaviour
{
    const string DEBUG_LOG_PREFIX = "[WheelSpinner] ";

    [SerializeField] float _speed;

    void Update()
    {
        this.transform.Rotate(_speed * Time.deltaTime * Vector3.right);
    }
}
