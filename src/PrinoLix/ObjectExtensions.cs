namespace PrinoLix
{
    public static class ObjectExtensions
    {
        /// <summary> True for a null reference and for a destroyed engine object, which still exists as a reference. </summary>
        public static bool _IsNull(this object obj)
        {
            return obj == null || (obj is UnityEngine.Object unityObj && unityObj == null);
        }
    }
}
