// The typed requests Device.WriteAsync sends and the typed replies it returns. Each request is
// one of the existing *Message2 messages, named with the reply type it waits for; each reply
// is made from the value HandleMessage emits for it.
using System;
using System.Text;
using DeviceMessages;
using PRIBEVIO;
using PRIBEVIO.Messaging;
using ResponseMessages;

namespace DeviceMessages2
{
    /// <summary>
    /// Lets callers get the message of any request without knowing its reply type.
    /// </summary>
    internal interface IDeviceRequest
    {
        Message GetMessage();
    }

    /// <summary>
    /// Base for a typed request: it builds its Message lazily and caches it, and it turns the value
    /// emitted for the reply into TResponse.
    /// </summary>
    internal abstract class DeviceRequest<TResponse> : IDeviceRequest
    {
        protected Message message;

        /// <summary>The reply type the request waits for; InvalidMessage waits for none.</summary>
        internal abstract Messages ResponseType { get; }

        protected abstract Message Create();

        public void Build()
        {
            // Build always replaces the cached message, so subclasses call it after changing the
            // fields Create reads.
            message = Create();
        }

        public Message GetMessage()
        {
            // Builds on first use; later calls return the same Message object until Build runs
            // again.
            if (message == null)
            {
                Build();
            }
            return message;
        }

        public byte[] GetData()
        {
            return GetMessage().Data();
        }

        internal virtual TResponse ToResponse(object emitted)
        {
            // With an emitted value that is null or of another type, this yields
            // default(TResponse), which is null for reference types.
            return emitted is TResponse typed ? typed : default(TResponse);
        }

        public override string ToString()
        {
            // Calls GetMessage, so calling ToString builds the message if it is not built yet.
            return GetType().Name + " (" + Message.ToString(GetMessage().TypeFromHeader()) + ")";
        }
    }

    internal class PingRequest : DeviceRequest<PingResponse2>
    {
        internal override Messages ResponseType => Messages.PingResponse;
        protected override Message Create() => new PingRequest2();
    }

    internal class LastShotData
    {
        public BallLaunch BallLaunch;
    }

    internal class RequestLatestBallDataV5 : DeviceRequest<LastShotData>
    {
        internal override Messages ResponseType => Messages.GetLastShotResponse;
        protected override Message Create() => new GetLastShotMessage2();
        /// <summary>
        /// A null or non-BallLaunch value gives a LastShotData whose BallLaunch is null, never a
        /// null reply.
        /// </summary>
        internal override LastShotData ToResponse(object emitted) => new LastShotData { BallLaunch = emitted as BallLaunch };
    }

    internal class VersionRequest : DeviceRequest<VersionData>
    {
        internal override Messages ResponseType => Messages.GetVersionResponse;
        protected override Message Create() => new GetVersionRequest();
        /// <summary>
        /// Falls back to an empty VersionData when the value is missing or is not a
        /// VersionResponse.
        /// </summary>
        internal override VersionData ToResponse(object emitted) => (emitted as VersionResponse)?.GetVersion() ?? new VersionData();
    }

    internal class LicenseRefresh
    {
        public bool value;
    }

    /// <summary>Asks the device for its licence signature again.</summary>
    internal class RequestLatestDeviceLicense : DeviceRequest<LicenseRefresh>
    {
        internal override Messages ResponseType => Messages.GetDeviceSignatureResponse;
        protected override Message Create() => new GetDeviceSignatureMessage2();
        /// <summary>
        /// The value is true only when a GetDeviceSignatureResponse2 is emitted; the reply's
        /// content is not read.
        /// </summary>
        internal override LicenseRefresh ToResponse(object emitted) => new LicenseRefresh { value = emitted is GetDeviceSignatureResponse2 };
    }

    internal class DeviceInfoReply
    {
        public DeviceInfo Info;
    }

    internal class InfoRequest : DeviceRequest<DeviceInfoReply>
    {
        internal override Messages ResponseType => Messages.GetDeviceInfoResponse;
        protected override Message Create() => new GetDeviceInfoMessage2();
        /// <summary>
        /// Info stays null when the emitted value is not a GetDeviceInfoResponse2.
        /// </summary>
        internal override DeviceInfoReply ToResponse(object emitted) => new DeviceInfoReply { Info = (emitted as GetDeviceInfoResponse2)?.ReadDeviceInfo() };
    }

    /// <summary>Sends the encrypted session tag and asks for the device signature (Diffie-Hellman form).</summary>
    internal class Info2Request : DeviceRequest<GetDeviceSignatureDHResponse2>
    {
        /// <summary>
        /// The key stays empty until Build(byte[]) runs; a null argument keeps it empty.
        /// </summary>
        private byte[] key = new byte[0];
        internal override Messages ResponseType => Messages.GetDeviceSignatureDHResponse;

        public void Build(byte[] data)
        {
            key = data ?? new byte[0];
            // Rebuilds so that the cached message carries the new key; a message built before this
            // call holds the old key.
            Build();
        }

        protected override Message Create()
        {
            var m = new GetDeviceSignatureDHMessage2();
            m.SetSignatureKey(key);
            return m;
        }
    }

