using UnityEngine;

namespace DestructionEngine
{
    /// <summary>
    /// Marks an object as explodable when the explosion does not go by tags, and can give the object's
    /// fragments their own physics options
    /// </summary>
    public class DestructionOption : MonoBehaviour
    {
        public bool _useLocalFragmentOptions;

        public FragmentOption _fragmentOptions = new FragmentOption();
    }
}
