using UnityEngine;

namespace PrinoLix
{
    // Up and down curves into a float
    public class AnalogButtonCore
    {
        const string LOG_TAG = "[AnalogButtonCore] ";

        AnalogButtonParams _params = null;

        bool _buttonDown = false;

        // Time in the current state
        float _currTime = 0.0f;

        public float _pValue
        {
            get { return _params._pDownCurve.Evaluate(_currTime); }
        }

        public void SetParams(AnalogButtonParams newParams)
        {
            _params = newParams;
        }

        // Setup the curve as if the button was just released from a fully-down state
        public void SetFullyUp()
        {
            _currTime = _params._pDownTime;
        }

        public void Update(bool buttonDown, float dt)
        {
            _buttonDown = buttonDown;

            if (true == _buttonDown)
            {
                _currTime += dt;
            }
            else
            {
                // Counts down while released, to zero at the least. With a down time of 0.2, it is
                // 0.15 at 0.05 s after release.
                _currTime -= dt;
            }
            _currTime = Mathf.Clamp(_currTime, 0.0f, _params._pDownTime);
        }
    }
}
