/*
 * Routes save data reads and writes to the save data group of one numbered slot. The current slot
 * index is kept through PlayerPrefsValue, together with a comma-joined list of the slots known to
 * hold data. Every Get, Set, HasKey and delete call looks up the current slot's group again: it
 * finds the group when the index is listed, and otherwise creates it through SaveDataFacade and
 * adds the index to the list. SetCurrentSlot switches the slot, makes sure its group exists, then
 * raises _OnCurrentSlotChanged. DeleteSlotData drops a slot's group and its list entry.
 */
using System;
using System.Collections.Generic;

namespace PrinoLix.SaveData
{

    public static class SaveSlotFacade
    {

        private const string LOG_TAG = "[SaveSlotFacade] ";

        private static PlayerPrefsValue<int> _currSlotIdx;
        private static PlayerPrefsValue<string> _slotIdxListAsStr;
        /// <summary>
        /// Parsed copy of the stored list, built once on first read; later edits change this list
        /// first and then rewrite the stored string.
        /// </summary>
        private static List<int> _slotIdxList;

        private const char SLOT_IDX_LIST_SEPARATOR = ',';

        /// <summary>
        /// Both keys are built from LOG_TAG, so changing that constant leaves saved slot state
        /// under keys no longer read; the current slot starts at 0 and the list as an empty string.
        /// </summary>
        static SaveSlotFacade()
        {
            _currSlotIdx = new PlayerPrefsValue<int>( LOG_TAG + "_currSlotIdx", 0 );
            _slotIdxListAsStr = new PlayerPrefsValue<string>( LOG_TAG + "_slotIdxListAsStr", "" );
        }

        public static int _pCurrentSlot
        {
            get
            {
                return _pCurrSlotIdx;
            }
        }


        public static event Action _OnCurrentSlotChanged;


        private static int _pCurrSlotIdx
        {
            get
            {
                return _currSlotIdx._pValue;
            }
            set
            {
                _currSlotIdx._pValue = value;
            }
        }


        /// <summary>
        /// The current slot's group, created on first use.
        /// </summary>
        private static ISaveDataGroup _pCurrSlotData
        {
            get
            {
                // Even a plain read through this creates and records the current slot's group when
                // it is not yet listed, e.g. the first GetInt with slot 0 and an empty list.
                return FindOrCreateSlotData( _pCurrSlotIdx );
            }
        }


        private static string _pSlotIdxListAsStr
        {
            get
            {
                return _slotIdxListAsStr._pValue;
            }
            set
            {
                _slotIdxListAsStr._pValue = value;
            }
        }


        private static List<int> _pSlotIdxList
        {
            get
            {
                if( _slotIdxList == null )
                    InitSlotIdxList();

                return _slotIdxList;
            }
        }


        public static void SetCurrentSlot( int newSlotIdx )
        {
            _pCurrSlotIdx = newSlotIdx;
            // Runs after the index is stored so the group exists before listeners of
            // _OnCurrentSlotChanged read from the new slot; the event fires even when the slot is
            // unchanged.
            EnsureSlotData( newSlotIdx );

            _OnCurrentSlotChanged?.Invoke();
        }

        public static bool HasSlotData( int slotIdx )
        {
            return _pSlotIdxList.Contains( slotIdx );
        }

        /// <summary>
        /// The current slot index is left as is, so deleting the current slot means the next access
        /// recreates its group and lists the slot again.
        /// </summary>
        public static void DeleteSlotData( int slotIdx )
        {
            SaveDataFacade.DeleteSaveDataGroup( SlotGroupId( slotIdx ) );
            ForgetSlotIdx( slotIdx );
        }

        public static bool HasKey( string key )
        {
            return _pCurrSlotData.HasKey( key );
        }

        public static bool GetBool( string key, bool defaultValue )
        {
            return _pCurrSlotData.GetBool( key, defaultValue );
        }

        public static int GetInt( string key, int defaultValue )
        {
            return _pCurrSlotData.GetInt( key, defaultValue );
        }

        public static long GetLong( string key, long defaultValue )
        {
            return _pCurrSlotData.GetLong( key, defaultValue );
        }

        public static ulong GetULong( string key, ulong defaultValue )
        {
            return _pCurrSlotData.GetULong( key, defaultValue );
        }

