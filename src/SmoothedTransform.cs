/*
 * Makes this object follow a target transform each frame, smoothing every position axis and every
 * Euler rotation axis on its own with its own smoothing spec. Only the Unity callback matching
 * _updateType calls DoSmoothing, passing its matching time step; the other callbacks do nothing.
 * DoSmoothing reads both transforms, runs each axis through SmoothLinear or SmoothAngular, then
 * writes position and rotation back. With no target set, the object stays where it is.
 */
using UnityEngine;

public class SmoothedTransform : MonoBehaviour
{
    private const string LOG_TAG = "[SmoothedTransform] ";
    public enum ESmoothingType
    {
        IGNORE,
        NO_SMOOTH,      // do not smooth, apply target transform immediately
        EXP,            // exponential smoothing: A = A + k * (B - A) * dt
        LAMBDA          // Framerate independent lambda smoothing: A = A + (B - A) * (1 - exp(-k * dt))
    }

    [System.Serializable]
    public struct SmoothingSpec
    {
        public ESmoothingType _type;
        public float _param;
    }

    [SerializeField]
    private Transform       _targetTransform;
    [SerializeField]
    private PrinoLix.EUpdateType _updateType;

    [SerializeField]
    private SmoothingSpec   _smoothingSpecPosX;
    [SerializeField]
    private SmoothingSpec   _smoothingSpecPosY;
    [SerializeField]
    private SmoothingSpec   _smoothingSpecPosZ;
    [SerializeField]
    private SmoothingSpec   _smoothingSpecRotX;
    [SerializeField]
    private SmoothingSpec   _smoothingSpecRotY;
    [SerializeField]
    private SmoothingSpec   _smoothingSpecRotZ;

    private void FixedUpdate()
    {
        if(_updateType == PrinoLix.EUpdateType.FIXED_UPDATE)
            DoSmoothing(Time.fixedDeltaTime);
    }

    private void Update()
    {
        if (_updateType == PrinoLix.EUpdateType.UPDATE)
            DoSmoothing(Time.deltaTime);
    }

    private void LateUpdate()
    {
        if (_updateType == PrinoLix.EUpdateType.LATE_UPDATE)
            DoSmoothing(Time.deltaTime);
    }

    public void SetTarget(Transform newTarget)
    {
        _targetTransform = newTarget;
    }
    private static float SmoothLinear(float valueCurrent, float valueTarget, ESmoothingType smoothType, float smoothParam, float dt)
    {
        float valueNew = valueCurrent;
        switch (smoothType)
        {
            // Any value outside the enum falls through to IGNORE, so the current value is returned
            // unchanged.
            default:
            case ESmoothingType.IGNORE:
                break;
            case ESmoothingType.NO_SMOOTH:
                valueNew = valueTarget;
                break;
            case ESmoothingType.EXP:
                // Example: k=5, dt=0.02 moves 10% of the remaining gap per step; when k*dt exceeds
                // 1 the step carries the value past the target.
                valueNew = valueCurrent + smoothParam * (valueTarget - valueCurrent) * dt;
                break;
            case ESmoothingType.LAMBDA:
                // Example: k=5, dt=0.02 gives 1-exp(-0.1), about 9.5% of the gap; for positive k
                // the factor stays below 1, so the value never passes the target.
                valueNew = valueCurrent + (valueTarget - valueCurrent) * (1 - Mathf.Exp(-1 * smoothParam * dt));
                break;
        }
        return valueNew;
    }

    private static float SmoothAngular(float valueCurrent, float valueTarget, ESmoothingType smoothType, float smoothParam, float dt)
    {
        float valueNew = valueCurrent;
        switch (smoothType)
        {
            default:
            case ESmoothingType.IGNORE:
                break;
            case ESmoothingType.NO_SMOOTH:
                valueNew = valueTarget;
                break;
            case ESmoothingType.EXP:
                // DeltaAngle takes the shortest signed difference, so going from 350 to 10 degrees
                // steps +20 rather than -340; the result may leave 0..360, which Quaternion.Euler
                // accepts.
                valueNew = valueCurrent + smoothParam * Mathf.DeltaAngle(valueCurrent, valueTarget) * dt;
                break;
            case ESmoothingType.LAMBDA:
                valueNew = valueCurrent + Mathf.DeltaAngle(valueCurrent, valueTarget) * (1 - Mathf.Exp(-1 * smoothParam * dt));
                break;
        }
        return valueNew;
    }

    private void DoSmoothing(float dt)
    {
        if(_targetTransform != null)
        {
            Vector3 posTarget = _targetTransform.position;
            Vector3 posCurrent = transform.position;
            // Starts as the target, but all three axes are overwritten below.
            Vector3 posNew = posTarget;
            posNew.x = SmoothLinear(posCurrent.x, posTarget.x, _smoothingSpecPosX._type, _smoothingSpecPosX._param, dt);
            posNew.y = SmoothLinear(posCurrent.y, posTarget.y, _smoothingSpecPosY._type, _smoothingSpecPosY._param, dt);
            posNew.z = SmoothLinear(posCurrent.z, posTarget.z, _smoothingSpecPosZ._type, _smoothingSpecPosZ._param, dt);

            Vector3 rotTarget = _targetTransform.rotation.eulerAngles;
            // Euler angles read back from the quaternion are in 0..360, which is why the angular
            // smoother works on wrapped differences.
            Vector3 rotCurrent = transform.rotation.eulerAngles;
            Vector3 rotNew = rotTarget;
            rotNew.x = SmoothAngular(rotCurrent.x, rotTarget.x, _smoothingSpecRotX._type, _smoothingSpecRotX._param, dt);
            rotNew.y = SmoothAngular(rotCurrent.y, rotTarget.y, _smoothingSpecRotY._type, _smoothingSpecRotY._param, dt);
            rotNew.z = SmoothAngular(rotCurrent.z, rotTarget.z, _smoothingSpecRotZ._type, _smoothingSpecRotZ._param, dt);


            // Both transforms are written only after every axis is computed, so all reads use the
            // values from before this step.
            transform.position = posNew;
            transform.rotation = Quaternion.Euler(rotNew);
        }
    }
}