    /// <summary>As Info2Request, with the key the licence exchange gave appended.</summary>
    internal class InfoRequest1 : DeviceRequest<GetDeviceSignatureDHResponse2>
    {
        private byte[] key = new byte[0];
        internal override Messages ResponseType => Messages.GetDeviceSignatureDHResponse;

        public void Build(byte[] data, string appKey)
        {
            // Encoding.ASCII writes one byte per character and puts '?' for any non-ASCII one; a
            // null appKey adds no bytes.
            byte[] tail = Encoding.ASCII.GetBytes(appKey ?? string.Empty);
            byte[] head = data ?? new byte[0];
            // The key is data followed by the appKey bytes; 4 bytes of data and a 5-character key
            // give 9 bytes.
            key = new byte[head.Length + tail.Length];
            Buffer.BlockCopy(head, 0, key, 0, head.Length);
            Buffer.BlockCopy(tail, 0, key, head.Length, tail.Length);
            Build();
        }

        protected override Message Create()
        {
            var m = new GetDeviceSignatureDHMessage2();
            m.SetSignatureKey(key);
            return m;
        }
    }

    internal class HitZoneReply
    {
        public HitZoneData HitZone;
    }

    internal class HitZoneRequest : DeviceRequest<HitZoneReply>
    {
        internal override Messages ResponseType => Messages.GetHitZoneResponse;
        protected override Message Create() => new GetHitZoneMessage2();
        internal override HitZoneReply ToResponse(object emitted) => new HitZoneReply { HitZone = (emitted as GetHitZoneResponse2)?.HitZone() };
    }

    /// <summary>
    /// Asks the device for its public key. The reply completes the waiter kept under 56, as
    /// HandleMessage does for HostPublicKeyResponse.
    /// </summary>
    internal class TargetPublicKeyRequest : DeviceRequest<HostPublicKeyResponse2>
    {
        /// <summary>
        /// Built from a bare number rather than a named member; changing it stops the reply from
        /// reaching its waiter.
        /// </summary>
        internal override Messages ResponseType => (Messages)56;
        protected override Message Create() => new HostPublicKeyRequest2();
    }

    /// <summary>Hands the host's new public key to the device (raw write, no reply awaited).</summary>
    internal class ClientExchangeRequest : DeviceRequest<HostPublicKeyResponse2>
    {
        private byte[] key = new byte[0];
        internal override Messages ResponseType => Messages.HostPublicKeyResponseX;

        public void Build(DeviceInfo.DeviceTypes deviceType, byte[] publicKey)
        {
            // A null public key is sent as an empty one.
            key = publicKey ?? new byte[0];
            Build();
        }

        protected override Message Create()
        {
            var m = new HostPublicKeyRequest2();
            m.SetPublicKey(key);
            return m;
        }
    }

    internal class AltimeterDataResponse
    {
        public int Type;
        public AltimeterData Altimeter;
    }

    internal class RequestAltimeterUpdate : DeviceRequest<AltimeterDataResponse>
    {
        internal override Messages ResponseType => Messages.GetAltimeterResponse;
        protected override Message Create() => new GetAltimeterMessage2();

        internal override AltimeterDataResponse ToResponse(object emitted)
        {
            // A missing reply sets Type to Device.RequestRCDenied and leaves Altimeter null; a
            // present reply sets Type to 0.
            var reply = emitted as GetAltimeterResponse2;
            return new AltimeterDataResponse
            {
                Type = reply == null ? Device.RequestRCDenied : 0,
                Altimeter = reply?.ReadAltimeterData()
            };
        }
    }

    /// <summary>Asks for the subscription details after connect (raw write, no reply awaited).</summary>
    internal class SubscribeResponse : DeviceRequest<GetSubscriptionInfoResponse2>
    {
        internal override Messages ResponseType => Messages.GetSubscriptionInfoResponse;
        protected override Message Create() => new GetSubscriptionInfoMessage2();
    }

    internal class PuttingModeResponse
    {
        public byte ControlOption;
    }

    internal class PuttingModeRequest : DeviceRequest<PuttingModeResponse>
    {
        internal override Messages ResponseType => Messages.GetPuttingModeResponse;
        protected override Message Create() => new GetPuttingModeMessage2();
        /// <summary>
        /// Only a boxed true maps to 1; false, null or any other value gives 0.
        /// </summary>
        internal override PuttingModeResponse ToResponse(object emitted) => new PuttingModeResponse { ControlOption = (byte)(emitted is bool on && on ? 1 : 0) };
    }

    internal class ResetReply
    {
        public bool success;
    }

    internal class ResetDeviceRequest : DeviceRequest<ResetReply>
    {
        internal override Messages ResponseType => Messages.ResetDeviceResponse;
        protected override Message Create() => new ResetDeviceMessage2();
        /// <summary>
        /// Success requires a boxed uint equal to 1; an int 1 or any other value counts as failure.
        /// </summary>
        internal override ResetReply ToResponse(object emitted) => new ResetReply { success = emitted is uint code && code == 1 };
    }

