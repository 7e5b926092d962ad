using System;
using UnityEngine;

namespace PrinoLix
{
    // Parameters for input button-like animation curves.
    // These should be setup as mirrored curves, with the up curve being positive on the y axis
    // of the graph.
    [Serializable]
    public class AnalogButtonParams
    {
        const string LOG_TAG = "[AnalogButtonParams] ";
        /// <summary>
        /// In seconds, because curve time advances by Time.deltaTime.
        /// </summary>
        [SerializeField] float _downTime = 0.0f;
        [SerializeField] AnimationCurve _downCurve = null;

        [SerializeField] float _upTime = 0.0f;
        [SerializeField] AnimationCurve _upCurve = null;

        public float _pDownTime
        {
            get { return _downTime; }
            set { _downTime = value; }
        }
        public AnimationCurve _pDownCurve
        {
            get { return _downCurve; }
        }

        public float _pUpTime
        {
            get { return _upTime; }
            set { _upTime = value; }
        }
        public AnimationCurve _pUpCurve
        {
            get { return _upCurve; }
        }

        public void CopyFrom(AnalogButtonParams src)
        {
            _pDownTime = src._pDownTime;
            // Builds new curves from the key arrays, so later edits to either object don't reach
            // the other. Both source curves must be non-null.
            _downCurve = new AnimationCurve(src._pDownCurve.keys);

            _pUpTime = src._pUpTime;
            _upCurve = new AnimationCurve(src._pUpCurve.keys);
        }
    }
}
