/*
 * Private async requests in the Device class, each of which builds a request message, sends it
 * through SendAndReceiveAsync with the response identifier it expects, and unwraps the reply.
 * GetHitZoneData keeps the raw hit zone in lastHitZone, mirrored once for left-handed Slot4
 * devices. It then applies the per-call averaging and facing transforms to a deep copy.
 * hitZoneResponse is a one-shot value that is used instead of a device read. GetAltimeterData
 * stores its result in altimeterData and lastSeen, and GetStatusAsync can return the stored
 * statusData without any device traffic.
 */
using System;
using System.Threading.Tasks;
using DeviceMessages2;
using LaunchMonitorSdk.Messaging;
using static LaunchMonitorSdk.DeviceAPI;
namespace LaunchMonitorSdk
{
    public abstract partial class Device : IComparable
    {
        /// <summary> Gets hit zone data from the device asynchronously. </summary>
        /// <returns>The hit zone data</returns>
        private async Task<HitZoneData> GetHitZoneData(bool averageStereo, bool facingGolfer)
        {
            if (DeviceAPI.logEnvironment) WriteLog($"Requesting Hitzone Data - MirrorHitZoneData: {rightHanded} IsFacingTarget: {averageStereo} AverageStereo {facingGolfer} for {ToString(false)}", false, false, false, false, false);

            // Filled from one of three sources in priority order: the lastHitZone cache, the
            // injected hitZoneResponse, or a fresh device read.
            HitZoneData hitZoneData;

            // Cache or Fetch the Raw Hit Zone Data
            if (lastHitZone != null)
            {
                hitZoneData = lastHitZone;
            }
            else
            {
                // hitZoneResponse is consumed once and cleared, so the next uncached fetch goes
                // back to the device.
                if (hitZoneResponse != null)
                {
                    hitZoneData = hitZoneResponse;
                    hitZoneResponse = null;
                    if (DeviceAPI.logEnvironment) WriteLog($"Using Test Harness {hitZoneData}", false, false, false, false, false);
                }
                else
                {
                    // ConfigureAwait(false) lets the continuation run off the caller's
                    // synchronization context.
                    var response = await ReadShotDataAsync().ConfigureAwait(false);
                    hitZoneData = response.HitZone();
                    if (DeviceAPI.logEnvironment) WriteLog($"Raw Hitzone data: {hitZoneData}", false, false, false, false, false);
                }

                // Check that the device is not returning jibberish
                if (hitZoneData == null)
                {
                    // Returning here leaves lastHitZone unset, so the next call retries the fetch
                    // instead of caching a null.
                    WriteLog("The device returned an null / empty / _incorrect response to the HitZoneReadData command: " + ToString(false), false, false, false, false, false);
                    return null;
                }

                // Mirror the Raw Hit Zone Data
                if (Info.HasCapability(DeviceInfo.Capability.Slot4) && !rightHanded)
                {
                    // Mirroring is done before caching, so every later call starts from data
                    // already flipped for a left-handed Slot4 device.
                    MirrorX(hitZoneData);
                    if (DeviceAPI.logEnvironment) WriteLog($"Mirroed Raw HitZone Data because this is a left handed {DeviceType} device. Raw Hit Zone: {hitZoneData}", false, false, false, false, false);
                }

                lastHitZone = hitZoneData;
            }

            // Per-call averaging and mirroring act on this copy, keeping lastHitZone unchanged
            // between calls with different flags.
            var result = hitZoneData.DeepCopy();

            // Apply Averaging
            if (averageStereo)
            {
                // Device types not listed here get no swaps, even when averageStereo is true.
                switch (DeviceType)
                {
                    case DeviceInfo.DeviceTypes.GCQuad:
                    case DeviceInfo.DeviceTypes.GCQuadRE:
                        // For GCQuad, ball-only points 2 and 3 are swapped and ball-and-club
                        // points 3 and 4 are swapped. Hawk and Falcon swap 2 and 3 in both lists.
                        SwapPixelPoints(result.BallOnlyZonePoints, 2, 3);
                        SwapPixelPoints(result.BallAndClubZonePoints, 3, 4);
                        if (DeviceAPI.logEnvironment) WriteLog($"Averaging weights applied to GCQuad. {result}", false, false, false, false, false);
                        break;
                    case DeviceInfo.DeviceTypes.GCHawk:
                    case DeviceInfo.DeviceTypes.Falcon:
                        SwapPixelPoints(result.BallOnlyZonePoints, 2, 3);
                        SwapPixelPoints(result.BallAndClubZonePoints, 2, 3);
                        if (DeviceAPI.logEnvironment) WriteLog($"Averaging weights applied to GCQuad {result}", false, false, false, false, false);
                        break;
                }
            }

            // For example, a left-handed Slot4 device with facingGolfer true has MirrorX applied
            // twice: once to the cached raw data and again here to the copy. A right-handed device
            // facing the golfer is not mirrored at either step.
            if (facingGolfer)
            {
                // Do not Flip if device is "Right Handed AND facing the Golfer"
                if (!rightHanded)
                {
                    MirrorX(result);
                    if (DeviceAPI.logEnvironment) WriteLog($"Mirrored Hit Zone because device is not facing the target: {result}", false, false, false, false, false);
                }
                else if (DeviceAPI.logEnvironment) WriteLog($"NOT Mirrored Hit Zone because device is Right Handed and Facing the Golfer: {result}", false, false, false, false, false);
            }
            else
            {
                if (DeviceAPI.logEnvironment) WriteLog($"Update hit zone for facing target id {(rightHanded ? "Right Handed" : "Left Handed")} device: {result}", false, false, false, false, false);
            }

            return result;
        }

