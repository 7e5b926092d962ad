// Stand-in for the UnityEngine.Jobs namespace, which the fragment pool imports; it calls none of its members.
namespace UnityEngine.Jobs
{
    public struct TransformAccessArray { }
}
