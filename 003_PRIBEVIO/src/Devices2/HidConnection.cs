/*
 * Finds USB HID devices by a fixed vendor ID and a list of product IDs, then exchanges framed
 * messages with one of them over 64-byte reports whose first byte is the report ID 63.
 * FindDevicesAsync opens each device it finds, asks it for device info and version, and stores the
 * HidDevice and open stream on the DeviceInfo's Aux1 and Aux2. Connect, ConnectAsync and Refresh
 * read those handles back from Info. Each of the three serializes on DeviceAPI.writeSemaphore with
 * a 20-second wait. After connecting, BeginRead and ReadCallback keep one read pending on
 * readBuffer, rebuild messages and raise OnDataReceived. Send splits messages longer than one
 * report into numbered multipacket reports.
 */
using System;
using System.Collections.Generic;
using HidSharp;
using Localization;
using static Localization.StringTable;
using System.Threading;
using System.Threading.Tasks;
using PRIBEVIO;
using static PRIBEVIO.DeviceAPI;
using PRIBEVIO.Messaging;
using MessageEventArgs = Devices.MessageEventArgs;
using Device = PRIBEVIO.Device;
using VersionResponse = DeviceMessages.VersionResponse;
using GetDeviceInfoResponse2 = DeviceMessages2.GetDeviceInfoResponse2;

namespace Devices2
{
	internal class HidConnection : Device
	{
		/// <summary>
		/// Product IDs probed in this order by FindDevicesAsync, each paired with VID.
		/// </summary>
		static int[] PIDs = new int[] {
			0x0120,
			0x0130,
			0x0140,
			0x0150,
			0x0160,
			0x0170
		};
		private const int VID = 0x2C79;
		/// <summary>
		/// Milliseconds FindDevicesAsync waits after each enumeration attempt for a product ID.
		/// </summary>
		private static int enumerationDelay = 10;

		/// <summary>
		/// Connect sets this flag, and ReadCallback reads it through IsTransportOpen when a read
		/// completes, which can be on another thread.
		/// </summary>
		private volatile bool isOpen;
		/// <summary>
		/// Holds the payload of multipacket reports received so far. It is discarded whenever a
		/// report arrives out of sequence.
		/// </summary>
		private byte[] multiPacketBuffer = new byte[0];
		/// <summary>
		/// One buffer serves every BeginRead, so only one read may be pending at a time.
		/// ReadCallback parses it before it starts the next read.
		/// </summary>
		private byte[] readBuffer = new byte[64];
		/// <summary>
		/// Starting at int.MaxValue makes lastSequence + 1 wrap to int.MinValue in C#'s default
		/// unchecked arithmetic, so the first multipacket report never counts as a continuation.
		/// </summary>
		private int lastSequence = int.MaxValue;

		internal HidConnection(DeviceInfo info) : base(info, 2000)
		{
			// Each instance takes the next value of the shared counter as its age.
			this.age = Device.instanceCount = Device.instanceCount + 1;
			WriteLog(StringTable.Ha() + this.ToString(false));
		}

		/// <summary>
		/// If the object is collected while still in a live state, this logs that state, then moves
		/// the state machine to disconnected and closes the stream.
		/// </summary>
		~HidConnection()
		{
			if (this.state_ != Device.State.InitialState && this.state_ != Device.State.Closed)
				WriteLog(string.Format(StringTable.HB(), state_, this.ToString(false)), false, false, false, false, false);
			this.StateTransition(Device.Action.Disconnect, StringTable.Hb());
			this.CloseProtocol();
		}

