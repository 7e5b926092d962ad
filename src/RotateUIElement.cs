/*
 * Spins the object about its local up axis by speed degrees every fixed physics step.
 */
using UnityEngine;

public class RotateUIElement : MonoBehaviour
{
    public float speed;
    void FixedUpdate()
    {
        transform.Rotate(Vector3.up, speed);
    }
}
