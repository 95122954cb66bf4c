/*
 * Formats the device clock against the host clock as text: the device time in UTC and in local
 * form with its signed offset, then the host UTC and local times, then the signed
 * device-minus-host difference. A DeviceTimeUTC of zero means the clock is unset, so the device
 * times and the difference are both skipped.
 */
using System;

namespace PRIBEVIO
{
	/// <summary>
	/// Data structure containing device time / settings.
	/// </summary>
	public class DeviceTimeData
	{
		/// <summary>
		/// Device time in UTC 32-bit seconds
		/// </summary>
		public UInt64 DeviceTimeUTC { get; set; }
		/// <summary>
		/// Signed 16-bit time of day adjustment in seconds
		/// </summary>
		public int DeviceLocalTimeOffsetSeconds { get; set; }

		/// <summary>
		/// Convert data into related output string.
		/// </summary>
		public override string ToString()
		{
			// Host times are read once at the start, so the printed host time and the computed
			// difference refer to the same instant.
			DateTime hostTimeAsUTC = DateTime.UtcNow;
			DateTime hostTimeAsLocal = DateTime.Now;
			TimeSpan deviceToHost = new TimeSpan(0);

			string output = Localization.StringTable.GetString57();

			if (DeviceTimeUTC == 0)
			{
				// Clock not set, but local offset might be
				output += (Localization.StringTable.GetString208());
			}
			else
			{
				// Convert to datetime
				DateTime deviceTimeInUTC = DateTimeOffset.FromUnixTimeSeconds((long) DeviceTimeUTC).UtcDateTime;
				// Adding the offset to the Unix seconds and still reading the result as UTC yields
				// the device's local wall time; for example, 7200 s with offset -3600 shows as
				// 01:00.
				DateTime deviceTimeInLocal = DateTimeOffset.FromUnixTimeSeconds((long) DeviceTimeUTC + DeviceLocalTimeOffsetSeconds).UtcDateTime;
				TimeSpan offset = new TimeSpan(0, 0, DeviceLocalTimeOffsetSeconds);

				string signOfOffset = offset < TimeSpan.Zero ? Localization.StringTable.GetString210() : Localization.StringTable.GetString209();
				signOfOffset += offset.ToString(Localization.StringTable.GetString211()) + Localization.StringTable.GetString155();

				output += (deviceTimeInUTC.ToString(Localization.StringTable.GetString212()));
				output += (deviceTimeInLocal.ToString(Localization.StringTable.GetString213()) + signOfOffset);
				// Positive when the device clock is ahead of the host.
				deviceToHost = deviceTimeInUTC - hostTimeAsUTC;
			}

			output += (hostTimeAsUTC.ToString(Localization.StringTable.GetString214()));

			output += (hostTimeAsLocal.ToString(Localization.StringTable.GetString215()));

			if (DeviceTimeUTC != 0)
			{
				string signOfDiff = deviceToHost < TimeSpan.Zero ? Localization.StringTable.GetString210() : Localization.StringTable.GetString209();
				output += (Localization.StringTable.GetString216() + signOfDiff);

				string differenceFormat = Localization.StringTable.GetString57();
				// The largest nonzero unit picks the format: a gap of 2 h 5 min has Days 0 and
				// Hours 2, so the hours format is used.
				if (deviceToHost.Days != 0)
					differenceFormat = Localization.StringTable.GetString217();
				else if (deviceToHost.Hours != 0)
					differenceFormat = Localization.StringTable.GetString218();
				else if (deviceToHost.Minutes != 0)
					differenceFormat = Localization.StringTable.GetString219();
				else
					differenceFormat = Localization.StringTable.GetString220();

				string diff = deviceToHost.ToString(differenceFormat);
				output += (diff);
			}

			return output;
		}
	}
}
