using System;

namespace PrinoLix
{
    public static class SaveDataBackendExtensions
    {
        public static DateTime GetDateTime( this ISaveDataBackend backend, string key, DateTime defaultValue )
        {
            // Zero and negative stored values fall back to defaultValue, so dates at or before the
            // OLE Automation epoch cannot round-trip.
            double val = backend.GetValue( key, 0.0 );

            if( val > 0.0 )
            {
                return DateTime.FromOADate( val );
            }
            else
            {
                return defaultValue;
            }
        }

        public static void SetDateTime( this ISaveDataBackend backend, string key, DateTime value )
        {
            // A double, as a float would hold an OA date of about 45,000 days only to 1/256 of a
            // day (about 5.6 minutes); GetDateTime reads it back to the millisecond.
            backend.SetValue( key, value.ToOADate() );
        }

        public static void SetDate( this ISaveDataBackend backend, string key, DateTime value )
        {
            backend.SetValue( key, value.ToOADate() );
        }

        public static float GetFloat( this ISaveDataBackend backend, string key, float defaultValue ) => backend.GetValue( key, defaultValue );

        public static void SetFloat( this ISaveDataBackend backend, string key, float value ) => backend.SetValue( key, value );

        public static string GetString( this ISaveDataBackend backend, string key, string defaultValue ) => backend.GetValue( key, defaultValue );

        public static void SetString( this ISaveDataBackend backend, string key, string value ) => backend.SetValue( key, value );

        /// <summary>
        /// False, with a null value, when nothing is stored under the key.
        /// </summary>
        public static bool TryGetString( this ISaveDataBackend backend, string key, out string value )
        {
            value = backend.HasValue( key ) ? backend.GetValue( key, (string) null ) : null;
            return value != null;
        }

        public static bool HasKey( this ISaveDataBackend backend, string key ) => backend.HasValue( key );

        public static void DeleteKey( this ISaveDataBackend backend, string key ) => backend.ClearValue( key );
    }
}
