namespace PrinoLix
{
    /// <summary>
    /// Lets an instance hand itself back to whoever made it, to be destroyed or pooled.
    /// </summary>
    public interface IObjectDestroyer<T>
    {
        void DestroyObject(T inst);
    }
}
