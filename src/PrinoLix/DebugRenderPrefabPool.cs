/*
 * Declares an abstract, memberless subclass that inherits all OnDemandPrefabPool behavior
 * unchanged.
 */
using UnityEngine;


namespace PrinoLix
{
    /// <summary>
    /// Both type arguments must derive from MonoBehaviour.
    /// </summary>
    public abstract class DebugRenderPrefabPool<PoolType, PrefabType> : OnDemandPrefabPool<PoolType, PrefabType> where PoolType : MonoBehaviour where PrefabType : MonoBehaviour
    {

    }
}
