namespace PrinoLix
{
    public partial class AppSessionEvents
    {
        /// <summary>
        /// Keeps the first instance for the whole app and destroys any later one; true when self was destroyed.
        /// </summary>
        static bool _IsSingletonHandled(AppSessionEvents self)
        {
            if (_pInstance != null && _pInstance != self)
            {
                Destroy(self.gameObject);
                return true;
            }
            _pInstance = self;
            DontDestroyOnLoad(self.gameObject);
            return false;
        }

        /// <summary>
        /// True when the destroyed instance is the singleton. The reference stays, reading null once destroyed.
        /// </summary>
        bool _GotDestroyed(AppSessionEvents self)
        {
            return ReferenceEquals(this, self);
        }
    }
}