		/// <summary>
		/// Returns true at once if already connected. Otherwise it opens a stream only when Info
		/// carries none, starts the read loop, and returns whatever base.Connect returns, which
		/// also becomes isOpen. If the semaphore can't be taken within 20 s it returns false. The
		/// semaphore is released in finally only when it was acquired.
		/// </summary>
		public override bool Connect()
		{
			bool locked = false;
			try
			{
				WriteLog(string.Format(StringTable.HC(), state_, ToString(false)), true, false, true, false, false);
				locked = DeviceAPI.writeSemaphore.Wait(20000);
				if (locked)
				{
					WriteLog(Hc() + this.ToString(false));
					if (this.IsStateConnected())
					{
						WriteLog(string.Format(StringTable.HD(), state_, this.ToString(false)));
						return true;
					}
					StateTransition(Device.Action.Connect, Hd());
					if (GetStream() == null)
					{
						SetStream(GetHidDevice().Open());
						if (GetStream() == null)
						{
							WriteLog(HE() + this.ToString(false) + StringTable.He());
							StateTransition(Device.Action.Error, Hd());
							return false;
						}
					}
					// Send and ReadCallback do nothing while IsTransportOpen is false, so the read
					// is armed and isOpen is set before base.Connect runs.
					GetStream().BeginRead(this.readBuffer, 0, 64, ReadCallback, null);
					isOpen = true;
					WriteLog(HF() + this.ToString(false));
					isOpen = base.Connect();
					WriteLog(Hf() + this.ToString(false));
					return isOpen;
				}
				else
				{
					WriteLog(HG() + this.ToString(false));
					return false;
				}
			}
			catch (Exception e)
			{
				WriteLog(string.Format(Hg(), locked, this.ToString(false), e));
				StateTransition(Device.Action.Error, HH());
				return false;
			}
			finally
			{
				if (locked)
				{
					WriteLog(Hh() + this.ToString(false));
					DeviceAPI.writeSemaphore.Release();
				}
			}
		}

		/// <summary>
		/// Follows the same sequence as Connect, but the already-connected check and the Connect
		/// state transition happen before the semaphore is awaited. A failed open returns false
		/// without an Error transition.
		/// </summary>
		public override async Task<bool> ConnectAsync()
		{
			if (IsStateConnected())
			{
				WriteLog(string.Format(jh(), state_, ToString(false)));
				return true;
			}
			StateTransition(Device.Action.Connect, jI());

			bool locked = false;

			try
			{
				WriteLog("ConnectAsync Lock " + ToString(false), true);
				locked = await DeviceAPI.writeSemaphore.WaitAsync(20000).ConfigureAwait(false);
				if (locked)
				{
					WriteLog("ConnectAsync Locked " + ToString(false));
					if (GetStream() == null)
					{
						SetStream(GetHidDevice().Open());
						if (GetStream() == null)
						{
							WriteLog("ConnectAsync HID Open failed " + this.ToString(false) + StringTable.He());
							return false;
						}
					}
					GetStream().BeginRead(readBuffer, 0, 64, ReadCallback, null);
					isOpen = true;
					WriteLog("ConnectAsync Open " + this.ToString(false));
					isOpen = await base.ConnectAsync().ConfigureAwait(false);
					WriteLog("ConnectAsync Open " + this.ToString(false));
					return isOpen;
				}
				else
				{
					WriteLog("ConnectAsync Lock failed " + this.ToString(false));
					return false;
				}
			}
			catch (Exception e)
			{
				StateTransition(Device.Action.Error, jl());
				WriteLog(string.Format(jM(), locked, this.ToString(false), e));
				return false;
			}
			finally
			{
				// If we locked, unlock
				if (locked)
				{
					WriteLog("ConnectAsync unLock " + ToString(false));
					DeviceAPI.writeSemaphore.Release();
				}
			}
		}

		/// <summary>
		/// Once the stream is cleared, IsTransportOpen is false, so Send and ReadCallback stop
		/// acting.
		/// </summary>
		protected override void CloseProtocol()
		{
			if (GetStream() != null)
			{
				GetStream().Close();
				SetStream(null);
			}
			base.CloseProtocol();
		}

		internal override bool IsTransportOpen()
		{
			return GetHidDevice() != null && GetStream() != null && this.isOpen;
		}

