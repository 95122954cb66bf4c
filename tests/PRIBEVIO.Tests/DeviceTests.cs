using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeviceMessages;
using DeviceMessages2;
using KeyExchangeAndAesWrapper;
using PRIBEVIO.Messaging;
using Xunit;

namespace PRIBEVIO.Tests
{
    /// <summary>
    /// A Device cannot be made here: its key agreement reads its curve from the hidden string
    /// table, whose data the code does not hold. These tests take the device job as far as the
    /// SDK's own classes reach without it: the licence check, finding through a source, the
    /// encrypted frame, and the reports the device sends.
    /// </summary>
    [Collection(SdkState.Name)]
    public class DeviceTests
    {
        [Fact]
        public void Sdk_key_is_checked_before_devices_can_be_used()
        {
            // ThrowsAny takes any exception type, so these checks show only that Initialize
            // refuses, not why.
            Assert.ThrowsAny<Exception>(() => DeviceAPI.Initialize("too short"));
            Assert.ThrowsAny<Exception>(() => DeviceAPI.Initialize("0123456789ABCDEF", 3));
            // A key of the right form is still refused: without the table's data the licence exchange
            // cannot start, and no key is made to pass it.
            Assert.ThrowsAny<Exception>(() => DeviceAPI.Initialize("0123456789ABCDEF"));
        }

        /// <summary>
        /// Records the argument of every poll and never reports a device.
        /// </summary>
        private class RecordingSource : IDevicesSource
        {
            public readonly List<int> Polls = new List<int>();
            public string AppKey;
            public Task<List<Device>> GetDevicesAsync(int timeoutOrIndex)
            {
                Polls.Add(timeoutOrIndex);
                return Task.FromResult(new List<Device>());
            }
            public void SetAppKey(string appKey) => AppKey = appKey;
        }

        [Fact]
        public async Task Scan_asks_every_source_for_its_devices()
        {
            var first = new RecordingSource();
            var second = new RecordingSource();
            var aggregator = new Devices.DeviceAggregator(first, second);

            // The scan's argument must reach each source once and unchanged. Since both sources
            // are empty, so is the result.
            List<Device> found = await aggregator.ScanAsync(300);

            Assert.Empty(found);
            Assert.Equal(new[] { 300 }, first.Polls);
            Assert.Equal(new[] { 300 }, second.Polls);
        }

        [Fact]
        public void Encrypted_frame_keeps_its_header_and_carries_the_flag()
        {
            var launch = new BallLaunch { ShotNumber = 3, BallSpeedMPH = 151.5f, LaunchAngleDeg = 11.2f, BackSpinRPM = 2450 };
            var notice = new BallLaunchedNotice();
            notice.SetBallLaunch(launch);
            byte[] body = notice.MessageBody();

            // A fixed 16-byte key and IV, as AES-128 needs, make every run encrypt the same way.
            byte[] key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            byte[] iv = Enumerable.Range(100, 16).Select(i => (byte)i).ToArray();
            byte[] cipher = new Aes128Encryptor(key, iv).Encrypt(body);
            // The header carries the cipher's length rather than the body's, because the decrypted
            // bytes are cut back to the body's length further down.
            var frame = new Message(Messages.BallLaunchedMessage, (uint)cipher.Length);
            frame.SetMessageBody(cipher);
            frame.SetEncrypted();

            Assert.True(frame.IsEncrypted());
            Assert.Equal(Messages.BallLaunchedMessage, Message.ClearEncrypted(frame.TypeFromHeader()));
            Assert.Equal((uint)cipher.Length, frame.SizeFromHeader());
            Assert.True(frame.PacketValid());
            // Only the first body.Length bytes are compared, since the cipher may be longer than
            // the body.
            Assert.NotEqual(body, cipher.Take(body.Length).ToArray());

            // The receiver clears the flag and decrypts the body back into the same report.
            frame.ClearEncrypted();
            byte[] plain = new Aes128Decryptor(key, iv).Decrypt(frame.MessageBody());
            // The type comes from the cleared header, so the rebuilt frame must not read as
            // encrypted.
            var back = new Message(frame.TypeFromHeader(), (uint)body.Length);
            back.SetMessageBody(plain.Take(body.Length).ToArray());
            BallLaunch read = new BallLaunchedNotice(back.Data()).GetBallLaunch();
            Assert.False(back.IsEncrypted());
            Assert.Equal(3u, read.ShotNumber);
            Assert.Equal(151.5f, read.BallSpeedMPH);
            Assert.Equal(2450f, read.BackSpinRPM);
        }

        [Fact]
        public void Frame_type_rules()
        {
            // Bit 15 marks encryption, except on the multi-packet type that has it set anyway.
            Assert.False(Message.IsEncrypted(Messages.MultiPacket));
            Assert.True(Message.IsEncrypted(Messages.StatusChangedMessageEnc));
            Assert.Equal(Messages.StatusChangedMessage, Message.ClearEncrypted(Messages.StatusChangedMessageEnc));
            // PingRequest is 0x0200 (its header below), so its response is 0x1200, and the flag
            // 0x8000 makes it 0x9200.
            Assert.Equal((Messages)0x9200, Message.SetEncrypted(Messages.PingResponse));
            // A response is its request with bit 0x1000.
            Assert.Equal((ushort)Messages.PingRequest | 0x1000, (int)Messages.PingResponse);
            Assert.Equal((ushort)Messages.GetDeviceTimeMessage | 0x1000, (int)Messages.GetDeviceTimeResponse);

            var m = new Message(Messages.PingRequest, 4);
            // The first six bytes are the type and then the size, little-endian: 0x0200 in two
            // bytes and 4 in four.
            Assert.Equal(new byte[] { 0x00, 0x02, 4, 0, 0, 0 }, m.Data().Take(6).ToArray());
            // The header announces 9 body bytes but only 1 follows, so the packet is invalid.
            Assert.False(new Message(new byte[] { 0x00, 0x02, 9, 0, 0, 0, 1 }).PacketValid());
            // Three bytes cannot hold the six-byte header, and the constructor throws.
            Assert.ThrowsAny<Exception>(() => new Message(new byte[] { 1, 2, 3 }));
        }

