namespace PrinoLix.SaveData
{
    public partial class SaveDataGroup
    {
        /// <summary>
        /// The backend key of the group's key index. Keys may not hold the separator, so no key
        /// of a group can meet it.
        /// </summary>
        private string _pKeyListKey => KEY_LIST_KEY + KEY_LIST_KEY_SEPARATOR + _pGroupId;

        /// <summary>
        /// With isPrefixKeys the values are stored under time-stamp keys of their own, so groups
        /// that share a backend keep the same key apart. The key index is read at once.
        /// </summary>
        public SaveDataGroup( string groupId, bool isPrefixKeys = false, ISaveDataBackend nonDefaultBackend = null )
        {
            _groupId = groupId;
            _isPrefixKeys = isPrefixKeys;
            _nonDefaultBackend = nonDefaultBackend;

            Load();
        }

        /// <summary>
        /// Reads the key index back from the backend; the values stay there under their full keys.
        /// </summary>
        public void Load()
        {
            // InitKeyData builds the lists and comes back here.
            if( _keyDataList == null )
            {
                InitKeyData();
                return;
            }

            _keyDataList.Clear();
            _keyDataDict.Clear();
            Deserialize( _pBackend.GetString( _pKeyListKey, null ) );
            _pIsDeleted = false;
        }

        public void Save()
        {
            SaveKeyList();
            _pBackend.SaveToFile();
        }

        private void SaveKeyList()
        {
            _pBackend.SetString( _pKeyListKey, Serialize() );
        }
    }
}