		/// <summary>
		/// Silently drops the message if the transport is closed or the state doesn't allow I/O. A
		/// message of at most 63 bytes on the wire goes as one report. A longer one goes as reports
		/// with a 7-byte prefix: report ID 63, the value 61453 at offset 1, and the packet index at
		/// offset 3, which a receiver reads back as the header's size field. Any exception is
		/// logged and closes the protocol.
		/// </summary>
		protected internal override void Send(Message message)
		{
			Messages messages = message.TypeFromHeader();
			if (DeviceAPI.logMessages)
			{
				if (messages != Messages.PingRequest || DeviceAPI.logDeviceDetails)
					WriteLog(string.Format(HI(), message, ToString(false)));
			}

			try
			{
				if (!IsTransportOpen() || !ValidStateForIO()) { return; }

				// The wire length is the 6-byte header plus the payload size stated in the header.
				uint wireLength = 6 + message.SizeFromHeader();
				uint estimatedPacketCount = 1 + wireLength / 57;
				uint packetCount;
				if (wireLength <= 63)
				{
					packetCount = 1;
				}
				else
				{
					// Ceiling division by 57. For example, a 100-byte payload gives wireLength = 106,
					// so packetCount = 1 + 105/57 = 2 packets, the first carrying 57 bytes and the
					// second 49.
					packetCount = 1 + (wireLength - 1) / 57;
				}
				// estimatedPacketCount is the plain 1 + wireLength/57 estimate. It disagrees with
				// packetCount at exact multiples of 57 and for lengths 58 to 63, so a mismatch is
				// only logged and packetCount is the count actually used.
				if (packetCount != estimatedPacketCount)
				{
					WriteLog(string.Format(Hi(), estimatedPacketCount, packetCount));
				}
				// BuildReport throws for messages shorter than 6 or longer than 63 bytes.
				if (packetCount == 1)
				{
					GetStream().Write(BuildReport(message));
					return;
				}

				byte[] messageBytes = message.Data();
				byte[] report = new byte[64];
				// Every report, including each chunk, begins with report ID 63.
				report[0] = 63;

				int bytesSent = 0;
				int i = 0;
				while (i < packetCount)
				{
					// 57 is the room left in a 64-byte report after the report ID and the 6-byte
					// multipacket header.
					Message.SetField(61453, report, 1);
					Message.SetField((uint)i, report, 3);
					int chunkLength;
					if (wireLength - bytesSent < 57L)
					{
						chunkLength = (int)(wireLength - bytesSent);
					}
					else
					{
						chunkLength = 57;
					}
					// The copy covers wireLength bytes of message.Data(), which includes the inner
					// message's own 6-byte header. The first packet therefore carries the enclosed
					// type and size that the reader looks for at report offset 7.
					Buffer.BlockCopy(messageBytes, bytesSent, report, 7, chunkLength);
					if (chunkLength < 57L)
					{
						// A short final chunk is padded with 254 up to the end of the 64-byte
						// report. The report is reused for every packet, so without the padding,
						// bytes from the previous chunk would be sent again.
						for (int j = 7 + chunkLength; j < 64; j++)
						{
							report[j] = 254;
						}
					}
					bytesSent += chunkLength;
					// Each write sends the whole 64-byte report, padding included.
					GetStream().Write(report);
					i++;
				}
			}
			catch (Exception ex)
			{
				WriteLog(string.Format(HJ(), ex), false, false, false, false, false);
				this.CloseProtocol();
			}

			return;
		}

		/// <summary>
		/// Returns true if already connected, or if a fresh enumeration finds a device equal to
		/// Info. In that case it adopts that device's HID handle and open stream. It returns false
		/// when the semaphore times out, on an exception, or when nothing matches.
		/// </summary>
		protected override bool Refresh(int timeoutMs = 5000)
		{
			if (timeoutMs < 2000)
			{
				timeoutMs = 2000;
			}

			bool locked = false;
			try
			{
				WriteLog(string.Format(Hj(), state_, ToString(false)), true);
				locked = DeviceAPI.writeSemaphore.Wait(20000);
				if (locked)
				{
					WriteLog("Refresh Locked " + this.ToString(false));
					if (IsStateConnected())
					{
						WriteLog(string.Format(Hk(), state_, this.ToString(false)));
						return true;
					}
					// .Result blocks the calling thread, with the semaphore held, until every
					// product ID has been enumerated and queried.
					foreach (DeviceInfo found in HidConnection.FindDevicesAsync().Result)
					{
						if (found.Equals(this.Info))
						{
							SetHidDevice(found.Aux1 as HidDevice);
							SetStream(found.Aux2 as HidStream);
							WriteLog(HL() + this.ToString(false) + Hl() + found.ToString(false));
							return true;
						}
					}
				}
				else
				{
					WriteLog(HG() + this.ToString(false));
					return false;
				}
			}
			catch (Exception ex)
			{
				WriteLog(string.Format(HM(), locked, this.ToString(false), ex), false, false, false, false, false);
				return false;
			}
			finally
			{
				if (locked)
				{
					WriteLog(Hh() + this.ToString(false));
					DeviceAPI.writeSemaphore.Release();
				}
			}
			// Reached only when the semaphore was taken and no enumerated device equaled Info.
			WriteLog(Hm() + this.ToString(false));
			return false;
		}

