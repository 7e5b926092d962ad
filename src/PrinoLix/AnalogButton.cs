using UnityEngine;

namespace PrinoLix
{
    // User interface button that responds to a real number instead of just true/false.
    // Redundant if we want pressed-is-true and rel-is-false, but can be overridden so that it
    // pseudonormalises between press and release.
    public class AnalogButton : MonoBehaviour
    {
        const string LOG_TAG = "[AnalogButton] ";

        [SerializeField] AnalogButtonParams _params = null;
        [SerializeField] AnalogButton _oppositeButton = null;

        AnalogButtonCore _core = new AnalogButtonCore();
        bool _buttonDown = false;

        bool _isToggle = false;

        public float _pValue
        {
            get { return _core._pValue; }
        }

        void Awake()
        {
            if (_params != null)
            {
                _core.SetParams(_params);
                // The core keeps the parameters and the field is cleared afterwards. If none are
                // assigned, reading _pValue or releasing the button dereferences null in the core.
                _params = null;
            }
        }

        void Start()
        {
        }

        void Update()
        {
            _core.Update(_buttonDown, Time.deltaTime);
        }

        public void OnPressed()
        {
            _buttonDown = true;
        }

        public void OnReleased()
        {
            _buttonDown = false;

            // Jumps the curve time to the full down time, so the value ramps back from the pressed
            // end wherever the press stopped.
            _core.SetFullyUp();
        }
    }
}
