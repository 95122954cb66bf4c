/*
 * Sets up the device layer once per process and provides device scans. The first instance
 * constructed logs system information, runs msgFileCheck, starts the license Checker thread and
 * builds the DeviceAggregator from two default sources keyed with the session tag. Later instances
 * only log a notice. Scans require the base license flag that Initialize sets. Shutdown, Shutdown_
 * and the finalizer of the owning instance stop Checker and disconnect all devices.
 */
using Devices;
using Devices2;
using DeviceMessages2;
using PRIBEVIO;
using Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace PRIBEVIO
{
    public partial class DeviceAPI
    {
        #region Constructor/Destructor...

        public DeviceAPI()
        {
            // Later instances find the static flag already set, skip setup and leave ownsSources
            // false, so their finalizers do not shut anything down.
            if ( g_initDeviceAPIAdapter )
            {
                WriteLog( StringTable.GetString606(), true, true, true, false, false );
                return;
            }

            g_initDeviceAPIAdapter = true;
            ownsSources = true;
            string msg = StringTable.GetString607() + GetSystemInfo();
            WriteLog( msg, true, true, true, false, false );

            // Housekeeping runs after the system report is written, so that report ends up in the
            // archive when the log was already over its limit.
            msgFileCheck( msg );

            // IsBackground is not set, so Checker is a foreground thread and keeps the process
            // alive until shutdown is set.
            Thread t = new Thread( Checker );
            t.Start();

            // Each source gets SessionTag as it is at this moment. Initialize stores the key
            // there, so it must run before the first construction for the sources to receive the
            // key.
            LoadSources();

            WriteLog( StringTable.GetString608(), true, true, true, false, false );
        }

        private static void LoadSources()
        {
            // Clearing first drops any sources added through AddDeviceSource, leaving only the two
            // defaults.
            g_DeviceSources.Clear();
            g_DeviceSources.Add( new DevicesProvider() );
            g_DeviceSources.Add( new DeviceSource() );
            g_DeviceSources.ForEach( x => x.SetAppKey( DeviceAggregator.SessionTag ) );

            // ToArray makes a copy, so later changes to g_DeviceSources do not reach the
            // aggregator until LoadSources runs again.
            g_deviceSource = new DeviceAggregator( g_DeviceSources.ToArray() );
        }

        /// <summary>
        /// Builds a multi-line report in which each probe has its own try block, so one failure
        /// adds an error line and the remaining probes still run. As a side effect it fills
        /// DotNetVersion, ExePath, ExeVersion, DllPath and DllVersion.
        /// </summary>
        private string GetSystemInfo()
        {
            string info = string.Empty;
            info += SystemInfo.GetComputerInfo();

            AppDomain appDomain = null;
            try
            {
                appDomain = AppDomain.CurrentDomain;
            }
            catch ( Exception e )
            {
                info += string.Format( StringTable.GetString477(), e );
            }

            AppDomainSetup setupInformation = null;
            try
            {
                if ( appDomain == null )
                {
                    info += StringTable.GetString478();
                }
                else
                {
                    setupInformation = appDomain.SetupInformation;
                }
            }
            catch ( Exception e )
            {
                info += string.Format( StringTable.GetString479(), e );
            }

            string tfn = StringTable.GetString57();
            try
            {
                if ( setupInformation == null )
                {
                    info += StringTable.GetString480();
                }
                else
                {
                    tfn = setupInformation.TargetFrameworkName;
                    info += StringTable.GetString481() + setupInformation.ToString();
                }
            }
            catch ( Exception e )
            {
                info += string.Format( StringTable.GetString482(), e );
            }

            try
            {
                if ( tfn == null || tfn.Length == 0 )
                {
                    info += StringTable.GetString483();
                }
                else
                {
                    // Commas and equals signs become spaces, so a name of the form A,B=C becomes A
                    // B C.
                    DotNetVersion = tfn.Replace( ',', ' ' ).Replace( '=', ' ' );
                    info += DotNetVersion + StringTable.GetString155();
                }
            }
            catch ( Exception e )
            {
                info += string.Format( StringTable.GetString484(), e );
            }

            try
            {
                System.Reflection.Assembly st = System.Reflection.Assembly.GetEntryAssembly();
                if ( st != null )
                {
                    ExePath = st.Location;
                    ExeVersion = st.GetName().Version.ToString();
                    info += StringTable.GetString485() + ExePath + StringTable.GetString486() + ExeVersion + StringTable.GetString155();
                }
                else
                {
                    info += StringTable.GetString487();
                }
            }
            catch ( Exception e )
            {
                info += string.Format( StringTable.GetString488(), e );
            }

            try
            {
                var fd = RuntimeInformation.FrameworkDescription;
                info += StringTable.GetString489() + fd + StringTable.GetString155();
            }
            catch ( Exception e )
            {
                info += string.Format( StringTable.GetString490(), e );
            }

            try
            {
                System.Diagnostics.Process prcs = System.Diagnostics.Process.GetCurrentProcess();
                info += StringTable.GetString491() + prcs.ToString() + StringTable.GetString155();
                System.Diagnostics.ProcessModule main = prcs.MainModule;
                info += StringTable.GetString492() + main.ToString() + StringTable.GetString155();

                // When available, the main module's path and product version replace the values
                // taken from the entry assembly above.
                ExePath = main.FileName;
                info += StringTable.GetString493() + main.FileName + StringTable.GetString155();

                ExeVersion = main.FileVersionInfo.ProductVersion;
                info += StringTable.GetString485() + ExePath + StringTable.GetString486() + ExeVersion + StringTable.GetString155();
            }
            catch
            {
                info += StringTable.GetString487();
            }

            try
            {
                System.Reflection.Assembly snlb = System.Reflection.Assembly.GetExecutingAssembly();

                if ( snlb != null )
                {
                    DllPath = snlb.Location;
                    info += StringTable.GetString494() + DllPath + StringTable.GetString155();
                    info += StringTable.GetString495() + snlb.ToString() + StringTable.GetString155();
                    info += StringTable.GetString496() + snlb.GetName().Name + StringTable.GetString155();
                    info += StringTable.GetString497() + snlb.GetName().FullName + StringTable.GetString155();
                    DllVersion = snlb.GetName().Version.ToString();
                    info += StringTable.GetString498() + DllPath + StringTable.GetString486() + DllVersion + StringTable.GetString155();
                }
                else
                {
                    info += StringTable.GetString499();
                }
            }
            catch
            {
                info += StringTable.GetString499();
            }

            // This runs before msgFileCheck reads the settings file, so during construction the
            // flag still holds its earlier value, false by default.
            if ( logDeviceSources )
            {
                try
                {
                    info += StringTable.GetString500();
                    System.Diagnostics.ProcessModuleCollection mods = System.Diagnostics.Process.GetCurrentProcess().Modules;
                    mods.GetEnumerator();
                    foreach ( System.Diagnostics.ProcessModule mod in mods )
                    {
                        info += string.Format( StringTable.GetString501(), mod.ModuleName, mod.FileVersionInfo.ProductVersion );
                    }
                }
                catch ( Exception e )
                {
                    info += string.Format( StringTable.GetString502(), e );
                }
            }

            try
            {
                info += StringTable.GetString155();
                Type mytype = typeof( DeviceAPI );
                string myname = mytype.Name;
                info += StringTable.GetString503() + mytype.ToString() + StringTable.GetString155();
                info += StringTable.GetString504() + myname + StringTable.GetString155();

                info += StringTable.GetString505() + mytype.Module.ToString() + StringTable.GetString155();
                info += StringTable.GetString506() + mytype.Module.Name + StringTable.GetString155();

                System.Reflection.Assembly assembly = mytype.Assembly;
                string fullName = assembly.FullName;
                info += StringTable.GetString507() + fullName + StringTable.GetString155();
                info += StringTable.GetString508() + assembly.ToString() + StringTable.GetString155();
                string location = assembly.Location;
                info += StringTable.GetString509() + location + StringTable.GetString155();

                IEnumerable<System.Reflection.AssemblyFileVersionAttribute> fileVA = assembly.GetCustomAttributes<System.Reflection.AssemblyFileVersionAttribute>();
                string vFromGetCustomAttributes = StringTable.GetString57();
                info += StringTable.GetString510() + fileVA.GetEnumerator().MoveNext().ToString() + StringTable.GetString155();
                foreach ( System.Reflection.AssemblyFileVersionAttribute version in fileVA )
                {
                    vFromGetCustomAttributes = version.Version;
                    break;
                }
                info += StringTable.GetString511() + vFromGetCustomAttributes + StringTable.GetString155();

                // If the assembly has no file-version attribute, the next line throws and the
                // catch below reports it in the text.
                var ver = fileVA.GetEnumerator();
                ver.MoveNext();
                string vFromEnumerator = ver.Current.Version;
                info += StringTable.GetString512() + vFromEnumerator + StringTable.GetString155();

                info += StringTable.GetString155();

                info += StringTable.GetString498() + location + StringTable.GetString486() + vFromGetCustomAttributes + StringTable.GetString119() + vFromEnumerator + StringTable.GetString155();
            }
            catch ( Exception e )
            {
                info += string.Format( StringTable.GetString502(), e );
            }

            return info;
        }

        /// <summary>
        /// True only on the instance that did the setup; it decides whether that instance's
        /// finalizer shuts everything down.
        /// </summary>
        private bool ownsSources;

        /// <summary>
        /// The finalizer of the first instance also disconnects every device through Shutdown_, so
        /// dropping the last reference to that instance ends discovery for the whole process.
        /// </summary>
        ~DeviceAPI()
        {
            WriteLog( StringTable.GetString609(), true, true, false, false, false );
            if ( ownsSources )
            {
                Shutdown_();
            }
        }
        #endregion

        #region Device APIs...
        public List<Device> GetDevicesBlock( int timeoutms = 5000 )
        {
            if ( !g_license[0] )
            {
                throw new Exception( StringTable.GetString632() );
            }

            // Blocks on Result, so an exception from the scan reaches the caller wrapped in an
            // AggregateException.
            return g_deviceSource.ScanAsync( timeoutms ).Result;
        }

        public async Task<List<Device>> GetDevicesAsync( int timeoutms = 5000 )
        {
            if ( !g_license[0] )
            {
                throw new Exception( StringTable.GetString632() );
            }

            // ConfigureAwait(false) continues without returning to the caller's synchronization
            // context.
            var result = await g_deviceSource.ScanAsync( timeoutms ).ConfigureAwait( false );

            return result;
        }

        #endregion

        public void Shutdown()
        {
            WriteLog( StringTable.GetString633(), false, true, false, false, false );
            Shutdown_();
        }

        /// <summary>
        /// Setting shutdown ends Checker within about 100 ms, and DisconnectAll relies on
        /// g_deviceSource having been created by LoadSources.
        /// </summary>
        public static void Shutdown_()
        {
            WriteLog( StringTable.GetString634(), false, false, false, false, false );

            shutdown = true;
            g_deviceSource.DisconnectAll();
        }
    }
}