		/// <summary>
		/// Runs when a pending BeginRead completes. It strips the report ID to get 63 bytes and
		/// reads the 6-byte header. Type 0 is logged and ends reception. Multipacket reports are
		/// collected by sequence number until the enclosed message is complete. Any other report is
		/// trimmed to its declared size and raised as one message. Parse exceptions are swallowed,
		/// so a bad packet is dropped without closing the stream.
		/// </summary>
		private void ReadCallback(IAsyncResult result)
		{
			if (!IsTransportOpen() || !ValidStateForIO()) { return; }
			int counter = 0;
			try
			{
				++counter;
				var bytesRead = GetStream().EndRead(result);
				++counter;
				if (bytesRead <= 0) { return; }
				// readBuffer is always 64 bytes, so StripReportId's length check passes here.
				var data = StripReportId(readBuffer);
				++counter;
				var type = Message.TypeFromHeader(data, 0);
				++counter;
				var sizeField = (int)Message.SizeFromHeader(data, 0);
				++counter;
				++counter;

				if (type == 0)
				{
					++counter;
					WriteLog(string.Format(HN(), this.Serial, this.ConnectionType), false, false, false, false, false);
					return;
				}

				++counter;
				if (type == Messages.MultiPacket)
				{
					++counter;
					// A new message beginning at sequence 0 always restarts the buffer, because
					// lastSequence + 1 is only 0 when lastSequence was -1. A gap restarts it too,
					// and the gapped report becomes the new start.
					if (sizeField != this.lastSequence + 1)
					{
						++counter;
						multiPacketBuffer = new byte[0];
						++counter;
					}
					this.lastSequence = sizeField;
					++counter;
					// Offset 6 skips this report's multipacket header, leaving 57 payload bytes
					// per report.
					this.multiPacketBuffer = concat(this.multiPacketBuffer, data, 6);
					++counter;
					// Send puts the enclosed message's own header at the start of the first chunk,
					// so this reads the full message size. For example, with size 100, 106 bytes
					// are needed; two reports give 114, which are trimmed to 106. The buffer is
					// not cleared after use; the next sequence 0 resets it.
					sizeField = (int)Message.SizeFromHeader(this.multiPacketBuffer, 0);
					++counter;
					if (this.multiPacketBuffer.Length >= 6 + sizeField)
					{
						++counter;
						this.multiPacketBuffer = substr(this.multiPacketBuffer, 0, 6 + sizeField);
						++counter;
						var message_1 = new Message(multiPacketBuffer);
						++counter;

						MessageEventArgs readStatus = new MessageEventArgs(message_1);
						++counter;
						OnDataReceived(this, readStatus);
						++counter;
					}
				}
				else
				{
					++counter;
					// Example: size 10 keeps 16 bytes. With size 57 or more, all 63 bytes are kept
					// untrimmed.
					if (6 + sizeField < 63)
					{
						data = substr(data, 0, 6 + sizeField);
					}
					counter += 20;
					var message = new Message(data);
					++counter;

					MessageEventArgs readStatus = new MessageEventArgs(message);
					++counter;
					OnDataReceived(this, readStatus);
					++counter;
				}
			}
			catch (Exception)
			{
			}

			// The next read is re-armed after every callback, including parse failures and
			// zero-type packets. The early returns inside the try (bytesRead <= 0 and type 0)
			// skip it, and reception stops after those.
			try
			{
				GetStream().BeginRead(this.readBuffer, 0, 64, ReadCallback, null);
			}
			catch (Exception ex)
			{
				WriteLog(string.Format(Hn(), ex), false, false, false, false, false);
				CloseProtocol();
			}
		}

