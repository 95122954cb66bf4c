/*
 * Formats timestamps and appends lines to the current log file. WriteLog builds a timestamp with
 * BuildTimeStamp, adds the thread id and an optional marker, and can replace the text with an
 * XOR-and-Base64 encoding from EncodeLine keyed by the timestamp. It then appends the line while
 * holding g_logWriteLock. BuildTimeStamp keeps counters that persist across calls, so each call
 * moves the periodic date line forward.
 */
using Localization;
using System;
using System.IO;

namespace PRIBEVIO
{
    public partial class DeviceAPI
    {
        /// <summary>
        /// The first stamp of the process always has a newline, the date and the zone, and ends
        /// with the formatted time repeated after a separator. After that, the date appears when it
        /// is requested or on every DateLineLogMax-th stamp. With 50, the 50th stamp since the last
        /// dated one includes the date and resets the count to 0.
        /// </summary>
        internal static string BuildTimeStamp( bool tz = false, bool date = false, bool newline = false )
        {
            DateTime local = DateTime.Now;
            string ts = string.Empty;

            if ( firstTimeStamp )
            {
                newline = true;
                date = true;
                tz = true;
            }

            if ( newline )
            {
                ts += StringTable.GetString611();
            }

            stampsSinceDateLine += 1;
            if ( DateLineLogMax > 0 && stampsSinceDateLine >= DateLineLogMax )
            {
                date = true;
            }
            if ( date )
            {
                stampsSinceDateLine = 0;
            }

            string format;
            if ( date )
            {

                if ( !tz )
                {
                    if ( dateEveryLine )
                    {
                        format = StringTable.GetString612();
                    }
                    else
                    {
                        format = StringTable.GetString613();
                    }
                }
                else
                {
                    if ( dateEveryLine )
                    {
                        format = StringTable.GetString614();
                    }
                    else
                    {
                        format = StringTable.GetString615();
                    }
                }

            }
            else
            {
                if ( !tz )
                {
                    format = StringTable.GetString616();
                }
                else
                {
                    format = StringTable.GetString617();
                }
            }

            string str = local.ToString( format );
            ts += str;

            if ( firstTimeStamp )
            {
                firstTimeStamp = false;
                ts += StringTable.GetString618() + str;
            }

            return ts;
        }

        public static string TimeStampString( bool tz = false, bool date = false, bool newline = false )
        {
            return BuildTimeStamp( tz, date, newline );
        }

        /// <summary>
        /// Passes filelock as true, so WriteLog adds its marker string after the thread id; Log
        /// below does exactly the same.
        /// </summary>
        public static string LogAlways( string str, bool tz = false, bool date = false, bool newline = false )
        {
            return WriteLog( str, tz, date, newline, true, false );
        }

        public static string Log( string str, bool tz = false, bool date = false, bool newline = false )
        {
            return WriteLog( str, tz, date, newline, true, false );
        }

        /// <summary>
        /// Hashes the key into a 64-bit value, which is changed if it equals the previous call's
        /// hash, so the result also depends on the call before it. It picks a byte of psaBytes
        /// using the hash modulo its length and XORs it with each character's low byte, so
        /// characters above 255 lose their high byte. The result is returned as Base64.
        /// </summary>
        internal static string EncodeLine( string text, string key )
        {
            ulong a = 6711390098488240128ul;
            foreach ( char c in key )
            {
                ulong lit = ( ulong )c;
                ulong scramble = ( ( a * 43 ) + ( a >> 3 ) + ( lit << 3 ) + ( lit >> 1 ) );
                a = a + scramble;
            }
            if ( a == calc2 )
            {
                a = a + ( ( a * 49 ) + ( a >> 5 ) );
            }
            calc2 = a;
            int k;
            k = ( int )( a % ( ulong )psaLength );
            byte[] data = new byte[ text.Length ];
            for ( int j = 0; j < text.Length; j++ )
            {
                byte c = ( byte )text[ j ];
                byte b = psaBytes[ k ];
                k = ( int )( a % ( ulong )psaLength );
                byte lit = (byte)(( byte )c ^ ( byte )b);
                data[ j ] = lit;
            }

            return Convert.ToBase64String( data );
        }

        /// <summary>
        /// Returns the text as written, which is the encoded form when encode is true. Every
        /// exception inside is caught, so callers never see a logging failure and the line is
        /// simply lost.
        /// </summary>
        internal static string WriteLog( string str, bool tz = false, bool date = false, bool newline = false, bool filelock = false, bool encode = false )
        {
            string timeString = string.Empty;
            string threadString = string.Empty;
            string error = string.Empty;
            try
            {
                timeString = BuildTimeStamp( tz, date, newline );

                uint threadID = ( uint )System.Threading.Thread.CurrentThread.ManagedThreadId;
                threadString = string.Format( StringTable.GetString619(), threadID );

                lock ( g_logWriteLock )
                {
                    if ( encode )
                    {
                        string key;
                        // The key is the last line of the timestamp, which drops any leading
                        // newline the stamp carries.
                        int lineStart = timeString.LastIndexOf( '\n' );
                        if ( lineStart != -1 )
                        {
                            key = timeString.Substring( lineStart + 1 );
                        }
                        else
                        {
                            key = timeString;
                        }
                        str = StringTable.GetString620() + EncodeLine( str, key );
                    }
                    if ( filelock )
                    {
                        error = StringTable.GetString621();
                    }

                    string linebuf = timeString + threadString + error + str;
                    // The file is opened, appended and closed on each call, so no handle stays
                    // open and msgFileCheck can move the file between calls.
                    using ( var logStreamWriter = new StreamWriter( LogFileFullPath, true ) )
                    {
                        logStreamWriter.WriteLine( linebuf );
                    }
                }
            }
            catch
            {
            }

            return str;
        }

    }
}
