/*
 * Keeps a running list of devices in scan_result and hands out copies of it. A scan runs only
 * while PRIBEVIO.DeviceAPI.writeSemaphore is held. It first finds HID devices and merges them into
 * scan_result through scan_Process_Info, then awaits every IDevicesSource and merges the combined
 * list through updateScanDevices, logging timings along the way. Both merges drop entries that are
 * neither connected nor seen again, and append entries not yet present. StartRefresh runs a scan
 * on a new thread and sets isScanning for its length, and ReportDevices returns an empty list
 * until that flag clears.
 */
using PRIBEVIO;
using Localization;
using Transport;
using Devices2;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Devices
{
    /// <summary>
    /// 异步设备扫描类，保持原有同步方法，优先使用异步操作
    /// </summary>
    class DeviceAggregator
    {
        /// <summary>
        /// Set by StartRefresh for the length of a background scan; volatile so that ReportDevices,
        /// called on another thread, sees the change.
        /// </summary>
        private volatile bool isScanning = false;
        private IDevicesSource[] deviceSources;

        /// <summary>
        /// Devices kept between scans; ReportDevices and both merge methods return copies of it, so
        /// callers never hold the live list.
        /// </summary>
        private List<Device> scan_result = new List<Device>();

        internal static string SessionTag = StringTable.GetString57();

        public DeviceAggregator(params IDevicesSource[] devicesSources)
        {
            // Kept as given, and every source is polled again on each scan; with no arguments the
            // array is empty and only the HID search contributes devices.
            deviceSources = devicesSources;
        }

        /// <summary>
        /// 捕获设备 - 同步方法（保持向后兼容）
        /// </summary>
        /// <param name="ms">超时时间</param>
        /// <returns>扫描到的设备列表</returns>
        public List<Device> Scan(int ms = 5000)
        {
            // Blocks the calling thread until the whole scan has finished, including the semaphore
            // wait of up to 20 seconds.
            return ScanAsync(ms).Result;
        }

        /// <summary>
        /// 捕获设备 - 异步优先方法
        /// </summary>
        /// <param name="ms">超时时间</param>
        /// <returns>扫描到的设备列表</returns>
        public async Task<List<Device>> ScanAsync(int ms = 5000)
        {
            Stopwatch stopwatch = new Stopwatch();
            TimeSpan ts = new TimeSpan();
            TimeSpan lap_ts = new TimeSpan();
            // last_ts starts at zero because the stopwatch has not started yet, so the first lap
            // equals the total elapsed time.
            TimeSpan last_ts = stopwatch.Elapsed;
            stopwatch.Start();

            List<Device> devicesResult = new List<Device>();
            bool locked = false;

            // Returns the total elapsed time and the lap since the previous call, then moves
            // last_ts forward; for example, at 65.2 s total after a call at 64.9 s it gives "[
            // 1分5秒200毫秒 ] - { 0秒300毫秒 }".
            string StopWatchInfo() { string info = ""; ts = stopwatch.Elapsed; lap_ts = ts - last_ts; last_ts = ts; if (ts.Minutes == 0) { info = "[ " + string.Format("{0}秒{1}毫秒", ts.Seconds, ts.Milliseconds); } else { info = "[ " + string.Format("{0}分{1}秒{2}毫秒", ts.Minutes, ts.Seconds, ts.Milliseconds); } if (lap_ts.Minutes == 0) { info = info + " ] - { " + string.Format("{0}秒{1}毫秒", lap_ts.Seconds, lap_ts.Milliseconds) + " }"; } else { info = info + " ] - { " + string.Format("{0}分{1}秒{2}毫秒", lap_ts.Minutes, lap_ts.Seconds, lap_ts.Milliseconds) + " }"; } return info; }

            async Task<List<Device>> SourcePollingAsync(IDevicesSource source)
            {
                // The scan timeout ms is passed on to each source.
                return await source.GetDevicesAsync(ms).ConfigureAwait(false);
            }

            try
            {
                PRIBEVIO.DeviceAPI.WriteLog(string.Format("<Message><Result>{0}</Result><TimerInfo>开始执行【即插即用设备检测】方法，超时时间为：{0}。</TimerInfo></Message>", ms), false, false, true, false, false);

                // The scan only runs if writeSemaphore is acquired within 20 seconds. On timeout
                // locked stays false, the finally block skips Release, and an empty list is
                // returned.
                locked = await PRIBEVIO.DeviceAPI.writeSemaphore.WaitAsync(20000).ConfigureAwait(false);

                if (locked)
                {
                    PRIBEVIO.DeviceAPI.WriteLog("<Message><Result>设备扫描开始...</Result>" + StopWatchInfo(), false, false, false, false, false);

                    // Select is lazy, so no source is polled until Task.WhenAll enumerates this
                    // sequence below; remote polling therefore starts only after the HID results
                    // have been merged.
                    var source_polling = deviceSources.ToList().Select(SourcePollingAsync);

                    List<DeviceInfo> devicesList = new List<DeviceInfo>();

                    // The HID search starts here and runs while the next log line is written; its
                    // result is awaited just below.
                    var hid_search = HidConnection.FindDevicesAsync().ConfigureAwait(false);

                    PRIBEVIO.DeviceAPI.WriteLog("<Message><Result>即插即用设备检测结束。</Result>" + StopWatchInfo(), false, false, false, false, false);

                    devicesList.AddRange(await hid_search);

                    string str = StringTable.GetString57();

                    // Merges the HID results into scan_result and keeps a copy, which is also what
                    // the catch block returns if source polling fails later.
                    devicesResult = scan_Process_Info(devicesList, ms);

                    List<Device> devices = new List<Device>();
                    // devices starts with the already merged list, so updateScanDevices finds
                    // those entries by Equals and keeps them even when they are not connected.
                    devices.AddRange(devicesResult);


                    // Waits for every source; if any source faults, the exception reaches the
                    // catch block and the HID-only list is returned.
                    var sourceResults = await Task.WhenAll(source_polling).ConfigureAwait(false);
                    foreach (var sourceDevices in sourceResults)
                    {
                        devices.AddRange(sourceDevices);
                    }

                    PRIBEVIO.DeviceAPI.WriteLog("<Message><Result>远程连接设备检测结束。</Result>" + StopWatchInfo(), false, false, false, false, false);

                    // Merges the combined list a second time: entries that are not connected and
                    // not in the list are dropped, and source devices not matched by Equals or by
                    // serial, model and connection type are appended.
                    devicesResult = updateScanDevices(devices);
                    // Sort uses Device's default ordering, so the logged and returned order does
                    // not depend on the order of discovery.
                    devicesResult.Sort();

                    str = string.Format("*********  捕获到 {0} 项设备记录  *********", devicesResult.Count);

                    foreach (Device dd in devicesResult)
                    {
                        str = str + Environment.NewLine + dd.ToString(true);
                    }

                    PRIBEVIO.DeviceAPI.WriteLog(str, false, true, true, false, false);

                    return devicesResult;
                }
                else
                {
                    PRIBEVIO.DeviceAPI.WriteLog("<Message><Result>设备扫描已经在运行中...</Result><TimerInfo>" + StopWatchInfo(), false, false, false, false, false);
                    return devicesResult;
                }
            }
            catch (Exception ex)
            {
                PRIBEVIO.DeviceAPI.WriteLog(string.Format("<Message><Result>捕获设备时出现错误：{0} 。</Result></Message>", locked, ex), false, false, false, false, false);
                return devicesResult;
            }
            finally
            {
                // Stopped first so that the final log line reports the finished duration.
                stopwatch.Stop();
                // Only a scan that acquired the semaphore releases it, which keeps its count
                // balanced for the next waiter.
                if (locked)
                {
                    PRIBEVIO.DeviceAPI.WriteLog(string.Format(StringTable.GetString939(), locked, StopWatchInfo()), false, false, false, false, false);
                    PRIBEVIO.DeviceAPI.writeSemaphore.Release();
                }
                else
                {
                    PRIBEVIO.DeviceAPI.WriteLog(StringTable.GetString940() + StopWatchInfo() + StringTable.GetString155(), false, false, false, false, false);
                }
            }
        }

        /// <summary>
        /// 开始捕获 - 在后台线程中执行扫描
        /// </summary>
        /// <param name="ms">超时时间（毫秒）</param>
        public void StartRefresh(int ms = 5000)
        {
            // A second call while a scan is running does nothing; it does not queue another scan.
            if (isScanning)
            {
                return;
            }

            isScanning = true;

            PRIBEVIO.DeviceAPI.WriteLog(StringTable.GetString650(), false, false, false, false, false);

            // The async lambda becomes an async void delegate, so the thread ends at the first
            // await and the scan continues on pool threads while StartRefresh returns at once.
            new Thread(new ThreadStart(async () =>
            {
                // ScanAsync itself prunes and extends scan_result with the devices it finds.
                await ScanAsync(ms).ConfigureAwait(false);
                // Cleared only after the scan finishes, so ReportDevices keeps returning an empty
                // list until then.
                isScanning = false;
            })).Start();
        }

        /// <summary>
        /// 获取设备
        /// </summary>
        /// <returns>设备列表</returns>
        public List<Device> ReportDevices()
        {
            // During a background scan an empty list is returned instead of a list that is being
            // rebuilt.
            if (isScanning)
            {
                return new List<Device>();
            }
            string EchoString = StringTable.GetString651();
            foreach (Device device in scan_result)
            {
                EchoString = EchoString + StringTable.GetString155() + device.ToString(false);
            }
            PRIBEVIO.DeviceAPI.WriteLog(EchoString, false, false, false, false, false);
            // Returns a copy, so callers cannot change scan_result.
            return new List<Device>(scan_result);
        }

        /// <summary>
        /// 断开所有设备
        /// </summary>
        public void DisconnectAll()
        {
            foreach (Device device1 in scan_result)
            {
                // Null entries are skipped; the list is then cleared, so the next scan starts from
                // nothing.
                device1?.Disconnect();
            }
            scan_result.Clear();
            PRIBEVIO.DeviceAPI.WriteLog(StringTable.GetString652(), false, true, true, false, false);
        }

        /// <summary>
        /// 更新扫描设备列表
        /// </summary>
        /// <param name="devicesInfoList">设备信息列表</param>
        /// <param name="timeOut_s">超时时间（毫秒）</param>
        /// <returns>更新后的设备列表</returns>
        private List<Device> scan_Process_Info(List<DeviceInfo> devicesInfoList, int timeOut_s)
        {
            var bufferList = new List<Device>();

            // 更新现有设备列表
            foreach (var device in scan_result)
            {
                // A known device is kept if it is connected or if this HID search reports it
                // again.
                if (IsDeviceValid(device, devicesInfoList))
                {
                    bufferList.Add(device);
                }
            }
            // bufferList and scan_result are now the same list, so devices added below are stored
            // in scan_result and seen by IsDeviceAlreadyAdded, which then skips repeats within
            // devicesInfoList.
            scan_result = bufferList;

            // 添加新设备
            foreach (var deviceInfo in devicesInfoList)
            {
                // IsDeviceAlreadyAdded returns true when no entry matches, so this skips entries
                // that are already present.
                if (!IsDeviceAlreadyAdded(deviceInfo))
                    continue;

                // Connection types not listed here are ignored and produce no device.
                switch (deviceInfo.ConnectionType)
                {
                    case ConnectionType.Local:
                    case ConnectionType.Remote:
                    case ConnectionType.Wifi:
                        // timeOut_s holds the scan timeout in milliseconds and is passed on to
                        // each TcpDevice.
                        bufferList.Add(new TcpDevice(deviceInfo, timeOut_s));
                        break;
                    case ConnectionType.USB:
                        bufferList.Add(new HidConnection(deviceInfo));
                        break;
                }
            }

            return new List<Device>(scan_result);
        }
        /// <summary>
        /// 更新扫描设备列表
        /// </summary>
        /// <param name="deviceList">设备列表</param>
        /// <returns>更新后的设备列表</returns>
        private List<Device> updateScanDevices(List<Device> deviceList)
        {
            var bufferList = new List<Device>();
            // 更新现有设备列表
            foreach (var device in scan_result)
            {
                // Equals alone decides a match here, unlike the check used for additions below.
                if (IsDeviceValid(device, deviceList))
                {
                    bufferList.Add(device);
                }
            }
            // The same aliasing as in scan_Process_Info applies, so additions below land in
            // scan_result.
            scan_result = bufferList;

            // 添加新设备
            foreach (var device in deviceList)
            {
                // True means no match, so only unmatched devices are added; a duplicate later in
                // deviceList matches the one just added and is skipped.
                if (IsDeviceAlreadyAdded(device))
                    scan_result.Add(device);
            }

            return new List<Device>(scan_result);
        }

        /// <summary>
        /// 检查设备是否已经存在于列表中
        /// </summary>
        /// <param name="deviceInfo">设备信息</param>
        /// <returns>是否需要添加</returns>
        private bool IsDeviceAlreadyAdded(DeviceInfo deviceInfo)
        {
            // Returns true when no entry shares serial, model and connection type with deviceInfo,
            // that is, when it may be added.
            foreach (var device in scan_result)
            {
                if (device.Serial == deviceInfo.Serial &&
                    device.Model == deviceInfo.Model &&
                    device.ConnectionType == deviceInfo.ConnectionType)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 检查设备是否已经存在于列表中
        /// </summary>
        /// <param name="device">设备</param>
        /// <returns>是否需要添加</returns>
        private bool IsDeviceAlreadyAdded(Device device)
        {
            // Returns true only when no entry either Equals the device or shares its serial, model
            // and connection type.
            foreach (var d in scan_result)
            {
                if (d.Equals(device) ||
                    (d.Serial == device.Serial &&
                    d.Model == device.Model &&
                    d.ConnectionType == device.ConnectionType))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 检查设备是否仍然有效（已连接或在扫描结果中）
        /// </summary>
        /// <param name="device">设备对象</param>
        /// <param name="deviceInfoList">设备信息列表</param>
        /// <returns>设备是否有效</returns>
        private bool IsDeviceValid(Device device, List<DeviceInfo> deviceInfoList)
        {
            // 如果设备已连接，认为是有效的
            if (device.IsConnected())
                return true;

            // 检查设备是否在当前扫描结果中
            foreach (var deviceInfo in deviceInfoList)
            {
                // Matches on serial, model and connection type together; for example, a
                // disconnected USB device whose serial and model reappear over Wifi is dropped
                // because the connection type differs.
                if (deviceInfo.Serial == device.Serial &&
                    deviceInfo.Model == device.Model &&
                    deviceInfo.ConnectionType == device.ConnectionType)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 检查设备是否仍然有效（已连接或在扫描结果中）
        /// </summary>
        /// <param name="device">设备</param>
        /// <param name="deviceList">设备列表</param>
        /// <returns>设备是否有效</returns>
        private bool IsDeviceValid(Device device, List<Device> deviceList)
        {
            // 如果设备已连接，认为是有效的
            if (device.IsConnected())
                return true;

            // 检查设备是否在当前扫描结果中
            foreach (var d in deviceList)
            {
                // Only Equals is used, so the way Device defines equality decides which
                // unconnected devices survive.
                if (d.Equals(device))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
