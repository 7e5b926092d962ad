using System;
using System.Collections.Generic;

namespace PrinoLix.SaveData
{

    /// <summary>
    /// All state here is static, so one current slot is shared by every caller.
    /// </summary>
    public static class SaveSlotFacade
    {

        private const string LOG_TAG = "[SaveSlotFacade] ";

        private static PlayerPrefsValue<int> _currSlotIdx;
        /// <summary>
        /// The slot index list is kept as a single string value, alongside the parsed
        /// List&lt;int&gt; in _slotIdxList.
        /// </summary>
        private static PlayerPrefsValue<string> _slotIdxListAsStr;
        private static List<int> _slotIdxList;


        public static int _pCurrentSlot
        {
            get
            {
                return 0;
            }
        }


        /// <summary>
        /// A static event keeps every subscriber reachable until it unsubscribes, so handlers on
        /// destroyed objects must be removed.
        /// </summary>
        public static event Action _OnCurrentSlotChanged;


        private static int _pCurrSlotIdx
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }


        private static ISaveDataGroup _pCurrSlotData
        {
            get
            {
                return null;
            }
        }


        private static string _pSlotIdxListAsStr
        {
            get
            {
                return null;
            }
            set
            {
            }
        }


        private static List<int> _pSlotIdxList
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Callers read and write through the Get and Set methods below by key, not by slot index,
        /// so which slot a key lands in depends on the current slot.
        /// </summary>
        public static void SetCurrentSlot( int newSlotIdx )
        {
        }

        public static bool HasSlotData( int slotIdx )
        {
            return default( bool );
        }

        public static void DeleteSlotData( int slotIdx )
        {
        }

        public static bool HasKey( string key )
        {
            return default( bool );
        }

        public static bool GetBool( string key, bool defaultValue )
        {
            return default( bool );
        }

        public static int GetInt( string key, int defaultValue )
        {
            return default( int );
        }

        public static long GetLong( string key, long defaultValue )
        {
            return default( long );
        }

        public static ulong GetULong( string key, ulong defaultValue )
        {
            return default( ulong );
        }

        public static float GetFloat( string key, float defaultValue )
        {
            return default( float );
        }

        public static double GetDouble( string key, double defaultValue )
        {
            return default( double );
        }

        public static string GetString( string key, string defaultValue )
        {
            return null;
        }

        public static DateTime GetDateTime( string key, DateTime defaultValue )
        {
            return default( DateTime );
        }

        public static void SetBool( string key, bool value )
        {
        }

        public static void SetInt( string key, int value )
        {
        }

        public static void SetLong( string key, long value )
        {
        }

        public static void SetULong( string key, ulong value )
        {
        }

        public static void SetFloat( string key, float value )
        {
        }

        public static void SetDouble( string key, double value )
        {
        }

        public static void SetString( string key, string value )
        {
        }

        public static void SetDateTime( string key, DateTime value )
        {
        }

        public static void DeleteAll()
        {
        }

        public static void DeleteKey( string key )
        {
        }

        private static string SlotGroupId( int slotIdx )
        {
            return null;
        }

        private static ISaveDataGroup FindSlotData( int slotIdx )
        {
            return null;
        }

        private static ISaveDataGroup CreateSlotData( int slotIdx )
        {
            return null;
        }

        private static ISaveDataGroup FindOrCreateSlotData( int slotIdx )
        {
            return null;
        }

        private static void EnsureSlotData( int slotIdx )
        {
        }

        private static void InitSlotIdxList()
        {
        }

        private static void SaveSlotIdxList()
        {
        }

        private static void RememberSlotIdx( int slotIdx )
        {
        }

        private static void ForgetSlotIdx( int slotIdx )
        {
        }
    }
}
