/*
 * Connects a device by moving its state machine forward, starting its tracker workers and building
 * a session token. The token is the aggregator's session tag encrypted with the host public key
 * decoded from the device. Devices with the Slot1 capability get a licence key exchange through
 * LicenseAPI and a licence-keyed signature request; other devices get a direct signature request.
 * The returned signature is validated, and any licence produced is sent to the device.
 * ProcessResponseAsync then checks the decrypted unlock response before status, hit-zone, info and
 * version are read. The private helpers each wrap one SendAndReceiveAsync round trip, logging the
 * key agreement stage when logNotes is set.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Management;

using PRIBEVIO.Messaging;
using Devices;
using DeviceMessages;
using DeviceMessages2;
using ResponseMessages;
using Localization;

namespace PRIBEVIO
{
	public abstract partial class Device : IComparable
	{
        /// <summary>
		/// Runs the key exchange and licence validation with the device, then reads its initial data.
		/// </summary>
		public async Task<bool> Connect()
		{
            ConnectionContext context = new ConnectionContext();
            context.Hub = this;

            // A device that is already connected returns true at once, without repeating the
            // handshake.
            if (state_ == State.Connected)
            {
                DeviceAPI.WriteLog(StringTable.GetString766() + ToString(false), false, false, false, false, false);
                return true;
            }

            // Only Connecting or Reconnecting may proceed; any other state is logged and gives
            // false rather than an exception.
            if (state_ != State.Connecting && state_ != State.Reconnecting)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString767(), state_) + ToString(false), false, false, false, false, false);
                return false;
            }

            StateTransition(Action.Connect, StringTable.GetString768());
            DeviceAPI.WriteLog(StringTable.GetString769() + ToString(false), false, false, false, false, false);

            // A new tracker is created on every attempt that gets past the state checks, and its
            // workers are started here.
            connectionWorker = new DeviceStateTracker(this);
            connectionWorker.EnsureWorkers();

            // If no signature response arrives, signature stays null and signatureText keeps this
            // initial string, which routes the flow into the missing-signature branch below.
            byte[] signature = null;
            string signatureText = StringTable.GetString57();
            GetDeviceSignatureResponse2 signatureResponse = null;

            byte[] publicKey = keyAgreement.GetPublicKeyBytes(StringTable.GetString770());
            HostPublicKeyResponse2 hostKey = await DecodeMessageAsync(publicKey).ConfigureAwait(false);
            // A null host key is only logged; it is still passed on to EncryptGCQ.
            hostPublicKey = hostKey.GetPublicKey();
            if (hostPublicKey == null)
                DeviceAPI.WriteLog(StringTable.GetString771(), false, false, false, false, false);

            byte[] sessionTag = Encoding.ASCII.GetBytes(DeviceAggregator.SessionTag);
            // The same token is reused for the signature request and for ProcessResponseAsync, so
            // it must be built before either.
            context.Token = keyAgreement.EncryptGCQ(hostPublicKey, sessionTag, 0, -1);

            string licenseSignature = string.Empty;

            if (Info.HasCapability(DeviceInfo.Capability.Slot1))
            {
                DeviceAPI.WriteLog(StringTable.GetString772(), false, false, false, false, false);

                // The result of context.RequestStatusAsync, run on the thread pool, serves as the
                // exchange response whose nonce, public key and JSON text seed keyExchange.
                DeviceKeyExchangeResponse exchange = await Task.Run<DeviceKeyExchangeResponse>(new Func<Task<DeviceKeyExchangeResponse>>(context.RequestStatusAsync)).ConfigureAwait(false);

                keyExchange = new DeviceKeyExchange(exchange.NonceText(), exchange.PublicKey(), exchange.JsonText());
                if (keyExchange.DeviceID.Length > 0)
                    DeviceAPI.WriteLog(StringTable.GetString773() + keyExchange.DeviceID, false, false, false, false, false);

                LicenseAPI licenseApi = new LicenseAPI(StringTable.GetString770(), 1190);
                bool exchanged = false;
                try
                {
                    // licenseSignature is filled through ref. If the call returns false or throws,
                    // no signature request is sent, so signatureResponse stays null.
                    exchanged = licenseApi.DeviceKeyExchange(exchange.NonceText(), exchange.CertificateText(), exchange.JsonText(), ref licenseSignature);
                }
                catch (System.Exception e)
                {
                    exchanged = false;
                    DeviceAPI.WriteLog(StringTable.GetString774() + e, false, false, false, false, false);
                }

                if (exchanged)
                {
                    signatureResponse = await SendRequestAsync(context.Token, licenseSignature).ConfigureAwait(false);
                }
                else
                {
                    DeviceAPI.WriteLog(StringTable.GetString775() + licenseSignature, false, false, false, false, false);
                }
            }
            else
            {
                DeviceAPI.WriteLog(StringTable.GetString776(), false, false, false, false, false);
                // Without the Slot1 capability, only the token is sent, with no licence key.
                signatureResponse = await RequestLicenseAsync(context.Token).ConfigureAwait(false);
            }

            if (signatureResponse == null)
            {
                DeviceAPI.WriteLog(StringTable.GetString777(), false, false, false, false, false);
            }
            else
            {
                signature = signatureResponse.ReadSignatureResponse();
                // The logged length counts UTF-8 decoded characters, not signature bytes.
                signatureText = Encoding.UTF8.GetString(signature);
                DeviceAPI.WriteLog(StringTable.GetString778() + signatureText.Length, false, false, false, false, false);
            }

            // A missing or empty signature is fatal unless offline app key management applies to
            // the session tag. In that case the flow goes on to ProcessResponseAsync without
            // sending a licence.
            if (signature == null || signature.Length == 0)
            {
                if (!LicenseAPI.IsOfflineAppKeyManaged(DeviceAggregator.SessionTag))
                {
                    CloseProtocol();
                    DeviceAPI.WriteLog(StringTable.GetString779(), false, false, false, false, false);
                    throw new System.Exception(StringTable.GetString780());
                }
            }
            else if (!signatureText.Contains(StringTable.GetString297()))
            {
                // Only signatures lacking marker string 297 are validated here; signatures
                // containing it skip validation and just set isStarted.
                string validation = StringTable.GetString57();
                byte[] license;
                LicenseAPI validator = new LicenseAPI(StringTable.GetString770(), 1285);

                if (Info.HasCapability(DeviceInfo.Capability.Slot1))
                {
                    // On this path the validation result is base64-decoded before its error
                    // markers are checked, so a result that is not valid base64 throws
                    // FormatException from FromBase64String instead.
                    string encoded = Convert.ToBase64String(signature);
                    validation = validator.PlmValidateDevice(encoded, licenseSignature);
                    license = Convert.FromBase64String(validation);
                    if (validation.Contains(StringTable.GetString78()) || validation.Contains(StringTable.GetString73()) || validation.Contains(StringTable.GetString299()))
                    {
                        DeviceAPI.WriteLog(StringTable.GetString781() + validation, false, false, false, false, false);
                        CloseProtocol();
                        throw new System.Exception(validation);
                    }
                }
                else
                {
                    license = validator.ValidateDevice(signature, DeviceAggregator.SessionTag, Info.Name);
                    validation = Encoding.ASCII.GetString(license);
                    // This path checks one marker more than the Slot1 path, string 71, before
                    // accepting the licence.
                    if (validation.Contains(StringTable.GetString78()) || validation.Contains(StringTable.GetString73()) || validation.Contains(StringTable.GetString71()) || validation.Contains(StringTable.GetString299()))
                    {
                        DeviceAPI.WriteLog(StringTable.GetString782() + validation, false, false, false, false, false);
                        CloseProtocol();
                        throw new System.Exception(validation);
                    }
                }

                // An empty licence passes validation but nothing is sent to the device.
                if (license.Length != 0)
                    SendLicenseMessage(license);
            }
            else
            {
                isStarted = true;
            }

            // Every path that has not thrown reaches the unlock check, which uses the same token.
            await ProcessResponseAsync(context.Token).ConfigureAwait(false);

            try
            {
                // Any exception from here on is logged, the workers are stopped and false is
                // returned, without CloseProtocol being called.
                StatusData status = await GetStatusAsync(true).ConfigureAwait(false);
                DeviceAPI.WriteLog(string.Format(StringTable.GetString783(), status), false, false, false, false, false);

                await GetHitZoneDataAsync(false, false).ConfigureAwait(false);
                // The Connected transition comes after status and hit-zone data and before the
                // info and version reads, so a failure in those later reads returns false after
                // the state has already changed.
                StateTransition(Action.Connected, StringTable.GetString784());

                await GetDeviceInfoAsync().ConfigureAwait(false);
                await GetVersionAsync().ConfigureAwait(false);

                CallOnConnect(new EventArgs());
                // Connect starts the subscription request without awaiting it.
                GetSubscriptionInfoAsync();

                await Task.Delay(50).ConfigureAwait(false);
                // Status data is raised on the thread pool after a 50 ms pause.
                await Task.Run(new System.Action(context.RaiseStatusData)).ConfigureAwait(false);
            }
            catch (System.Exception e)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString785(), e), false, false, false, false, false);
                connectionWorker?.StopWorkers();
                return false;
            }

            // The connection loop runs on a new thread only while isInitialized is false; a Thread
            // left with its default IsBackground of false keeps the process alive.
            if (!isInitialized)
                new Thread(new ThreadStart(RunConnectionLoop)).Start();

            DeviceTimeData deviceTime = GetDeviceTime();
            DeviceAPI.WriteLog(string.Format(StringTable.GetString786(), ToString(true), deviceTime), false, false, true, false, false);
            return true;
		}

        /// <summary>
        /// Decrypts the token-based payload, where an exception from decryption is swallowed and
        /// handled like a null response. Both flags must be true and the measured value above zero;
        /// for example true, true, 0 still fails. Every failure closes the protocol and throws with
        /// the logged message.
        /// </summary>
        private async Task ProcessResponseAsync(byte[] payload)
        {
            UnlockDeviceDHResponse2 response = null;
            try
            {
                response = await DecryptPayloadAsync(payload).ConfigureAwait(false);
            }
            catch
            {
                DeviceAPI.WriteLog(StringTable.GetString787(), false, false, false, false, false);
            }

            if (response == null)
            {
                DeviceAPI.WriteLog(StringTable.GetString788(), false, false, false, false, false);
                string message = StringTable.GetString789();
                DeviceAPI.WriteLog(message, false, false, false, false, false);
                CloseProtocol();
                throw new System.Exception(message);
            }

            bool firstFlag = response.GetFirstFlag();
            bool secondFlag = response.GetSecondFlag();
            float measured = response.GetMeasuredValue();
            if (!firstFlag || !secondFlag || measured <= 0f)
            {
                string message = string.Format(StringTable.GetString790(), firstFlag, secondFlag, measured);
                DeviceAPI.WriteLog(message, false, false, false, false, false);
                CloseProtocol();
                throw new System.Exception(message);
            }
        }

        /// <summary>
        /// Exceptions from the round trip are logged and null is returned, unlike the signature
        /// helpers below, which let exceptions reach their caller.
        /// </summary>
        private async Task<DeviceKeyExchangeResponse> RequestKeyExchangeAsync()
        {
            if (DeviceAPI.logNotes)
                DeviceAPI.WriteLog(string.Format(StringTable.GetString791(), keyAgreement.Stage), false, false, false, false, false);

            DeviceKeyExchangeResponse response = null;
            try
            {
                GetDeviceKeyExchangeMessage2 request = new GetDeviceKeyExchangeMessage2();
                response = await SendAndReceiveAsync<DeviceKeyExchangeResponse>(request, Messages.DeviceKeyExchangeResponse).ConfigureAwait(false);
            }
            catch (System.Exception e)
            {
                DeviceAPI.WriteLog(string.Format(StringTable.GetString792(), e), false, false, false, false, false);
            }

            if (DeviceAPI.logNotes)
                DeviceAPI.WriteLog(string.Format(StringTable.GetString793(), keyAgreement.Stage), false, false, false, false, false);

            return response;
        }

        private async Task<GetDeviceSignatureDHResponse2> RequestLicenseAsync(byte[] key)
        {
            if (DeviceAPI.logNotes)
                DeviceAPI.WriteLog(string.Format(StringTable.GetString794(), keyAgreement.Stage), false, false, false, false, false);

            GetDeviceSignatureDHMessage2 request = new GetDeviceSignatureDHMessage2();
            // The key becomes the signature key of a Diffie-Hellman style signature request.
            request.SetSignatureKey(key);
            GetDeviceSignatureDHResponse2 response = await SendAndReceiveAsync<GetDeviceSignatureDHResponse2>(request, Messages.GetDeviceSignatureDHResponse).ConfigureAwait(false);

            if (DeviceAPI.logNotes)
                DeviceAPI.WriteLog(string.Format(StringTable.GetString795(), keyAgreement.Stage), false, false, false, false, false);

            return response;
        }

        private async Task<GetDeviceSignatureDHResponse2> SendRequestAsync(byte[] key, string licenseKey)
        {
            if (DeviceAPI.logNotes)
                DeviceAPI.WriteLog(string.Format(StringTable.GetString796(), keyAgreement.Stage, Message.ByteArrayToHex(key), licenseKey), false, false, false, false, false);

            LicenseKeyExchange request = new LicenseKeyExchange();
            // Key data is set before the licence key is applied; the expected response type
            // matches RequestLicenseAsync, so Connect reads both the same way.
            request.SetKeyData(key);
            request.ApplyLicenseKey(licenseKey);
            GetDeviceSignatureDHResponse2 response = await SendAndReceiveAsync<GetDeviceSignatureDHResponse2>(request, Messages.GetDeviceSignatureDHResponse).ConfigureAwait(false);

            if (DeviceAPI.logNotes)
                DeviceAPI.WriteLog(string.Format(StringTable.GetString797(), keyAgreement.Stage), false, false, false, false, false);

            return response;
        }

        private async Task<GetDeviceSignatureResponse2> RequestSessionAsync()
        {
            if (DeviceAPI.logNotes)
                DeviceAPI.WriteLog(string.Format(StringTable.GetString798(), keyAgreement.Stage), false, false, false, false, false);

            // The docket message carries no payload and expects the plain signature response type
            // rather than the DH variant.
            DeviceDocketMessage2 request = new DeviceDocketMessage2();
            GetDeviceSignatureResponse2 response = await SendAndReceiveAsync<GetDeviceSignatureResponse2>(request, Messages.GetDeviceSignatureResponse).ConfigureAwait(false);

            if (DeviceAPI.logNotes)
                DeviceAPI.WriteLog(string.Format(StringTable.GetString799(), keyAgreement.Stage), false, false, false, false, false);

            return response;
        }
    }
}