		/// <summary>
		/// For each product ID, this polls enumeration up to 20 times until every listed device
		/// reports a manufacturer, product name and serial number. It then opens each complete
		/// device and requests device info, then version. It returns those that answer both, with
		/// Aux1 holding the device and Aux2 the open stream. Booting devices, unanswered requests
		/// and exceptions are logged and the device is skipped.
		/// </summary>
		public static async Task<List<DeviceInfo>> FindDevicesAsync()
		{
			if (DeviceAPI.logMessages) { WriteLog("PRIBEVIO_DEV_USB::Devices >>>"); }

			var loader = new HidDeviceLoader();
			List<DeviceInfo> devices = new List<DeviceInfo>();

			foreach (var pid in PIDs)
			{
				// Wait for OS to recognize device connected, just in case
				for (int r = 1; r <= 20; r++)
				{
					var found = loader.GetDevices(VID, pid);
					await Task.Delay(enumerationDelay).ConfigureAwait(false);

					bool incompleteDev = false;

					foreach (var d in found)
					{
						bool complete = IsCompleteDevice(d);
						incompleteDev |= !complete;
						WriteLog(string.Format(jn(), r, complete ? jo() : jO(), d.ToString()));
					}

					if (!incompleteDev)
					{
						break;
					}
				}

				foreach (HidDevice d in loader.GetDevices(VID, pid))
				{
					try
					{
						if (IsCompleteDevice(d) == false)
						{
							WriteLog("FS_DEV_USB::Devices !!! Not present when actually on bus: " + d.ToString());
							continue;
						}

						// Enumerate all devices, get their name and serial
						if (DeviceAPI.logMessages) { WriteLog("FS_DEV_USB::Devices found: " + d.ToString()); }

						var stream = d.Open();
						// Wait for hardware to be initialized
						await Task.Delay(10).ConfigureAwait(false);

						// 126 bytes is two 63-byte report bodies, the most ReadMintHIDPacketAsync
						// can copy into this buffer for a multipacket reply.
						var readBuffer = new byte[126];  // GetDeviceInfoResponse HID packet
						await WriteMintHIDAsync(stream, Messages.GetDeviceInfoRequest).ConfigureAwait(false);
						var result = await ReadMintHIDPacketAsync(stream, Messages.GetDeviceInfoResponse, 10, readBuffer).ConfigureAwait(false);
						if (result == Messages.GetDeviceInfoResponse)
						{
							// We got a DeviceInfoResponse packet, which has identified the Mint product name.

							GetDeviceInfoResponse2 deviceInfoResponse = new GetDeviceInfoResponse2(readBuffer);
							DeviceInfo di = deviceInfoResponse.ReadDeviceInfo();
							di.ConnectionType = ConnectionType.USB;
							di.Aux1 = d;
							di.Aux2 = stream;

							// A booting device is identified but left out of the returned list.
							if (di.SystemState == DeviceInfo.SystemStates.SystemBooting)
							{
								// Identified, but cannot get firmware at this time
								WriteLog("Mint is in boot mode: " + di.ToString(true));
								continue;
							}

							await WriteMintHIDAsync(stream, Messages.GetVersionRequest).ConfigureAwait(false);
							result = await ReadMintHIDPacketAsync(stream, Messages.GetVersionResponse, 10, readBuffer).ConfigureAwait(false);
							if (result == Messages.GetVersionResponse)
							{
								// We got a Got a Version Response packet, which has identified the firmware version
								VersionResponse versionResponse = new VersionResponse(readBuffer);
								VersionData versionData = versionResponse.GetVersion();
								di.Firmware = versionData.ToString(false);
								di.FirmwareLong = versionData.ToString(true);

								WriteLog(string.Format("FS_DEV_USB found: {0} {1}", di.ToString(true), di.SystemState));
								devices.Add(di);
							}
							else
							{
								WriteLog("Mint was not responsive to version request, skipping device: " + di.ToString(true));
							}
						}
						else
						{
							WriteLog("FS_DEV_USB could not identify " + Message.ToString(result));
						}
					} catch (Exception exception)
					{
						WriteLog("FS_DEV_USB::Devices Exception during serial request. " + exception);
					}
				}
			}
			if (DeviceAPI.logMessages) { WriteLog(string.Format("PRIBEVIO_DEV_USB::Devices <<< returning {0} devices", devices.Count)); }
			return devices;
		}

