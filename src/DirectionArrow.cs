/*
 * Each frame, after other objects have moved, turns the object's z rotation to follow the heading
 * toward its target. Callers can swap the target or show and hide the whole object.
 */
using UnityEngine;

public class DirectionArrow : MonoBehaviour
{
    public Transform target;

    void LateUpdate()
    {
        // With no target, or a target that has been destroyed, the rotation is left as it is.
        if (!target) return;

        Vector3 dir = target.position - transform.position;
        Vector3 look = Quaternion.LookRotation(dir).eulerAngles;
        Vector3 arrowZRot = look - transform.rotation.eulerAngles;

        transform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, -arrowZRot.y);
    }

    public void SetTarget(Transform newTarget)
	{
        target = newTarget;
    }

    public void Show()
	{
        gameObject.SetActive(true);
	}

    public void Hide()
	{
        gameObject.SetActive(false);
    }
}
