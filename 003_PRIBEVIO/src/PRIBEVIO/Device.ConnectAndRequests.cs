/*
 * Connects to a launch monitor and sends it request messages over its transport. Connect and
 * ConnectAsync run the same handshake: check the state, start a DeviceStateTracker, fetch the
 * device's public key, and send the session tag encrypted with that key, sometimes after a key
 * exchange. They then validate the returned signature through LicenseAPI, send the resulting
 * status bytes back as a docket, and query status, hit zones, device info and version before
 * raising the connect event. Most other public getters block on Task.Run of an async method, which
 * writes one request and returns a field of the typed reply. RegisterPendingResponse and
 * TryTakePendingResponse share pendingResponses under connectLock, keyed by message type, while
 * CloseProtocol and Disconnect coordinate through closeLock and state_.
 */
using DeviceMessages;
using DeviceMessages2;
using Devices;
using PRIBEVIO.Messaging;
using Localization;
using ResponseMessages;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PRIBEVIO
{
	/// <summary>
	/// A Launch Monitor
	/// </summary>
	public abstract partial class Device : IComparable
	{
		/// <summary>
		/// Contains task completion source to resolve when message handle by name when message is received
		/// </summary>
		// pendingResponses: declared, with its initializer, in Device.cs

		/// <summary>
		/// Connect to the Device
		/// </summary>
		public virtual bool Connect()
		{
			// A device that is already connected returns true at once, so a repeated call never
			// redoes the handshake.
			if (state_ == Device.State.Connected)
			{
				DeviceAPI.WriteLog(StringTable.GetString283() + ToString(false), false, false, false, false, false);
				return true;
			}

			// Only Connecting or Reconnecting may start a handshake; any other state, such as
			// Closed, is logged and gives false without touching the device.
			if (state_ != Device.State.Connecting &&
				state_ != Device.State.Reconnecting)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString284(), state_) + ToString(false), false, false, false, false, false);
				return false;
			}

			StateTransition(Device.Action.Connect, StringTable.GetString285());
			DeviceAPI.WriteLog(StringTable.GetString286() + ToString(true), false, false, false, false, false);

			// Each attempt builds a new tracker and starts its workers. The catch block below
			// stops them if a later step fails.
			connectionWorker = new DeviceStateTracker(this);
			connectionWorker.EnsureWorkers();

			byte[] licenseRequestBytes = null;

			string licenseResult = StringTable.GetString57();
			GetDeviceSignatureResponse2 infoResponse = null;
			byte[] hostPublicKeyBytes = keyAgreement.GetPublicKeyBytes(StringTable.GetString287());
			// Task.Run(...).Result blocks the caller until the reply arrives or the 5000 ms limit
			// that DecodeMessageAsync passes runs out. The awaited work runs on the thread pool,
			// not on the caller's context.
			var pubRes = Task.Run(() => DecodeMessageAsync(hostPublicKeyBytes)).Result;
			// A null reply leaves hostPublicKey null. This is only logged, and the handshake goes
			// on to encrypt with that value.
			hostPublicKey = pubRes?.GetPublicKey();
			if (hostPublicKey == null)
			{
				DeviceAPI.WriteLog(StringTable.GetString288(), false, false, false, false, false);
			}
			else
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString289(), hostPublicKey.Length), false, false, false, false, false);
			}

			// The session tag is ASCII-encoded and encrypted with the device's public key. Both
			// branches below send this ciphertext in the signature request.
			byte[] encappKey = Encoding.ASCII.GetBytes(DeviceAggregator.SessionTag);
			var encEncappKey = keyAgreement.EncryptGCQ(hostPublicKey, encappKey, 0, -1);
			string data = string.Empty;
			DeviceTimeData time;

			// Devices with the Slot1 capability first exchange keys. LicenseAPI.DeviceKeyExchange
			// turns the device's nonce, certificate and JSON into data through its ref argument,
			// and data travels with the ciphertext. Other devices send the ciphertext alone
			// through RequestLicenseAsync.
			if (Info.HasCapability(DeviceInfo.Capability.Slot1))
			{
				DeviceAPI.WriteLog(StringTable.GetString290(), false, false, false, false, false);
				var keyXchRes = Task.Run(() => ExchangeKeysAsync(hostPublicKeyBytes)).Result;
				// keyExchange keeps the device's nonce, public key and JSON text for this session.
				// CloseProtocol sets it back to null.
				keyExchange = new DeviceKeyExchange(keyXchRes.NonceText, keyXchRes.PublicKey, keyXchRes.JsonText);
				LicenseAPI licenseAPI = new LicenseAPI(StringTable.GetString287(), 815);
				bool dkx = false;

				// Any exception from the exchange counts as a failure. infoResponse then stays
				// null, and the empty-signature check below decides whether Connect throws.
				try {
					dkx = licenseAPI.DeviceKeyExchange(keyXchRes.NonceText, keyXchRes.CertificateText, keyXchRes.JsonText, ref data);
				} catch (Exception ex) {
					dkx = false;
					DeviceAPI.WriteLog(StringTable.GetString291() + ex, false, false, false, false, false);
				}

				if (dkx)
				{
					DeviceAPI.WriteLog(string.Format(StringTable.GetString292(), data.Length), false, false, false, false, false);
					// The data text filled in by DeviceKeyExchange is sent as the appKey argument
					// of InfoRequest1.
					infoResponse = Task.Run(() => SendRequestAsync(encEncappKey, data)).Result;
				}
				else
				{
					DeviceAPI.WriteLog(StringTable.GetString293() + data, false, false, false, false, false);
				}
			}
			else
			{
				infoResponse = Task.Run(() => RequestLicenseAsync(encEncappKey)).Result;
			}

			// infoResponse is null when the key exchange failed or no reply came back; both cases
			// leave licenseRequestBytes null.
			if (infoResponse == null)
			{
				DeviceAPI.WriteLog(StringTable.GetString294(), false, false, false, false, false);
			}
			else
			{
				// The signature bytes serve two uses: they are sent on for validation, and their
				// UTF-8 text is checked for the marker below.
				licenseRequestBytes = infoResponse.ReadSignatureResponse();
				licenseResult = Encoding.UTF8.GetString(licenseRequestBytes);
			}

			// A missing or empty signature closes the protocol and throws, unless LicenseAPI
			// reports that the session tag's offline key is managed. In that case connect goes on
			// with no docket.
			if (licenseRequestBytes == null || licenseRequestBytes.Length == 0)
			{
				if (!LicenseAPI.IsOfflineAppKeyManaged(DeviceAggregator.SessionTag))
				{
					CloseProtocol();

					DeviceAPI.WriteLog(StringTable.GetString295(), false, false, false, false, false);
					throw new Exception(StringTable.GetString296());
				}
			}
			else if (licenseResult.Contains(StringTable.GetString297()))
			{
				// A signature whose text contains this marker is taken as already accepted:
				// isStarted is set, and no validation or docket follows.
				DeviceAPI.WriteLog(string.Format(StringTable.GetString298(), this), false, false, false, false, false);
				isStarted = true;
			}
			else
			{
				// Otherwise the signature is validated through LicenseAPI, and any status bytes it
				// returns are sent to the device as a docket.
				string validationResult = StringTable.GetString57();

				byte[] status;
				LicenseAPI licenseAPI = new LicenseAPI(StringTable.GetString287(), 925);
				if (Info.HasCapability(DeviceInfo.Capability.Slot1))
				{
					// On the Slot1 path the signature goes out as Base64 together with the
					// key-exchange data, and the result comes back as Base64 text.
					// Convert.FromBase64String throws FormatException on text that is not valid
					// Base64, and it runs before the marker checks.
					string sendData = Convert.ToBase64String(licenseRequestBytes);
					validationResult = licenseAPI.PlmValidateDevice(sendData, data);
					status = Convert.FromBase64String(validationResult);

					// A match for any of these markers logs, closes the protocol and throws with
					// the validation text as the message.
					if (validationResult.Contains(StringTable.GetString78()) ||
					validationResult.Contains(StringTable.GetString73()) ||
					validationResult.Contains(StringTable.GetString299()))
					{
						DeviceAPI.WriteLog(StringTable.GetString300() + validationResult, false, false, false, false, false);
						CloseProtocol();
						throw new Exception(validationResult);
					}
				}
				else
				{
					// On this path the result comes back as raw bytes. Their ASCII text is checked
					// against four markers, one more than on the Slot1 path.
					status = licenseAPI.ValidateDevice(licenseRequestBytes, DeviceAggregator.SessionTag, Info.Name);
					validationResult = Encoding.ASCII.GetString(status);

					if (validationResult.Contains(StringTable.GetString78()) ||
					validationResult.Contains(StringTable.GetString73()) ||
					validationResult.Contains(StringTable.GetString71()) ||
					validationResult.Contains(StringTable.GetString299()))
					{
						DeviceAPI.WriteLog(StringTable.GetString301() + validationResult, false, false, false, false, false);
						CloseProtocol();
						throw new Exception(validationResult);
					}
				}
				// Empty status bytes send nothing. Otherwise SendLicenseMessage waits for an ack,
				// and Connect does not check its result.
				if (status.Length > 0)
				{
					SendLicenseMessage(status);
				}
			}

			// This runs outside the try block, so a failure here leaves Connect as an
			// AggregateException from Wait instead of returning false.
			Task.Run(() => ProcessResponseAsync(hostPublicKeyBytes)).Wait();

			try
			{
				// force = true asks the device for fresh status instead of returning the cached
				// statusData.
				StatusData status = GetStatus(true);
				DeviceAPI.WriteLog(string.Format(StringTable.GetString302(), status), false, false, false, false, false);

				Task.Run(() => GetHitZoneDataAsync()).Wait();
				// The state becomes Connected only after the hit zones arrive. If the later info
				// or version calls fail, the catch returns false while the state is still
				// Connected.
				StateTransition(Device.Action.Connected, StringTable.GetString303());

				Task.Run(GetDeviceInfoAsync).Wait();
				Task.Run(GetVersionAsync).Wait();

				// Subscription info is not awaited, so its failures never reach this catch.
				_ = GetSubscriptionInfoAsync();

				var args = new EventArgs();

				// The connect event fires before the altimeter and subscribe packets are written.
				CallOnConnect(args);

				Thread.Sleep(50);
				// This task is neither awaited nor waited on. Connect can return before both
				// writes finish, and failures in them don't reach the catch.
				Task.Run(async () => {
					RequestAltimeterUpdate in_pkt = new RequestAltimeterUpdate();
					in_pkt.Build();
					await Transport.WriteAsync(in_pkt.GetData());

					SubscribeResponse in_pkt2 = new SubscribeResponse();
					in_pkt2.Build();
					await Transport.WriteAsync(in_pkt2.GetData());

				});

			}
			catch (Exception ex)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString304(), ex), false, false, false, false, false);

				// On failure the tracker's workers are stopped and false is returned. Nothing here
				// changes the state or closes the protocol.
				connectionWorker?.StopWorkers();

				return false;
			}

			// The connection loop starts on a new thread only when isInitialized is false.
			if (!this.isInitialized)
			{
				var deviceClosingTask = new Thread(this.RunConnectionLoop);
				deviceClosingTask.Start();
			}
			// The device time fetched here is only used in the log line.
			time = GetDeviceTime();
			DeviceAPI.WriteLog(string.Format(StringTable.GetString305(), ToString(true), time), false, false, true, false, false);
			return true;
		}

		/// <summary>
		/// Connect to the device asynchronously
		/// </summary>
		/// <returns></returns>
		public virtual async Task<bool> ConnectAsync()
		{
			// ConnectAsync runs the same steps as Connect with awaits in place of blocking calls.
			// Differences: the Slot1 test is inverted with swapped branches, the final packets'
			// task is discarded explicitly, and the device time comes from GetDeviceTimeAsync.
			// Thread.Sleep(50) still blocks the current thread.
			if (state_ == Device.State.Connected)
			{
				DeviceAPI.WriteLog(StringTable.GetString283() + ToString(false), false, false, false, false, false);
				return true;
			}

			if (state_ != Device.State.Connecting &&
				state_ != Device.State.Reconnecting)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString284(), state_) + ToString(false), false, false, false, false, false);
				return false;
			}

			StateTransition(Device.Action.Connect, StringTable.GetString285());
			DeviceAPI.WriteLog(StringTable.GetString286() + ToString(true), false, false, false, false, false);

			connectionWorker = new DeviceStateTracker(this);
			connectionWorker.EnsureWorkers();

			byte[] licenseRequestBytes = null;

			string licenseResult = StringTable.GetString57();
			GetDeviceSignatureResponse2 infoResponse = null;

			var hostPublicKeyBytes = keyAgreement.GetPublicKeyBytes(StringTable.GetString287());

			// Awaited directly, so on a context such as a UI thread the continuation resumes
			// there.
			var pubres = await DecodeMessageAsync(hostPublicKeyBytes);

			hostPublicKey = pubres?.GetPublicKey();
			if (hostPublicKey == null)
			{
				DeviceAPI.WriteLog(StringTable.GetString288(), false, false, false, false, false);
			}
			else
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString289(), hostPublicKey.Length), false, false, false, false, false);
			}

			byte[] encappKey = Encoding.ASCII.GetBytes(DeviceAggregator.SessionTag);
			var encEncappKey = keyAgreement.EncryptGCQ(hostPublicKey, encappKey, 0, -1);
			string data = string.Empty;

			if (!Info.HasCapability(DeviceInfo.Capability.Slot1))
			{
				infoResponse = await RequestLicenseAsync(encEncappKey);
			}
			else
            {
                DeviceAPI.WriteLog(StringTable.GetString290(), false, false, false, false, false);
				var keyXchRes = await ExchangeKeysAsync(hostPublicKeyBytes);

				keyExchange = new DeviceKeyExchange(keyXchRes.NonceText, keyXchRes.PublicKey, keyXchRes.JsonText);
				LicenseAPI licenseAPI = new LicenseAPI(StringTable.GetString287(), 815);
				bool dkx = false;

				try
				{
					dkx = licenseAPI.DeviceKeyExchange(keyXchRes.NonceText, keyXchRes.CertificateText, keyXchRes.JsonText, ref data);
				}
				catch (Exception ex)
				{
					dkx = false;
					DeviceAPI.WriteLog(StringTable.GetString291() + ex, false, false, false, false, false);
				}

				if (dkx)
				{
					DeviceAPI.WriteLog(string.Format(StringTable.GetString292(), data.Length), false, false, false, false, false);
					infoResponse = await SendRequestAsync(encEncappKey, data);
				}
				else
				{
					DeviceAPI.WriteLog(StringTable.GetString293() + data, false, false, false, false, false);
				}
			}

			if (infoResponse == null)
			{
				DeviceAPI.WriteLog(StringTable.GetString294(), false, false, false, false, false);
			}
			else
			{
				licenseRequestBytes = infoResponse.ReadSignatureResponse();
				licenseResult = Encoding.UTF8.GetString(licenseRequestBytes);
			}

			// Same rule as in Connect: with an empty signature, only a managed offline key for the
			// session tag lets the connect go on.
			if (licenseRequestBytes == null || licenseRequestBytes.Length == 0)
			{
				if (!LicenseAPI.IsOfflineAppKeyManaged(DeviceAggregator.SessionTag))
				{
					CloseProtocol();

					DeviceAPI.WriteLog(StringTable.GetString295(), false, false, false, false, false);
					throw new Exception(StringTable.GetString296());
				}
            }
            else if (licenseResult.Contains(StringTable.GetString297()))
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString298(), this), false, false, false, false, false);
				isStarted = true;
			}
			else
			{
				string validationResult = StringTable.GetString57();

				byte[] status;
				LicenseAPI licenseAPI = new LicenseAPI(StringTable.GetString287(), 925);
				if (Info.HasCapability(DeviceInfo.Capability.Slot1))
				{
					string sendData = Convert.ToBase64String(licenseRequestBytes);
					validationResult = licenseAPI.PlmValidateDevice(sendData, data);
					status = Convert.FromBase64String(validationResult);

					if (validationResult.Contains(StringTable.GetString78()) ||
					validationResult.Contains(StringTable.GetString73()) ||
					validationResult.Contains(StringTable.GetString299()))
					{
						DeviceAPI.WriteLog(StringTable.GetString300() + validationResult, false, false, false, false, false);
						CloseProtocol();
						throw new Exception(validationResult);
					}
				}
				else
				{
					status = licenseAPI.ValidateDevice(licenseRequestBytes, DeviceAggregator.SessionTag, Info.Name);
					validationResult = Encoding.ASCII.GetString(status);

					if (validationResult.Contains(StringTable.GetString78()) ||
					validationResult.Contains(StringTable.GetString73()) ||
					validationResult.Contains(StringTable.GetString71()) ||
					validationResult.Contains(StringTable.GetString299()))
					{
						DeviceAPI.WriteLog(StringTable.GetString301() + validationResult, false, false, false, false, false);
						CloseProtocol();
						throw new Exception(validationResult);
					}
				}

				if (status.Length > 0)
				{
					SendLicenseMessage(status);
				}

			}

			// As in Connect, this await sits outside the try block, so its exception propagates to
			// the caller instead of giving false.
			await ProcessResponseAsync(hostPublicKeyBytes);

			try
			{
				var status = GetStatus(true);
				DeviceAPI.WriteLog(string.Format(StringTable.GetString302(), status), false, false, false, false, false);

				// The hit zones, device info and version are fetched only for their side effects
				// and to confirm the device answers. The local results are not used.
				var hz = await GetHitZoneDataAsync();
				StateTransition(Device.Action.Connected, StringTable.GetString303());

				var deviceInfo = await GetDeviceInfoAsync();
				var ver = await GetVersionAsync();
				_ = GetSubscriptionInfoAsync();

				var args = new EventArgs();
				CallOnConnect(args);

				Thread.Sleep(50);
				_ = Task.Run(async () => {
					RequestAltimeterUpdate in_pkt = new RequestAltimeterUpdate();
					in_pkt.Build();
					await Transport.WriteAsync(in_pkt.GetData());

					SubscribeResponse in_pkt2 = new SubscribeResponse();
					in_pkt2.Build();
					await Transport.WriteAsync(in_pkt2.GetData());

				});

			}
			catch (Exception ex)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString304(), ex), false, false, false, false, false);

				connectionWorker?.StopWorkers();

				return false;
			}

			if (!this.isInitialized)
			{
				var deviceClosingTask = new Thread(this.RunConnectionLoop);
				deviceClosingTask.Start();
			}

			// Awaits the device time and only logs it before reporting success.
			var time = await GetDeviceTimeAsync();
			DeviceAPI.WriteLog(string.Format(StringTable.GetString305(), ToString(true), time), false, false, true, false, false);

			return true;
		}

		/// <summary>
		/// Send Ball Detect Mode Request 
		/// </summary>
		/// <returns></returns>
		private async Task ProcessResponseAsync(byte[] payload)
		{
			// Sends a BallDetectModeRequest and completes once WriteAsync completes. Nothing from
			// the reply is returned.
			BallDetectModeRequest req = new BallDetectModeRequest();
			await this.WriteAsync(req);
		}

		/// <summary>
		/// Sends an InfoRequest and waits for a DeviceKeyExchangeResponse, with a 5000 ms
		/// TimeoutTask as the limit. The reply supplies the nonce, certificate, public key and JSON
		/// used by the Slot1 handshake.
		/// </summary>
		internal async Task<DeviceKeyExchangeResponse> ExchangeKeysAsync(byte[] key)
		{
			InfoRequest infoReq = new InfoRequest();
			if (DeviceAPI.TraceIn)
			{
				DeviceAPI.WriteLog($"Sending {infoReq} ...", false, false, false, false, false);
			}
			infoReq.Build();

			var result = await Transport.WriteAsyncForResponse<DeviceKeyExchangeResponse>(infoReq, this.TimeoutTask(5000));
			if (DeviceAPI.TraceIn)
			{
				DeviceAPI.WriteLog($"Sending {infoReq} complete", false, false, false, false, false);
			}
			return result;
		}

		/// <summary>
		/// Builds an Info2Request around the caller's bytes; in Connect these are the encrypted
		/// session tag. It waits up to the 5000 ms TimeoutTask for the signature reply.
		/// </summary>
		internal async Task<GetDeviceSignatureDHResponse2> RequestLicenseAsync(byte[] data)
		{
			Info2Request info2Req = new Info2Request();
			if (DeviceAPI.TraceIn)
			{
				DeviceAPI.WriteLog($"Sending {info2Req} ...", false, false, false, false, false);
			}
			info2Req.Build(data);

			var result = await Transport.WriteAsyncForResponse<GetDeviceSignatureDHResponse2>(info2Req, this.TimeoutTask(5000));
			if (DeviceAPI.TraceIn)
			{
				DeviceAPI.WriteLog($"Sending {info2Req} complete", false, false, false, false, false);
			}
			return result;
		}

		/// <summary>
		/// Wraps the validated status bytes in a DeviceDocketMessage2 and returns whether
		/// SendAndWaitForAck reported an ack. The log lines on either side appear only with
		/// logNotes.
		/// </summary>
		internal bool SendLicenseMessage(byte[] data)
		{
			if (DeviceAPI.logNotes)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString306(), keyAgreement.pp), false, false, false, false, false);
			}
			DeviceDocketMessage2 obj = new DeviceDocketMessage2();
			obj.SetDocketData(data);
			var ret = SendAndWaitForAck(obj);
			if (DeviceAPI.logNotes)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString307(), keyAgreement.pp), false, false, false, false, false);
			}
			return ret;
		}

		/// <summary>
		/// InfoRequest1 carries the encrypted tag plus the appKey text from the key exchange. Only
		/// the completion is traced, not the send.
		/// </summary>
		internal async Task<GetDeviceSignatureDHResponse2> SendRequestAsync(byte[] data, string appKey)
		{
			InfoRequest1 infoReq = new InfoRequest1();
			infoReq.Build(data, appKey);

			var result = await Transport.WriteAsyncForResponse<GetDeviceSignatureDHResponse2>(infoReq, this.TimeoutTask(5000));
			if (DeviceAPI.TraceIn)
			{
				DeviceAPI.WriteLog($"Sending {infoReq} complete", false, false, false, false, false);
			}

			return result;
		}

		/// <summary>
		/// Sets a new handler for a specific message
		/// </summary>
		/// <param name="Guid"></param>
		/// <param name="tcs"></param>
		/// <returns>Return false if a task has already been added to wait for a specific message.</returns>
		private bool RegisterPendingResponse(Messages Guid, TaskCompletionSource<object> tcs)
		{
			// Stores tcs as the waiter for one message type. Dictionary.Add throws
			// ArgumentException for a key that is already present. In that case the old entry is
			// removed and tcs put in its place, so the newest waiter wins, and the old
			// TaskCompletionSource is dropped here without being completed. Example: registering
			// PingResponse twice returns true the first time and false the second.
			if (DeviceAPI.logVerbose)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString308(), Message.ToString(Guid), this.Guid), false, false, false, false, false);
			}
			bool isDuplicate = false;
			bool success = false;
			string log = StringTable.GetString57();
			lock (connectLock)
			{
				try
				{
					pendingResponses.Add(Guid, tcs);
					success = true;
				}
				catch (ArgumentException)
				{
					log += string.Format(StringTable.GetString309(), Message.ToString(Guid), this.Guid);
				}
				catch (Exception ex)
				{
					log += string.Format(StringTable.GetString310(), Message.ToString(Guid), this.Guid, ex);
					// Faults the caller's task, but success is still false, so the replacement
					// step below stores this faulted tcs anyway and the method returns false.
					tcs.SetException(ex);
				}

				if (!success)
				{
					try
					{ //Duplicate, replace the previous task with the new one
						isDuplicate = true;
						pendingResponses.Remove(Guid);
						pendingResponses.Add(Guid, tcs);
						success = true;
					}
					catch (Exception ex)
					{
						log += string.Format(StringTable.GetString311(), Message.ToString(Guid), this.Guid, ex);
						tcs.SetException(ex);
					}
				}
			}
			// The collected messages are written only after the lock is released, so the lock
			// covers nothing but the dictionary changes.
			if(log.Length > 0)
            {
				DeviceAPI.WriteLog(log, false, false, false, false, false);
            }
			if (isDuplicate)
			{
				DeviceAPI.WriteLog(StringTable.GetString312() +
					Message.ToString(Guid) + StringTable.GetString313(), false, false, false, false, false);
			}

			if (DeviceAPI.logVerbose)
			{
				DeviceAPI.WriteLog(StringTable.GetString314(), false, false, false, false, false);
			}
			return !isDuplicate;
		}

		private bool TryTakePendingResponse(Messages Guid, out TaskCompletionSource<object> tcs)
		{
			// Lookups for PingResponse skip every log line here.
			bool doLog = !(Guid == Messages.PingResponse);
			if (DeviceAPI.logVerbose & doLog)
			{
				DeviceAPI.WriteLog(StringTable.GetString315() + Message.ToString(Guid), false, false, false, false, false);
			}

			bool found = false;

			// The lookup and removal happen under the same lock, so each registered waiter can be
			// taken out only once. A second call for the same type finds nothing and returns false
			// with tcs null.
			lock (connectLock)
			{
				found = pendingResponses.TryGetValue(Guid, out tcs);
				if (found)
				{
					if (DeviceAPI.logVerbose)
					{
						DeviceAPI.WriteLog(StringTable.GetString316() + Message.ToString(Guid), false, false, false, false, false);
					}
					pendingResponses.Remove(Guid);
				}
			}

			if (!found & doLog)
			{
				DeviceAPI.WriteLog(StringTable.GetString317() + Message.ToString(Guid) + StringTable.GetString318(), false, false, false, false, false);
			}

			if (DeviceAPI.logVerbose & doLog)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString319(), found), false, false, false, false, false);
			}

			return found;
		}

		/// <summary>
		/// Task that completes after the given timeout
		/// </summary>
		/// <returns></returns>
		protected async Task TimeoutTask(int timeout)
		{
			await Task.Delay(timeout);
		}

		/// <summary>
		/// Gracefully close communication with device, do not call directly, call Disconnect() instead
		/// </summary>
		protected virtual void CloseProtocol()
		{
			// Closed is a terminal no-op. Other states are checked again under closeLock, so two
			// threads can't both tear down.
			if (state_ == Device.State.Closed) return;
			if (DeviceAPI.tcpLoggingFlag)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString320(), state_, IsTransportOpen(), messageSeen, ToString(false)), false, false, false, false, false);
			}

			lock (closeLock)
			{
				// Teardown happens only from Closing or TryReconnect. Any other state that isn't
				// Closed is only logged, and keyExchange and the workers are left as they are.
				if (state_ == Device.State.Closing || state_ == Device.State.TryReconnect)
				{
					DeviceAPI.WriteLog(string.Format(StringTable.GetString321(), state_, IsTransportOpen(), messageSeen, ToString(false)), false, false, false, false, false);
					keyExchange = null;

					connectionWorker?.StopWorkers();
					connectionWorker = null;

					// Reconnect is read from state_ before StateTransition below changes it.
					// Moving this after the transition would lose the TryReconnect flag.
					DisconnectDataArgs args = new DisconnectDataArgs(new DisconnectData()
					{
						Reconnect = state_ == Device.State.TryReconnect
					});

					StateTransition(Device.Action.OnDisconnect, StringTable.GetString322());
					CallOnDisconnect(args);
				}
				else if (state_ != Device.State.Closed)
				{
					DeviceAPI.WriteLog(string.Format(StringTable.GetString323(), state_, IsTransportOpen(), messageSeen, ToString(false)), false, false, false, false, false);
				}
			}
			if (DeviceAPI.tcpLoggingFlag)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString324(), state_, IsTransportOpen(), messageSeen, ToString(false)), false, false, false, false, false);
			}
		}

		/// <summary>
		/// Gracefully disconnect from a device
		/// </summary>
		public virtual void Disconnect()
		{
			// The state before the transition decides whether to log, so nothing is logged when
			// the device was already Disconnected or Closed.
			Device.State oldState = this.state_;

			bool doLog = DeviceAPI.logEnvironment &&
				oldState != Device.State.Disconnected &&
				oldState != Device.State.Closed;

			if (doLog)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString325(), state_), false, false, false, false, false);
			}
			// The Disconnect action must come before CloseProtocol, which tears down only from
			// Closing or TryReconnect.
			StateTransition(Device.Action.Disconnect, StringTable.GetString326());
			CloseProtocol();

			if (doLog)
			{
				if (state_ == Device.State.Closed)
				{
					DeviceAPI.WriteLog(StringTable.GetString327() + ToString(false) + StringTable.GetString328(), false, false, false, false, false);
				}
				else if (state_ == Device.State.ReFindDevice)
				{
					DeviceAPI.WriteLog(StringTable.GetString327() + ToString(false) + StringTable.GetString329(), false, false, false, false, false);
				}
				else
				{
					DeviceAPI.WriteLog(string.Format(StringTable.GetString330(), prevState_, state_), false, false, false, false, false);
				}
			}

			if (doLog) DeviceAPI.WriteLog(string.Format(StringTable.GetString331(), state_), false, false, false, false, false);
		}

		/// <summary>
		/// Returns true if the socket is still connected and if the subscribe task has not lost connection.
		/// </summary>
		public bool IsConnected()
		{
			// Both checks must pass. In the base class IsTransportOpen logs and returns false, so
			// only a subclass that overrides it can report a live connection.
			return state_ == Device.State.Connected && IsTransportOpen();
		}

		/// <summary>
		/// Returns true if the state is equal to Connected. This should only be used for internal usage
		/// For Checking external you must use <see cref="IsConnected()"/>
		/// </summary>
		protected bool IsStateConnected()
		{
			return state_ == Device.State.Connected;
		}

		/// <summary>
		/// Implemented by concreat Transport to provide device is connected functionality
		/// </summary>
		/// <returns></returns>
		internal virtual bool IsTransportOpen()
		{
			DeviceAPI.WriteLog(StringTable.GetString332(), false, false, false, false, false);
			return false;
		}


		/// <summary>
		/// Details about the device for debugging
		/// </summary>
		/// <returns></returns>
		public string ToString(bool details = false)
		{
			// Builds a one-line debug label. Devices of unknown type are named with a prefix plus
			// Name; the others use the DeviceType name. Serial and ConnectionType follow.
			string name = string.Empty;

			if (DeviceType == DeviceInfo.DeviceTypes.Unknown)
			{
				name = StringTable.GetString191() + Name;
			}
			else
			{
				name = DeviceType.ToString();
			}

			string ret = string.Format(StringTable.GetString192(), name, Serial, ConnectionType);

			// len counts only the Aux1 and Aux2 text added below. When those parts total 15
			// characters, 6 spaces are added to reach 21; at 21 or more, no padding is added.
			int len = 0;

			if (Info.Aux1 is string str && str.Length > 0)
			{
				string s = StringTable.GetString119() + str;
				ret += s;
				len += s.Length;
			}

			if (Info.Aux2 is List<int> ints)
			{
				foreach (int val in ints)
				{
					string esti = string.Format(StringTable.GetString193(), val);
					ret += esti;
					len += esti.Length;
				}
			}

			if (len < 21)
			{
				string spaces = new string(' ', 21 - len);
				ret += spaces;
			}

			// Age appears only when positive, and a booting system gets an extra suffix.
			if (age > 0)
			{
				ret += string.Format(StringTable.GetString333(), age);
			}

			if (Info.SystemState == DeviceInfo.SystemStates.SystemBooting)
			{
				ret += StringTable.GetString194();
			}

			// details adds the model, then date, hardware and firmware, but only the parts that
			// are not empty.
			if (details)
			{
				ret += string.Format(StringTable.GetString195(), Model);

				if (Date.Length > 0) ret += StringTable.GetString119() + Date;
				if (Hardware.Length > 0) ret += StringTable.GetString196() + Hardware;
				if (FirmwareLong.Length > 0) ret += StringTable.GetString197() + FirmwareLong;
			}

			return ret;
		}

		/// <summary>
		/// True if device is right handed.
		/// </summary>
		public bool IsRightHanded()
		{
			// Returns the cached rightHanded field and never asks the device.
			var b = rightHanded;
			if (DeviceAPI.logEnvironment)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString334(), rightHanded), false, false, false, false, false);
			}

			return b;
		}

		/// <summary>
		/// Check if the system is in right handed mode.
		/// </summary>
		/// <returns>true if the system is right handed</returns>
		public async Task<bool> IsRightHandedAsync()
		{
			// Contains no await, so the returned task is already complete when the method returns.
			var b = rightHanded;
			if (DeviceAPI.logEnvironment)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString334(), rightHanded), false, false, false, false, false);
			}

			return b;
		}

		/// <summary>
		/// Send a ping
		/// </summary>
		/// <returns></returns>
		public bool Ping()
		{
			try
			{
				// Any exception, including the AggregateException thrown by Result, is turned into
				// false. A reply that fails IsPingValid also gives false, after a log line.
				bool pingSuccess = Task.Run(PingAsync).Result.IsPingValid();

				if (!pingSuccess)
				{
					DeviceAPI.WriteLog(StringTable.GetString335(), false, false, false, false, false);
				}

				return pingSuccess;
			}
			catch
			{
				return false;
			}
		}

		internal async Task<PingResponse2> CheckLinkAsync()
		{
			// Sends a PingRequest through WriteAsync and returns the typed PingResponse2 reply.
			PingRequest pingReq = new PingRequest();

			return await this.WriteAsync<PingResponse2>(pingReq);
		}

		/// <summary>
		/// Retrieves the latest ball data
		/// </summary>
		/// <returns></returns>
		public BallLaunch GetLatestShot()
		{
			// Blocks the caller until the latest-shot request completes on the thread pool.
			return Task.Run(GetLatestShotAsync).Result;
		}

		/// <summary>
		/// Get latest shot data async
		/// </summary>
		/// <returns></returns>
		public async Task<BallLaunch> GetLatestShotAsync()
		{
			// Asks for the latest ball data and returns only the BallLaunch part of the reply.
			RequestLatestBallDataV5 request = new RequestLatestBallDataV5();
			var reply = await WriteAsync(request);
			return reply.BallLaunch;
		}

		/// <summary>
		/// Get the version information for the device
		/// </summary>
		/// <returns></returns>
		public VersionData GetVersion()
		{
			return Task.Run(GetVersionAsync2).Result;
		}

		/// <summary>
		/// Return the firmaware and other information for the device
		/// </summary>
		/// <returns></returns>
		public async Task<VersionData> GetVersionAsync()
		{
			VersionRequest obj = new VersionRequest();
			var ret = await WriteAsync(obj);

			// When the reply's Type reads as LicenseCorrupt, a RequestLatestDeviceLicense is sent.
			// The version data returned is still the first reply, whatever the refresh result.
			if ((Device.LicenseTypes)ret.Type == Device.LicenseTypes.LicenseCorrupt)
			{
				DeviceAPI.WriteLog("Device license corrupt, requesting latest device license", false, false, false, false, false);
				RequestLatestDeviceLicense obj2 = new RequestLatestDeviceLicense();
				var ret2 = await WriteAsync(obj2);

				if (ret2.value == true)
				{
					DeviceAPI.WriteLog("Active license refreshed", false, false, false, false, false);
				}
			}

			return ret;
		}

		/// <summary>
		/// Return the device information
		/// </summary>
		/// <returns></returns>
		public async Task<DeviceInfo> GetDeviceInfoAsync()
		{
			// Sends an InfoRequest through WriteAsync and returns only the Info part of the reply.
			var ret = await WriteAsync(new InfoRequest());
			return ret.Info;
		}

		/// <summary>
		/// Mirro hit zones on the X axis
		/// </summary>
		/// <param name="hitzone"></param>
		public void MirrorX(HitZoneData hitzone)
		{
			// Each zone's points are mirrored against that zone's own X dimension, so the two
			// zones may use different widths.
			hitzone.BallOnlyZonePoints = MirrorPixelPoints(hitzone.BallOnlyZonePoints, hitzone.BallOnlyZoneDimensions.X);
			hitzone.BallAndClubZonePoints = MirrorPixelPoints(hitzone.BallAndClubZonePoints, hitzone.BallAndClubZoneDimensions.X);
		}

		/// <summary>
		/// Retrieve the hit zone from the device.
		/// </summary>
		/// <param name="sort">reorder the points in the expected Radar format</param>
		/// <param name="hand">hand mirror the points in the expected Radar format</param>
		/// <returns></returns>
		public HitZoneData GetHitZoneData(bool sort = false, bool hand = false)
		{
			// Blocks the caller on the async version, passing sort and hand through unchanged.
			return Task.Run(() => GetHitZoneDataAsync(sort, hand)).Result;
		}

		/// <summary>
		/// Retrieve the hit zone from the device.
		/// </summary>
		/// <param name="sort">reorder the points in the expected Radar format</param>
		/// <param name="hand">hand mirror the points in the expected Radar format</param>
		/// <returns></returns>
		public async Task<HitZoneData> GetHitZoneDataAsync(bool sort = false, bool hand = false)
		{
			// Sorting runs before mirroring when both flags are set. Connect uses the defaults, so
			// it gets the points as the device sent them.
			var response = await WriteAsync(new HitZoneRequest());

			if (sort) response.HitZone.BallOnlyZonePoints = HitZonePointSorter.Sort(response.HitZone.BallOnlyZonePoints);
			if (sort) response.HitZone.BallAndClubZonePoints = HitZonePointSorter.Sort(response.HitZone.BallAndClubZonePoints);
			if (hand) MirrorX(response.HitZone);

			return response.HitZone;
		}

		internal async Task<HostPublicKeyResponse2> DecodeMessageAsync(byte[] key)
		{
			TargetPublicKeyRequest publicKeyReq = new TargetPublicKeyRequest();
			if (DeviceAPI.TraceIn)
			{
				DeviceAPI.WriteLog($"Sending {publicKeyReq} ...", false, false, false, false, false);
			}
			publicKeyReq.Build();

			// Sends a TargetPublicKeyRequest through WriteAsync with a 5000 ms TimeoutTask as the
			// limit. Connect reads the host public key from this reply.
			var result = await this.WriteAsync<HostPublicKeyResponse2>(publicKeyReq, this.TimeoutTask(5000));
			if (DeviceAPI.TraceIn)
			{
				DeviceAPI.WriteLog($"Sending {publicKeyReq} complete", false, false, false, false, false);
			}

			return result;
		}

		public async Task<byte[]> GetHostPublicKeyAsync(byte[] publicKeyBytes)
		{
			// Creates a new EcDiffieHellman key pair, replacing the keyAgreement that Connect
			// later uses for encryption. It then writes a ClientExchangeRequest with the device
			// type and the new public key, without waiting for a reply.
			keyAgreement = new KeyExchangeAndAesWrapper.EcDiffieHellman();
			var clientExchangeReq = new ClientExchangeRequest();
			clientExchangeReq.Build((DeviceInfo.DeviceTypes)Info.Type, keyAgreement.GetPublicKeyBytes());
			await Transport.WriteAsync(clientExchangeReq.GetData());

			// Array.Clone gives a new byte array, so callers can't change keyAgreement.pk through
			// the returned value.
			var ret = ((byte[])keyAgreement.pk.Clone());
			return ret;
		}

		private bool IsRecentlyUpdated(string m = "")
		{
			// Up to 60 seconds since lastSeen counts as recent: 30 seconds gives true and 61 gives
			// false. The log line appears only on the true path.
			var seconds = (DateTime.Now - lastSeen).TotalSeconds;
			if (seconds > 60)
			{
				return false;
			}
			if (DeviceAPI.logEnvironment)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString336(), m, seconds), false, false, false, false, false);
			}
			return true;
		}

		/// <summary>
		/// Altimeter reading from the device.
		/// </summary>
		/// <returns></returns>
		public AltimeterData GetAltimeter()
		{
			// Returns the cached altimeterData when it is recent. Unlike GetAltimeterAsync, this
			// method has no connection-state check.
			if (IsRecentlyUpdated(StringTable.GetString337()))
			{
				return altimeterData;
			}

			return Task.Run(GetAltimeterAsync2).Result;
		}

		public async Task<AltimeterData> GetAltimeterAsync()
		{
			// When not connected it returns null instead of throwing, so callers must handle null.
			if (state_ != Device.State.Connected)
			{
				DeviceAPI.WriteLog("GetAltimeterAsync: altimeter not available, no connection to device", false, false, false, false, false);
				return null;
			}

			if (IsRecentlyUpdated("GetAltimeterAsync"))
			{
				return altimeterData;
			}

			var result = await WriteAsync<AltimeterDataResponse>(new RequestAltimeterUpdate());
			// A RequestRCDenied reply type is logged and gives null. Any other type returns the
			// altimeter reading.
			if (result.Type != Device.RequestRCDenied)
				return result.Altimeter;
			else {
				DeviceAPI.WriteLog($"{this} returns RequestRCAltimeter NotAllowed!", false, false, false, false, false);
				return null;
			}
		}

		/// <summary>
		/// Get device's current putting mode
		/// </summary>
		/// <returns></returns>
		public byte GetPuttingMode()
		{
			return Task.Run(GetPuttingModeAsync2).Result;
		}

		/// <summary>
		/// Get device's current putting mode async
		/// </summary>
		/// <returns></returns>
		public async Task<byte> GetPuttingModeAsync()
		{
			// Returns the ControlOption byte from the PuttingModeResponse as the putting mode.
			var result = await this.WriteAsync<PuttingModeResponse>(new PuttingModeRequest());
			return result.ControlOption;
		}

		/// <summary>
		/// Reset/Reboot the Bot
		/// </summary>
		/// <returns></returns>
		public bool ResetDevice()
		{
			// Blocks the caller until the reset result is available.
			return Task.Run(GetResetResultAsync).Result;
		}

		/// <summary>
		/// Reset/Reboot the Bot async
		/// </summary>
		/// <returns></returns>
		public async Task<bool> ResetDeviceAsync()
		{
			// The result is the reply's success flag; nothing here waits for the device to come
			// back.
			var reply = await this.WriteAsync(new ResetDeviceRequest());
			return reply.success;
		}

		/// <summary>
		/// get the currently latest status data.
		/// </summary>
		/// <returns></returns>
		public StatusData GetStatus(bool force = false)
		{
			// Without force, the cached statusData comes back without contacting the device, so it
			// is only as fresh as its last update.
			if (!force)
			{
				if (DeviceAPI.logEnvironment)
				{
					DeviceAPI.WriteLog(string.Format(StringTable.GetString338(), statusData), false, false, false, false, false);
				}
				return statusData;
			}


			// Forced calls block until the StatusRequest reply arrives.
			return Task.Run(() => GetStatusAsync(force)).Result;
		}

		/// <summary>
		/// get the currently latest status data.
		/// </summary>
		/// <param name="force">Overrides the use of passive updates and forces a status update</param>
		/// <returns></returns>
		public async Task<StatusData> GetStatusAsync(bool force = false)
		{
			if (!force)
			{
				if (DeviceAPI.logEnvironment)
				{
					DeviceAPI.WriteLog("GetStatusAsync status: " + statusData, false, false, false, false, false);
				}

				return statusData;
			}

			// The status fetched here is returned but not stored in statusData, unlike the reply
			// handled in SetClubModeAsync.
			StatusRequest statusReq = new StatusRequest();
			var status = await this.WriteAsync(statusReq);

			return status.Status;
		}

		/// <summary>
		/// get the device time.
		/// </summary>
		/// <returns></returns>
		public DeviceTimeData GetDeviceTime()
		{
			// Blocks the caller until the device time is available.
			return Task.Run(GetDeviceTimeAsync2).Result;
		}

		/// <summary>
		/// Get the device time.
		/// </summary>
		/// <returns></returns>
		public async Task<DeviceTimeData> GetDeviceTimeAsync()
		{
			// Sends a DeviceTimeRequest through WriteAsync and returns the Data part of the reply.
			var result = await this.WriteAsync(new DeviceTimeRequest());
			return result.Data;
		}

		/// <summary>
		/// Get the device sleep mode.
		/// </summary>
		/// <returns></returns>
		public SleepMode GetSleepMode()
		{
			return Task.Run(GetSleepModeAsync2).Result;
		}

		/// <summary>
		/// Get the device sleep mode.
		/// </summary>
		/// <returns></returns>
		public async Task<SleepMode> GetSleepModeAsync()
		{
			// The reply is read as SetSleepModeResponse, the same type SetSleepMode uses, and its
			// byte is cast to SleepMode.
			var result = await this.WriteAsync<SetSleepModeResponse>(new GetSleepModeRequest());
			return (SleepMode)result.sleepMode;
		}

		/// <summary>
		/// Set device's club mode. 
		/// </summary>
		/// <param name="setClub"></param>
		/// <returns></returns>
		public bool SetClubMode(bool setClub)
		{
			// The cached mode is compared only for logging. The request is sent even when the
			// device already has the asked-for mode.
			bool isClubMode = statusData.BallClubMode == StatusData.ClubMode.BallAndClub;
			if (isClubMode == setClub)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString339(), isClubMode), false, false, false, false, false);
			}

			return Task.Run(() => SetClubModeAsync(setClub)).Result;
		}

		/// <summary>
		/// Async set device's club mode. 
		/// </summary>
		/// <param name="setClub"></param>
		/// <returns></returns>
		public async Task<bool> SetClubModeAsync(bool setClub)
		{
			ClubModeRequest clubModeReq = new ClubModeRequest();
			// true maps to BallAndClub and false to BallOnly, sent as a single byte.
			clubModeReq.Build((byte)(setClub ? StatusData.ClubMode.BallAndClub : StatusData.ClubMode.BallOnly));
			var r = await this.WriteAsync<ClubModeResponse>(clubModeReq);
			// The reply's data replaces the cached statusData, so later GetStatus calls without
			// force reflect the new mode. The result is true when the device reports BallAndClub.
			statusData = r.Data;

			return statusData.BallClubMode == StatusData.ClubMode.BallAndClub;
		}

		/// <summary>
		/// Set the device sleep mode
		/// </summary>
		/// <param name="mode"></param>
		public SetSleepModeResponseResult SetSleepMode(SleepMode mode)
		{
			// The local function does the async work, and Task.Run(...).Result blocks the caller
			// until the device replies.
			return Task.Run(() => Set(mode)).Result;

			async Task<SetSleepModeResponseResult> Set(SleepMode _mode)
			{
				var clubModeReq = new SetSleepModeRequest();
				// The SleepMode value is sent to the device as a single byte.
				clubModeReq.Build((byte)_mode);

				var response = await this.WriteAsync<SetSleepModeResponse>(clubModeReq);
				return response.Result;
			}
		}
	}
}