		/// <summary>
		/// A device counts as complete only when all three descriptor strings are non-null.
		/// </summary>
		internal static bool IsCompleteDevice(HidDevice device)
		{
			if (device.Manufacturer == null) return false;
			if (device.ProductName == null) return false;
			if (device.SerialNumber == null) return false;
			return true;
		}

		/// <summary>
		/// Sends a header-only request with payload size 0 as a single report.
		/// </summary>
		private static async Task WriteMintHIDAsync(HidStream stream, Messages type)
		{
			Message message = new Message(type, 0);
			var data = BuildReport(message);
			await stream.WriteAsync(data, 0, data.Length).ConfigureAwait(false);
		}

		/// <summary>
		/// Same framing for a ready-made message, so the message must fit in one 63-byte report.
		/// </summary>
		private static async Task WriteMintHIDAsync(HidStream stream, Message message)
		{
			var data = BuildReport(message);
			await stream.WriteAsync(data, 0, data.Length).ConfigureAwait(false);
		}

		/// <summary>
		/// Reads up to numPackets reports, pausing 50 ms before each, with 5-second stream
		/// timeouts. A matching single report is copied without its report ID and its type is
		/// returned. A matching multipacket reply is copied report by report until it is complete.
		/// A zero or short read, CanRead false, a read exception, or a size field above 57 returns
		/// InvalidMessage immediately.
		/// </summary>
		private static async Task<Messages> ReadMintHIDPacketAsync(HidStream hs, Messages expectedMessage, uint numPackets, byte[] readbuffer)
		{
			if (readbuffer.Length < 63)
			{
				WriteLog($"FS_DEV_USB::ReadMintHIDPacket Readbuffer must be at least 63 bytes, was {readbuffer.Length}");
				return Messages.InvalidMessage;
			}

			Messages result = Messages.InvalidMessage;

			uint sizeField = 0;
			int dataRead = 0;
			Messages enclosedType = Messages.InvalidMessage;
			uint enclosedSize = 0;
			uint numSeenPackets = 0;

			hs.WriteTimeout = 5000;
			hs.ReadTimeout = 5000;
			byte[] report = new byte[64];

			try
			{
				// Read N packets or until we get the one we want
				for (int j = 0; j < numPackets; j++)
				{
					result = Messages.InvalidMessage;

					await Task.Delay(50).ConfigureAwait(false);
					int readCount = 0;

					try
					{
						if (hs.CanRead == false)
						{
							WriteLog($"FS_DEV_USB: hs.CanRead was not true, resetting dataRead from {dataRead}. Current CanRead is {hs.CanRead}");
							return Messages.InvalidMessage;
						}

						readCount = await hs.ReadAsync(report, 0, 64).ConfigureAwait(false);
					} catch (Exception readException)
					{
						WriteLog($"FS_DEV_USB: hs.CanRead resetting dataRead from {dataRead} with exception on ReadAsync {readException}");
						return Messages.InvalidMessage;
					}

					if (readCount == 0)
					{
						WriteLog($"FS_DEV_USB: Problem reading from USBDevice no bytes read");
						return Messages.InvalidMessage;
					}

					if (readCount != 64)
					{
						WriteLog($"FS_DEV_USB: Problem reading from USBDevice expected to read 64 but got read of {readCount} bytes");
						return Messages.InvalidMessage;
					}

					result = Message.TypeFromHeader(report, 1);
					sizeField = Message.SizeFromHeader(report, 1);

					// 57 is the most payload a 63-byte body holds after the 6-byte header. For
					// multipacket reports this field is the sequence number, so the same check
					// limits it.
					if (sizeField > 57)
					{
						WriteLog($"Device.ReadMintHIDPacket type {result} data size is not valid {sizeField}, readCount {readCount}");
						return Messages.InvalidMessage;
					}

					// Packet is the one we are waiting for, yay
					if (result == expectedMessage)
					{
						Buffer.BlockCopy(report, 1, readbuffer, 0, 63);
						return result;
					}

					string dstr = $"{Message.ToString(result)} DataSize {sizeField} PacketRead {readCount}";
					if (result == Messages.MultiPacket)
					{
						// Only sequence 0 carries the enclosed message's type and size, at offset
						// 7 after the report ID and the multipacket header. Continuation reports
						// undo the loop increment, so they don't use up the numPackets budget.
						if (sizeField == 0)
						{
							enclosedType = Message.TypeFromHeader(report, 7);
							enclosedSize = Message.SizeFromHeader(report, 7);
						}
						else
						{
							--j;
						}

						dstr += $"MultiPackheader. EnclosedType {Message.ToString(enclosedType)} FileSize {enclosedSize} Seq {sizeField} ExpectedSeq {numSeenPackets}";

						// Payload packet is the one we are waiting for, yay!
						if (enclosedType == expectedMessage && sizeField == numSeenPackets)
						{
							if (readbuffer.Length < (dataRead + 63))
							{
								WriteLog($"q::device Result {readbuffer.Length} bytes available, need {dataRead + 63} {dstr}");
								return Messages.InvalidMessage;
							}

							// Each block copied includes that report's own 6-byte multipacket
							// header, so dataRead grows by 63 per report. Example: enclosed size
							// 100 needs dataRead of at least 106, which is reached after the
							// second report (126).
							Buffer.BlockCopy(report, 1, readbuffer, dataRead, 63);
							dataRead += 63;
							numSeenPackets++;

							// We've read past both the requested file size + the 6 byte message header. Done.
							if (dataRead >= 6 + enclosedSize)
							{
								WriteLog($"Read total {dataRead} enclosed size {enclosedSize} {dstr}");
								return enclosedType;
							}
							else
							{
								WriteLog($"... read in progress total {dataRead} enclosed size {enclosedSize} {dstr}");
							}
							continue;
						}
						else
						{
							// This isn't the packet we want
							enclosedType = Messages.InvalidMessage;
							enclosedSize = 0;
							dataRead = 0;
							numSeenPackets = 0;
						}
					}

					WriteLog("Warning ReadMintHIDPacketAsync " + j + " wanted " + expectedMessage.ToString() + " " + dstr);
				}
			}
			catch (Exception ex)
			{
				WriteLog(string.Format(jZ(), result, ex));
				result = Messages.InvalidMessage;
			}

			// Reached after numPackets non-continuation reports without a match. result then holds
			// the type of the last report read, or InvalidMessage after an exception.
			WriteLog($"FS_DEV_USB Never got {expectedMessage.ToString()}");
			return result;
		}

