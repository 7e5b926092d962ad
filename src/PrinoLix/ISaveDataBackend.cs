namespace PrinoLix
{
    /// <summary>
    /// Typed key/value storage behind save data groups. SaveDataBackendExtensions adds the
    /// string, float, key and DateTime calls on top of it.
    /// </summary>
    public interface ISaveDataBackend
    {
        string _pStorageDirectory { get; }

        void ClearValue(string key);
        bool HasValue(string key);
        void SaveToFile();

        void SetValue(string key, bool value);
        void SetValue(string key, double value);
        void SetValue(string key, float value);
        void SetValue(string key, int value);
        void SetValue(string key, long value);
        void SetValue(string key, ulong value);
        void SetValue(string key, string value);

        bool GetValue(string key, bool defaultValue);
        double GetValue(string key, double defaultValue);
        float GetValue(string key, float defaultValue);
        int GetValue(string key, int defaultValue);
        long GetValue(string key, long defaultValue);
        ulong GetValue(string key, ulong defaultValue);
        string GetValue(string key, string defaultValue);
    }
}
