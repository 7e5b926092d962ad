namespace DestructionEngine
{
    /// <summary>
    /// Array helpers of the GC-free containers
    /// </summary>
    public static class Tools
    {
        public static class Array
        {
            public static T[] CreateObject<T>(int size)
            {
                return new T[size];
            }
        }

        /// <summary>
        /// Resets the first count entries to their default
        /// </summary>
        public static void Clear<T>(this T[] array, int count)
        {
            System.Array.Clear(array, 0, count);
        }

        /// <summary>
        /// Reverses the order of the first count entries
        /// </summary>
        public static void Reverse<T>(this T[] array, int count)
        {
            System.Array.Reverse(array, 0, count);
        }
    }
}