		/// <summary>
		/// Builds one report: ID 63, then the message bytes from offset 1, with the rest left zero.
		/// It throws unless the message is 6 to 63 bytes long.
		/// </summary>
		private static byte[] BuildReport(Message message)
		{
			int length = message.Data().Length;
			if (length < 6)
			{
				throw new Exception(HO());
			}
			if (length > 63)
			{
				throw new Exception(Ho());
			}
			byte[] report = new byte[64];
			report[0] = 63;
			Buffer.BlockCopy(message.Data(), 0, report, 1, length);
			return report;
		}

		/// <summary>
		/// Accepts only a 64-byte report and returns the 63 bytes that follow the report ID.
		/// </summary>
		private static byte[] StripReportId(byte[] report)
		{
			int length = report.Length;
			if (length != 64)
			{
				throw new Exception(HP());
			}
			int messageLength = length - 1;
			byte[] data = new byte[messageLength];
			Buffer.BlockCopy(report, 1, data, 0, messageLength);
			return data;
		}

		/// <summary>
		/// The HID device and its open stream are kept on Info's Aux1 and Aux2, which is how
		/// Refresh hands over the handles found by FindDevicesAsync.
		/// </summary>
		private HidDevice GetHidDevice() { return this.Info.Aux1 as HidDevice; }
		private void SetHidDevice(HidDevice hs) { this.Info.Aux1 = hs; }

		private HidStream GetStream() { return this.Info.Aux2 as HidStream; }
		private void SetStream(HidStream hs) { this.Info.Aux2 = hs; }
	}
}