        private async Task<GetHitZoneResponse2> ReadShotDataAsync()
        {
            // The response is requested under the HitZoneReadDataResponse identifier and returned
            // as a GetHitZoneResponse2 for GetHitZoneData to unpack.
            var msg = new GetHitZoneMessage2();
            return await SendAndReceiveAsync<GetHitZoneResponse2>(msg, Messages.HitZoneReadDataResponse).ConfigureAwait(false);
        }

        /// <summary> Gets altimeter data from the device asynchronously. </summary>
        /// <returns>The altimeter data</returns>
        private async Task<AltimeterData> GetAltimeterData()
        {
            // If IsRecentlyUpdated reports true, the stored altimeterData is returned with no
            // device request.
            if (IsRecentlyUpdated(""))
            {
                return altimeterData;
            }

            if (DeviceAPI.logEnvironment) WriteLog("Sending GetAltDATA request...", false, false, false, false, false);
            var response = await this.SendAndReceiveAsync<GetAltimeterResponse2>(new GetAltimeterMessage2(), Messages.GetAltimeterResponse).ConfigureAwait(false);
            // The fresh reading and lastSeen are both stored, so later calls can be answered from
            // the stored data.
            this.altimeterData = response.ReadAltimeterData();
            this.lastSeen = DateTime.Now;

            if (DeviceAPI.logEnvironment) WriteLog("Altimeter data received", false, false, false, false, false);

            return this.altimeterData;
        }

        private async Task<HostPublicKeyResponse2> DecodeMessageAsync(byte[] data)
        {
            var msg = new HostPublicKeyRequest2();

            // The caller's bytes are sent as the public key of a HostPublicKeyRequest2, and the
            // reply is awaited under GetClubDataExResponse_GCQuad_56.
            msg.SetPublicKey(data);

            return await SendAndReceiveAsync<HostPublicKeyResponse2>(msg, Messages.GetClubDataExResponse_GCQuad_56).ConfigureAwait(false);
        }

        private async Task<byte[]> GetClubDataEx(byte[] data)
        {
            if (DeviceAPI.logEnvironment) WriteLog("Sending public key", false, false, false, false, false);

            // Returns the public key bytes from the device's reply to the key that was sent.
            var response = await DecodeMessageAsync(data).ConfigureAwait(false);
            var publicKey = response.GetPublicKey();

            if (DeviceAPI.logEnvironment) WriteLog("Public key received", false, false, false, false, false);

            return publicKey;
        }

        private async Task<bool> GetAltDataAvailable()
        {
            WriteLog("Sending ProAltimeterRead", false, false, false, false, false);

            // A ResetDeviceMessage2 is sent, and the reply is read as a uint under
            // ConfigureDeviceModeResponse_4612.
            var msg = new ResetDeviceMessage2();

            var response = await SendAndReceiveAsync<uint>(msg, Messages.ConfigureDeviceModeResponse_4612).ConfigureAwait(false);

            // Only a reply of exactly 1 yields true; 0 or any other value yields false.
            bool newDataAvailable = (response == 1);

            WriteLog("New Altimeter data available", false, false, false, false, false);

            return newDataAvailable;
        }

