// The short names DeviceBase gives the messages it sends and reads, joined to the existing
// message classes of the same messages. The first constructor argument is the sequence slot
// DeviceBase always passes as 0.
using System;
using DeviceMessages2;
using Newtonsoft.Json.Linq;
using PRIBEVIO;
using PRIBEVIO.Messaging;

namespace DeviceMessages
{
    /// <summary>Set sleep mode.</summary>
    class SetSleepModeCommand : SleepModeRequest
    {
        public SetSleepModeCommand(int sequence, byte mode) : base()
        {
            buffer[6] = mode;
        }
    }

    /// <summary>Set sleep mode reply.</summary>
    class SetSleepModeReply : SetSleepModeResponse2
    {
        public SetSleepModeReply(byte[] data) : base(data)
        {
        }

        public SetSleepModeResponseResult Result => ReadSleepModeResult();
    }

    /// <summary>Set putting mode.</summary>
    class SetPuttingModeCommand : SetPuttingModeMessage2
    {
        public SetPuttingModeCommand(int sequence, bool enabled) : base()
        {
            PuttingModeEnabled(enabled);
        }
    }

    /// <summary>Set putting mode reply.</summary>
    class SetPuttingModeReply : SetPuttingModeResponse2
    {
        public SetPuttingModeReply(byte[] data) : base(data)
        {
        }

        public uint PuttingMode => PuttingModeValue();
    }

    /// <summary>Set track mode.</summary>
    class SetTrackModeCommand : SetTrackModeRequest
    {
        public SetTrackModeCommand(int sequence, byte mode) : base()
        {
            TrackMode = (TrackingMode)mode;
        }
    }

    /// <summary>Set track mode reply.</summary>
    class SetTrackModeReply : SetTrackModeResponse2
    {
        public SetTrackModeReply(byte[] data) : base(data)
        {
        }

        public TrackModeResponse Result() => TrackModeResult;
    }

    /// <summary>Get track mode.</summary>
    class GetTrackModeCommand : GetTrackModeMessage2
    {
        public GetTrackModeCommand(int sequence) : base()
        {
        }
    }

    /// <summary>
    /// Tracking state flags: track mode asked by the API and set in hardware, then one byte each
    /// for FTP active, device reboot and the MSP, cut and pod tamper switches.
    /// </summary>
    class TrackingStatusReply : Message
    {
        public TrackingStatusReply(byte[] data) : base(data)
        {
        }

        private byte At(int offset) => buffer.Length > offset ? buffer[offset] : (byte)0;

        public TrackingMode TrackModeFromApi() => (TrackingMode)At(6);
        public TrackingMode TrackModeFromHw() => (TrackingMode)At(7);
        public bool FtpActive() => At(8) != 0;
        public bool DeviceReboot() => At(9) != 0;
        public bool MspTamper() => At(10) != 0;
        public bool CutTamper() => At(11) != 0;
        public bool PodTamper() => At(12) != 0;
    }

    /// <summary>Get subscription info.</summary>
    class l : GetSubscriptionInfoMessage2
    {
        public l(int sequence) : base()
        {
        }
    }

    /// <summary>Subscription info reply: its text is the JSON of the subscription.</summary>
    class m : GetSubscriptionInfoResponse2
    {
        public m(byte[] data) : base(data)
        {
        }

        public SubscriptionInfo Result()
        {
            string text = GetResponseText();
            return new SubscriptionInfo(string.IsNullOrWhiteSpace(text) ? null : JObject.Parse(text));
        }
    }

    /// <summary>Set network info.</summary>
    class SetNetworkInfoCommand : SetNetworkInfoMessage2
    {
        public SetNetworkInfoCommand(int sequence, byte networkInterface, bool disable, string ssid, string password, bool remove) : base()
        {
            SetInterface((Device.NetworkInterface)networkInterface);
            SetEnabled(!disable);
            SetSsid(ssid);
            SetPassphrase(password);
            SetExtraFlag(remove);
        }
    }

    internal static class DeviceBaseMessages
    {
        /// <summary>The received message as the class DeviceBase reads it as, by its type.</summary>
        internal static Message Typed(Message msg)
        {
            byte[] data = msg.Data();
            switch (msg.TypeFromHeader())
            {
                case Messages.SetSleepModeResponse: return new SetSleepModeReply(data);
                case Messages.SetPuttingModeResponse: return new SetPuttingModeReply(data);
                case Messages.SetTrackModeResponse: return new SetTrackModeReply(data);
                case Messages.GetSubscriptionInfoResponse: return new m(data);
                case Messages.SetNetworkInfoResponse: return new SetNetworkInfoResponse(data);
                default: return msg;
            }
        }
    }
}
