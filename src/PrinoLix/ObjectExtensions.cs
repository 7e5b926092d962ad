namespace PrinoLix
{
    public static class ObjectExtensions
    {
        /// <summary> True for a null reference and for a destroyed engine object, which still exists as a reference. </summary>
        public static bool _IsNull(this object obj)
        {
            return obj == null || (obj is UnityEngine.Object unityObj && unityObj == null);
        }

        /// <summary> The same test by the name the debug menu's pages call. </summary>
        public static bool IsNull(this object obj)
        {
            return obj._IsNull();
        }

        /// <summary> Calls the action on the node and on each node before it; a null node calls nothing. </summary>
        public static void _PrevUntilNull<T>(this System.Collections.Generic.LinkedListNode<T> node, System.Action<System.Collections.Generic.LinkedListNode<T>> action)
        {
            for (; node != null; node = node.Previous)
                action(node);
        }

        /// <summary> Asserts that the value is above zero, where assertions are on (development builds). </summary>
        public static void _DebugAssertGtZero(this float value)
        {
            UnityEngine.Debug.Assert(value > 0f, "Expected a value above zero: " + value);
        }
    }
}