        private async Task<UnlockDeviceDHResponse2> CalibrateSimpleResponse(byte[] data)
        {
            // The bytes are passed to SetDhKey, and the whole UnlockDeviceDHResponse2 is returned
            // unprocessed.
            var msg = new UnlockDeviceDHMessage2();
            msg.SetDhKey(data);
            return await SendAndReceiveAsync<UnlockDeviceDHResponse2>(msg, Messages.UnlockDeviceDHResponse).ConfigureAwait(false);
        }

        /// <summary> Gets device status asynchronously. </summary>
        /// <param name="refresh">False to return status data cached within this instance of the API, 
        /// or true to request status data from the device</param>
        /// <returns>The status</returns>
        private async Task<StatusData> GetStatusAsync(bool refresh)
        {
            StatusData status;

            if (!refresh)
            {
                // Return cached status data
                if (DeviceAPI.logEnvironment) WriteLog($"Returning cached status data: {statusData}", false, false, false, false, false);
                // No device traffic happens on this path, so the result is whatever statusData
                // last held.
                status = this.statusData;
            }
            else
            {
                // Request fresh status data
                if (DeviceAPI.logEnvironment) WriteLog("Requesting Device Status", false, false, false, false, false);

                var msg = new GetStatusMessage2();

                // The fresh status is returned to the caller only; this method does not write it
                // back to statusData.
                status = await SendAndReceiveAsync<StatusData>(msg, Messages.GetStatusResponse).ConfigureAwait(false);

                if (DeviceAPI.logEnvironment) WriteLog($"Device Status received {status}", false, false, false, false, false);
            }

            return status;
        }

        /// <summary> Gets sleep mode asynchronously. </summary>
        /// <returns>The sleep mode</returns>
        private async Task<SleepMode> GetSleepModeAsync()
        {
            if (DeviceAPI.logEnvironment) WriteLog("Requesting Device Sleep Mode", false, false, false, false, false);

            var msg = new GetSleepModeMessage2();
            // The reply is awaited under GetSleepModeResponse_4378, and SleepMode() extracts the
            // value.
            var response = await this.SendAndReceiveAsync<GetSleepModeResponse2>(msg, Messages.GetSleepModeResponse_4378).ConfigureAwait(false);
            var sleepMode = response.SleepMode();

            if (DeviceAPI.logEnvironment) WriteLog("Device Sleep Mode received", false, false, false, false, false);

            return sleepMode;
        }

        /// <summary> Gets device time data asynchronously. </summary>
        /// <returns>The device time data</returns>
        private async Task<DeviceTimeData> GetDeviceTimeDataAsync()
        {
            // Devices without Slot3 get a default-constructed DeviceTimeData and no message is
            // sent. The log line is written even when environment logging is off.
            if (!Info.HasCapability(DeviceInfo.Capability.Slot3))
            {
                WriteLog($"Device {DeviceType} does not support time data", false, false, false, false, false);
                return new DeviceTimeData();
            }

            if (DeviceAPI.logEnvironment) WriteLog("Sending Device Time Data request", false, false, false, false, false);
            var msg = new GetDeviceTimeMessage2();
            var response = await SendAndReceiveAsync<DeviceTimeData>(msg, Messages.GetDeviceTimeDataResponse).ConfigureAwait(false);

            if (DeviceAPI.logEnvironment) WriteLog("Device timer data received", false, false, false, false, false);
            return response;
        }

        private async Task<byte> CheckDeviceBatteryLevel()
        {
            if (DeviceAPI.logEnvironment) WriteLog("CheckDeviceBatteryLevel", false, false, false, false, false);
            // A GetPuttingModeMessage2 is sent, and the single byte from the
            // GetPuttingModeResponse reply is returned as-is.
            var msg = new GetPuttingModeMessage2();
            var value = await SendAndReceiveAsync<byte>(msg, Messages.GetPuttingModeResponse).ConfigureAwait(false);
            if (DeviceAPI.logEnvironment) WriteLog("CheckDeviceBatteryLevel completed", false, false, false, false, false);
            return value;
        }
    }
}
