using PRIBEVIO.Messaging;
using KeyExchangeAndAesWrapper;
using Localization;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace PRIBEVIO // the renamed namespace of this assembly
{
	public class LicenseAPI
	{
		#region Unmanaged interface

		private const string NativeLibraryName = "RenneTox64.dll";				// The name of the native library containing the protected device API
		internal int CallCount;
		private const int OfflineKey = 34;
		private string deviceid;
		private string m_ExceptionMessage;
		private string clientPubkeyHex;
		private byte[] serverPubkeyByte;
		private byte[] sharedsecret;
		private string licenseToken;
		private string productkey;

		private const string ActivationServer_beginning = "<activationServer>";
		private const string ActivationServer_ending = "</activationServer>";
		private const string SDKServer_beginning = "<sdkServer>";
		private const string SDKServer_ending = "</sdkServer>";
		private const string HTTPS_beginning = "<useHTTPS>";
		private const string HTTPS_beginning1 = "</useHTTPS>";
		private const string HTTPS_ending = "true";
		private const string LogAlways_beginning = "<logAlways>";
		private const string LogAlways_ending = "</logAlways>";
		private const string LogAlways_False = "false";

		[DllImport(NativeLibraryName, EntryPoint = "ActivateLicense", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void ActivateLicense2(IntPtr username, ref uint usernameLength, IntPtr password, ref uint passwordLength, IntPtr application, ref uint applicationLength, IntPtr version, ref uint versionLength, IntPtr license, ref uint licenseLength, IntPtr response, ref uint responseLength, IntPtr activationData, uint activationDataLength);

		[DllImport(NativeLibraryName, EntryPoint = "ValidateLicense", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void ValidateLicense2(IntPtr application, ref uint applicationLength, IntPtr license, ref uint licenseLength, IntPtr response, ref uint responseLength, IntPtr activationData, uint activationDataLength);

		[DllImport(NativeLibraryName, EntryPoint = "EncryptGCQ", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void EncryptGCQ2(IntPtr data, ref uint dataLength, out IntPtr output, ref uint outputLength);

		[DllImport(NativeLibraryName, EntryPoint = "DecryptGCQ", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void DecryptGCQ2(IntPtr data, ref uint dataLength, IntPtr output, ref uint outputLength);

		[DllImport(NativeLibraryName, EntryPoint = "ValidateSDK", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void ValidateSDK2(IntPtr appKey, ref uint appKeyLength, out IntPtr response, ref uint responseLength);

		[DllImport(NativeLibraryName, EntryPoint = "ValidateDevice", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void ValidateDevice2(IntPtr signature, ref uint signatureLength, IntPtr appKey, ref uint appKeyLength, IntPtr productName, ref uint productNameLength, out IntPtr response, ref uint responseLength);

		[DllImport(NativeLibraryName, EntryPoint = "IsOfflineAppKey", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern bool IsOfflineAppKey(IntPtr appKey, ref uint appKeyLength);

		[DllImport(NativeLibraryName, EntryPoint = "SendPuttBallLaunch", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SendPuttBallLaunch(IntPtr data, IntPtr deviceName, uint deviceNameLength, IntPtr serial, uint serialLength, IntPtr hardware, uint hardwareLength, uint firmwareVersion, uint firmwareBuild);

		[DllImport(NativeLibraryName, EntryPoint = "SendPuttBallData", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SendPuttBallData(IntPtr data, IntPtr deviceName, uint deviceNameLength, IntPtr serial, uint serialLength, IntPtr hardware, uint hardwareLength, uint firmwareVersion, uint firmwareBuild);

		[DllImport(NativeLibraryName, EntryPoint = "SendPuttDownswingData", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SendPuttDownswingData(IntPtr data, IntPtr deviceName, uint deviceNameLength, IntPtr serial, uint serialLength, IntPtr hardware, uint hardwareLength, uint firmwareVersion, uint firmwareBuild);

		[DllImport(NativeLibraryName, EntryPoint = "SendBallData", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SendBallData(IntPtr data, IntPtr deviceName, uint deviceNameLength, IntPtr serial, uint serialLength, IntPtr hardware, uint hardwareLength, uint firmwareVersion, uint firmwareBuild);

		[DllImport(NativeLibraryName, EntryPoint = "SendSpinData", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SendSpinData(IntPtr data, IntPtr deviceName, uint deviceNameLength, IntPtr serial, uint serialLength, IntPtr hardware, uint hardwareLength, uint firmwareVersion, uint firmwareBuild);

		[DllImport(NativeLibraryName, EntryPoint = "SendClubData", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void SendClubData(IntPtr data, IntPtr deviceName, uint deviceNameLength, IntPtr serial, uint serialLength, IntPtr hardware, uint hardwareLength, uint firmwareVersion, uint firmwareBuild);

		/// <summary>
		/// Gets or sets a value indicating whether to use managed (C#) or native licensing.
		/// </summary>
		/// <value>
		///   <c>true</c> if [managed licensing]; otherwise, <c>false</c>.
		/// </value>
		public static bool ManagedLicensing
		{
			get
			{
				// The first read logs the current value once, so the log shows the flag even if
				// the setter was never called.
				if (!setManagedLicensing)
				{
					// Logging was possibly set to fals, or not enabled.  Post the current value so it is in the log.
					setManagedLicensing = true;
					DeviceAPI.WriteLog(String.Format(StringTable.GetString51(), managedLicensing), false, false, false, false, false);
				}

				return managedLicensing;
			}

			set
			{
				// Both the new and the previous value are logged before the change.
				DeviceAPI.WriteLog(String.Format(StringTable.GetString52(), value, managedLicensing), false, false, false, false, false);
				managedLicensing = value;
			}
		}

		private EcDiffieHellman ecDiffieHellman = new EcDiffieHellman();
		private string licenseEndpoint = Endpoint;
		private string sdkEndpoint = Endpoint;
		private string defaultEndpoint = Endpoint;

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseAPI"/> class.
		/// </summary>
		public LicenseAPI([System.Runtime.CompilerServices.CallerMemberName] string caller = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
		{
			// CallCount keeps this instance's ordinal so its log lines can be told apart from
			// those of other instances.
			CallCount = InstanceCount = InstanceCount + 1;
			// The token includes Environment.MachineName, so it differs per machine.
			licenseToken = BuildLicenseToken();
			Load();
		}

		/// <summary>
		/// Pack = 1 leaves no padding between fields, so the struct is 3 floats, 12 bytes, byte for
		/// byte.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct BallStruct
		{
			public float BallSpeed_MPH;
			public float Azimuth_deg;
			public float LaunchAngle_deg;
		};
		/// <summary>
		/// Pack = 1 with 12 floats gives 48 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct ClubStruct
		{
			public float ClubSpeedMPH;
			public float ClubSpeedAtImpact_MPH;
			public float VerticalPath_Deg;
			public float HorizontalPath_Deg;
			public float FaceAngle_Deg;
			public float LieDeg;
			public float LoftDeg;
			public float HorizontalImpactmm;
			public float VerticalImpactmm;
			public float FAxisDeg;
			public float EffectiveLoftDeg;
			public float ClosingRateDegSec;
		};
		/// <summary>
		/// Pack = 1 with 2 floats gives 8 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct SpinStruct
		{
			public float Backspin_RPM;
			public float Sidespin_RPM;
		};

		/// <summary>
		/// Each value selects one native export in SendX, so renumbering only affects the logged
		/// value of p.
		/// </summary>
		private enum PayloadKind
		{
			BallLaunch = 0,   // Call to SendBallData in native API
			SpinData = 1,   // Call to SendSpinData in native API
			ClubData = 2,   // Call to SendClubData in native API 
			PuttBallLaunch = 3, //	"SendPuttBallLaunch"
			PuttBallData = 4, //	"SendPuttBallData"
			PuttDownSwingData = 5, //	"SendPuttDownswingData"
		};

		/// <summary>
		/// Encrypts the GCQ.
		/// </summary>
		/// <param name="dat">The dat.</param>
		/// <returns></returns>
		public static byte[] EncryptGCQ(string dat)
		{
			// Allocate unmanaged memory and call the native API
			IntPtr pData = System.IntPtr.Zero;
			IntPtr pOut = System.IntPtr.Zero;
			try
			{
				byte[] tmp = datToBytes(dat);
				uint inputLength = (uint)tmp.Length;
				pData = Marshal.AllocHGlobal(tmp.Length);
				Marshal.Copy(tmp, 0, pData, tmp.Length);
				uint outputLength = 0;
				EncryptGCQ2(pData, ref inputLength, out pOut, ref outputLength);
				// The native side reports a length that counts a trailing null. One is taken off
				// so the null is not copied, and zero is left alone, because 0 - 1 on a uint would
				// wrap to 4294967295 and the allocation would fail.
				outputLength = outputLength > 0 ? outputLength - 1 : outputLength;
				byte[] signedChallenge = new byte[outputLength];
				if (signedChallenge.Length > 0)
					Marshal.Copy(pOut, signedChallenge, 0, signedChallenge.Length);
				return signedChallenge;
			}
			finally
			{
				Marshal.FreeHGlobal(pData);
				// pOut is filled in by the native call, so it is released with FreeCoTaskMem.
				// pData was allocated here and goes back through FreeHGlobal. Both pointers start
				// at zero so this block can run even when an earlier step threw.
				Marshal.FreeCoTaskMem(pOut);
			}
		}

		/// <summary>
		/// Encrypts the GCQ managed.
		/// </summary>
		/// <param name="dat">The dat.</param>
		/// <returns></returns>
		public static byte[] EncryptGCQManaged(string dat)
		{
			// The instance is thrown away. Building it runs Load and increments InstanceCount.
			new LicenseAPI();
			byte[] key = hexToBinary(StringTable.GetString54());
			byte[] iv = hexToBinary(StringTable.GetString55());
			string tmp = EncryptAesPayload(dat, key, iv);
			return hexToBinary(tmp);
		}

		/// <summary>
		/// Decrypts the GCQ.
		/// </summary>
		/// <param name="dat">The dat.</param>
		/// <returns></returns>
		public static byte[] DecryptGCQ(string dat)
		{
			// Allocate unmanaged memory and call the native API
			byte[] tmp = datToBytes(dat);
			uint inputLength = (uint)tmp.Length;
			IntPtr pData = Marshal.AllocHGlobal(tmp.Length);
			Marshal.Copy(tmp, 0, pData, tmp.Length);
			// The output buffer has the same size as the input. The native side may report a
			// smaller length, which sets the size of the result.
			IntPtr pOut = Marshal.AllocHGlobal(tmp.Length);
			uint outputLength = (uint)tmp.Length;
			DecryptGCQ2(pData, ref inputLength, pOut, ref outputLength);
			byte[] decryptedChallenge = new byte[outputLength];
			try
			{
				Marshal.Copy(pOut, decryptedChallenge, 0, decryptedChallenge.Length);
			}
			catch { }
			Marshal.FreeHGlobal(pData);
			Marshal.FreeHGlobal(pOut);
			return decryptedChallenge;
		}

		/// <summary>
		/// Validates the SDK.
		/// </summary>
		/// <param name="appKey">The application key.</param>
		/// <returns></returns>
		public string NativeValidateSDK(string appKey)
		{
			DeviceAPI.WriteLog(StringTable.GetString56(), false, false, false, false, false);
			string response = StringTable.GetString57();
			IntPtr pAppKey = System.IntPtr.Zero;
			IntPtr pResponse = System.IntPtr.Zero;
			try
			{
				uint inputLength = (uint)appKey.Length;
				byte[] tmp = Encoding.ASCII.GetBytes(appKey);
				pAppKey = Marshal.AllocHGlobal(tmp.Length);
				Marshal.Copy(tmp, 0, pAppKey, tmp.Length);
				uint outputLength = 0;
				ValidateSDK2(pAppKey, ref inputLength, out pResponse, ref outputLength);
				// Same length rule as EncryptGCQ: the reported length includes a trailing null,
				// and zero is kept to avoid uint wrap-around.
				outputLength = outputLength > 0 ? outputLength - 1 : outputLength;
				byte[] signature = new byte[outputLength];
				if (signature.Length > 0)
					Marshal.Copy(pResponse, signature, 0, signature.Length);
				response = ByteArrayToString(signature);
			}
			finally
			{
				Marshal.FreeHGlobal(pAppKey);
				// pResponse comes from the native call, so it is released with FreeCoTaskMem
				// rather than FreeHGlobal.
				Marshal.FreeCoTaskMem(pResponse);
			}
			DeviceAPI.WriteLog(StringTable.GetString58() + response, false, false, false, false, false);
			return response;
		}

		/// <summary>
		/// Validates the device.
		/// </summary>
		/// <param name="deviceSignature">The device signature.</param>
		/// <param name="appKey">The application key.</param>
		/// <param name="productName">Name of the product.</param>
		/// <returns></returns>
		public byte[] ValidateDevice(byte[] deviceSignature, string appKey, string productName)
		{
			// Managed licensing uses hex strings
			// Native lincensing use byte arrays
			if (ManagedLicensing)
			{
				DeviceAPI.WriteLog(StringTable.GetString64(), false, false, false, false, false);
				string p2xDevSignature = Message.ByteArrayToHex(deviceSignature);
				// The managed path works on hex strings, so the signature is converted to hex and
				// the reply back to bytes.
				return hexToBinary(this.ValidateDeviceOnline(p2xDevSignature, appKey, productName, StringTable.GetString65()));
			}
			else
			{
				DeviceAPI.WriteLog(StringTable.GetString66(), false, false, false, false, false);
				return NativeValidateDevice(deviceSignature, appKey, productName);
			}
		}
		/// <summary>
		/// Validates the device through the native library.
		/// </summary>
		/// <param name="deviceSignature">The device signature.</param>
		/// <param name="appKey">The application key.</param>
		/// <param name="productName">Name of the product.</param>
		/// <returns></returns>
		private byte[] NativeValidateDevice(byte[] deviceSignature, string appKey, string productName)
		{
			DeviceAPI.WriteLog(StringTable.GetString59(), false, false, false, false, false);
			IntPtr pSignature = System.IntPtr.Zero;
			IntPtr pAppKey = System.IntPtr.Zero;
			IntPtr pProductName = System.IntPtr.Zero;
			IntPtr pResponse = System.IntPtr.Zero;
			byte[] response = new byte[0];
			try
			{
				// Marshal the data from the managed types to
				// the unmanaged types.
				uint signatureLength = (uint)deviceSignature.Length;
				pSignature = Marshal.AllocHGlobal(deviceSignature.Length);
				Marshal.Copy(deviceSignature, 0, pSignature, deviceSignature.Length);

				uint appKeyLength = (uint)appKey.Length;
				byte[] buf = Encoding.ASCII.GetBytes(appKey);
				pAppKey = Marshal.AllocHGlobal(buf.Length);
				Marshal.Copy(buf, 0, pAppKey, buf.Length);

				uint productNameLength = (uint)productName.Length;
				buf = Encoding.ASCII.GetBytes(productName);
				pProductName = Marshal.AllocHGlobal(buf.Length);
				Marshal.Copy(buf, 0, pProductName, buf.Length);

				uint outputLength = 0;
				// Call the unmanaged method.
				ValidateDevice2(pSignature, ref signatureLength, pAppKey, ref appKeyLength, pProductName, ref productNameLength, out pResponse, ref outputLength);
				// A length of 1 is only the terminating null, so anything up to 1 leaves response
				// as the empty array.
				if (outputLength > 1)
				{
					outputLength--;	// a null terminates the array
					response = new byte[outputLength];
					Marshal.Copy(pResponse, response, 0, response.Length);  // outputLength includes tailing NULL.  Do not copy it
				}
			}
			catch (DllNotFoundException dllnotfoundexception)
			{
				string dllNotFound = string.Empty;
				if (dllnotfoundexception.Data.Count > 0)
				{
					foreach (System.Collections.DictionaryEntry de in dllnotfoundexception.Data)
					{
						dllNotFound += string.Format(StringTable.GetString60(), de.Key, de.Value);
					}
				}
				DeviceAPI.WriteLog(string.Format(StringTable.GetString61(), dllNotFound, dllnotfoundexception), false, false, false, false, false);
			} 
			catch (Exception e)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString62(), e), false, false, false, false, false);
			}
			finally
			{
				// Free the unmanaged memory.
				Marshal.FreeHGlobal(pSignature);
				Marshal.FreeHGlobal(pAppKey);
				Marshal.FreeHGlobal(pProductName);
				Marshal.FreeCoTaskMem(pResponse);
			}
			DeviceAPI.WriteLog(StringTable.GetString63(), false, false, false, false, false);
			return response;
		}

		/// <summary>
		/// Keys the exchange.
		/// </summary>
		/// <param name="deviceId">The device identifier.</param>
		/// <param name="plDeviceId">The pl device identifier.</param>
		/// <param name="deviceKeyBase64">The device key base64.</param>
		/// <param name="response">The response.</param>
		/// <returns></returns>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">Response JSON did not contain the expected element</exception>
		public bool DeviceKeyExchange(string deviceId, string plDeviceId, string deviceKeyBase64, ref string response)
		{
			response = StringTable.GetString57();

			if (string.IsNullOrEmpty(deviceId))
				return false;

			if (string.IsNullOrEmpty(plDeviceId))
				return false;

			if (string.IsNullOrEmpty(deviceKeyBase64))
				return false;

			// On failure m_ExceptionMessage holds the server body or exception text, and that is
			// returned through response.
			if (!SubmitDeviceKeyExchange(deviceId, plDeviceId, deviceKeyBase64, StringTable.GetString67()))
			{
				// Could not do the key exchange, error has already been logged
				response = m_ExceptionMessage;						// Return the exception from key exchange
				return false;
			}

			// Remove all the stuff made for the URL and just return the value of what is needed.
			// This removes all the server versioning from the application's point of view
			var keyValuePairs = GetKeyValues(m_ExceptionMessage);
			// On success only this one field of the JSON body is returned. A body without it
			// throws.
			if (keyValuePairs.ContainsKey(StringTable.GetString68()))
				response = keyValuePairs[StringTable.GetString68()];
			else
				throw new KeyNotFoundException(StringTable.GetString69());
			return true;
		}
		#endregion

		#region Common API
		//*******************************************************************************
		//** Managed APIs
		//*******************************************************************************

		/// <summary>
		/// Calc sum exchange code.
		/// </summary>
		/// <param name="Code">Alphanumeric exchange code</param>
		/// <param name="First">if set to <c>true</c> [first].</param>
		/// <returns></returns>
		static int CalcSumExchangeCode(string Code, bool First = true)
		{
			int result = 0;
			// With First set, only the low four bits of each char are summed; otherwise only the
			// high four bits. For "AB" (0x41, 0x42) the low-nibble sum is 1 + 2 = 3.
			foreach(char c in Code)
				result += (int)c & (First ? 0x0F : 0xF0);

			return result;
		}

		/// <summary>
		/// Calcs the sum.
		/// </summary>
		/// <param name="Code">The code.</param>
		/// <returns></returns>
		static int CalcSum(string Code)
		{
			int result = 0;
			foreach (char c in Code)
				result += (int)c;
			return result;
		}

		/// <summary>
		/// Calcs the exchange code.
		/// </summary>
		/// <param name="Code">The code.</param>
		/// <returns></returns>
		static int CalcExchangeCode(string Code)
		{
			// The code's char sum modulo its low-nibble sum. For "AB": 65 + 66 = 131, and 131 % 3
			// = 2. An empty string, or one where every char has a zero low nibble such as "0"
			// (0x30), gives a divisor of 0 and throws DivideByZeroException.
			return CalcSum(Code) % CalcSumExchangeCode(Code);
		}

		/// <summary>
		/// Determines whether [is offline application key managed] [the specified application key].
		/// </summary>
		/// <param name="appKey">The application key.</param>
		/// <returns></returns>
		public static bool IsOfflineAppKeyManaged(string appKey)
		{
			// Offline mode is decided locally from the key alone: the key is offline exactly when
			// CalcExchangeCode yields 34. A null key throws here.
			return CalcExchangeCode(appKey) == OfflineKey;	// SDK in offline mode if true
		}

		/// <summary>
		/// Validates the device with the licence server.
		/// </summary>
		/// <param name="deviceSignature">The device signature.</param>
		/// <param name="appKey">The application key.</param>
		/// <param name="productName">Name of the product.</param>
		/// <returns></returns>
		internal string ValidateDeviceOnline(string deviceSignature, string appKey, string productName, [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
		{
			// Keys must be exactly 16 chars. This also keeps CalcExchangeCode away from the
			// empty-string case.
			if (string.IsNullOrEmpty(appKey) || (appKey.Length != 16))
			{
				DeviceAPI.WriteLog(StringTable.GetString70(), false, false, false, false, false);
				return StringTable.GetString71();
			}
			if (string.IsNullOrEmpty(deviceSignature))
			{
				DeviceAPI.WriteLog(StringTable.GetString72(), false, false, false, false, false);
				return StringTable.GetString73();
			}

			bool offlineMode = IsOfflineAppKeyManaged(appKey);
			DeviceAPI.WriteLog(string.Format(StringTable.GetString74(), CallCount, caller, offlineMode), false, false, false, false, false);
			// Endpoint is static and is reassigned here. Field initializers of instances built
			// afterwards copy this value as their default endpoint.
			Endpoint = licenseEndpoint;

			Guid guid = Guid.NewGuid();
			// deviceid must be set before KeyExchange, because KeyExchangeClient embeds it in the
			// request body.
			deviceid = guid.ToString();

			// Guid.ToByteArray returns 16 bytes, which matches the AES block size that CBC needs
			// for its IV. The same GUID is also the deviceid sent in the request bodies.
			byte[] iv = guid.ToByteArray();
			//** First step:  Key agreement
			if (KeyExchange(guid, iv, StringTable.GetString75()) == null)
			{
				if (offlineMode)
				{
					DeviceAPI.WriteLog(StringTable.GetString76(), false, false, false, false, false);
					return StringTable.GetString57();
				}
				else
				{
					DeviceAPI.WriteLog(StringTable.GetString77(), false, false, false, false, false);
					return StringTable.GetString78();
				}
			}
			//** Second step: Validate license
			if (!ValidateDeviceManaged(deviceSignature, productName, StringTable.GetString75()))
			{
				if (offlineMode)
				{
					DeviceAPI.WriteLog(StringTable.GetString79(), false, false, false, false, false);
					return StringTable.GetString57();
				}
				else
				{
					DeviceAPI.WriteLog(StringTable.GetString80(), false, false, false, false, false);
					return StringTable.GetString73();
				}
			}

			// On success this is the body from the validation request, not an error.
			return m_ExceptionMessage;
		}

		/// <summary>
		/// Validates the device managed.
		/// </summary>
		/// <param name="deviceSignature">The device signature.</param>
		/// <param name="productName">Name of the product.</param>
		/// <returns></returns>
		private bool ValidateDeviceManaged(string deviceSignature, string productName, [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
		{
			DeviceAPI.WriteLog(string.Format(StringTable.GetString81(), CallCount, productName, caller), false, false, false, false, false);
			// Product names containing this marker go to the GCQ submission, all others to the
			// plain license token.
			if (productName.Contains(StringTable.GetString82()))		// License token
				return SubmitLicenseTokenGCQ(deviceSignature);
			else
				return SubmitLicenseToken(deviceSignature);
		}
		/// <summary>
		/// Keys the exchange.
		/// </summary>
		/// <param name="guid">The unique identifier.</param>
		/// <param name="iv">The iv.</param>
		/// <returns></returns>
		private byte[] KeyExchange(Guid guid, byte[] iv, [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
		{
			// Set up DHKE
			byte[] clientPubkey = ecDiffieHellman.Get_Cloud_SDK_ECDH_PublicKey();
			clientPubkeyHex = Message.ByteArrayToHex(clientPubkey);
			if (!KeyExchangeClient(clientPubkeyHex))
			{
				DeviceAPI.WriteLog(StringTable.GetString83(), false, false, false, false, false);
				return null;
			}
			// After a successful KeyExchangeClient, m_ExceptionMessage holds the response body,
			// which is parsed here as the hex-encoded server public key.
			serverPubkeyByte = hexToBinary(m_ExceptionMessage);

			sharedsecret = ecDiffieHellman.GenerateSharedSecretSecureAPI(serverPubkeyByte);

			return sharedsecret;
		}

		/// <summary>
		/// Submits the license token.
		/// </summary>
		/// <param name="strData">The string data.</param>
		/// <returns></returns>
		private bool SubmitLicenseToken(string strData)
		{
			string method = StringTable.GetString84();
			string contenttype = StringTable.GetString85();
			string strLicenseData = StringTable.GetString86();
			strLicenseData += StringTable.GetString87() + deviceid + StringTable.GetString88();
			strLicenseData += StringTable.GetString89() + strData + StringTable.GetString88();
			strLicenseData += StringTable.GetString90() + this.productkey + StringTable.GetString91();

			return TransmitToSSL(method, contenttype, strLicenseData, StringTable.GetString57(), null, StringTable.GetString92());
		}

		/// <summary>
		/// Submits the GCQ license token.
		/// </summary>
		/// <param name="strData">The string data.</param>
		/// <returns></returns>
		private bool SubmitLicenseTokenGCQ(string strData)
		{
			string method = StringTable.GetString93();
			string contenttype = StringTable.GetString85();
			string strLicenseData = StringTable.GetString86();
			strLicenseData += StringTable.GetString87() + deviceid + StringTable.GetString88();
			strLicenseData += StringTable.GetString94() + strData + StringTable.GetString88();
			strLicenseData += StringTable.GetString90() + this.productkey + StringTable.GetString91();

			return TransmitToSSL(method, contenttype, strLicenseData, StringTable.GetString57(), null, StringTable.GetString95());
		}

		/// <summary>
		/// Submits the device key exchange.
		/// </summary>
		/// <param name="deviceId">The device identifier.</param>
		/// <param name="plDeviceId">The pl device identifier.</param>
		/// <param name="deviceKeyBase64">The device key base64.</param>
		/// <returns></returns>
		private bool SubmitDeviceKeyExchange(string deviceId, string plDeviceId, string deviceKeyBase64, [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
		{
			// Cloud
			string method = StringTable.GetString96();
			string contenttype = StringTable.GetString85();
			Dictionary<string, string> json_params = new Dictionary<string, string>() { { StringTable.GetString97(), deviceId }, { StringTable.GetString98(), plDeviceId } };
			string strLicenseData = deviceKeyBase64;

			return TransmitToSSL(method, contenttype, strLicenseData, StringTable.GetString57(), json_params, StringTable.GetString99());
		}

		/// <summary>
		/// Submits the PLM device signature.
		/// </summary>
		/// <param name="signature">The signature.</param>
		/// <param name="sessionId">The session identifier.</param>
		/// <returns></returns>
		private bool ValidatePlmDeviceManaged(string signature, string sessionId)
		{
			// Cloud
			Dictionary<string, string> json_params = new Dictionary<string, string>() { { StringTable.GetString100(), sessionId } };
			string contenttype = StringTable.GetString85();
			string method = StringTable.GetString101();
			string strLicenseData = StringTable.GetString102() + signature + StringTable.GetString91();

			return TransmitToSSL(method, contenttype, strLicenseData, StringTable.GetString57(), json_params, StringTable.GetString103());
		}

		/// <summary>
		/// Transmits the client public key to the server.
		/// </summary>
		/// <param name="strHexData">The string hex data.</param>
		/// <returns></returns>
		private bool KeyExchangeClient(string strHexData)
		{
			// Transmit key exchange to server

			string method = StringTable.GetString104();
			string contenttype = StringTable.GetString85();
			string strData = StringTable.GetString86();
			strData += StringTable.GetString87() + deviceid + StringTable.GetString88();
			strData += StringTable.GetString105() + strHexData + StringTable.GetString91();

			return TransmitToSSL(method, contenttype, strData, StringTable.GetString57(), null, StringTable.GetString106());
		}

		public static bool InternetEnabled
		{
			get { return internetEnabled; }
			set
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString107(), value), false, false, false, false, false);
				internetEnabled = value;
			}
		}

		/// <summary>
		/// Transmits to SSL.
		/// </summary>
		/// <param name="method">The method.</param>
		/// <param name="contenttype">The contenttype.</param>
		/// <param name="logindata">The logindata.</param>
		/// <param name="experiencekey">The experiencekey.</param>
		/// <param name="json_params">The json parameters.</param>
		/// <returns></returns>
		private bool TransmitToSSL(string method, string contenttype, string logindata, string experiencekey = "", Dictionary<string, string> json_params = null, [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
		{
			// Returns true if successfully transmitted

			bool retVal = false;
			string errorMessage = StringTable.GetString57();
			try
			{
				// The URL is scheme + Endpoint + method with no separator inserted, so the
				// endpoint and method strings must carry their own. Endpoint is static, so the
				// last assignment from any instance decides the host.
				HttpWebRequest myHttp = (HttpWebRequest)WebRequest.Create((UseHTTPS ? StringTable.GetString109() : StringTable.GetString108()) + Endpoint + method);
				myHttp.ProtocolVersion = HttpVersion.Version11;
				myHttp.Method = StringTable.GetString110();
				// The body is ASCII-encoded, so any non-ASCII char in logindata is sent as '?'.
				// ContentLength is set from this byte count.
				byte[] postData = new ASCIIEncoding().GetBytes(logindata);
				myHttp.ContentType = contenttype;
				myHttp.UserAgent = StringTable.GetString111();
				if (experiencekey.Length > 0)
					myHttp.Headers[StringTable.GetString112()] = experiencekey;
				if (!(json_params == null))
				{
					foreach (var param in json_params)
					{
						myHttp.Headers.Add(param.Key, param.Value);
					}
				}
				myHttp.ContentLength = postData.Length;
				// Send data
				if (!InternetEnabled)
				{
					DeviceAPI.WriteLog(string.Format(StringTable.GetString113(), simInternetException), false, false, false, false, false);
					// The simulated offline path throws before the request stream is opened, so no
					// traffic is sent. The outer catch logs it like a real network failure. The
					// same exception instance is reused for every call.
					throw simInternetException;
				}
				Stream outgoing = myHttp.GetRequestStream();
				outgoing.Write(postData, 0, postData.Length);
				outgoing.Close();
				// Receive data
				try
				{
					HttpWebResponse x = (HttpWebResponse)myHttp.GetResponse();
					Stream incoming = x.GetResponseStream();
					// The buffer is sized from the ContentLength header and filled with a single
					// Read call.
					byte[] data2 = new byte[x.ContentLength];
					incoming.Read(data2, 0, (int)x.ContentLength);
					incoming.Close();
					// Identify server
					WebHeaderCollection headerCollection = x.Headers;
					foreach (object key in headerCollection.Keys)
					{
						if (key.ToString().Equals(StringTable.GetString114()))
						{
							Identifier = headerCollection[StringTable.GetString114()];					// Global variable
							break;
						}
					}
					// The body is stored in m_ExceptionMessage whatever the status code. Callers
					// read the server's answer from there after this returns, so it doubles as the
					// response slot.
					errorMessage = Encoding.UTF8.GetString(data2);
					errorMessage = cleanResponse(errorMessage);

					m_ExceptionMessage = errorMessage;

					// A non-OK status appends text to errorMessage, and the call then returns
					// false.
					if (x.StatusCode != HttpStatusCode.OK)
					{
						errorMessage += StringTable.GetString115() + x.StatusCode.ToString();
					}
				}
				catch (WebException ex)
				{
					errorMessage += string.Format(StringTable.GetString116(), ex.Status, m_ExceptionMessage) + ex;
					try
					{
						// If ex.Response is null, as for a timeout or the simulated offline
						// exception, the inner catch records the failure instead.
						string resp2 = new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
						using (Stream Answer = ex.Response.GetResponseStream())
						using (StreamReader answerReader = new StreamReader(Answer))
							m_ExceptionMessage = cleanResponse(answerReader.ReadToEnd());
						errorMessage += string.Format(StringTable.GetString117(), ex.Status, resp2, m_ExceptionMessage) + ex;
					}
					catch (Exception serrResp)
					{
						errorMessage += StringTable.GetString118() + m_ExceptionMessage + StringTable.GetString119() + serrResp;
					}
				}
			}
			catch (Exception myError)
			{
				// Add to error server response flag
				m_ExceptionMessage = myError.ToString();
				errorMessage += string.Format(StringTable.GetString120(), myError);
				DeviceAPI.WriteLog(string.Format(StringTable.GetString121(), myError), false, false, false, false, false);
			}

			// Return true if successfully completed transmission
			if (errorMessage == StringTable.GetString57())
				retVal = true;

			if (!retVal)
				DeviceAPI.WriteLog(string.Format(StringTable.GetString122(), CallCount, caller, method, retVal, errorMessage), false, false, false, false, false);

			return retVal;
		}

		/// <summary>
		/// Cleanups the response.
		/// </summary>
		/// <param name="response">The response.</param>
		/// <returns></returns>
		private static string cleanResponse(string response)
		{
			return response.Replace(StringTable.GetString123(), StringTable.GetString57());
		}

		/// <summary>
		/// Validates the SDK.
		/// </summary>
		/// <param name="appKey">the application key.</param>
		/// <returns></returns>
		public string ValidateSDK(string appKey)
		{
			if (ManagedLicensing)
				return ManagedValidateSDK(appKey);
			else
				return NativeValidateSDK(appKey);
		}

		/// <summary>
		/// PLMs the validate device.
		/// </summary>
		/// <param name="signature">The signature.</param>
		/// <param name="sessionId">The session identifier.</param>
		/// <returns></returns>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">Response to the PLM validation did not contain the expected element</exception>
		public string PlmValidateDevice(string signature, string sessionId)
		{
			if (string.IsNullOrEmpty(signature))
				return StringTable.GetString73();

			// The returned flag is ignored. m_ExceptionMessage holds either the body or exception
			// text, and both go through the parsing below.
			ValidatePlmDeviceManaged(signature, sessionId);

			// A null or empty message is returned as is.
			if (string.IsNullOrEmpty(m_ExceptionMessage))
				return m_ExceptionMessage;

			// Remove all the stuff made for the URL and just return the value of what is needed.
			// This removes all the server versioning from the application's point of view
			var keyValuePairs = GetKeyValues(m_ExceptionMessage);
			if (keyValuePairs.ContainsKey(StringTable.GetString124()))
				return keyValuePairs[StringTable.GetString124()];
			else
				throw new KeyNotFoundException(StringTable.GetString125());
		}

		/// <summary>
		/// Validates the SDK.
		/// </summary>
		/// <param name="appKey">The application key.</param>
		/// <returns></returns>
		public string ManagedValidateSDK(string appKey)
		{
			// A null appKey throws NullReferenceException here, before any check.
			if (appKey.Length != 16)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString126(), appKey.Length), false, false, false, false, false);
				return StringTable.GetString127();
			}
			Endpoint = licenseEndpoint;
			bool offlineMode = IsOfflineAppKeyManaged(appKey);
			Guid guid = Guid.NewGuid();
			deviceid = guid.ToString();

			byte[] iv = guid.ToByteArray();
			//** First step:  Key agreement
			byte[] key = KeyExchange(guid, iv, StringTable.GetString128());
			if (key == null)
			{
				if (offlineMode)
					return StringTable.GetString129();
				else
					return StringTable.GetString78();
			}
			//** Second step: Validate license
			string strAppKey = EncryptAesPayload(appKey, key, iv);
			string strLicenseToken = EncryptAesPayload(licenseToken, key, iv);
			if (!ValidateLicenseManaged(strAppKey, strLicenseToken))
			{
				// On failure m_ExceptionMessage holds either the server body or exception text. In
				// online mode that text is returned to the caller as is.
				string strLicenseResponse = m_ExceptionMessage;	// Response is on error stack
				if (offlineMode)
				{
					DeviceAPI.WriteLog(StringTable.GetString130(), false, false, false, false, false);
					return StringTable.GetString129();
				}
				else
				{
					DeviceAPI.WriteLog(StringTable.GetString131() + strLicenseResponse + StringTable.GetString132(), false, false, false, false, false);
					return strLicenseResponse;
				}
			}
			//** Third step: Decrypt license response

			string decrypted = Decrypt(m_ExceptionMessage, key, iv);	// Response data is error message

			// Remove all the stuff made for the URL and just return the value of what is needed.
			// This removes all the server versioning from the application's point of view
			var keyValuePairs = GetKeyValues(decrypted);
			string license = StringTable.GetString133();

			bool isSessionDevice = keyValuePairs.ContainsKey(StringTable.GetString134()) && keyValuePairs[StringTable.GetString134()].Equals(StringTable.GetString135());
			if (isSessionDevice)
				license += StringTable.GetString136();

			bool isFullPLM = keyValuePairs.ContainsKey(StringTable.GetString137()) && keyValuePairs[StringTable.GetString137()].Equals(StringTable.GetString135());
			if (isFullPLM)
				license += StringTable.GetString138();

			bool isShotsAllowed = keyValuePairs.ContainsKey(StringTable.GetString139()) && keyValuePairs[StringTable.GetString139()].Equals(StringTable.GetString135());
			// This sets a static flag on DeviceAPI, so shot sending follows the most recent
			// successful validation of any instance.
			DeviceAPI.SendShots = isShotsAllowed;

			string messageGenerated = StringTable.GetString140();
			// The four flags are appended in a fixed order: offline, session device, full PLM,
			// shots allowed.
			messageGenerated += offlineMode ? StringTable.GetString142() : StringTable.GetString141();
			messageGenerated += isSessionDevice ? StringTable.GetString142() : StringTable.GetString141();
			messageGenerated += isFullPLM ? StringTable.GetString142() : StringTable.GetString141();
			messageGenerated += isShotsAllowed ? StringTable.GetString142() : StringTable.GetString141();

			// Log it before we are done
			DeviceAPI.WriteLog(StringTable.GetString143() + messageGenerated, false, false, false, false, false);

			// licenseTokenUUID is static and keeps its earlier value when the response lacks the
			// key.
			if (keyValuePairs.ContainsKey(StringTable.GetString144()))
				licenseTokenUUID = keyValuePairs[StringTable.GetString144()];

			return license;
		}

		/// <summary>
		/// Encrypts the payload with AES.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="key">The key.</param>
		/// <param name="iv">The iv.</param>
		/// <returns></returns>
		internal static string EncryptAesPayload(string data, byte[] key, byte[] iv)
		{
			// Empty or null input is returned as the string-table value without encryption, so
			// nothing goes through the cipher.
			if (string.IsNullOrEmpty(data))
				return StringTable.GetString57();

			var messageBytes = Encoding.UTF8.GetBytes(data);
			var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()), new Pkcs7Padding());
			var keyParamWithIv = new ParametersWithIV(new KeyParameter(key), iv);
			cipher.Init(true, keyParamWithIv);
			// CBC with PKCS7 always adds 1 to 16 bytes of padding. A 16-char key encodes to 16
			// bytes, gives 32 bytes of ciphertext and 64 hex chars.
			var outputBytes = new byte[cipher.GetOutputSize(messageBytes.Length)];
			var length = cipher.ProcessBytes(messageBytes, outputBytes, 0);
			cipher.DoFinal(outputBytes, length);
			return Message.ByteArrayToHex(outputBytes);
		}

		/// <summary>
		/// Validates the license.
		/// </summary>
		/// <param name="encAppKey">The encrypt application key.</param>
		/// <param name="encLicenseToken">The encrypt license token.</param>
		/// <returns></returns>
		private bool ValidateLicenseManaged(string encAppKey, string encLicenseToken)
		{
			// Cloud
			string method = StringTable.GetString145();
			string contenttype = StringTable.GetString85();
			string strLicenseData = StringTable.GetString86();
			strLicenseData += StringTable.GetString87() + deviceid + StringTable.GetString88();
			strLicenseData += StringTable.GetString146() + encAppKey + StringTable.GetString88();
			strLicenseData += StringTable.GetString90() + encLicenseToken + StringTable.GetString91();

			return TransmitToSSL(method, contenttype, strLicenseData, StringTable.GetString57(), null, StringTable.GetString147());
		}

		/// <summary>
		/// Decrypts the hex encoded AES payload.
		/// </summary>
		/// <param name="data">The hex data.</param>
		/// <param name="key">The key.</param>
		/// <param name="iv">The iv.</param>
		/// <returns></returns>
		private static string Decrypt(string data, byte[] key, byte[] iv)
		{
			var messageBytes = hexToBinary(data);
			var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()), new Pkcs7Padding());
			// Only the first 16 bytes of iv are used, one AES block.
			var keyParamWithIv = new ParametersWithIV(new KeyParameter(key), iv, 0, 16);
			cipher.Init(false, keyParamWithIv);
			// GetOutputSize allows for a full padding block. The count returned by DoFinal is not
			// applied, so outputBytes can end in zero bytes that become '\0' chars in the string.
			// GetKeyValues skips those.
			var outputBytes = new byte[cipher.GetOutputSize(messageBytes.Length)];
			var length = cipher.ProcessBytes(messageBytes, outputBytes, 0);
			cipher.DoFinal(outputBytes, length);
			return Encoding.UTF8.GetString(outputBytes);
		}

		/// <summary>
		/// Reads the key value pairs of a flat JSON object.
		/// </summary>
		/// <param name="json">The JSON text.</param>
		/// <returns></returns>
		private Dictionary<string, string> GetKeyValues(string json)
		{
			// Parses only a flat object of string or bare scalar values, with no nesting. Example:
			// {"a": "1", "b":2} gives a=1 and b=2. Spaces outside quotes are dropped, spaces
			// inside quotes are kept. A duplicate key makes Dictionary.Add throw
			// ArgumentException. "{}" yields an empty dictionary. A last pair that is followed by
			// neither ',' nor '}' is never added.
			Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
			bool readingKey = true;
			bool inQuotes = false;
			string key = StringTable.GetString57();
			string value = StringTable.GetString57();
			foreach (char c in json)
			{
				// Newlines and null chars are dropped everywhere. This also strips the zero bytes
				// that Decrypt can leave at the end of its output.
				if (c == '\n' || c == '\0')
					continue;
				if (!inQuotes && (c == ' ' || c == '\t' || c == '{'))
					continue;
				if (c == '"')
				{
					inQuotes = !inQuotes;
					continue;
				}
				if (!inQuotes && (c == ':' || c == ',' || c == '}'))
				{
					// A separator seen while reading a key ends the key and clears any value. One
					// seen while reading a value commits the pair, and the flag flips either way.
					if (readingKey)
					{
						value = StringTable.GetString57();
					}
					else
					{
						keyValuePairs.Add(key, value);
						key = StringTable.GetString57();
						value = StringTable.GetString57();
					}
					readingKey = !readingKey;
					if (c == '}')
						break;
					continue;
				}
				if (readingKey)
					key += c.ToString();
				else
					value += c.ToString();
			}
			return keyValuePairs;
		}
		#endregion

		//*******************************************************************************
		//** Native APIs
		//*******************************************************************************

		/// <summary>
		/// Return byte[] from string.
		/// </summary>
		/// <param name="m">The message.</param>
		/// <returns></returns>
		private static byte[] datToBytes(string m)
		{
			// ASCII encoding maps each non-ASCII char to '?', one byte per char.
			return System.Text.Encoding.ASCII.GetBytes(m);
		}

		/// <summary>
		/// Converts a hexadecimal string into a byte array.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <returns></returns>
		public static byte[] hexToBinary(string input)
		{
			if (string.IsNullOrEmpty(input))
				return new byte[0];

			int length = input.Length;
			// Two hex chars per byte. "0a1B" gives {0x0A, 0x1B}. An odd length such as "abc" gives
			// a 1-byte array, then Substring(2, 2) throws ArgumentOutOfRangeException. Non-hex
			// chars throw FormatException.
			byte[] output = new byte[length / 2];

			if (length >= 2)
			{
				for (int i = 0; i < length; i += 2)
					output[i / 2] = Convert.ToByte(input.Substring(i, 2), 16);
			}
			return output;
		}

		/// <summary>
		/// Activates the license.
		/// </summary>
		/// <param name="username">The username.</param>
		/// <param name="password">The password.</param>
		/// <param name="application">The application.</param>
		/// <param name="version">The version.</param>
		/// <param name="license">The license.</param>
		/// <param name="trackingID">The tracking identifier.</param>
		/// <returns></returns>
		public static string ActivateLicense(string username, string password, string application, string version, string license, out string trackingID)
		{
			// Marshal the data from the managed types to
			// the unmanaged types.
			byte[] tmp;

			// The string length is used as the byte count. This matches because ASCII encoding
			// gives one byte per char, with non-ASCII chars becoming '?'.
			uint usernameLength = (uint)username.Length;
			tmp = Encoding.ASCII.GetBytes(username);
			IntPtr pUsername = Marshal.AllocHGlobal(tmp.Length);
			Marshal.Copy(tmp, 0, pUsername, tmp.Length);

			uint passwordLength = (uint)password.Length;
			tmp = Encoding.ASCII.GetBytes(password);
			IntPtr pPassword = Marshal.AllocHGlobal(tmp.Length);
			Marshal.Copy(tmp, 0, pPassword, tmp.Length);

			uint applicationLength = (uint)application.Length;
			tmp = Encoding.ASCII.GetBytes(application);
			IntPtr pApplication = Marshal.AllocHGlobal(tmp.Length);
			Marshal.Copy(tmp, 0, pApplication, tmp.Length);

			uint versionLength = (uint)version.Length;
			tmp = Encoding.ASCII.GetBytes(version);
			IntPtr pVersion = Marshal.AllocHGlobal(tmp.Length);
			Marshal.Copy(tmp, 0, pVersion, tmp.Length);

			uint licenseLength = (uint)license.Length;
			tmp = Encoding.ASCII.GetBytes(license);
			IntPtr pLicense = Marshal.AllocHGlobal(tmp.Length);
			Marshal.Copy(tmp, 0, pLicense, tmp.Length);

			// outputLength goes in as the capacity of pResponse and comes back as the length the
			// native side wrote.
			uint outputLength = 256;
			IntPtr pResponse = Marshal.AllocHGlobal((int)outputLength);

			byte[] ab = new byte[256];	// Activation data
			// The array is pinned so the GC cannot move it while the native call writes through
			// pAdd. It is unpinned only after the tracking ID has been read.
			GCHandle pinnedArray = GCHandle.Alloc(ab, GCHandleType.Pinned);	// Pinned managed array
			IntPtr pAdd = pinnedArray.AddrOfPinnedObject();

			try
			{
				ActivateLicense2(pUsername, ref usernameLength, pPassword, ref passwordLength, pApplication, ref applicationLength, pVersion, ref versionLength, pLicense, ref licenseLength,
					pResponse, ref outputLength, pAdd, (uint)ab.Length);
			}
			catch (DllNotFoundException dllnotfoundexception)
			{
				string dllNotFound = string.Empty;
				if (dllnotfoundexception.Data.Count > 0)
				{
					foreach (System.Collections.DictionaryEntry de in dllnotfoundexception.Data)
					{
						dllNotFound += string.Format(StringTable.GetString148(), de.Key, de.Value);
					}
				}
				DeviceAPI.WriteLog(string.Format(StringTable.GetString149(), dllNotFound, dllnotfoundexception), false, false, false, false, false);
			} 
			catch (Exception e)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString150(), e), false, false, false, false, false);
			}

			// Get data embedded after 44 bytes of returned dataf
			byte[] tmb = new byte[100];
			System.Buffer.BlockCopy(ab, 44, tmb, 0, 100);
			trackingID = Encoding.UTF8.GetString(tmb);
			if (trackingID != null) trackingID = trackingID.TrimEnd('\0'); // remove any null terminators from the string
			pinnedArray.Free();

			// Need this much data for the store
			byte[] signedChallenge = new byte[outputLength];
			Marshal.Copy(pResponse, signedChallenge, 0, signedChallenge.Length);

			// Free the unmanaged memory.
			Marshal.FreeHGlobal(pUsername);
			Marshal.FreeHGlobal(pPassword);
			Marshal.FreeHGlobal(pApplication);
			Marshal.FreeHGlobal(pVersion);
			Marshal.FreeHGlobal(pLicense);
			Marshal.FreeHGlobal(pResponse);

			return ByteArrayToString(signedChallenge);
		}

		/// <summary>
		/// Validates the license.
		/// </summary>
		/// <param name="application">The application.</param>
		/// <param name="license">The license.</param>
		/// <param name="trackingID">The tracking identifier.</param>
		/// <returns></returns>
		public static string ValidateLicense(string application, string license, out string trackingID)
		{
			// Marshal the data from the managed types to
			// the unmanaged types.
			byte[] tmp;

			uint applicationLength = (uint)application.Length;
			tmp = Encoding.ASCII.GetBytes(application);
			IntPtr pApplication = Marshal.AllocHGlobal(tmp.Length);
			Marshal.Copy(tmp, 0, pApplication, tmp.Length);

			uint licenseLength = (uint)license.Length;
			tmp = Encoding.ASCII.GetBytes(license);
			IntPtr pLicense = Marshal.AllocHGlobal(tmp.Length);
			Marshal.Copy(tmp, 0, pLicense, tmp.Length);

			// As in ActivateLicense, this is the response capacity going in and the written length
			// coming out.
			uint outputLength = 256;
			IntPtr pResponse = Marshal.AllocHGlobal((int)outputLength);

			byte[] ab = new byte[256];	// Activation data
			GCHandle pinnedArray = GCHandle.Alloc(ab, GCHandleType.Pinned);	// Pinned managed array
			IntPtr pAdd = pinnedArray.AddrOfPinnedObject();
			// Call the unmanaged method.
			try
			{
				ValidateLicense2(pApplication, ref applicationLength, pLicense, ref licenseLength, pResponse, ref outputLength, pAdd, (uint)ab.Length);
			}
			catch (DllNotFoundException dllnotfoundexception)
			{
				string dllNotFound = string.Empty;
				if (dllnotfoundexception.Data.Count > 0)
				{
					foreach (System.Collections.DictionaryEntry de in dllnotfoundexception.Data)
					{
						dllNotFound += string.Format(StringTable.GetString148(), de.Key, de.Value);
					}
				}
				DeviceAPI.WriteLog(string.Format(StringTable.GetString151(), dllNotFound, dllnotfoundexception), false, false, false, false, false);
			} 
			catch (Exception e)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString152(), e), false, false, false, false, false);
			}

			// Get data embedded after 44 bytes of returned dataf
			byte[] tmb = new byte[100];
			System.Buffer.BlockCopy(ab, 44, tmb, 0, 100);
			trackingID = Encoding.UTF8.GetString(tmb);
			if (trackingID != null) trackingID = trackingID.TrimEnd('\0'); // remove any null terminators from the string
			pinnedArray.Free();

			// Need this much data for the store
			byte[] signedChallenge = new byte[outputLength];
			Marshal.Copy(pResponse, signedChallenge, 0, signedChallenge.Length);

			// Free the unmanaged memory.
			Marshal.FreeHGlobal(pApplication);
			Marshal.FreeHGlobal(pLicense);
			Marshal.FreeHGlobal(pResponse);

			return ByteArrayToString(signedChallenge);
		}

		/// <summary>
		/// Bytes the array to string.
		/// </summary>
		/// <param name="bytes">The bytes.</param>
		/// <returns></returns>
		private static string ByteArrayToString(byte[] bytes)
		{
			// Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET
			// Core, so the result depends on the runtime.
			return System.Text.Encoding.Default.GetString(bytes);
		}

		/// <summary>
		/// Packs the ball data.
		/// </summary>
		/// <param name="m">The ball launch.</param>
		/// <returns></returns>
		private static byte[] SendBallData(BallLaunch m)
		{
			IntPtr lpBuff = System.IntPtr.Zero;
			try
			{
				BallStruct s;
				s.BallSpeed_MPH = m.BallSpeedMPH;
				s.Azimuth_deg = m.AzimuthDeg;
				s.LaunchAngle_deg = m.LaunchAngleDeg;

				// Marshal.SizeOf honours Pack = 1, giving 12 bytes here.
				int rawsize = Marshal.SizeOf(s);
				byte[] rawdatas = new byte[rawsize];
				lpBuff = Marshal.AllocHGlobal(rawsize);
				Marshal.StructureToPtr(s, lpBuff, true);
				Marshal.Copy(lpBuff, rawdatas, 0, rawsize);
				return rawdatas;
			}
			finally
			{
				Marshal.FreeHGlobal(lpBuff);
			}
		}

		/// <summary>
		/// Packs the spin data.
		/// </summary>
		/// <param name="m">The spin data.</param>
		/// <returns></returns>
		private static byte[] SendSpinData(SpinData m)
		{
			IntPtr lpBuff = System.IntPtr.Zero;
			try
			{
				SpinStruct s;
				s.Backspin_RPM = m.BackSpinRPM;
				s.Sidespin_RPM = m.SideSpinRPM;

				int rawsize = Marshal.SizeOf(s);
				byte[] rawdatas = new byte[rawsize];
				lpBuff = Marshal.AllocHGlobal(rawsize);
				Marshal.StructureToPtr(s, lpBuff, true);
				Marshal.Copy(lpBuff, rawdatas, 0, rawsize);

				return rawdatas;
			}
			finally
			{
				Marshal.FreeHGlobal(lpBuff);
			}
		}

		/// <summary>
		/// Packs the club data.
		/// </summary>
		/// <param name="m">The club data.</param>
		/// <returns></returns>
		private static byte[] SendClubData(ClubData m)
		{
			IntPtr lpBuff = System.IntPtr.Zero;
			try
			{
				ClubStruct s;
				s.ClubSpeedMPH = m.ClubSpeedMPH;
				s.ClubSpeedAtImpact_MPH = m.ClubSpeedAtImpactMPH;
				s.ClubSpeedMPH = m.ClubSpeedMPH;
				s.VerticalPath_Deg = m.VerticalPathDeg;
				s.HorizontalPath_Deg = m.HorizontalPathDeg;
				s.FaceAngle_Deg = m.FaceAngleDeg;
				s.LieDeg = m.LieDeg;
				s.LoftDeg = m.LoftDeg;
				s.HorizontalImpactmm = m.HorizontalImpact_mm;
				s.VerticalImpactmm = m.VerticalImpact_mm;
				s.FAxisDeg = m.FAxisDeg;
				s.EffectiveLoftDeg = m.EffectiveLoftDeg;
				s.ClosingRateDegSec = m.ClosingRateDegSec;

				int rawsize = Marshal.SizeOf(s);
				byte[] rawdatas = new byte[rawsize];
				lpBuff = Marshal.AllocHGlobal(rawsize);
				Marshal.StructureToPtr(s, lpBuff, true);
				Marshal.Copy(lpBuff, rawdatas, 0, rawsize);
				return rawdatas;
			}
			finally
			{
				Marshal.FreeHGlobal(lpBuff);
			}
		}

		/// <summary>
		/// Every native send is routed through here. Failures are logged and swallowed, and all
		/// four buffers are freed whatever happens.
		/// </summary>
		private static void SendX(byte[] m, Device n, VersionData o, PayloadKind p)	// PayloadKind determines which native call is made
		{
			IntPtr ptrToDat = System.IntPtr.Zero;
			IntPtr ptrToDevName = System.IntPtr.Zero;
			IntPtr ptrToSerial = System.IntPtr.Zero;
			IntPtr ptrToHW = System.IntPtr.Zero;

			try
			{
				// Unpack the Device name
				string devName = n.Name;
				string serial = n.Serial;
				string hw = n.Hardware;

				// Create an unmanaged version of the data
				ptrToDat = Marshal.AllocHGlobal(m.Length);
				Marshal.Copy(m, 0, ptrToDat, m.Length);

				uint n1 = (uint)devName.Length;
				byte[] tmp = System.Text.Encoding.ASCII.GetBytes(devName);
				// devName.Length is used as the byte count, which matches the ASCII bytes one for
				// one.
				ptrToDevName = Marshal.AllocHGlobal(devName.Length);
				Marshal.Copy(tmp, 0, ptrToDevName, devName.Length);

				uint serialLength = (uint)serial.Length;
				byte[] tmp3 = System.Text.Encoding.ASCII.GetBytes(serial);
				ptrToSerial = Marshal.AllocHGlobal(serial.Length);
				Marshal.Copy(tmp3, 0, ptrToSerial, serial.Length);

				uint hwLength = (uint)hw.Length;
				byte[] tmp5 = System.Text.Encoding.ASCII.GetBytes(hw);
				ptrToHW = Marshal.AllocHGlobal(hw.Length);
				Marshal.Copy(tmp5, 0, ptrToHW, hw.Length);

				// Pack the parameters
				uint v = 0;
				// Major goes in bits 24 to 31, minor in bits 16 to 23, release in the low 16 bits.
				// Major 2, minor 5, release 10 give 0x0205000A. A release above 0xFFFF would
				// overlap the minor bits.
				v |= (o.FirmwareMajorNumber << 24) | (o.FirmwareMinorNumber << 16) | (o.FirmwareReleaseNumber);

				switch (p)
				{
					case PayloadKind.BallLaunch:
						SendBallData(ptrToDat, ptrToDevName, n1, ptrToSerial, serialLength, ptrToHW, hwLength, v, o.FirmwareBuildNumber);
						break;
					case PayloadKind.SpinData:
						SendSpinData(ptrToDat, ptrToDevName, n1, ptrToSerial, serialLength, ptrToHW, hwLength, v, o.FirmwareBuildNumber);
						break;
					case PayloadKind.ClubData:
						SendClubData(ptrToDat, ptrToDevName, n1, ptrToSerial, serialLength, ptrToHW, hwLength, v, o.FirmwareBuildNumber);
						break;
					case PayloadKind.PuttBallLaunch:
						SendPuttBallLaunch(ptrToDat, ptrToDevName, n1, ptrToSerial, serialLength, ptrToHW, hwLength, v, o.FirmwareBuildNumber);
						break;
					case PayloadKind.PuttBallData:
						SendPuttBallData(ptrToDat, ptrToDevName, n1, ptrToSerial, serialLength, ptrToHW, hwLength, v, o.FirmwareBuildNumber);
						break;
					case PayloadKind.PuttDownSwingData:
						SendPuttDownswingData(ptrToDat, ptrToDevName, n1, ptrToSerial, serialLength, ptrToHW, hwLength, v, o.FirmwareBuildNumber);
						break;
				}
			}
			catch (DllNotFoundException dllnotfoundexception)
			{
				string dllNotFound = string.Empty;
				if (dllnotfoundexception.Data.Count > 0)
				{
					foreach (System.Collections.DictionaryEntry de in dllnotfoundexception.Data)
					{
						dllNotFound += string.Format(StringTable.GetString148(), de.Key, de.Value);
					}
				}
				DeviceAPI.WriteLog(string.Format(StringTable.GetString153(), p, dllNotFound, dllnotfoundexception), false, false, false, false, false);
			} 
			catch (Exception e)
			{
				DeviceAPI.WriteLog(string.Format(StringTable.GetString154(), p, e), false, false, false, false, false);
			}
			finally
			{
				// Free the unmanaged memory.
				Marshal.FreeHGlobal(ptrToDat);
				Marshal.FreeHGlobal(ptrToDevName);
				Marshal.FreeHGlobal(ptrToSerial);
				Marshal.FreeHGlobal(ptrToHW);
			}
		}

		/// <summary>
		/// Sends the putt ball launch.
		/// </summary>
		/// <param name="pbl">Putt Ball Launch.</param>
		/// <param name="device">The Putt Device.</param>
		/// <param name="vd">Version data for this card.</param>
		internal static void PublishPuttBallLaunch(PuttBallLaunch pbl, Device device, VersionData vd)
		{
			try
			{
				byte[] rawdatas;

				using (var mstream = new System.IO.MemoryStream())
				using (var writer = new System.IO.BinaryWriter(mstream))
				{
					// The casts fix each field at 4 bytes. BinaryWriter writes little-endian, so
					// the 12 bytes match the BallStruct layout.
					writer.Write((float)pbl.BallSpeedMPH);
					writer.Write((float)pbl.AzimuthDeg);
					writer.Write((float)pbl.LaunchAngleDeg);
					writer.Flush();
					rawdatas = mstream.ToArray();
				}

				SendX(rawdatas, device, vd, PayloadKind.PuttBallLaunch);
			}
			catch (Exception ex)
			{
				// Exceptions are written to the console and not rethrown, so a failed send never
				// reaches the caller.
				Console.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Sends the putt ball data.
		/// </summary>
		/// <param name="pbd">Putt Ball Data.</param>
		/// <param name="device">The Putt Device.</param>
		/// <param name="vd">Version data for this card.</param>
		internal static void PublishPuttBallData(PuttBallData pbd, Device device, VersionData vd)
		{
			try
			{
				byte[] rawdatas;

				using (var mstream = new System.IO.MemoryStream())
				using (var writer = new System.IO.BinaryWriter(mstream))
				{
					writer.Write(pbd.BallSpeedMPH);
					writer.Write(pbd.LaunchAngleDeg);
					writer.Write(pbd.LaunchSpinTotalRPM);
					writer.Write(pbd.LaunchSpinAxisDeg);
					writer.Write(pbd.CarryDistance_mm);
					writer.Write(pbd.IdealBallSpinRPM);
					writer.Write(pbd.SkidDistance_mm);
					writer.Write(pbd.FullRollSpinRPM);
					writer.Write(pbd.TotalEstimatedDistance_mm);
					writer.Write(pbd.AzimuthDeflectionDeg);
					writer.Write(pbd.DecelerationAfterRoll_mpss);
					writer.Write(pbd.StimpFt);
					writer.Write(pbd.TimeToFullRollSec);
					writer.Flush();
					rawdatas = mstream.ToArray();
				}

				SendX(rawdatas, device, vd, PayloadKind.PuttBallData);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Sends the putt downswing data.
		/// </summary>
		/// <param name="pdsd">Putt Swing Data.</param>
		/// <param name="device">The Putt Device.</param>
		/// <param name="vd">Version data for this card.</param>
		internal static void PublishPuttDownSwingData(PuttDownSwingData pdsd, Device device, VersionData vd)
		{
			try
			{
				byte[] rawdatas;

				using (var mstream = new System.IO.MemoryStream())
				using (var writer = new System.IO.BinaryWriter(mstream))
				{
					writer.Write(pdsd.ClubSpeedMPH);
					writer.Write(pdsd.VerticalPathDeg);
					writer.Write(pdsd.HorizontalPathDeg);
					writer.Write(pdsd.FaceAngleDeg);
					writer.Write(pdsd.LieDeg);
					writer.Write(pdsd.LoftDeg);
					writer.Write(pdsd.HorizontalImpact_mm);
					writer.Write(pdsd.VerticalImpact_mm);
					writer.Write(pdsd.ClosingRateDegSec);
					// Algorithm is written as a single trailing byte, so its value must fit in 0
					// to 255 or it is truncated.
					writer.Write((byte)pdsd.Algorithm);
					writer.Flush();
					rawdatas = mstream.ToArray();
				}

				SendX(rawdatas, device, vd, PayloadKind.PuttDownSwingData);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Sends the ball data.
		/// </summary>
		/// <param name="m">The ball launch.</param>
		/// <param name="n">The device.</param>
		/// <param name="o">The version data.</param>
		internal static void PublishBallLaunch(BallLaunch m, Device n, VersionData o)	// n is the device descriptor
		{
			SendX(SendBallData(m), n, o, PayloadKind.BallLaunch);
		}

		/// <summary>
		/// Sends the spin data.
		/// </summary>
		/// <param name="m">The spin data.</param>
		/// <param name="n">The device.</param>
		/// <param name="o">The version data.</param>
		internal static void PublishSpinData(SpinData m, Device n, VersionData o)	// n is the device descriptor
		{
			SendX(SendSpinData(m), n, o, PayloadKind.SpinData);
		}

		/// <summary>
		/// Sends the club data.
		/// </summary>
		/// <param name="m">The club data.</param>
		/// <param name="n">The device.</param>
		/// <param name="o">The version data.</param>
		internal static void PublishClubData(ClubData m, Device n, VersionData o)	// n is the device descriptor
		{
			SendX(SendClubData(m), n, o, PayloadKind.ClubData);
		}

		/// <summary>
		/// Reads the value.
		/// </summary>
		/// <param name="path">The path of the target file.</param>
		/// <param name="data">The file specified is read into memory or the object is null.</param>
		/// <param name="Beginning">The beginning.</param>
		/// <param name="End">The end of the desired text.</param>
		/// <param name="validFlag">An optional flag.  IE  true or false.</param>
		/// <returns></returns>
		private string ReadValue(string path, string data, string Beginning, string End, string validFlag = null)
		{
			// Read the desired string value
			try
			{
				// Missing data, a missing tag or an empty value each append a default entry to the
				// config file and return validFlag. The first run against an absent file therefore
				// writes one entry per setting.
				string defaultEntry = Beginning + validFlag + End + StringTable.GetString155();
				if (data == null)
				{
					System.IO.File.AppendAllText(path, defaultEntry);
					return validFlag;
				}

				// Get the starting point
				int startPosition = data.IndexOf(Beginning);
				if (startPosition == -1)
				{
					System.IO.File.AppendAllText(path, defaultEntry);
					return validFlag;
				}

				startPosition += Beginning.Length;

				// Get the end of the text
				int endPosition = data.IndexOf(End);

				if (endPosition == -1)
				{
					System.IO.File.AppendAllText(path, defaultEntry);
					return validFlag;	// Just return this
				}

				// Number of characters to extract
				int length = endPosition - startPosition;

				if (length < 1)
				{
					System.IO.File.AppendAllText(path, defaultEntry);
					return validFlag;
				}

				return data.Substring(startPosition, length);
			}
			catch
			{
				return validFlag;
			}
		}

		/// <summary>
		/// Initializes the values in the LicenseAPI instance.
		/// </summary>
		private void Load()
		{
			try
			{
				// Check to see if the directory exists. 
				if (!Directory.Exists(licenseAPIConfig))
				{
					// Create the directory. 
					Directory.CreateDirectory(licenseAPIConfig);
				}

				// Try to read the config file.  False on any error.  Just copy the bytes.
				string fileData;
				try
				{
					fileData = System.IO.File.ReadAllText(licenseAPIPath);
				}
				catch
				{
					fileData = null;
				}
				// defaultEndpoint was copied from the static Endpoint when this instance was
				// created, so it may already be a previously loaded endpoint.
				sdkEndpoint = ReadValue(licenseAPIPath, fileData, StringTable.GetString156(), StringTable.GetString157(), defaultEndpoint);
				licenseEndpoint = ReadValue(licenseAPIPath, fileData, StringTable.GetString158(), StringTable.GetString159(), defaultEndpoint);
				// UseHTTPS and LogAlways are static, so each new instance reloads them and changes
				// the setting for every instance.
				UseHTTPS = ReadValue(licenseAPIPath, fileData, StringTable.GetString160(), StringTable.GetString161(), StringTable.GetString135()) == StringTable.GetString135() ? true : false;
				LogAlways = ReadValue(licenseAPIPath, fileData, StringTable.GetString162(), StringTable.GetString163(), StringTable.GetString164()) == StringTable.GetString135() ? true : false;

				// Log
				DeviceAPI.WriteLog(string.Format(StringTable.GetString165(), sdkEndpoint, licenseEndpoint, LogAlways), false, false, false, false, false);
			}
			catch
			{
				DeviceAPI.WriteLog(StringTable.GetString166(), false, false, false, false, false);
			}
		}

		/// <summary>
		/// Builds the license token sent with the SDK validation.
		/// </summary>
		private string BuildLicenseToken()
		{
			return StringTable.GetString167() + StringTable.GetString168() + Environment.MachineName + StringTable.GetString169()
				+ StringTable.GetString170() + StringTable.GetString171() + StringTable.GetString172() + StringTable.GetString173()
				+ StringTable.GetString174() + StringTable.GetString175();
		}

		private static bool managedLicensing = false;
		private static bool setManagedLicensing = false;			// The log entry is to remind of the value of the flag
		internal static int InstanceCount = 0;
		private static string Identifier = null;

		private static string licenseTokenUUID = null;

		/// <summary>
		/// Static and reassigned by the validation methods, so all instances share one current
		/// host.
		/// </summary>
		private static string Endpoint = StringTable.GetString176();						// Server used for production
		private static bool UseHTTPS = true;				// As opposed to HTTP.  Should normally be used with an SSL server
		private static bool LogAlways = false;
		private static bool internetEnabled = true;
		/// <summary>
		/// One shared exception instance, thrown each time InternetEnabled is false.
		/// </summary>
		private static System.Net.WebException simInternetException = new System.Net.WebException(StringTable.GetString177());
		private static string licenseAPIConfig = DeviceAPI.LogFileFolder;
		private static string licenseAPIPath = licenseAPIConfig + StringTable.GetString178();
	}
}
