/*
 * Runs a wand-based calibration of a networked camera device. It lists connected devices, selects
 * one by serial and stamps device metadata into a wand sample file. It then streams wand samples
 * from the device over TCP, captures two floor-wand reference lines, sends the collected file to a
 * calibration service and pushes the returned calibration back to the device. Three
 * AutoResetEvents act as non-blocking gates: WaitOne(0) either takes the gate or the command
 * returns at once, so an overlapping command is dropped rather than queued. selectedDevice and
 * CalibrationDataModel are shared by every command and by the TCP receive handler. UI
 * notifications are enqueued on the Unity main-thread dispatcher, because much of the work resumes
 * on background threads after ConfigureAwait(false) or on the Rx receive thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Principal;
using CommonNet.Math;
using DeviceNet.Data;
using DeviceNet.Data.Gch;
using DeviceNet.Devices;
using CameraCalibrationNet.Calibration;
using DeviceNet.Messaging;
using DeviceNet.Channels.Net;
using System.Collections.ObjectModel;
using System.Security.Claims;
using CameraCalibrationNet.Cameras;
using CydeRel.Services;
using Newtonsoft.Json;

using System.Reactive.Linq;
using System.Reactive.Concurrency;

using Vector2 = UnityEngine.Vector2;
using Mathf = UnityEngine.Mathf;

namespace CydeRel
{
	class CalibrationSystem
	{
		private readonly DeviceManager deviceManager;

		private readonly Locator locator;

		/// <summary>
		/// Filled only by RefreshDevicesCommand, and only with GCHawk devices whose TCP channel was
		/// connected at refresh time. GetDeviceSerials and GetDeviceModels walk it in the same
		/// order, so index i in both lists refers to the same device.
		/// </summary>
		private readonly ObservableCollection<GCHawk> devices = new ObservableCollection<GCHawk>();

		/// <summary>
		/// Each gate is constructed signaled, so the first WaitOne(0) succeeds. An AutoResetEvent
		/// resets itself on a successful wait, so the gate stays closed until Set is called.
		/// </summary>
		private readonly AutoResetEvent refreshDevicesEvent = new AutoResetEvent(true);

		private readonly AutoResetEvent connectDeviceEvent = new AutoResetEvent(true);

		/// <summary>
		/// StartCalibrationCommand takes this gate and keeps it on success.
		/// HandleCalibrationFinishedMessage releases it when the device reports the end of the
		/// capture, and so does the start error path. ProcOrthoWandCommand and
		/// FinishCalibrationCommand also take it, so while a capture is running they return early
		/// or report failure.
		/// </summary>
		private readonly AutoResetEvent startCalEvent = new AutoResetEvent(true);

		private readonly string applicationVersion;

		private readonly string applicationProductName;

		private GCHawk selectedDevice;

		/// <summary>
		/// Heights in millimetres outside this range only raise a warning popup in
		/// HandleHeightResponse; the calibration is still reported as completed.
		/// </summary>
		private const double MinDeviceHeightMM = 2743.2;
		private const double MaxDeviceHeightMM = 3302.0;
		/// <summary>
		/// Compared with the service status ignoring case, so "completed" and "COMPLETED" also
		/// pass.
		/// </summary>
		private const string CompletedStatus = "Completed";
		private const string CalibrationToken = "calibration";
		/// <summary>
		/// Limits in degrees for LineInAcceptableRange. The test there is strict, so an angle of
		/// exactly 15 (or 10 for the ground plane) fails.
		/// </summary>
		private const int SetCenterLineDegreeLimit = 15;
		private const int SetGroundPlaneDegreeLimit = 10;
		/// <summary>
		/// CheckDeviceList waits this long twice, so every refresh takes at least about two seconds
		/// before the list is rebuilt.
		/// </summary>
		private const int CheckDeviceListDelayMsec = 1000;

		/// <summary>
		/// Assigned by SetDeviceCommand before the device search, so it can name a device that
		/// selectedDevice does not hold. ConnectToDeviceCommand therefore checks both, and the
		/// reconnect calls pass this value.
		/// </summary>
		public string CurrentDeviceSerial { get; private set; } = string.Empty;
		/// <summary>
		/// Created by StartCalibrationCommand. SetDeviceInfoToWandFile disposes it before its first
		/// await, so a repeated start drops the old subscription before the new one is stored.
		/// </summary>
		private IDisposable tcpSubscription;

		/// <summary>
		/// Each counter is incremented by HandleWandSampleDataMessage when one camera pair appears
		/// together in a sample set. Nothing in this class resets them.
		/// </summary>
		int outboardSampleCount;
		int leftInboardSampleCount;
		int rightInboardSampleCount;

		/// <summary>
		/// Captures the app version and product name once for the file Notes. It installs an empty
		/// WandSampleFile so GetWandSampleFile is never null before a device is chosen. It also
		/// hooks HandleAppQuit to Application.quitting.
		/// </summary>
		public CalibrationSystem(DeviceManager devManager, Locator locator)
		{
			this.locator = locator;
			deviceManager = devManager;
			applicationVersion = UnityEngine.Application.version;
			applicationProductName = UnityEngine.Application.productName;

			CalibrationDataModel = new CalibrationDataModel();
			CalibrationDataModel.SetWandSampleFile(new WandSampleFile());
			UnityEngine.Application.quitting += HandleAppQuit;
		}

		public OutboardZoneDataModel OutboardZoneDataModel { get; private set; }
		public InboardZoneDataModel InboardZoneDataModelLeft { get; private set; }
		public InboardZoneDataModel InboardZoneDataModelRight { get; private set; }
		public CalibrationDataModel CalibrationDataModel { get; private set; }

		public GCHawk GetSelectedDevice => selectedDevice;

		/// <summary>
		/// Reads the cached list, not deviceManager, so the result reflects the last refresh.
		/// </summary>
		public List<string> GetDeviceSerials()
		{
			List<string> list = new List<string>();
			foreach (GCHawk device in devices)
			{
				list.Add(device.DeviceInfo.SerialNumber);
			}
			return list;
		}

		public List<string> GetDeviceModels()
		{
			List<string> list = new List<string>();
			foreach (GCHawk device in devices)
			{
				list.Add(device.DeviceInfo.GetDeviceProductType().ToString());
			}
			return list;
		}

		/// <summary>
		/// Rebuilds the cached device list after a two-stage refresh of the device manager. The
		/// finally block runs on every exit path, including the early return when the gate is busy,
		/// so the display trigger always fires.
		/// </summary>
		public async void RefreshDevicesCommand()
		{
			try
			{
				if (!refreshDevicesEvent.WaitOne(0))
				{
					return;
				}
				// Cleared before the roughly two-second wait in CheckDeviceList, so during that
				// time GetDeviceSerials returns an empty list.
				devices.Clear();
				await CheckDeviceList();
				// An exception for one device is logged and the loop continues with the next
				// device.
				foreach (IDevice device in deviceManager.Devices)
				{
					try
					{
						if (device is GCHawk)
						{
							GCHawk item = (GCHawk)device;
							if (device.Tcp.IsConnected)
							{
								devices.Add(item);
								LogProcessor.Log(LogProcessor.LogEventLevel.Debug, "CalibrationSystem", $"Adding Device to List: {item} {item.DeviceInfo.SerialNumber}", false);
							}
							else
							{
								LogProcessor.Log(LogProcessor.LogEventLevel.Debug, "CalibrationSystem", $"Cannot add {device} because: TCP not connected", false);
							}
						}
						else
						{
							LogProcessor.Log(LogProcessor.LogEventLevel.Debug, "CalibrationSystem", $"Cannot add {device} because: is not a GCHawk", false);
						}
					}
					catch (Exception ex2)
					{
						UnityEngine.Debug.Log(ex2 + "Error in refresh devices loop.");
					}
				}
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.Log(ex + "An error occurred during refresh devices.");
			}
			finally
			{
				refreshDevicesEvent.Set();
				UnityMainThreadDispatcher.Instance().Enqueue(delegate
				{
					CalibrationMediator.TriggerOnDisplayDevices();
				});
			}
		}

		/// <summary>
		/// Does nothing when the serial equals CurrentDeviceSerial, so choosing the same serial
		/// again does not repeat the search even if selectedDevice is null. Otherwise it clears the
		/// selection and picks the first matching connected GCHawk.
		/// </summary>
		public void SetDeviceCommand(string deviceSerial)
		{
			if (deviceSerial != CurrentDeviceSerial)
			{
				CurrentDeviceSerial = deviceSerial;
				try
				{
					// When the gate is busy, the method returns after CurrentDeviceSerial has
					// already been changed. The finally block still sets the event.
					if (!connectDeviceEvent.WaitOne(0))
					{
						return;
					}
					selectedDevice = null;
					foreach (IDevice device in deviceManager.Devices)
					{
						try
						{
							GCHawk gChawk = device as GCHawk;
							// A match needs the type, a live connection and an equal serial. If
							// nothing matches, selectedDevice stays null.
							if (gChawk != null && gChawk.Tcp.IsConnected && gChawk.DeviceInfo.SerialNumber == CurrentDeviceSerial)
							{
								selectedDevice = gChawk;
								// The controller receives the inverse of IsFalcon, so a Falcon
								// device sets it false.
								locator.GetCalibrationController().SetIsHawk(!selectedDevice.IsFalcon);
								break;
							}
						}
						catch (Exception ex2)
						{
							UnityEngine.Debug.Log(ex2 + "Error in device connection loop.");
						}
					}
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.Log(ex + "An error occurred during device connection.");
					UnityMainThreadDispatcher.Instance().Enqueue(delegate
					{
						CalibrationMediator.TriggerOnMessage(UserMessaging.FailedToConnect);
					});
				}
				finally
				{
					connectDeviceEvent.Set();
				}
			}
		}

		/// <summary>
		/// Performs no network work. It only reports success or failure from the state that
		/// SetDeviceCommand left behind.
		/// </summary>
		public void ConnectToDeviceCommand()
		{
			if (!string.IsNullOrEmpty(CurrentDeviceSerial) && selectedDevice != null)
			{
				UnityMainThreadDispatcher.Instance().Enqueue(delegate
				{
					CalibrationMediator.TriggerOnDeviceConnect();
				});
			}
			else
			{
				UnityMainThreadDispatcher.Instance().Enqueue(delegate
				{
					CalibrationMediator.TriggerOnFailedDeviceConnect();
				});
			}
		}

		/// <summary>
		/// Takes startCalEvent and keeps it held when the start message is sent: releaseEvent
		/// becomes true only in the catch block. If the gate is already taken, the method returns
		/// with releaseEvent false and leaves the gate untouched.
		/// </summary>
		public async void StartCalibrationCommand()
		{
			var releaseEvent = false;
			try
			{
				if (!startCalEvent.WaitOne(0))
				{
					return;
				}
				GCHawk device = selectedDevice;

				// SetDeviceInfoToWandFile is async void and is not awaited. Its connection check
				// and subscription disposal run before it returns here, but the version query and
				// field filling may finish after the start message is sent.
				SetDeviceInfoToWandFile(device);

				// Disables Nagle batching so small command messages go out immediately. If
				// selectedDevice is null, this line throws a NullReferenceException, and the catch
				// block reports FailedToConnect and releases the gate.
				device.Tcp.Client.Client.NoDelay = true;

				// TcpReceiveHandler therefore runs off the Unity main thread, which is why every
				// UI call it makes goes through the dispatcher.
				this.tcpSubscription = device.Tcp.NetworkMessageObservable
					.SubscribeOn(NewThreadScheduler.Default) // run in background to avoid hitching UI
					.Subscribe(TcpReceiveHandler);

				// Message 559 has an empty payload. After it, TcpReceiveHandler expects ID 60
				// sample messages and an ID 61 finish message.
				await device.Tcp.SendAsync(new Message(559, new byte[0]));
				LogProcessor.Log("CalibrationSystem", "Start wand capture command sent to device!", true);
			}
			catch (Exception ex)
			{
				LogProcessor.Log("CalibrationSystem", "An error occured during start wand capture command: " + ex.Message, true);
				UnityMainThreadDispatcher.Instance().Enqueue(delegate
				{
					CalibrationMediator.TriggerOnMessage(UserMessaging.FailedToConnect);
				});
				releaseEvent = true;
			}
			finally
			{
				if(releaseEvent)
				{
					startCalEvent.Set();
				}
			}
		}

		public void SetDeviceInfoToWandFileCommand()
		{
			GCHawk device = selectedDevice;
			SetDeviceInfoToWandFile(device);
		}

		/// <summary>
		/// Builds zone models only when a device is selected; otherwise the earlier models (or
		/// null) remain. The Falcon flag picks which camera constants the inboard models use.
		/// </summary>
		public void InitializeZoneDataModels()
		{
			if (selectedDevice != null)
			{
				bool isFalcon = selectedDevice.IsFalcon;
				OutboardZoneDataModel = new OutboardZoneDataModel(isFalcon);
				if (isFalcon)
				{
					InboardZoneDataModelLeft = new InboardZoneDataModel(CameraToWorldProcessor.Falcon.LeftInboard, isFalcon);
					InboardZoneDataModelRight = new InboardZoneDataModel(CameraToWorldProcessor.Falcon.RightInboard, isFalcon);
				}
				else
				{
					InboardZoneDataModelLeft = new InboardZoneDataModel(CameraToWorldProcessor.Hawk.LeftInboard, isFalcon);
					InboardZoneDataModelRight = new InboardZoneDataModel(CameraToWorldProcessor.Hawk.RightInboard, isFalcon);
				}
			}
		}

		/// <summary>
		/// Checks the connection first. If the device is missing or disconnected, it posts
		/// FailedToConnect, asks the controller to reconnect using CurrentDeviceSerial, and leaves
		/// the file unchanged. Otherwise it queries version data and overwrites Notes, DeviceInfo,
		/// OriginToClosestPoint and WandPointSeparations on the shared file.
		/// </summary>
		public async void SetDeviceInfoToWandFile(GCHawk device)
		{
			if (!CheckDeviceConnection(device))
			{
				UnityMainThreadDispatcher.Instance().Enqueue(delegate
				{
					CalibrationMediator.TriggerOnMessage(UserMessaging.FailedToConnect);
				});
				locator.GetCalibrationController().HandleReconnectToDevice(CurrentDeviceSerial);
				LogProcessor.Log("CalibrationSystem", $"Failed to set WandSampleFile.DeviceInfo: {device} not connected", false);
				return;
			}

			this.tcpSubscription?.Dispose();

			GchVersionData versionData = await device.Tcp.GetVersionData();
			WandSampleFile file = CalibrationDataModel.GetWandSampleFile;
			// Produces a string of the form
			// "AppName=<product>,AppVer=<version>,UserName=<account>". WindowsIdentity makes this
			// line Windows-only.
			file.Notes = "AppName=" + applicationProductName + ",AppVer=" + applicationVersion + ",UserName=" + WindowsIdentity.GetCurrent().Name;
			file.DeviceInfo = new WandSampleFileDeviceInfo
			{
				ModelNumber = device.DeviceInfo.ModelNumber,
				SerialNumber = device.DeviceInfo.SerialNumber,
				HWVersion = device.DeviceInfo.HWVersion,
				FirmwareVersion = versionData.TivaVersion,
				DspVersion = versionData.DspVersion,
				FpgaVersion = versionData.FpgaVersion
			};
			// These fixed geometry values are written unchanged into every file, replacing
			// whatever a loaded file held.
			file.OriginToClosestPoint = new Vector3D(-28.175, 28.2702, 0.0);
			file.WandPointSeparations = new List<double>
			{
				0.0,
				99.9998,
				350.012,
				599.9988,
				850.011
			};

			LogProcessor.Log("CalibrationSystem", $"Setting WandSampleFile.DeviceInfo: {device}", false);

		}

		/// <summary>
		/// Sends message 560 with an empty payload. It does not touch startCalEvent or the TCP
		/// subscription. HandleAppQuit also calls it, on a thread-pool thread.
		/// </summary>
		public async void StopCalibrationCommand()
		{
			try
			{
				if (!CheckDeviceConnection(selectedDevice))
				{
					UnityMainThreadDispatcher.Instance().Enqueue(delegate
					{
						CalibrationMediator.TriggerOnMessage(UserMessaging.FailedToConnect);
					});
					locator.GetCalibrationController().HandleReconnectToDevice(CurrentDeviceSerial);
				}
				else
				{
					await selectedDevice.Tcp.SendAsync(new Message(560, new byte[0]));
					LogProcessor.Log("Stop calibration command sent to device!", false);
				}
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.Log("An error occured while sending stop calibration command: " + ex.Message);
				UnityMainThreadDispatcher.Instance().Enqueue(delegate
				{
					CalibrationMediator.TriggerOnMessage(UserMessaging.FailedToConnect);
				});
			}
		}

		/// <summary>
		/// Captures the zero-azimuth (center line) reference. It sends request 561 with a 4-byte
		/// selector of 0, waits for reply 4657 with a 10000 timeout argument, parses the reply as a
		/// floor-wand set and checks its direction against the vertical axis within 15 degrees.
		/// </summary>
		public async void ProcZeroAziWandCommand()
		{
			bool tookEvent = false;

			try
			{
				WandSampleFile wandSampleFile = CalibrationDataModel.GetWandSampleFile;
				if (!CheckDeviceConnection(selectedDevice))
				{
					UnityMainThreadDispatcher.Instance().Enqueue(delegate
					{
						CalibrationMediator.TriggerOnMessage(UserMessaging.FailedToConnect);
					});
					locator.GetCalibrationController().HandleReconnectToDevice(CurrentDeviceSerial);
				}
				else
				{
					// BitConverter writes the uint in machine byte order. ConfigureAwait(false)
					// lets the rest of the method run on a pool thread, hence the dispatcher calls
					// below.
					NetworkMessage networkMessage = await selectedDevice.Tcp.SendReceiveAsync(new Message(561, BitConverter.GetBytes(0u)), 4657, 10000.0).ConfigureAwait(continueOnCapturedContext: false);
					WandSampleProcessor.WandSampleResult zeroAzimuthResult;
					using (MemoryStream input = new MemoryStream(networkMessage.Message.Payload))
					{
						using BinaryReader reader = new BinaryReader(input);
						// The parsed set is stored before the result code is checked, so a failed
						// capture still replaces the previous center-line set.
						wandSampleFile.ZeroAzimuthSampleSet = WandSampleProcessor.ProcessFloorWand(reader, out zeroAzimuthResult);
					}
					if (zeroAzimuthResult == WandSampleProcessor.WandSampleResult.Success)
					{
						LogProcessor.Log("CalibrationSystem", "Capturing zero azimuth wand succeeded!", true);

						LogProcessor.Log(LogProcessor.LogEventLevel.Debug, "CalibrationSystem", $"Azimuth Sample Set: sample count = { wandSampleFile.ZeroAzimuthSampleSet.Samples.Count}", false);

						string pointString = GetSamplePointString(wandSampleFile.ZeroAzimuthSampleSet);
						LogProcessor.Log(LogProcessor.LogEventLevel.Detail, "CalibrationSystem", $"Whole Set: " + pointString, false);

						// On success, two separate actions are enqueued: the success message
						// first, then the center-line event.
						if (LineInAcceptableRange(wandSampleFile.ZeroAzimuthSampleSet, true, SetCenterLineDegreeLimit))
						{
							UnityMainThreadDispatcher.Instance().Enqueue(delegate
							{
								CalibrationMediator.TriggerOnMessage(UserMessaging.CenterLineSuccess);
							});
							UnityMainThreadDispatcher.Instance().Enqueue(delegate
							{
								CalibrationMediator.TriggerOnCenterLineSet();
							});
						}
						else
						{
							UnityMainThreadDispatcher.Instance().Enqueue(delegate
							{
								CalibrationMediator.TriggerOnMessage(UserMessaging.CenterLineTiltWarning);
							});
						}
					}
					else
					{
						LogProcessor.Log("CalibrationSystem", $"An error occured during zero azimuth wand capture! Code: {zeroAzimuthResult} ({(uint)zeroAzimuthResult})", true);
						UnityMainThreadDispatcher.Instance().Enqueue(delegate
						{
							CalibrationMediator.TriggerOnMessage(UserMessaging.BasicWandCaptureFailed);
						});
					}
				}
			}
			catch (Exception ex)
			{
				LogProcessor.Log("CalibrationSystem", "An error occured during Zero Azimuth command: " + ex.Message, true);
			}
			finally
			{
				if(tookEvent)
				{
					startCalEvent.Set();
				}
			}
		}

		/// <summary>
		/// Same flow as the zero-azimuth capture, but with selector 1. The direction is checked
		/// against the horizontal axis within 10 degrees. Because it takes startCalEvent, it
		/// returns silently while a capture started by StartCalibrationCommand still holds the
		/// gate.
		/// </summary>
		public async void ProcOrthoWandCommand()
		{
			bool tookEvent = false;
			try
			{
				if (startCalEvent.WaitOne(0))
				{
					tookEvent = true;
				}
				else
				{
					return;
				}
				WandSampleFile wandSampleFile = CalibrationDataModel.GetWandSampleFile;
				if (!CheckDeviceConnection(selectedDevice))
				{
					UnityMainThreadDispatcher.Instance().Enqueue(delegate
					{
						CalibrationMediator.TriggerOnMessage(UserMessaging.FailedToConnect);
					});
					locator.GetCalibrationController().HandleReconnectToDevice(CurrentDeviceSerial);
				}
				else
				{
					NetworkMessage networkMessage = await selectedDevice.Tcp.SendReceiveAsync(new Message(561, BitConverter.GetBytes(1u)), 4657, 10000.0).ConfigureAwait(continueOnCapturedContext: false);
					// This initial value is always overwritten by the out parameter below.
					WandSampleProcessor.WandSampleResult orthogonalResult = WandSampleProcessor.WandSampleResult.Success;
					using(MemoryStream input = new MemoryStream(networkMessage.Message.Payload))
					{
						using BinaryReader reader = new BinaryReader(input);
						wandSampleFile.OrthogonalSampleSet = WandSampleProcessor.ProcessFloorWand(reader, out orthogonalResult);
					}
					if (orthogonalResult == WandSampleProcessor.WandSampleResult.Success)
					{
						LogProcessor.Log("CalibrationSystem", "Capturing ortho plane wand succeeded!", true);

						LogProcessor.Log(LogProcessor.LogEventLevel.Debug, "CalibrationSystem", $"Ground Plan Sample Set: sample count = {wandSampleFile.OrthogonalSampleSet.Samples.Count}", false);

						string pointString = GetSamplePointString(wandSampleFile.OrthogonalSampleSet);
						LogProcessor.Log(LogProcessor.LogEventLevel.Detail, "CalibrationSystem", $"Whole Set: " + pointString, false);

						if (LineInAcceptableRange(wandSampleFile.OrthogonalSampleSet, false, SetGroundPlaneDegreeLimit))
						{
							UnityMainThreadDispatcher.Instance().Enqueue(delegate
							{
								CalibrationMediator.TriggerOnMessage(UserMessaging.GroundPlaneSuccess);
							});
							UnityMainThreadDispatcher.Instance().Enqueue(delegate
							{
								CalibrationMediator.OnGroundPlaneSet.Invoke();
							});
						}
						else
						{
							// An out-of-range ground plane posts the same tilt warning message as
							// the center line.
							UnityMainThreadDispatcher.Instance().Enqueue(delegate
							{
								CalibrationMediator.TriggerOnMessage(UserMessaging.CenterLineTiltWarning);
							});
						}
					}
					else
					{
						LogProcessor.Log("CalibrationSystem", $"An error occured during orthogonal wand capture! Code: {orthogonalResult} ({(uint)orthogonalResult})", true);
						UnityMainThreadDispatcher.Instance().Enqueue(delegate
						{
							CalibrationMediator.TriggerOnMessage(UserMessaging.OrthogonalWandCaptureFailed);
						});
					}
				}
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.Log("An error occured during Orthogonal command: " + ex.Message);
			}
			finally
			{
				if(tookEvent)
				{
					startCalEvent.Set();
				}
			}
		}
		/// <summary>
		/// Dispatches on message ID: 60 carries one wand sample set, 61 marks the end of the
		/// capture, and any other ID is ignored. Exceptions are logged here instead of propagating
		/// back into the Rx subscription.
		/// </summary>
		public void TcpReceiveHandler(NetworkMessage message)
		{
			try
			{
				if (message.Message.ID == 60)
				{
					HandleWandSampleDataMessage(message.Message.Payload);
				}
				else if (message.Message.ID == 61)
				{
					HandleCalibrationFinishedMessage(message.Message.Payload);
				}
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.Log(ex.Message);
			}
		}

		/// <summary>
		/// Parses one sample set, makes it the current set, appends it to the file and then
		/// classifies it by the cameras present. Camera IDs map as follows: 0 left outboard, 1
		/// right inboard, 2 right outboard, 3 left inboard; other IDs are ignored. For example, a
		/// set seen by cameras 0 and 3 matches only the first pair rule, so isOutboundSample
		/// becomes true and outboardSampleCount rises by one. A set seen by all four cameras
		/// matches all three rules.
		/// </summary>
		private void HandleWandSampleDataMessage(Byte[] payload)
		{
			bool contains_left_outboard = false;
			bool contains_right_outboard = false;
			bool contains_left_inboard = false;
			bool contains_right_inboard = false;
			bool anyInboardSample = false;
			bool isInboundSample = false;
			bool isOutboundSample = false;

			WandSampleSet currentSampleSet = new WandSampleSet();
			using (MemoryStream input = new MemoryStream(payload))
			{
				using BinaryReader reader = new BinaryReader(input);
				currentSampleSet = WandSampleProcessor.ProcessWandSampleSet(reader);
			}
			// The current set is replaced even when no camera pair qualifies, so the UI preview
			// always shows the latest message.
			CalibrationDataModel.SetCurrentWandSampleSet(currentSampleSet);
			UnityMainThreadDispatcher.Instance().Enqueue(delegate
			{
				CalibrationMediator.TriggerOnNetworkWandSampleMessage();
			});

			// Every parsed set is appended to the file, whatever its camera coverage.
			AddCurrentSampleToWandSampleCollection(currentSampleSet);

			foreach (WandSample wandSample in currentSampleSet.Samples)
			{
				switch (wandSample.CameraID)
				{
					case 0:
						contains_left_outboard = true;
						break;
					case 1:
						contains_right_inboard = true;
						break;
					case 2:
						contains_right_outboard = true;
						break;
					case 3:
						contains_left_inboard = true;
						break;
				}
			}

			// Left outboard plus left inboard (cameras 0 and 3).
			if (contains_left_outboard && contains_left_inboard)
			{
				anyInboardSample = true;
				isOutboundSample = true;
				outboardSampleCount++;
			}

			// Left inboard plus right inboard (cameras 3 and 1).
			if (contains_left_inboard && contains_right_inboard)
			{
				anyInboardSample = true;
				isInboundSample = true;
				leftInboardSampleCount++;
			}

			// Left outboard plus right outboard (cameras 0 and 2).
			if (contains_left_outboard && contains_right_outboard)
			{
				anyInboardSample = true;
				isInboundSample = true;
				rightInboardSampleCount++;
			}

			// Set by any of the three pair rules, including the outboard one. A set seen by only
			// one camera raises no calibration-point event, but it was still appended above.
			if (anyInboardSample)
			{
				UnityMainThreadDispatcher.Instance().Enqueue(delegate
				{
					CalibrationMediator.TriggerOnNetworkCalibrationPointSampleMessage(isInboundSample, isOutboundSample);
				});
				WandSampleFile wandSampleFile = CalibrationDataModel.GetWandSampleFile;
				LogProcessor.Log("CalibrationSystem", $"Sample Sets count = {wandSampleFile.SampleSets.Count}, leftInboard {leftInboardSampleCount}, rightInboard {rightInboardSampleCount}", false);
			}
		}

		/// <summary>
		/// Releasing startCalEvent here is what allows ortho capture and FinishCalibrationCommand
		/// to run after StartCalibrationCommand. If the payload is shorter than four bytes,
		/// ToUInt32 throws and TcpReceiveHandler catches it before Set runs, so the gate stays
		/// held.
		/// </summary>
		private void HandleCalibrationFinishedMessage(Byte[] payload)
		{
			uint value = BitConverter.ToUInt32(payload, 0);
			LogProcessor.Log("CalibrationSystem", "Wand dance finished!", true);
			startCalEvent.Set();
		}

		/// <summary>
		/// Builds the path by plain concatenation. For example, serial "ABC" gives
		/// &lt;persistentDataPath&gt;/WandSamplesABC.json, and an empty serial gives
		/// WandSamples.json. A missing file yields a new empty WandSampleFile instead of an error.
		/// </summary>
		private WandSampleFile LoadPreviousWandSampleFile(string serialNumber)
		{
			string path = (UnityEngine.Application.persistentDataPath + "/WandSamples" + serialNumber + ".json");
			var fileInLocation = File.Exists(path);
			WandSampleFile file = null;
			if (fileInLocation)
			{
				using (var streamReader = new StreamReader(path))
				{
					file = WandSampleFile.Open(streamReader.BaseStream);
				}
			}
			else
			{
				file = new WandSampleFile();
			}

			LogProcessor.Log("CalibrationSystem", $"path = {path} ; file = {file} ; file in location = {fileInLocation}", false);

			return file;
		}

		/// <summary>
		/// Returns false for null without posting anything, and true for a connected device. For a
		/// disconnected device it posts FailedToConnect, blocks on ResetDevice(500) through
		/// .Result, refreshes the device manager and returns false. Callers also post
		/// FailedToConnect, so a disconnected device produces two messages. A faulted reset
		/// surfaces to the caller as an AggregateException.
		/// </summary>
		private bool CheckDeviceConnection(GCHawk device)
		{
			if (device == null)
			{
				return false;
			}
			if (device.Tcp.IsConnected)
			{
				return true;
			}
			UnityMainThreadDispatcher.Instance().Enqueue(delegate
			{
				CalibrationMediator.TriggerOnMessage(UserMessaging.FailedToConnect);
			});

			var resetResult = device.Tcp.ResetDevice(500).Result;
			deviceManager.Refresh();

			return false;
		}

		/// <summary>
		/// Clears the selection and disconnects each cached device. An exception stops the loop at
		/// that device. The devices list itself is left as is.
		/// </summary>
		public void ResetDeviceManager()
		{
			try
			{
				selectedDevice = null;
				for (int i = 0; i < devices.Count; i++)
				{
					devices[i].Tcp.Disconnect();
				}
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.Log(ex);
			}
		}

		/// <summary>
		/// Subscribed in the constructor. It runs the stop command on a thread-pool thread, then
		/// disconnects the cached devices.
		/// </summary>
		public async void HandleAppQuit()
		{
			await Task.Run(() => StopCalibrationCommand());
			ResetDeviceManager();
		}

		/// <summary>
		/// Takes the gate. If the gate is busy, it reports a failed completion with all-null
		/// details. Otherwise it sends the wand file to the calibration service and requires a
		/// "Completed" status. It then decodes the base64 calibration and sends it to the device,
		/// resets non-Falcon devices and finally fetches the installed height. Any exception
		/// reports a failed completion carrying whatever calResult and send error were gathered up
		/// to that point.
		/// </summary>
		public async void FinishCalibrationCommand()
		{
			bool tookEvent = false;

			string sendCalibrationFileError = null;
			CydeRel.Services.CalibrationResult calResult = null;
			double? deviceHeightMM = null;
			try
			{
				if (startCalEvent.WaitOne(0))
				{
					tookEvent = true;
				}
				else
				{
					UnityMainThreadDispatcher.Instance().Enqueue(delegate
					{
						CalibrationMediator.TriggerOnCalibrationCompleted(false, calResult, deviceHeightMM, sendCalibrationFileError);
					});
					UnityEngine.Debug.Log("Calibration Failed");
					return;
				}
				WandSampleFile file = CalibrationDataModel.GetWandSampleFile;
				if (!CheckDeviceConnection(selectedDevice))
				{
					UnityMainThreadDispatcher.Instance().Enqueue(delegate
					{
						CalibrationMediator.TriggerOnMessage(UserMessaging.FailedToConnect);
					});
					locator.GetCalibrationController().HandleReconnectToDevice(CurrentDeviceSerial);
				}
				else
				{

					// The service is built per call with a default configuration object, so
					// nothing is shared between calibration runs.
					var service = new HawkService(new HttpServiceConfiguration());
					CalibrationInfo info = new CalibrationInfo()
					{
						CalibrationWand = file,
						Token = CalibrationToken
					};
					// ConfigureAwait(false) means everything after this line runs on a pool
					// thread, which is why later UI work is enqueued.
					CalibrationRequestResult calibrationRequestResult = await service.StartCalibration(info).ConfigureAwait(false);
					calResult = calibrationRequestResult.CalibrationResult;
					LogProcessor.Log("CalibrationSystem", "CalibrationResult = " + calResult?.Status, false);
					LogProcessor.Log(LogProcessor.LogEventLevel.Debug, "CalibrationSystem", calResult?.File ?? "", false);

					// A null result makes Status null, which never equals "Completed", so a
					// missing result throws with an empty status in the message.
					if (!string.Equals(calResult?.Status, CompletedStatus, StringComparison.CurrentCultureIgnoreCase))
					{
						throw new Exception("Calibration Status was not 'Completed' => '" + calResult?.Status + "'");
					}
					// Malformed base64 throws a FormatException, which the catch block turns into
					// a failed completion.
					byte[] array = Convert.FromBase64String(calResult?.File);

					string msg = await selectedDevice.Tcp.SendCalibrationFile(array, selectedDevice.IsFalcon).ConfigureAwait(false);
					// Stored before the check, so the failure path passes the device's error text
					// to TriggerOnCalibrationCompleted.
					sendCalibrationFileError = msg;

					if (!string.IsNullOrWhiteSpace(sendCalibrationFileError))
					{
						throw new Exception("Calibration completed, but failed to send to device!  Details: " + sendCalibrationFileError);
					}

					// Reset device
					if(!selectedDevice.IsFalcon)
					{
						// A failed reset is only logged. The calibration file has already been
						// accepted, so the run continues to the height step.
						try
						{
							await selectedDevice.Tcp.ResetDevice().ConfigureAwait(false);
						}
						catch
						{
							LogProcessor.Log("CalibrationSystem", "Exception in successful calibration, but failed to reset device", false);
						}

						LogProcessor.Log("CalibrationSystem", "Calibration sent to device, restarting...", false);
					}
					
					//fetch and process the height
					deviceHeightMM = await this.HandleHeightResponse(service, selectedDevice, calResult);

				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("calibration failed with this exception: " + e.Message);
				UnityMainThreadDispatcher.Instance().Enqueue(delegate
				{
					CalibrationMediator.TriggerOnCalibrationCompleted(false, calResult, deviceHeightMM, sendCalibrationFileError);
				});
				LogProcessor.Log("CalibrationSystem", "Exception Caught: Failed to calibrate: ex.Message = '" + e.Message + "'", false);
				UnityMainThreadDispatcher.Instance().Enqueue(delegate
				{
					locator.GetCalibrationController().SetCalibrationHeightResult("Exception Caught: Failed to calibrate: ex.Message = '" + e.Message + "'");
				});
			}
			finally
			{
				if(tookEvent)
				{
					startCalEvent.Set();
				}
			}
		}

		/// <summary>
		/// Asks the service for the latest successful height for this model and serial. On an error
		/// string, it only sets the height text and returns null, posting no completion trigger.
		/// Otherwise it posts a warning popup when out of range, the friendly height text and a
		/// successful completion, in that order. For example, 2500 mm is below 2743.2, so the popup
		/// appears, yet completion is still reported as true.
		/// </summary>
		private async Task<double?> HandleHeightResponse(HawkService service, GCHawk device, CydeRel.Services.CalibrationResult calResult)
		{
			double? deviceHeightMM = null;
			CalibrationHeightResult heightResponse = await service.GetMostRecentSuccessfulCalibrationHeight(device.DeviceInfo.ModelNumber, device.DeviceInfo.SerialNumber);
			if (!string.IsNullOrWhiteSpace(heightResponse.Error))
			{
				LogProcessor.Log("CalibrationSystem", "Failed to get device height from server.  Error: '" + heightResponse.Error + "'", false);
				UnityMainThreadDispatcher.Instance().Enqueue(delegate
				{
					locator.GetCalibrationController().SetCalibrationHeightResult("Failed to get device height from server.  Error: '" + heightResponse.Error + "'");
				});
			}
			else
			{
				deviceHeightMM = heightResponse.HeightMM;
				if ((deviceHeightMM < MinDeviceHeightMM || deviceHeightMM > MaxDeviceHeightMM))
				{
					UnityMainThreadDispatcher.Instance().Enqueue(delegate
					{
						locator.GetCalibrationController().DisplayHeightWarningPopup();
					});
				}

				UnityMainThreadDispatcher.Instance().Enqueue(delegate
				{
					locator.GetCalibrationController().SetCalibrationHeightResult("The device is installed at " + heightResponse.HeightFriendly + ".");
				});

				UnityMainThreadDispatcher.Instance().Enqueue(delegate {
					CalibrationMediator.TriggerOnCalibrationCompleted(true, calResult, deviceHeightMM, null);
				});
			}
			return deviceHeightMM;

			
		}

		/// <summary>
		/// Looks for the first missing folder named
		/// &lt;CalibrationFolderName&gt;&lt;date&gt;_&lt;n&gt;, counting n up from 1, then steps
		/// back one and writes into that folder. For example, if _1 and _2 exist and _3 does not,
		/// the JSON goes into _2. No directory is created; FileMode.Create only creates or
		/// truncates the file. Any exception is logged.
		/// </summary>
		public void SaveCalibrationFile()
		{
			try
			{
				string folderName = UniversalConstantMembers.CalibrationFolderName;
				// DateTime.Now formatted with the shared pattern, so the folder groups files by
				// whatever period that pattern encodes.
				string iterationNumber = DateTime.Now.ToString(UniversalConstantMembers.CalibrationFileDateFormat);
				int folderCount = 1;
				string serial = "";
				WandSampleFile file = CalibrationDataModel.GetWandSampleFile;
				if (selectedDevice != null)
				{
					serial = selectedDevice.DeviceInfo.SerialNumber;
				}
				while (true)
				{
					string folderPath = string.Format("{0}{1}_{2}", folderName, iterationNumber, folderCount);
					if (!Directory.Exists(Path.Combine(UnityEngine.Application.persistentDataPath, folderPath)))
					{
						folderCount--;
						folderPath = string.Format("{0}{1}_{2}", folderName, iterationNumber, folderCount);
						string directoryPath = Path.Combine(UnityEngine.Application.persistentDataPath, folderPath);
						string fileName = "WandSamples" + serial + ".json";
						string filePath = Path.Combine(directoryPath, fileName);
						string contents = JsonConvert.SerializeObject(file);
						using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
						{
							using (StreamWriter streamWriter = new StreamWriter(fileStream))
							{
								streamWriter.Write(contents);
							}
						}
						LogProcessor.Log("CalibrationFacade", "Config file created => " + filePath, false);
						break;
					}
					folderCount++;
				}
			}
			catch (Exception ex)
			{
				LogProcessor.Log("CalibrationFacade", "Failed create config file: " + ex.Message, false);
			}
		}

		/// <summary>
		/// Targets the same path that LoadPreviousWandSampleFile reads. A missing file throws
		/// FileNotFoundException, which the catch block logs, so the log line after the delete runs
		/// only when a file was removed.
		/// </summary>
		public void DeleteCurrentCalibrationFile()
		{
			try
			{
				string serial = "";
				WandSampleFile file = CalibrationDataModel.GetWandSampleFile;
				if (selectedDevice != null)
				{
					serial = selectedDevice.DeviceInfo.SerialNumber;
				}
				string path = (UnityEngine.Application.persistentDataPath + "/WandSamples" + serial + ".json");
				if (File.Exists(path))
				{
					File.Delete(path);
				}
				else
				{
					throw new FileNotFoundException(path + " does not exist; could not delete");
				}
				LogProcessor.Log("CalibrationSystem", "DELETING serial = " + serial, false);
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.Log("Failed to save samples file: " + ex.Message);
			}
		}

		/// <summary>
		/// Replaces the model's file with the one on disk for the selected serial, or with a new
		/// empty file. Unlike most notifications here, the mediator is called directly rather than
		/// through the dispatcher, so it runs on the caller's thread.
		/// </summary>
		public void LoadCalibrationFile()
		{
			string serial = "";
			WandSampleFile file = CalibrationDataModel.GetWandSampleFile;
			if (selectedDevice != null)
			{
				serial = selectedDevice.DeviceInfo.SerialNumber;
			}

			CalibrationDataModel.SetWandSampleFile(
				LoadPreviousWandSampleFile(serial)
			);

			file = CalibrationDataModel.GetWandSampleFile;
			LogProcessor.Log("CalibrationSystem", $"serial = {serial} ; sample = {file} ; Sample Sets Count = {file.SampleSets.Count}", false);

			CalibrationMediator.TriggerOnLoadWandSampleFile();
		}

		/// <summary>
		/// Saves the current file before replacing it, so the collected samples are written out
		/// first. CurrentDeviceSerial is not cleared, so a later SetDeviceCommand with the same
		/// serial returns at once and leaves selectedDevice null.
		/// </summary>
		public void ResetCalibrationProcess()
		{
			SaveCalibrationFile();
			CalibrationDataModel.SetWandSampleFile(new WandSampleFile());
			selectedDevice = null;
			CalibrationMediator.TriggerOnReset();
		}

		/// <summary>
		/// Refreshes twice with a pause after each, then always returns true.
		/// </summary>
		private async Task<bool> CheckDeviceList()
		{
			deviceManager.Refresh();
			await Task.Delay(CheckDeviceListDelayMsec);
			deviceManager.Refresh();
			await Task.Delay(CheckDeviceListDelayMsec);
			return true;
		}

		/// <summary>
		/// A null set is skipped, so a failed parse never adds a null entry to SampleSets.
		/// </summary>
		private void AddCurrentSampleToWandSampleCollection(WandSampleSet currentSampleSet)
		{
			if (currentSampleSet != null)
			{
				this.CalibrationDataModel.GetWandSampleFile.SampleSets.Add(currentSampleSet);
			}
		}

		/// <summary>
		/// Accepts only a set of exactly two samples, each with at least four points. It averages
		/// point 0 and point 3 of the two samples using X and Y only, and measures the
		/// tip-to-handle direction against up (azimuth) or right. For example, tip (0,0) and handle
		/// (0,100) give direction (0,1), an angle of 0 and a pass. Handle (100,10) against right
		/// gives about 5.7 degrees, which passes the 10-degree limit. Too few points throw, and the
		/// callers' catch blocks handle that.
		/// </summary>
		private bool LineInAcceptableRange(WandSampleSet set, bool azimuth, float degreesWithin)
		{
			if (set == null)
				return false;
			if (set.Samples == null)
				return false;
			if (set.Samples.Count != 2)
				return false;

			Vector2 tipSum = new Vector2();
			Vector2 handleSum = new Vector2();

			WandSample sampleOne = set.Samples.ElementAt(0);
			WandSample sampleTwo = set.Samples.ElementAt(1);

			// tip indices are 0, 1, 2
			tipSum.x += (float)sampleOne.Points[0].X;
			tipSum.y += (float)sampleOne.Points[0].Y;
			tipSum.x += (float)sampleTwo.Points[0].X;
			tipSum.y += (float)sampleTwo.Points[0].Y;

			// Dividing the sum by two gives the midpoint of the two captures, which reduces the
			// effect of a jitter in a single sample.
			tipSum /= 2f;

			// handle indices are 3, 4
			handleSum.x += (float)sampleOne.Points[3].X;
			handleSum.y += (float)sampleOne.Points[3].Y;
			handleSum.x += (float)sampleTwo.Points[3].X;
			handleSum.y += (float)sampleTwo.Points[3].Y;


			handleSum /= 2f;

			Vector2 h_t_Vector = (handleSum - tipSum).normalized;
			Vector2 axisRelativeTo = azimuth ? Vector2.up : Vector2.right;

			// The sign depends on the turn direction, but the absolute value below makes clockwise
			// and counter-clockwise tilt equal.
			float angle = Vector2.SignedAngle(h_t_Vector, axisRelativeTo);

			LogProcessor.Log("CalibrationSystem", $"angle = {angle}, azimuth = {azimuth};; HANDLE VECTOR: {handleSum}, TIP VECTOR: {tipSum}", false);


			return Mathf.Abs(angle) < degreesWithin;
		}

		/// <summary>
		/// Builds one log line from every point of every sample. innerIndex is not reset per
		/// sample, so with two five-point samples the points are numbered point0 to point4, then
		/// point5 to point9.
		/// </summary>
		private string GetSamplePointString(WandSampleSet set)
		{
			string val = "";

			int outerIndex = 0;
			int innerIndex = 0;
			foreach(WandSample sample in set.Samples)
			{
				val += $" Sample {outerIndex++}: (((";
				foreach(ImagePoint point in sample.Points)
				{
					val += $" point{innerIndex++} ({point.X}, {point.Y})";
				}
				val += ")))  ";
			}

			return val;
		}
	}
}
