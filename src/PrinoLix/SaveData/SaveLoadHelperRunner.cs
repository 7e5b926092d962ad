namespace PrinoLix.SaveData
{
    /// <summary>
    /// The save/load sequence number that SaveDataGroup writes ahead of its key index and takes
    /// back when it reads one.
    /// </summary>
    public static class SaveLoadHelperRunner
    {
        public static int CurSaveLoadSequence { get; set; }
    }
}