    internal class StatusReply
    {
        public StatusData Status;
    }

    internal class StatusRequest : DeviceRequest<StatusReply>
    {
        internal override Messages ResponseType => Messages.GetStatusResponse;
        protected override Message Create() => new GetStatusMessage2();
        /// <summary>
        /// Status is null when the emitted value is not StatusData.
        /// </summary>
        internal override StatusReply ToResponse(object emitted) => new StatusReply { Status = emitted as StatusData };
    }

    internal class DeviceTimeReply
    {
        public DeviceTimeData Data;
    }

    internal class DeviceTimeRequest : DeviceRequest<DeviceTimeReply>
    {
        internal override Messages ResponseType => Messages.GetDeviceTimeResponse;
        protected override Message Create() => new GetDeviceTimeMessage2();
        /// <summary>
        /// Data is null when the emitted value is not DeviceTimeData.
        /// </summary>
        internal override DeviceTimeReply ToResponse(object emitted) => new DeviceTimeReply { Data = emitted as DeviceTimeData };
    }

    /// <summary>The reply to both sleep-mode requests: the mode read, or the result of setting it.</summary>
    internal class SetSleepModeResponse
    {
        public byte sleepMode;
        /// <summary>
        /// Starts as ERROR, so a reply built without setting a result reads as a failure.
        /// </summary>
        public SetSleepModeResponseResult Result = SetSleepModeResponseResult.ERROR;
    }

    internal class GetSleepModeRequest : DeviceRequest<SetSleepModeResponse>
    {
        internal override Messages ResponseType => Messages.GetSleepModeResponse;
        protected override Message Create() => new GetSleepModeMessage2();

        internal override SetSleepModeResponse ToResponse(object emitted)
        {
            // Without a reply, the result is ERROR and the mode reported is
            // SleepModeOnAndTrackerPoweredDown.
            var reply = emitted as GetSleepModeResponse2;
            return new SetSleepModeResponse
            {
                sleepMode = (byte)(reply?.SleepMode() ?? SleepMode.SleepModeOnAndTrackerPoweredDown),
                Result = reply == null ? SetSleepModeResponseResult.ERROR : SetSleepModeResponseResult.OK
            };
        }
    }

    internal class SetSleepModeRequest : DeviceRequest<SetSleepModeResponse>
    {
        /// <summary>
        /// This is the mode sent when Build(byte) is never called.
        /// </summary>
        private byte mode = (byte)SleepMode.SleepModeOnAndTrackerPoweredDown;
        internal override Messages ResponseType => Messages.SetSleepModeResponse;

        public void Build(byte sleepMode)
        {
            mode = sleepMode;
            Build();
        }

        protected override Message Create()
        {
            var m = new SleepModeRequest();
            // The cast to SleepMode is unchecked, so a byte outside the enum is sent as it is.
            m.Mode = (SleepMode)mode;
            return m;
        }

        /// <summary>
        /// Reports the mode that was asked for, not one read back; any value that is not a
        /// SetSleepModeResponseResult counts as ERROR.
        /// </summary>
        internal override SetSleepModeResponse ToResponse(object emitted)
        {
            return new SetSleepModeResponse
            {
                sleepMode = mode,
                Result = emitted is SetSleepModeResponseResult r ? r : SetSleepModeResponseResult.ERROR
            };
        }
    }

    internal class ClubModeResponse
    {
        public StatusData Data;
    }

    internal class ClubModeRequest : DeviceRequest<ClubModeResponse>
    {
        private byte mode = (byte)StatusData.ClubMode.BallOnly;
        internal override Messages ResponseType => Messages.SetClubModeResponse;

        public void Build(byte clubMode)
        {
            mode = clubMode;
            Build();
        }

        protected override Message Create()
        {
            var m = new SetClubModeMessage2();
            // Only BallAndClub turns club mode on; every other byte value is sent as off.
            m.ClubModeEnabled(mode == (byte)StatusData.ClubMode.BallAndClub);
            return m;
        }

        /// <summary>The device answers whether the mode was taken; the status then holds that mode.</summary>
        internal override ClubModeResponse ToResponse(object emitted)
        {
            // A refusal, or a value that is not a bool, makes the status report BallOnly whatever
            // mode was asked for.
            bool taken = emitted is bool b && b;
            // A fresh StatusData in which only BallClubMode is set.
            var status = new StatusData();
            status.BallClubMode = taken ? (StatusData.ClubMode)mode : StatusData.ClubMode.BallOnly;
            return new ClubModeResponse { Data = status };
        }
    }

    /// <summary>Puts the device into ball detect mode; the device sends no reply.</summary>
    internal class BallDetectModeRequest : DeviceRequest<object>
    {
        internal override Messages ResponseType => Messages.InvalidMessage;

        protected override Message Create()
        {
            // Carries one payload byte, set to 1 at DataOffset, so the size given here must cover
            // that index.
            var m = new Message(Messages.ConfigureDeviceMode, 1);
            m.Data()[Message.DataOffset] = 1;
            return m;
        }
    }
}
