using UnityEngine;

namespace PrinoLix
{
    // Tracks frames in a period of time, and reports the frame rate once the
    // measure period has been cycled
    public class FrameRateTracker
    {
        const string LOG_TAG = "[FrameRateTracker] ";
        const float MEASURE_PERIOD_DEFAULT = 0.5f;

        float _measurePeriod = MEASURE_PERIOD_DEFAULT;

        int _frameCounter = 0;
        /// <summary>
        /// Because this starts at zero, the first Update closes a period unless Reset is called
        /// first.
        /// </summary>
        float _nextMeasureTime = 0.0f;
        float _currentFps = 60.0f;
        public float _pCurrentFps
        {
            get { return _currentFps; }
        }

        public void Reset()
        {
            _frameCounter = 0;
            _nextMeasureTime = Time.time + _measurePeriod;
        }

        public void Update()
        {
            _frameCounter++;

            if (Time.time >= _nextMeasureTime)
            {
                // Divides by the nominal period, not the elapsed time, so 31 frames in a 0.5 s
                // period reads as 62 fps. The initial 60 is reported until the first period
                // completes.
                _currentFps = _frameCounter / _measurePeriod;

                Reset();
            }
        }
    }
}
