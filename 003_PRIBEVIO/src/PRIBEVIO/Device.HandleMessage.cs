/*
 * Dispatches each incoming device message on the type in its header. Each case decodes the payload
 * with a reader for that type, stores the decoded values in the device's fields and logs them.
 * Shot and status notices are handed to listeners, mostly on background tasks; command responses
 * set ackReceived and go to EmitActionResult under their message type. Later cases read values
 * that earlier messages stored, such as versionData and statusData. The class also orders devices
 * for sorting, runs a lock-guarded connection state machine in StateTransition, and offers small
 * byte-array and pixel-point helpers.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime;
using PRIBEVIO.Messaging;
using DeviceMessages;
using DeviceMessages2;
using ResponseMessages;

namespace PRIBEVIO
{
	public abstract partial class Device : IComparable
	{
		/// <summary>
		/// Orders devices by Model, then Info.ModelVariant, then Serial, then ConnectionType. Each
		/// later key is compared only while all earlier keys tie, and the first nonzero result is
		/// returned, or 0 when all four match.
		/// </summary>
		public int CompareTo(object obj)
		{
			Device d = obj as Device;
			int result = Model.CompareTo(d.Model);

			if (result == 0)
			{
				result = Info.ModelVariant.CompareTo(d.Info.ModelVariant);
			}

			if (result == 0)
			{
				result = Serial.CompareTo(d.Serial);
			}

			if (result == 0)
			{
				result = ConnectionType.CompareTo(d.ConnectionType);
			}

			return result;
		}

		/// <summary>handles data from devices</summary>
		internal void HandleMessage(Message msg, bool encrypted)
		{
			// The type is read from the header before anything else. OfferRawResponse receives
			// every message, whatever its type and whether or not its packet is valid.
			var type = msg.TypeFromHeader();
			OfferRawResponse(msg);

			// logIt is false only for a PingResponse while logDeviceDetails is off, or a
			// StatusChangedMessage while logAssemblies is off. The status case reads this flag
			// again, and the same log line is written both before and after the switch.
			bool logIt = ((type != Messages.PingResponse || DeviceAPI.logDeviceDetails) &&
						(type != Messages.StatusChangedMessage || DeviceAPI.logAssemblies));

			// Set for every message before the switch, so invalid packets and unknown types also
			// count as seen.
			messageSeen = true;

			if (logIt)
			{
				DeviceAPI.WriteLog("DataReceivedCallback: " + msg.ToString() + "\n" + ToString(false), false, false, false, false, false);
			}

			switch (type)
			{
				case Messages.DeviceAssertMessage:
					{
						// An invalid packet leaves the case without logging, state changes or
						// events. Only the assert, ball, spin, club and key-exchange cases make
						// this check; the other cases decode without it.
						if (!msg.PacketValid())
						{
							break;
						}

						// Built from the whole msg.buffer, while the other cases pass msg.Data().
						DeviceAssertMessage2 d = new DeviceAssertMessage2(msg.buffer);
						DeviceAssertData dAssert = d.GetAssertData();

						// These go to the "Log File", so we can find out what was wrong
						Message.ByteArrayToStringAndHex(msg.buffer, 0, -1, true);

						DeviceAPI.WriteLog(String.Format("DeviceAssert: {0}", dAssert), false, false, false, false, false);

						// Listeners run on a thread-pool task, so a slow or throwing handler does
						// not hold up message dispatch. Within that task the global DeviceAPI
						// event fires before the device's own callback.
						Task.Run(() => { DeviceAPI.EmitDeviceAssert(); CallOnDeviceAssertData(new DeviceAssertDataArgs(dAssert)); });
					}
					break;

				case Messages.BallLaunchedMessage:
					{
						if (!msg.PacketValid())
						{
							break;
						}

						// The ball, spin and club cases follow the same steps: validate, decode,
						// log, raise events on a background task, then optionally publish.
						BallLaunchedNotice ball = new BallLaunchedNotice(msg.Data());
						BallLaunch bl = ball.GetBallLaunch();

						DeviceAPI.WriteLog(String.Format("BallLaunchedMessage: {0}", bl), false, false, false, false, false);

						Task.Run(() => { DeviceAPI.EmitBallData(new BallDataArgs(bl)); CallOnBallLaunch(new BallLaunchArgs(bl)); });

						// Shots are published to LicenseAPI only while isStarted is false and
						// SendShots is on. versionData is whatever the last GetVersionResponse
						// stored.
						if (!isStarted && DeviceAPI.SendShots) LicenseAPI.PublishBallLaunch(bl, this, versionData);
					}
					break;

				case Messages.SpinDataMessage:
					{
						if (!msg.PacketValid())
						{
							break;
						}

						SpinDataMessage2 sp = new SpinDataMessage2(msg.Data());
						SpinData spin = sp.ReadSpinData();

						DeviceAPI.WriteLog(String.Format("SpinDataMessage: {0}", spin), false, false, false, false, false);

						Task.Run(() => { DeviceAPI.EmitSpinData(new SpinDataArgs(spin)); CallOnSpinData(new SpinDataArgs(spin)); });

						if (!isStarted && DeviceAPI.SendShots) LicenseAPI.PublishSpinData(spin, this, versionData);
					}
					break;

				case Messages.ClubDataMessage:
					{
						if (!msg.PacketValid())
						{
							break;
						}

						ClubDataMessage2 cd = new ClubDataMessage2(msg.Data());
						ClubData cl = cd.ReadClubData();

						DeviceAPI.WriteLog(String.Format("ClubDataMessage: {0}", cl), false, false, false, false, false);

						Task.Run(() => { DeviceAPI.EmitClubData(new ClubDataArgs(cl)); CallOnClubData(new ClubDataArgs(cl)); });
						if (!isStarted && DeviceAPI.SendShots) LicenseAPI.PublishClubData(cl, this, versionData);
					}
					break;

				case Messages.PuttBallLaunchMessage:
					{
						// The three putt cases skip the packet check and call their device
						// callback directly on the receiving thread, with no DeviceAPI emit. An
						// exception from that handler leaves HandleMessage before the final log
						// line.
						PuttBallLaunchMessage2 puttball = new PuttBallLaunchMessage2(msg.Data());
						PuttBallLaunch pb = puttball.ReadPuttBallLaunch();

						DeviceAPI.WriteLog(String.Format("PuttBallLaunchMessage: {0}", pb), false, false, false, false, false);

						CallOnPuttBallLaunch(new PuttBallLaunchArgs(pb));

						if (!isStarted && DeviceAPI.SendShots) LicenseAPI.PublishPuttBallLaunch(pb, this, versionData);
					}
					break;

				case Messages.PuttBallDataMessage:
					{
						PuttBallDataMessage2 puttdata = new PuttBallDataMessage2(msg.Data());
						PuttBallData pd = puttdata.ReadPuttBallData();

						DeviceAPI.WriteLog(String.Format("PuttBallDataMessage: {0}", pd), false, false, false, false, false);

						CallOnPuttBallData(new PuttBallDataArgs(pd));

						if (!isStarted && DeviceAPI.SendShots) LicenseAPI.PublishPuttBallData(pd, this, versionData);
					}
					break;

				case Messages.PuttDownSwingDataMessage:
					{
						PuttDownSwingDataMessage2 puttswing = new PuttDownSwingDataMessage2(msg.Data());
						PuttDownSwingData pdsd = puttswing.ReadPuttDownSwingData();

						DeviceAPI.WriteLog(String.Format("PuttDownSwingDataMessage: {0}", pdsd), false, false, false, false, false);

						CallOnPuttDownSwingData(new PuttDownSwingDataArgs(pdsd));

						if (!isStarted && DeviceAPI.SendShots) LicenseAPI.PublishPuttDownSwingData(pdsd, this, versionData);
					}
					break;

				case Messages.GetAltimeterResponse:
					{
						GetAltimeterResponse2 alt = new GetAltimeterResponse2(msg.Data());
						// Most response cases follow one order: decode, store the value in a field
						// so later reads see the latest reply, log, set ackReceived, then pass the
						// result to EmitActionResult under the response type.
						receivedAltimeterData = alt.ReadAltimeterData();

						DeviceAPI.WriteLog("GetAltimeterResponse: " + receivedAltimeterData.ToString(), false, false, false, false, false);
						ackReceived = true;

						this.EmitActionResult(type,alt); // emit this result to any listeners
					}
					break;

				case Messages.GetHitZoneResponse:
					{
						GetHitZoneResponse2 hitzone = new GetHitZoneResponse2(msg.Data());
						hitZoneResponse = hitzone.HitZone();

						DeviceAPI.WriteLog("GetHitZoneResponse: " + hitZoneResponse.ToString(), false, false, false, false, false);
						ackReceived = true;

						this.EmitActionResult(type, hitzone); // emit this result to any listeners
					}
					break;

				case Messages.GetVersionResponse:
					{
						VersionResponse ver = new VersionResponse(msg.Data());
						// versionData is used again by the GC3 firmware check in the club-mode
						// case and by every LicenseAPI publish call. Info gets both the short and
						// the long firmware text.
						versionData = ver.GetVersion();
						Info.Firmware = versionData.ToString(false);
						Info.FirmwareLong = versionData.ToString(true);

						DeviceAPI.WriteLog("GetFirmwareResponse: " + Info.Firmware + "(" + Info.FirmwareLong + ")", false, false, false, false, false);
						ackReceived = true;

						this.EmitActionResult(type, ver); // emit this result to any listeners
					}
					break;

				case Messages.GetLastShotResponse:
					{
						LastShotResponse lsd = new LastShotResponse(msg.Data());
						// Replaces currentBallLaunch and emits the BallLaunch itself rather than
						// the response object.
						currentBallLaunch = lsd.GetBallLaunch();

						DeviceAPI.WriteLog("GetLastShotResponse: " + currentBallLaunch.ToString(), false, false, false, false, false);
						ackReceived = true;

						this.EmitActionResult(type, currentBallLaunch); // emit this result to any listeners
					}
					break;

				case Messages.PingRequest:
					{
						PingRequest2 ping = new PingRequest2(msg.Data());
						// A ping the device starts is answered with the bitwise complement of its
						// token. For example, token 0x0000000F is answered with 0xFFFFFFF0. No ack
						// flag changes, because this is a reply we send, not one we wait for.
						uint tRan = ~ping.GetPingToken();
						PingResponse2 tmppis = new PingResponse2();

						tmppis.SetPingToken(tRan);
						Send(tmppis);
					}
					break;

				case Messages.PingResponse:
					{
						PingResponse2 pong = new PingResponse2(msg.Data());
						// The device's pong is checked with IsPingValid, and that result is stored
						// in isVersionChecked.
						isVersionChecked = pong.IsPingValid();

						ackReceived = true;

						this.EmitActionResult(type, pong); // emit this result to any listeners
					}
					break;

				case Messages.ResetDeviceResponse:
					{
						ResetDeviceResponse2 reset = new ResetDeviceResponse2(msg.Data());
						resetResult = reset.ReadResetResult();

						// The log shows True only when resetResult is exactly 1; listeners receive
						// the raw value.
						DeviceAPI.WriteLog("ResetDeviceResponse: " + (resetResult == 1).ToString(), false, false, false, false, false);
						ackReceived = true;

						this.EmitActionResult(type, resetResult); // emit this result to any listeners
					}
					break;

				case Messages.GetHandednessResponse:
					{
						GetHandednessResponse2 handed = new GetHandednessResponse2(msg.Data());
						rightHanded = handed.IsRightHanded();

						DeviceAPI.WriteLog("GetHandednessResponse: " + (rightHanded ? "Right" : "Left"), false, false, false, false, false);
						ackReceived = true;

						this.EmitActionResult(type, rightHanded); // emit this result to any listeners
					}
					break;

				case Messages.ClubModeChangedMessage:
					{
						ClubModeChangedMessage2 clubmode = new ClubModeChangedMessage2(msg.Data());
						ballAndClubMode = clubmode.GetClubMode();
						// The bool becomes a ClubMode value. It is compared with the mode held in
						// statusData before that mode is overwritten, so ballClubModeChanged is
						// true only when the mode differs from the last stored status.
						StatusData.ClubMode newClubMode = ballAndClubMode ? StatusData.ClubMode.BallAndClub : StatusData.ClubMode.BallOnly;
						bool ballClubModeChanged = (newClubMode != statusData.BallClubMode);

						statusData.BallClubMode = newClubMode;

						DeviceAPI.WriteLog(String.Format("ClubModeChangedMessage: {0}({1})", clubmode, newClubMode), false, false, false, false, false);

						// Resync happens only for a GC3 whose mode changed and whose firmware is
						// below 1.6. For example, 0.9 and 1.5 qualify, while 1.6 and 2.0 do not.
						// SyncStatus runs on a background task.
						if (ballClubModeChanged && DeviceType == DeviceInfo.DeviceTypes.GC3)
						{
							// if this device is a GC3 and it has old firmware, it does not set these options internally on status updates
							// so we need to send the commands when we change to GC3 mode when we find inconsistencies
							if (versionData.FirmwareMajorNumber < 1u || (versionData.FirmwareMajorNumber == 1u && versionData.FirmwareMinorNumber < 6u))
							{
								DeviceAPI.WriteLog("Updating status of device due to old firmware...", false, false, false, false, false);
								Task.Run(() => SyncStatus());
							}
						}
					}
					break;

				case Messages.HandednessChangedMessage:
					{
						HandednessChangedNotice handed = new HandednessChangedNotice(msg.Data());
						// An unsolicited notice, so rightHanded is updated without setting
						// ackReceived or emitting a result.
						rightHanded = handed.GetHandedness();

						DeviceAPI.WriteLog(handed.ToString(), false, false, false, false, false);
					}
					break;

				case Messages.GetPuttingModeResponse:
					{
						GetPuttingModeResponse2 puttingMode = new GetPuttingModeResponse2(msg.Data());
						// The emitted value is read again from the response rather than taken from
						// the stored field.
						isReconnecting = puttingMode.PuttingModeEnabled();

						DeviceAPI.WriteLog("GetPuttingModeResponse: " + isReconnecting.ToString(), false, false, false, false, false);
						ackReceived = true;

						this.EmitActionResult(type, puttingMode.PuttingModeEnabled()); // emit this result to any listeners
					}
					break;

				case Messages.SetClubModeResponse:
					{
						SetClubModeResponse2 clubMode = new SetClubModeResponse2(msg.Data());
						clubModeSet = clubMode.IsClubModeValid();

						DeviceAPI.WriteLog("SetClubModeResponse: " + (clubModeSet ? "WITH CLUB" : "BALL ONLY"), false, false, false, false, false);
						ackReceived = true;

						this.EmitActionResult(type, clubModeSet); // emit this result to any listeners
					}
					break;

				case Messages.SetPuttingModeResponse:
					{
						SetPuttingModeResponse2 puttingMode = new SetPuttingModeResponse2(msg.Data());
						maxAttempts = puttingMode.PuttingModeValue();

						DeviceAPI.WriteLog("SetPuttingModeResponse: " + maxAttempts.ToString(), false, false, false, false, false);
						ackReceived = true;

						this.EmitActionResult(type, puttingMode); // emit this result to any listeners
					}
					break;

				case Messages.StatusChangedMessage:
				case Messages.GetStatusResponse: //both use same data struct
					{
						// Both message types decode the same status struct. statusData is replaced
						// before the old handedness and club-mode values are captured, and those
						// old values come from the fields, not from the previous statusData.
						StatusChangedNotice status = new StatusChangedNotice(msg.Data());

						statusData = status.GetStatus();

						// Log the old values before we update them
						bool oldHanded = rightHanded;
						bool oldClubMode = ballAndClubMode;

						// Without the Slot6 capability, rightHanded keeps its last value and only
						// the club mode is taken from status.
						if (Info.HasCapability(DeviceInfo.Capability.Slot6))
						{
							// Reads the handedness value from status without the need for a GetHandednessRequest command/response
							rightHanded = statusData.Handedness == StatusData.ShotDirection.RightHanded;
						}
						// Reads the club mode value from status without the need for a GetClubModeRequest command/response
						ballAndClubMode = statusData.BallClubMode == StatusData.ClubMode.BallAndClub;

						// A real change forces the log line even when logIt is false. For example,
						// a StatusChangedMessage with logAssemblies off is still logged when the
						// club mode flips.
						bool statusChanged = (rightHanded != oldHanded) || (ballAndClubMode != oldClubMode);

						if (logIt || statusChanged)
						{
							DeviceAPI.WriteLog(String.Format("{0}:{1}", type, statusData), false, false, false, false, false);
						}
						// OnStatusChanged runs for both the notice and the response.
						Task.Run(() => OnStatusChanged());

						// Only the response form sets ackReceived and emits a result; the change
						// notice does neither.
						if (type == Messages.GetStatusResponse)
						{
							ackReceived = true;

							this.EmitActionResult(type, statusData); // emit this result to any listeners
						}
					}
					break;

				case Messages.GetDeviceSignatureResponse:
					{
						GetDeviceSignatureResponse2 gdsDat = new GetDeviceSignatureResponse2(msg.Data());
						DeviceAPI.WriteLog("GetDeviceSignatureResponse", false, false, false, false, false);

						ackReceived = true;

						this.EmitActionResult(type, gdsDat); // emit this result to any listeners
					}
					break;

				case Messages.UnlockDeviceResponse:
					{
						UnlockDeviceResponse2 udrDat = new UnlockDeviceResponse2(msg.Data());
						// The two flags and the TiltAngle value are stored in isTracking,
						// isBallDetected and pollingRate. The DH variant below fills the same
						// fields from its own getters.
						isTracking = udrDat.FirstFlag();
						isBallDetected = udrDat.SecondFlag();
						pollingRate = udrDat.TiltAngle();

						DeviceAPI.WriteLog(String.Format("UnlockDeviceResponse: DeviceUnlock:{0}, PutterUnlock:{1}, LicenseDays:{2:0.00}", isTracking, isBallDetected, pollingRate), false, false, false, false, false);

						ackReceived = true;

						this.EmitActionResult(type, udrDat); // emit this result to any listeners
					}
					break;

				// This type is only logged; it is not decoded and sets no ack.
				case (Messages)4363:
					DeviceAPI.WriteLog("EncryptedPisMessage", false, false, false, false, false);

					break;

				case Messages.NotSupportedMessage:
					{
						NotSupportedMessage2 notsup = new NotSupportedMessage2(msg.Data());
						// Code() gives the message type the device rejected, which is different
						// from the type of this message.
						Messages code = (Messages)notsup.Code();

						awaitingAck = false; // we cannot trust that if unsupported means the bit is zeroed, as NoSupport messages are send without a bit leaving previous values as they were
						DeviceAPI.WriteLog("Message not supported: " + Message.ToString(code) + "\n" + ToString(false), false, false, false, false, false);

						// When the rejected request is GetDeviceTimeMessage, listeners under
						// 0x1236 receive a default-constructed DeviceTimeData instead of no
						// result. A listener exception is caught and logged.
						if (code == Messages.GetDeviceTimeMessage)
						{
							try
							{
								var dtd = new DeviceTimeData();
								this.EmitActionResult((Messages)0x1236, dtd);
							}
							catch (Exception ex)
							{
								// The log names the NotSupported type held in type, not the
								// rejected code.
								DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}",Message.ToString(type),ex), false, false, false, false, false);
							}
						}
					}
					break;

				case Messages.GetTrackModeResponse:
					{
						GetTrackModeResponse2 trackstatus = new GetTrackModeResponse2(msg.Data());
						trackingStatus = trackstatus.GetTrackingStatus();

						ackReceived = true;

						// From here on, every EmitActionResult is wrapped in try/catch. A failing
						// listener is only logged, and the case still reaches its closing log
						// line; the earlier response cases emit without this guard.
						try
						{
							this.EmitActionResult(type, trackstatus.GetTrackingStatus());
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}

						DeviceAPI.WriteLog(String.Format("GetTrackModeResponse: TRACK MODE {0}", trackstatus.GetTrackingStatus()), false, false, false, false, false);
					}
					break;

				case Messages.SetTrackModeResponse:
					{
						SetTrackModeResponse2 settracking = new SetTrackModeResponse2(msg.Data());
						// refreshPending takes the success flag, while listeners receive
						// TrackModeResult.
						refreshPending = settracking.TrackModeSucceeded;

						ackReceived = true;

						try
						{
							this.EmitActionResult(type, settracking.TrackModeResult);
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}

						DeviceAPI.WriteLog(String.Format("SetTrackModeResponse: SET TRACK MODE {0} with {1}", settracking.TrackModeResult, settracking.TrackModeSucceeded), false, false, false, false, false);
					}
					break;

				case Messages.SetSleepModeResponse:
					{
						SetSleepModeResponse2 sleepData = new SetSleepModeResponse2(msg.Data());
						sleepModeResult = sleepData.ReadSleepModeResult();

						ackReceived = true;

						try
						{
							this.EmitActionResult(type, sleepData.ReadSleepModeResult());
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}

						DeviceAPI.WriteLog(String.Format("SetSleepModeResponse: SET SLEEP MODE {0}", sleepData.ReadSleepModeResult()), false, false, false, false, false);
					}
					break;

				case Messages.GetSleepModeResponse:
					{
						GetSleepModeResponse2 sleepData = new GetSleepModeResponse2(msg.Data());
						sleepMode = sleepData.SleepMode();

						ackReceived = true;

						try
						{
							this.EmitActionResult(type, sleepData);
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}

						DeviceAPI.WriteLog(String.Format("GetSleepModeResponse: GET SLEEP MODE {0}", sleepData.SleepMode()), false, false, false, false, false);
					}
					break;

				case Messages.GetDeviceInfoResponse:
					{
						GetDeviceInfoResponse2 gdiDat = new GetDeviceInfoResponse2(msg.Data());
						ackReceived = true;

						try
						{
							this.EmitActionResult(type, gdiDat);
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}
					}
					break;

				case Messages.GetDeviceSignatureDHResponse:
					{
						GetDeviceSignatureDHResponse2 gdsDat = new GetDeviceSignatureDHResponse2(msg.Data());
						ackReceived = true;

						try
						{
							this.EmitActionResult(type, gdsDat);
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}
					}
					break;

				case Messages.UnlockDeviceDHResponse:
					{
						UnlockDeviceDHResponse2 udrDat = new UnlockDeviceDHResponse2(msg.Data());
						isTracking = udrDat.GetFirstFlag();
						isBallDetected = udrDat.GetSecondFlag();
						pollingRate = udrDat.GetMeasuredValue();

						DeviceAPI.WriteLog(String.Format("UnlockDeviceDHResponse: DeviceUnlock:{0}, PutterUnlock:{1}, LicenseDays:{2:0.00}", isTracking, isBallDetected, pollingRate), false, false, false, false, false);

						ackReceived = true;

						try
						{
							this.EmitActionResult(type, udrDat);
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}
					}
					break;

				case Messages.GetDeviceKeyExchangeResponse:
					{
						// This response is decoded only when the packet is valid; otherwise no ack
						// is recorded.
						if (!msg.PacketValid())
						{
							break;
						}

						DeviceKeyExchangeResponse dKeyExchange = new DeviceKeyExchangeResponse(msg.Data());
						ackReceived = true;

						try
						{
							this.EmitActionResult(type, dKeyExchange);
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}
					}
					break;

				case Messages.GetSubscriptionInfoResponse:
					{
						GetSubscriptionInfoResponse2 gsiResp = new GetSubscriptionInfoResponse2(msg.Data());
						ackReceived = true;

						try
						{
							this.EmitActionResult(type, gsiResp);
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}
					}
					break;

				case Messages.HostPublicKeyResponse:
				case Messages.HostPublicKeyResponseX:
					{
						HostPublicKeyResponse2 hostPKResp = new HostPublicKeyResponse2(msg.Data());
						ackReceived = true;

						try
						{
							// Inside the try, so if GetPublicKey throws, hostPublicKey keeps its
							// old value and the error is logged as an emit failure.
							this.hostPublicKey = hostPKResp.GetPublicKey();

							DeviceAPI.WriteLog("HostPublicKeyResponse successfully acknowledged...", false, false, false, false, false);

							// The X variant goes through EmitActionResult. The plain variant
							// instead completes a pending TaskCompletionSource kept under
							// (Messages)56.
							if (type == Messages.HostPublicKeyResponseX)
							{
								this.EmitActionResult(type, hostPKResp);
							}
							else if (type == Messages.HostPublicKeyResponse)
							{
								// When no pending entry exists, found is false and the response
								// goes no further than storing the key.
								bool found = this.TryTakePendingResponse((Messages)56, out TaskCompletionSource<object> completionSource);

								if (found)
								{
									// A null entry is only logged. TrySetResult returns false
									// instead of throwing when the task has already completed.
									if (completionSource == null)
									{
										DeviceAPI.WriteLog(String.Format("tcs is null! result.SetResult = {0}", found), false, false, false, false, false);
									}
									else
									{
										//there might be times where we may send a request from different points at the same time so we may not get valid results for one of them, 
										//however one of the wiill be valid so its okay
										found = completionSource.TrySetResult(hostPKResp);
									}
								}
							}
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}
					}
					break;

				case Messages.GetDeviceTimeResponse:
					{
						GetDeviceTimeResponse2 gdtResp = new GetDeviceTimeResponse2(msg.Data());

						ackReceived = true;
						// Stored in deviceTime, and that same value is emitted.
						deviceTime = gdtResp.GetDeviceTime();

						try
						{
							this.EmitActionResult(type, deviceTime);
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}
					}
					break;

				case Messages.SetNetworkInfoResponse:
					{
						SetNetworkInfoResponse setNetworkResp = new SetNetworkInfoResponse(msg.Data());

						ackReceived = true;

						try
						{
							this.EmitActionResult(type, setNetworkResp);
						}
						catch (Exception ex)
						{
							DeviceAPI.WriteLog(String.Format("Failed to EmitActionResult {0} message: {1}", Message.ToString(type), ex), false, false, false, false, false);
						}
					}
					break;

				default:
					// Unknown types are logged with the device description; no ack is set.
					DeviceAPI.WriteLog("Received unknown PIS message from SDK device: " + msg.ToString() + "\n" + ToString(false), false, false, false, false, false);
					break;
			}

			if (logIt)
			{
				DeviceAPI.WriteLog("DataReceivedCallback: " + msg.ToString() + "\n" + ToString(false), false, false, false, false, false);
			}
		}

		/// <summary>
		/// A false rightHanded maps to LeftHanded.
		/// </summary>
		public StatusData.ShotDirection Hand => rightHanded ? StatusData.ShotDirection.RightHanded : StatusData.ShotDirection.LeftHanded;

		/// <summary>
		/// Returns array1 in full, followed by array2 from index start2 on. For example, [1,2] with
		/// [9,8,7] and start2 1 gives [1,2,8,7]. A start2 larger than array2.Length makes len2
		/// negative, and the allocation throws OverflowException.
		/// </summary>
		protected internal byte[] concat(byte[] array1, byte[] array2, int start2 = 0)
		{
			int len1 = array1.Length;
			int len2 = array2.Length - start2;
			byte[] result = new byte[len1 + len2];

			System.Buffer.BlockCopy(array1, 0, result, 0,   len1);
			System.Buffer.BlockCopy(array2, start2, result, len1, len2);

			return result;
		}

		/// <summary>
		/// Copies length bytes starting at startIdx; for example, [5,6,7,8], 1, 2 gives [6,7].
		/// Buffer.BlockCopy throws ArgumentException when the range runs past the end of str.
		/// </summary>
		protected internal byte[] substr(byte[] str, int startIdx, int length)
		{
			byte[] tmp = new byte[length];

			System.Buffer.BlockCopy(str, startIdx, tmp, 0, length);

			return tmp;
		}

		protected internal bool IsBitSet(byte b, int pos)
		{
			// pos 0 is the least significant bit. For example, b 0x05 with pos 2 masks 0x04 and
			// returns true, while pos 1 returns false.
			return (b & (1 << pos)) != 0;      // '!=', not '=='
		}

		/// <summary>
		/// Each point becomes (maxCoordY - X, Y); for example, maxCoordY 640 and X 100 give X 540.
		/// If any X exceeds maxCoordY, the whole flip is dropped and the input list is returned
		/// unchanged, even when earlier points were already flipped. With the Slot5 capability the
		/// output is in reverse input order; otherwise it keeps the input order.
		/// </summary>
		private List<HitZoneData.PixelPoint> MirrorPixelPoints(List<HitZoneData.PixelPoint> points, UInt16 maxCoordY)
		{
			List<HitZoneData.PixelPoint> tmpPoints = new List<HitZoneData.PixelPoint>();

			HitZoneData.PixelPoint tmpPoint = new HitZoneData.PixelPoint();

			foreach (HitZoneData.PixelPoint p in points)
			{
				var x = (int)maxCoordY - p.X;

				if (x < 0)
				{
					DeviceAPI.WriteLog("Device::FlipZonesHorizontally() Coordiante is wrong! Skipping flip! \n" + ToString(false), false, false, false, false, false);
					return points;
				}

				tmpPoint.X = (UInt16)x;
				tmpPoint.Y = p.Y;

				if (Info.HasCapability(DeviceInfo.Capability.Slot5)) tmpPoints.Insert(0, tmpPoint); // add to beginning
				else tmpPoints.Add(tmpPoint); // add to end
			}

			return tmpPoints;
		}

		/// <summary>
		/// Swaps two entries in place. Equal indices leave the list unchanged, and an index out of
		/// range makes the List indexer throw ArgumentOutOfRangeException.
		/// </summary>
		internal static void SwapPixelPoints(List<HitZoneData.PixelPoint> doubleList, int x, int y)
		{
			var temp = doubleList[x];
			doubleList[x] = doubleList[y];
			doubleList[y] = temp;
		}

		/// <summary>
		/// Check the connection status of the device for PIS
		/// False is dead
		/// True is potentially alive
		/// </summary>
		protected bool ValidStateForIO()
		{
			// TryReconnect, ReFindDevice, Initial, Closing and Closed all count as not usable for
			// I/O.
			return state_ == State.Connecting || state_ == State.Reconnecting || state_ == State.Connected;
		}

		/// <summary>
		/// Applies action to state_ under eventLock and returns the resulting state. The normal
		/// path is Initial or Closed, then Connect to Connecting, then Connected. An Error with
		/// RefreshOn goes through TryReconnect, OnDisconnect to ReFindDevice, and FoundDevice to
		/// Reconnecting, then back to Connected. Other errors lead to Closing, and OnDisconnect
		/// there reaches Closed. Any action a state does not list leaves state_ unchanged and logs
		/// an invalid-transition message.
		/// </summary>
		protected State StateTransition(Action action, string caller="")
		{
			string s = String.Empty;

			lock (eventLock)
			{
				// The before-log is skipped for Disconnect or Error while in Initial, Closing or
				// Closed, which keeps repeated shutdown calls quiet.
				if (DeviceAPI.logModules &&
					(((state_ != State.Initial) && (state_ != State.Closing) && (state_ != State.Closed)) ||
					((action != Action.Disconnect) && (action != Action.Error))))
				{
					// An invalid transition replaces this text rather than appending to it,
					// because DescribeTransition is assigned with = below.
					s += String.Format("StateTransition {0}@{1}({2}):\n{3}", state_, action, caller, ToString(false));
				}

				// Saved before the switch so the after-log can show the old and new states.
				prevState_ = state_;

				switch (state_)
				{
					case State.Initial:
						switch (action)
						{
							case Action.Connect: state_ = State.Connecting; break;
							case Action.Disconnect: state_ = State.Closed; break;
							default: s = DescribeTransition(action, caller); break;
						}
						break;

					case State.Connecting:
						switch (action)
						{
							// Repeating the action that is already in progress is a silent no-op
							// here and in the matching cases below.
							case Action.Connect: break;
							case Action.Connected: state_ = State.Connected; break;
							case Action.Error: state_ = State.Closed; break;
							default: s = DescribeTransition(action, caller); break;
						}
						break;

					case State.Connected:
						switch (action)
						{
							case Action.Connected: break;
							case Action.Disconnect: state_ = State.Closing; break;
							// The only branch into the reconnect path depends on the global
							// RefreshOn setting.
							case Action.Error: state_ = DeviceAPI.RefreshOn ? State.TryReconnect : State.Closing; break;
							default: s = DescribeTransition(action, caller); break;
						}
						break;

					case State.TryReconnect:
						switch (action)
						{
							case Action.Error: break;
							case Action.OnDisconnect: state_ = State.ReFindDevice; break;
							default: s = DescribeTransition(action, caller); break;
						}
						break;

					//can go from here to Reconnecting or Closing. the other states are not valid (connecing because there is expected to be a connection object already)
					case State.ReFindDevice:
						switch (action)
						{
							case Action.Error: state_ = State.Closing; break;
							case Action.FoundDevice: state_ = State.Reconnecting; break;
							default: s = DescribeTransition(action, caller); break;
						}
						break;

					case State.Reconnecting:
						switch (action)
						{
							case Action.Connect: break;
							case Action.Connected: state_ = State.Connected; break;
							case Action.Error: state_ = State.Closing; break;
							default: s = DescribeTransition(action, caller); break;
						}
						break;

					case State.Closing:
						switch (action)
						{
							case Action.Disconnect: break;
							case Action.Error: break;
							case Action.OnDisconnect: state_ = State.Closed; break;
							default: s = DescribeTransition(action, caller); break;
						}
						break;

					case State.Closed:
						switch (action)
						{
							case Action.Disconnect: break;
							case Action.Error: break;
							case Action.Connect: state_ = State.Connecting; break;
							default: s = DescribeTransition(action, caller); break;
						}
						break;

					default:
						s = DescribeTransition(action, caller);
						break;
				}
			}

			// done outside the lock for better performance since we don't modify variables
			if (s != string.Empty)
			{
				DeviceAPI.WriteLog(s, false, false, false, false, false);
			}

			// After the transition, the log is skipped only when logModules is off, or when a
			// device starting in Initial or Closed ends in Closed.
			if (DeviceAPI.logModules && (((prevState_ != State.Initial) && (prevState_ != State.Closed)) || (state_ != State.Closed)))
			{
				DeviceAPI.WriteLog(String.Format("StateTransition {0}@{1} -> {2}({3}):\n{4}", prevState_, action, state_, caller, ToString(false)), false, false, false, false, false);
			}

			return state_;
		}

		/// <summary>
		/// Used for every transition the table does not allow. The device description is appended
		/// directly after the caller in parentheses.
		/// </summary>
		private string DescribeTransition(Action action, string caller)
		{
			return String.Format("Invalid transition from {0} with {1} ({2}){3}", state_, action, caller, this.ToString(false));
		}
	}
}