        public static float GetFloat( string key, float defaultValue )
        {
            return _pCurrSlotData.GetFloat( key, defaultValue );
        }

        public static double GetDouble( string key, double defaultValue )
        {
            return _pCurrSlotData.GetDouble( key, defaultValue );
        }

        public static string GetString( string key, string defaultValue )
        {
            return _pCurrSlotData.GetString( key, defaultValue );
        }

        public static DateTime GetDateTime( string key, DateTime defaultValue )
        {
            return _pCurrSlotData.GetDateTime( key, defaultValue );
        }

        public static void SetBool( string key, bool value )
        {
            _pCurrSlotData.SetBool( key, value );
        }

        public static void SetInt( string key, int value )
        {
            _pCurrSlotData.SetInt( key, value );
        }

        public static void SetLong( string key, long value )
        {
            _pCurrSlotData.SetLong( key, value );
        }

        public static void SetULong( string key, ulong value )
        {
            _pCurrSlotData.SetULong( key, value );
        }

        public static void SetFloat( string key, float value )
        {
            _pCurrSlotData.SetFloat( key, value );
        }

        public static void SetDouble( string key, double value )
        {
            _pCurrSlotData.SetDouble( key, value );
        }

        public static void SetString( string key, string value )
        {
            _pCurrSlotData.SetString( key, value );
        }

        public static void SetDateTime( string key, DateTime value )
        {
            _pCurrSlotData.SetDateTime( key, value );
        }

        /// <summary>
        /// Clears the current slot's group only; the slot stays in the list.
        /// </summary>
        public static void DeleteAll()
        {
            _pCurrSlotData.DeleteAll();
        }

        public static void DeleteKey( string key )
        {
            _pCurrSlotData.DeleteKey( key );
        }

        /// <summary>
        /// E.g. slot 3 maps to the group ID SaveSlot_3.
        /// </summary>
        private static string SlotGroupId( int slotIdx )
        {
            return "SaveSlot_" + slotIdx;
        }

        /// <summary>
        /// The slot list, not the groups met in this run, tells which slots hold data.
        /// </summary>
        private static ISaveDataGroup FindSlotData( int slotIdx )
        {
            return HasSlotData( slotIdx ) ? SaveDataFacade.FindOrCreateSaveDataGroup( SlotGroupId( slotIdx ) ) : null;
        }

        private static ISaveDataGroup CreateSlotData( int slotIdx )
        {
            // The index is listed before the group is created, so FindSlotData finds this group
            // from then on.
            RememberSlotIdx( slotIdx );
            return SaveDataFacade.CreateSaveDataGroup( SlotGroupId( slotIdx ) );
        }

        private static ISaveDataGroup FindOrCreateSlotData( int slotIdx )
        {
            return FindSlotData( slotIdx ) ?? CreateSlotData( slotIdx );
        }

        private static void EnsureSlotData( int slotIdx )
        {
            FindOrCreateSlotData( slotIdx );
        }

        private static void InitSlotIdxList()
        {
            _slotIdxList = new List<int>();
            // RemoveEmptyEntries turns the initial empty string into an empty list; any entry that
            // is not an integer makes int.Parse throw.
            foreach( var idxStr in _pSlotIdxListAsStr.Split( new[] { SLOT_IDX_LIST_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries ) )
                _slotIdxList.Add( int.Parse( idxStr ) );
        }

        private static void SaveSlotIdxList()
        {
            // E.g. the list 0, 2, 5 is stored as 0,2,5.
            _pSlotIdxListAsStr = string.Join( SLOT_IDX_LIST_SEPARATOR.ToString(), _pSlotIdxList );
        }

        private static void RememberSlotIdx( int slotIdx )
        {
            // Skips indexes already listed, so the list holds no duplicates.
            if( HasSlotData( slotIdx ) )
                return;

            _pSlotIdxList.Add( slotIdx );
            SaveSlotIdxList();
        }

        private static void ForgetSlotIdx( int slotIdx )
        {
            // Rewrites the stored string only when the index was actually listed.
            if( _pSlotIdxList.Remove( slotIdx ) )
                SaveSlotIdxList();
        }
    }
}
