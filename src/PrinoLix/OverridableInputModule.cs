/*
 * Input module derived from StandaloneInputModule whose Awake calls UseOverridableInput in place
 * of the base Awake.
 */
using UnityEngine.EventSystems;
using UnityEngine;

namespace PrinoLix
{
    public partial class OverridableInputModule : StandaloneInputModule
    {
        private const string LOG_TAG = "[OverridableInputModule] ";

        protected override void Awake()
        {
            UseOverridableInput();
        }
    }
}
