/*
 * Manages the static list of device sources and checks an app key with a license service, storing
 * one license flag per module in g_license. Initialize must succeed and set flag 0 before
 * GetDevicesBlock or GetDevicesAsync will scan. On success it stores the key in
 * DeviceAggregator.SessionTag, which LoadSources and Checker read later. Checker runs on the
 * thread the constructor starts and rechecks the license about once a day until shutdown is set.
 */
using Devices;
using Devices2;
using Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;

namespace PRIBEVIO
{
    public partial class DeviceAPI
    {
        /// <summary>
        /// LoadSources clears this list, so any source added before the constructor runs is
        /// dropped.
        /// </summary>
        public static void AddDeviceSource( IDevicesSource source )
        {
            g_DeviceSources.Add( source );
        }

        public static void RemoveEthernetDeviceSources()
        {
            // Removes only entries whose runtime type is DeviceSource or derives from it; other
            // IDevicesSource types stay in the list.
            g_DeviceSources.RemoveAll( x => x is DeviceSource );
        }

        public static void RemoveAllSources()
        {
            g_DeviceSources.Clear();
        }

        /// <summary>
        /// Display names indexed by module; its length of 3 bounds the module argument and matches
        /// the size of g_license.
        /// </summary>
        private static readonly string[] g_AppKeyVersions = { StringTable.GetString647(), StringTable.GetString648(), StringTable.GetString649() };

        /// <summary>
        /// Init DeviceAPI interface
        /// </summary>
        /// <param name="appKey">16 character AppKey</param>
        /// <param name="module">index of the module whose license state is returned</param>
        /// <param name="force">flag to force license and appkey validation</param>
        /// <returns>true is sucessful, false is not</returns>
        public static bool Initialize( string appKey, int module = 0, bool force = false )
        {
            // A null key fails here too, because the null-conditional length does not compare
            // equal to 16.
            if ( appKey?.Length != 16 )
            {
                string msgerr = StringTable.GetString622();
                WriteLog( msgerr, false, false, false, false, false );
                throw new Exception( msgerr );
            }

            if ( module < 0 || module >= g_AppKeyVersions.Length )
            {
                string msgmod = string.Format( StringTable.GetString623(), module );
                WriteLog( msgmod, false, false, false, false, false );
                throw new Exception( msgmod );
            }

            string msg = g_AppKeyVersions[ module ];
            // A cached result is returned only when the base flag and the requested module flag
            // are both already set; with force, all three flags are cleared and validation runs
            // again below.
            if ( g_license[ 0 ] && g_license[ module ] )
            {
                if ( !force )
                {
                    WriteLog( string.Format( StringTable.GetString624(), msg, g_license[ module ] ), false, false, false, false, false );
                    return g_license[ module ];
                }
                else
                {
                    g_license[ 0 ] = false;
                    g_license[ 1 ] = false;
                    g_license[ 2 ] = false;
                    WriteLog( string.Format( StringTable.GetString625(), module ), false, false, false, false, false );
                }
            }

            WriteLog( StringTable.GetString626() + msg, false, false, false, false, false );
            LicenseAPI lic = new LicenseAPI( StringTable.GetString627(), 1504 );
            // Each flag comes from a substring match on the service response, so a single response
            // can grant several modules.
            string res = lic.ManagedValidateSDK( appKey );
            g_license[ 0 ] = res.Contains( StringTable.GetString133() );
            g_license[ 1 ] = res.Contains( StringTable.GetString136() );
            g_license[ 2 ] = res.Contains( StringTable.GetString138() );

            // If the base flag is not granted, the key is not stored and the call throws, even
            // when a module flag matched.
            if ( g_license[ 0 ] )
            {
                DeviceAggregator.SessionTag = appKey;
            }
            else
            {
                string msgl = StringTable.GetString628() + res;
                WriteLog( msgl, false, false, false, false, false );
                throw new Exception( msgl );
            }

            WriteLog( string.Format( StringTable.GetString629(),
                new object[] { g_AppKeyVersions[ 0 ], g_license[ 0 ], g_AppKeyVersions[ 1 ], g_license[ 1 ], g_AppKeyVersions[ 2 ], g_license[ 2 ] } ), false, false, false, false, false );

            return g_license[ module ];
        }

        private static void Checker()
        {
            // checkLicenseRunning stops a second call from starting another loop while one is
            // active, and it is cleared when the loop exits.
            if ( checkLicenseRunning )
            {
                return;
            }

            checkLicenseRunning = true;

            while ( !shutdown )
            {
                int seconds = SecondsPerDay;
                // Ten 100 ms sleeps per second gives 86400 * 10 = 864000 sleeps, about one day.
                // Checking shutdown between sleeps lets Shutdown_ end the wait within about 100
                // ms.
                int ms = seconds * 10;
                for ( int i = 0; i < ms; i++ )
                {
                    if ( shutdown ) break;

                    Thread.Sleep( 100 );
                }
                if ( shutdown ) break;


                if ( g_license[ 0 ] )
                {
                    WriteLog( StringTable.GetString630(), false, false, false, false, false );
                    LicenseAPI lic = new LicenseAPI( StringTable.GetString631(), 1565 );
                    string res = lic.ValidateSDK( DeviceAggregator.SessionTag );
                    // A failed recheck clears the base flag, so later scans throw, and calls
                    // Shutdown_, which disconnects all devices and also ends this loop.
                    if ( !res.Contains( StringTable.GetString133() ) )
                    {
                        g_license[ 0 ] = false;
                        DeviceAPI.Shutdown_();
                        break;
                    }
                }
            }

            checkLicenseRunning = false;
        }

    }
}