        [Fact]
        public void Spin_club_putt_and_status_reports_decode()
        {
            var spinMsg = new SpinDataMessage2();
            spinMsg.WriteSpinData(new SpinData { ShotNumber = 9, BackSpinRPM = 3100, SideSpinRPM = -250, SpinIsValid = 1 });
            SpinData spin = new SpinDataMessage2(spinMsg.Data()).ReadSpinData();
            Assert.Equal(9u, spin.ShotNumber);
            Assert.Equal(3100f, spin.BackSpinRPM);
            Assert.Equal(-250f, spin.SideSpinRPM);

            var putt = new PuttBallDataMessage2();
            Assert.Equal(66, putt.Data().Length);
            BitConverter.GetBytes(4u).CopyTo(putt.Data(), 10);
            BitConverter.GetBytes(5.5f).CopyTo(putt.Data(), 14);
            PuttBallData pd = new PuttBallDataMessage2(putt.Data()).ReadPuttBallData();
            Assert.Equal(4u, pd.ShotNumber);
            Assert.Equal(5.5f, pd.BallSpeedMPH);

            var statusBytes = new StatusChangedNotice().Data();
            statusBytes[7] = (byte)StatusData.ShotDirection.LeftHanded;
            statusBytes[8] = (byte)StatusData.ClubMode.BallAndClub;
            StatusData status = new StatusChangedNotice(statusBytes).GetStatus();
            Assert.Equal(StatusData.ShotDirection.LeftHanded, status.Handedness);
            Assert.Equal(StatusData.ClubMode.BallAndClub, status.BallClubMode);

            // Five balls and putting on, written and read back.
            var written = new StatusChangedNotice();
            written.SetStatus(new StatusData
            {
                Balls = Enumerable.Range(1, 5).Select(i => new HitZoneData.PixelPoint { X = (ushort)(100 * i), Y = (ushort)(10 * i) }).ToList(),
                PuttingMode = StatusData.PuttMode.Enabled,
            });
            StatusData read = new StatusChangedNotice(written.Data()).GetStatus();
            Assert.Equal(StatusData.PuttMode.Enabled, read.PuttingMode);
            // The fifth ball has i = 5, so X = 500 and Y = 50.
            Assert.Equal(500, read.Balls[4].X);
            Assert.Equal(50, read.Balls[4].Y);
        }

        [Fact]
        public void A_device_of_unknown_type_has_no_capabilities()
        {
            // A default DeviceInfo has no known type and reports no capability, while the static
            // check finds Slot1 on a GC3.
            Assert.False(new DeviceInfo().HasCapability(DeviceInfo.Capability.Slot1));
            Assert.True(DeviceInfo.HasCapability(DeviceInfo.DeviceTypes.GC3, DeviceInfo.Capability.Slot1));
        }

        [Fact]
        public void Reply_codes_of_the_settings_requests()
        {
            SetSleepModeResponseResult Sleep(byte code)
            {
                var m = new SetSleepModeResponse2();
                // The result code sits in the first byte after the six-byte header. Codes 1 and 3
                // read as OK, and 2 reads as ERROR.
                m.Data()[6] = code;
                return m.ReadSleepModeResult();
            }
            Assert.Equal(SetSleepModeResponseResult.OK, Sleep(1));
            Assert.Equal(SetSleepModeResponseResult.OK, Sleep(3));
            Assert.Equal(SetSleepModeResponseResult.ERROR, Sleep(2));

            var request = new SleepModeRequest { Mode = SleepMode.SleepModeOffAndPeripheralsPoweredOn };
            Assert.Equal(1, request.Data()[6]);
            Assert.Equal(SleepMode.SleepModeOnAndTrackerPoweredDown, new GetSleepModeResponse2(new byte[] { 0, 0, 1, 0, 0, 0, 2 }).SleepMode());

            var track = new GetTrackModeResponse2(new byte[] { 0, 0, 17, 0, 0, 0, (byte)TrackingMode.Basic, 3, 0, 0, 0, 2, 0, 0, 0, 4, 0, 0, 0, 14, 0 });
            TrackingStatus ts = track.GetTrackingStatus();
            Assert.Equal(TrackingMode.Basic, ts.CurrentTrackingMode);
            Assert.Equal(new[] { TrackingMode.Explorer, TrackingMode.Basic }, ts.SupportedTrackingModes);
            Assert.Equal(new[] { TrackingMode.Basic }, ts.EnabledTrackingModes);
            Assert.Single(ts.TrialStatuses);
            Assert.Equal(14, ts.TrialStatuses[0].TrialDays);
        }
    }
}
