using System;

namespace PrinoLix
{
    public static class SaveDataBackendExtensions
    {
        public static DateTime GetDateTime( this ISaveDataBackend backend, string key, DateTime defaultValue )
        {
            // Zero and negative stored values fall back to defaultValue, so dates at or before the
            // OLE Automation epoch cannot round-trip.
            float val = backend.GetFloat( key, 0.0f );

            if( val > 0.0f )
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
            // A float holds an OA date of about 45,000 days only to 1/256 of a day, which is about
            // 5.6 minutes.
            float floatValue = (float) value.ToOADate();
            backend.SetFloat( key, floatValue );
        }

        public static void SetDate( this ISaveDataBackend backend, string key, DateTime value )
        {
            float floatValue = (float) value.ToOADate();
            backend.SetFloat( key, floatValue );
        }
    }
}
