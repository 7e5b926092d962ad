/*
 * Replaces the UI event system's touch input with delegates supplied by callers, held by one
 * statically reachable instance; touchCount and GetTouch forward to the two delegates after
 * asserting that each is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace PrinoLix
{
    public class OverridableInput : BaseInput
    {
        private const string LOG_TAG = "[OverridableInput] ";

        public static OverridableInput _pInstance { get; private set; }

        /// <summary>
        /// The setters are public and the getters private, so outside code supplies the delegates
        /// but only this class calls them.
        /// </summary>
        public Func<int> _pGetTouchCountOverride { private get; set; }
        public Func<int, Touch> _pGetTouchOverride { private get; set; }

        protected override void Awake()
        {
            base.Awake();

            DebugUtils.Assert<InvalidOperationException>(_pInstance == null, LOG_TAG + "Expected to be the only component of this type");

            _pInstance = this;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Clearing the static reference lets a later instance pass the single-instance
            // assertion in Awake.
            _pInstance = null;
        }

        public override int touchCount
        {
            get
            {
                DebugUtils.Assert<InvalidOperationException>(_pGetTouchCountOverride != null, LOG_TAG + "<touchCount> Expected <GetTouchCountOverride> to be set");

                return _pGetTouchCountOverride();
            }
        }

        public override Touch GetTouch(int index)
        {
            DebugUtils.Assert<InvalidOperationException>(_pGetTouchOverride != null, LOG_TAG + "<GetTouch> Expected <GetTouchOverride> to be set");

            return _pGetTouchOverride(index);
        }
    }
}
