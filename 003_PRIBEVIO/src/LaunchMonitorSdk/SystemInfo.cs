/*
 * Builds one text report of machine details in three stages: a WMI query, a read of one registry
 * value under HKEY_LOCAL_MACHINE, and a second WMI query whose unsigned values are scaled down by
 * 1024 × 1024. Each stage appends to the same string. A stage that throws appends the exception
 * text and sets a flag that skips every later stage. All labels, queries, property names and
 * registry paths come from StringTable.
 */
using System;
using System.Management;
using Microsoft.Win32;
using Localization;

namespace PRIBEVIO // the renamed namespace of this assembly
{
    public class SystemInfo
    {
        public static string GetComputerInfo()
        {
            // Set by any stage that throws; it gates the registry stage and the second query.
            bool failed = false;
            string info = StringTable.ER();

            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(StringTable.Er());
                foreach (ManagementObject obj in searcher.Get())
                {
                    if (obj[StringTable.ES()] != null)
                    {
                        info += string.Format(StringTable.Es(), obj[StringTable.ES()]);
                    }
                    if (obj[StringTable.ET()] != null)
                    {
                        info += string.Format(StringTable.Et(), obj[StringTable.ET()]);
                    }
                    // This runs once per returned object, whatever its properties hold, so zero
                    // results add no OS version and several results repeat it.
                    info += string.Format(StringTable.EU(), Environment.OSVersion);
                    if (obj[StringTable.Eu()] != null)
                    {
                        info += string.Format(StringTable.EV(), obj[StringTable.Eu()]);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is caught here, so the caller still gets a string rather than an
                // exception.
                info += string.Format(StringTable.Ev(), ex);
                info += StringTable.EW();
                failed = true;
            }

            if (!failed)
            {
                // This text is appended as soon as the first stage succeeds, even if the registry
                // key or value turns out to be absent.
                info += StringTable.Ew();
                try
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(StringTable.EX(), RegistryKeyPermissionCheck.ReadSubTree);
                    // OpenSubKey gives null for a missing key; that is not treated as a failure,
                    // so the next stage still runs.
                    if (key != null)
                    {
                        if (key.GetValue(StringTable.Ex()) != null)
                        {
                            string value = key.GetValue(StringTable.Ex()).ToString();
                            info += StringTable.EY() + value;
                        }
                    }
                }
                catch (Exception ex)
                {
                    info += string.Format(StringTable.Ey(), ex);
                    failed = true;
                }
            }

            if (!failed)
            {
                try
                {
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(new ObjectQuery(StringTable.EZ()));
                    foreach (ManagementObject obj in searcher.Get())
                    {
                        object value;
                        // Only a boxed ulong passes; null or any other numeric type is skipped
                        // silently.
                        if ((value = obj[StringTable.Ez()]) is ulong)
                        {
                            // A value of 1,073,741,824 becomes 1,073,741,824 / 1,048,576 = 1024.0
                            // before formatting.
                            info += string.Format(StringTable.eA(), (ulong)value * (1.0 / (1024 * 1024)));
                        }
                        if ((value = obj[StringTable.ea()]) is ulong)
                        {
                            info += string.Format(StringTable.eB(), (ulong)value * (1.0 / (1024 * 1024)));
                        }
                        if ((value = obj[StringTable.eb()]) is ulong)
                        {
                            info += string.Format(StringTable.eC(), (ulong)value * (1.0 / (1024 * 1024)));
                        }
                        if ((value = obj[StringTable.ec()]) is ulong)
                        {
                            info += string.Format(StringTable.eD(), (ulong)value * (1.0 / (1024 * 1024)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    info += string.Format(StringTable.ed(), ex);
                    failed = true;
                }
            }

            // The closing text is appended on every path, after success or after a failed stage.
            info += StringTable.eE();
            return info;
        }
    }
}
