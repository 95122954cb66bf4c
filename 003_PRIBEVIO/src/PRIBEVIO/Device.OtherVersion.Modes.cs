/*
 * Sends mode-change and query requests to the device and returns its replies. Each method builds
 * one request message and awaits `sendAndWaitForResponse` for the matching response type and
 * message id. Logging around each exchange runs only when `DeviceAPI.logEnvironment` is set. The
 * tracking and subscription calls first check `Info` for a capability and return a fallback value
 * without contacting the device when it is absent. The club-mode call reads the shared
 * `statusData` before and after the exchange to compare the requested and observed modes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

using PRIBEVIO;
using PRIBEVIO.Messaging;
using DeviceMessages;
using DeviceMessages2;

namespace PRIBEVIO
{
	public abstract partial class Device : IComparable
	{
		public async Task<bool> SetClubModeAsync(bool enter)
		{
			// Only `BallAndClub` counts as club mode on, so any other `BallClubMode` value reads
			// as off.
			bool lastClubMode = statusData.BallClubMode == StatusData.ClubMode.BallAndClub;
			if (lastClubMode == enter)
			{
				// This is logged even when `logEnvironment` is off, and the request is still sent
				// afterwards.
				DeviceAPI.WriteLog(string.Format("Putting - Unexpected last club mode [{0} == {1}] [{2}]", lastClubMode, enter, enter), false, false, false, false, false);
			}
			if (DeviceAPI.logEnvironment)
				DeviceAPI.WriteLog(string.Format("Putting - Last Club Mode: {0} setting putting mode to {1}.", lastClubMode, enter), false, false, false, false, false);

			bool response = await sendAndWaitForResponse<bool>(new SetClubModeMessage2 { ClubModeEnabled = enter }, Messages.PUTTING_MODE_RESP).ConfigureAwait(false);
			// `statusData` is read again after the await, so `newMode` reflects whatever has
			// updated it by then.
			bool newMode = statusData.BallClubMode == StatusData.ClubMode.BallAndClub;
			// The mismatch text is only used in the log below and does not change the return
			// value.
			string statement = !response || enter != newMode ? "Unexpected response or mode mismatch ..." : "Expected transition.";
			if (DeviceAPI.logEnvironment)
				DeviceAPI.WriteLog(string.Format("Putting - Response: {0}, Last Club Mode: {1}, Requested Club Mode: {2}, New Club Mode: {3}, {4}", response, lastClubMode, enter, newMode, statement), false, false, false, false, false);

			// The device's boolean reply is returned even when `newMode` differs from `enter`.
			return response;
		}


		public async Task<SetSleepModeResponseResult> SetSleepModeAsync(SleepMode sleepMode)
		{
			if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog("SetSleepMode() ...", false, false, false, false, false);
			SetSleepModeResponseResult response = await sendAndWaitForResponse<SetSleepModeResponseResult>(new SleepModeRequest { Mode = sleepMode }, Messages.SET_SLEEP_MODE_RESP).ConfigureAwait(false);
			if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog("SetSleepMode() - complete.", false, false, false, false, false);
			return response;
		}


		public async Task<uint> SetPuttingModeAsync(bool get_new_threshold)
		{
			if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog("GetPuttingMode() sending GetPuttingMode ...", false, false, false, false, false);
			// The `get_new_threshold` argument is sent as `PuttingModeEnabled`, and the caller
			// receives the `PuttingModeValue` from the reply.
			SetPuttingModeResponse2 resp = await sendAndWaitForResponse<SetPuttingModeResponse2>(new SetPuttingModeMessage2 { PuttingModeEnabled = get_new_threshold }, Messages.SET_PUTTING_MODE).ConfigureAwait(false);
			if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog("GetPuttingMode() - complete.", false, false, false, false, false);
			return resp.PuttingModeValue;
		}


		public async Task<TrackModeResponse> SetTrackModeAsync(TrackingMode newMode)
		{
			// Without the Tracking capability, no request is sent and
			// `INVALID_TRACK_MODE_REQUESTED` is returned.
			if (!Info.HasCapability(DeviceInfo.Capability.Tracking))
			{
				DeviceAPI.WriteLog("Tracking - Tracking Mode is not supported by this device\n" + ToString(false), false, false, false, false, false);
				return TrackModeResponse.INVALID_TRACK_MODE_REQUESTED;
			}
			if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog(string.Format("SetTrackMode(newMode: {0}) sending SetTrackMode ...", newMode), false, false, false, false, false);
			TrackModeResponse resp = await sendAndWaitForResponse<TrackModeResponse>(new SetTrackModeRequest { TrackMode = newMode }, Messages.TRACK_MODE_RESP).ConfigureAwait(false);
			if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog(string.Format("SetTrackMode() - Response: {0}\n", resp), false, false, false, false, false);
			return resp;
		}


		public async Task<TrackingStatus> GetTrackingStatusAsync()
		{
			if (!Info.HasCapability(DeviceInfo.Capability.Tracking))
			{
				DeviceAPI.WriteLog("Tracking - Tracking Mode is not supported by this device\n" + ToString(false), false, false, false, false, false);
				// Devices without tracking get a default-constructed `TrackingStatus` rather than
				// null.
				return new TrackingStatus();
			}
			if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog("GetTrackData() sending GetTrackData ...", false, false, false, false, false);
			TrackingStatus response = await sendAndWaitForResponse<TrackingStatus>(new GetTrackModeMessage2(), Messages.TRACK_DATA_RESP).ConfigureAwait(false);
			if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog(string.Format("GetTrackData() - complete: [{0}].", response), false, false, false, false, false);
			return response;
		}


		public async Task<SubscriptionInfo> GetSubscriptionInfoAsync()
		{
			if (!Info.HasCapability(DeviceInfo.Capability.SubscriptionInfo))
			{
				// Two fallbacks are possible here: an unsupported device yields a
				// `SubscriptionInfo` built from null, while a null reply yields null, so callers
				// must handle both.
				return new SubscriptionInfo(null);
			}
			if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog("GetSubscriptionInfoAsync() sending GetSubscriptionInfo ...", false, false, false, false, false);
			GetSubscriptionInfoResponse2 result = await sendAndWaitForResponse<GetSubscriptionInfoResponse2>(new GetSubscriptionInfoMessage2(), Messages.GET_SUBSCRIPTION_INFO).ConfigureAwait(false);
			if (result == null)
			{
				return null;
			}

			// `JObject.Parse` throws if the response text is not a JSON object, and that exception
			// reaches the caller.
			var test = new SubscriptionInfo(JObject.Parse(result.GetResponseText()));
			// This result is logged even when `logEnvironment` is off.
			DeviceAPI.WriteLog(string.Format("GetSubscriptionInfoAsync() returning result {0} ...", test), false, false, false, false, false);
			if (DeviceAPI.logEnvironment) DeviceAPI.WriteLog("GetSubscriptionInfoAsync() complete...", false, false, false, false, false);

			return test;
		}
	}
}
