/*
 * Cycles the local scale through three target scales in order and wraps from the third back to the
 * first. Each phase lasts _time seconds and eases toward its target. Every frame lerps from the
 * current scale rather than from the phase's start, so each step grows as t rises.
 */
using UnityEngine;

public class Scaler : MonoBehaviour
{
    /// <summary>
    /// Needs at least three entries; only indices 0 to 2 are used.
    /// </summary>
    public Vector3[] _scales;
    public float _time;
    public float _power;
    int _index;
    float _timeElapsed;

    void Update()
    {
        if (_index == 0)
        {
            _timeElapsed += Time.deltaTime;
            // The scale reaches the target once t hits 1. With _power 2 that takes 0.5 s, so a
            // _time below 1 / _power ends the phase short of its target.
            transform.localScale = Vector3.Lerp(transform.localScale, _scales[0], _timeElapsed * _power);

            if (_timeElapsed >= _time)
            {
                _timeElapsed = 0;
                _index = 1;
            }
        }
        else if (_index == 1)
        {
            _timeElapsed += Time.deltaTime;
            transform.localScale = Vector3.Lerp(transform.localScale, _scales[1], _timeElapsed * _power);

            if (_timeElapsed >= _time)
            {
                _timeElapsed = 0;
                _index = 2;
            }
        }
        else if (_index == 2)
        {
            _timeElapsed += Time.deltaTime;
            transform.localScale = Vector3.Lerp(transform.localScale, _scales[2], _timeElapsed * _power);

            if (_timeElapsed >= _time)
            {
                _timeElapsed = 0;
                _index = 0;
            }
        }
    }
}
