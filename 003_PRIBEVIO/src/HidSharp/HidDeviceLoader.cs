using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using System.Linq;

namespace HidSharp
{
    /// <summary>
    /// COM clients bind to this fixed GUID, so changing it breaks callers that are already
    /// registered.
    /// </summary>
    [Guid("CD7CBD7D-7204-473c-AA2A-2B9622CFC6CC")]
    [ComVisible(true)]
    public class HidDeviceLoader
    {        
        public HidDeviceLoader()
        {
        }

        /// <summary>
        /// Returns a non-generic IEnumerable for COM callers, which cannot use generic interfaces.
        /// </summary>
        public IEnumerable GetDevicesVB()
        {
            return GetDevices();
        }

        public IEnumerable<HidDevice> GetDevices()
        {
            return Backend.GetDevices();
        }

        /// <summary>
        /// A null or negative ID or version applies no filter on that field. A null or empty serial
        /// number matches any device. Filtering is lazy, so the backend is enumerated only when the
        /// result is iterated.
        /// </summary>
        public IEnumerable<HidDevice> GetDevices(int? vendorID = null, int? productID = null, int? productVersion = null, String serialNumber = null)
        {
            int vid = vendorID ?? -1, pid = productID ?? -1, ver = productVersion ?? -1;
            foreach (HidDevice device in GetDevices())
            {
                if ((device.VendorID != vendorID && vid >= 0) ||
                    (device.ProductID != productID && pid >= 0) ||
                    (device.ProductVersion != productVersion && ver >= 0) ||
                    (!string.IsNullOrEmpty(serialNumber) && device.SerialNumber != serialNumber))
                {
                    continue;
                }
                yield return device;
            }
        }

        /// <summary>
        /// Returns the first HID device that matches the specified filter.
        /// </summary>
        /// <param name="vendorID">An optional vendor ID filter.</param>
        /// <param name="productID">An optional product ID filter.</param>
        /// <param name="productVersion">An optional product version filter.</param>
        /// <param name="serialNumber">An optional product serial number filter.</param>
        public HidDevice GetDeviceOrDefault(int? vendorID = null, int? productID = null, int? productVersion = null, String serialNumber = null)
        {
            // Returns null when no device matches.
            return GetDevices(vendorID, productID, productVersion, serialNumber).FirstOrDefault();
        }
    }
}
