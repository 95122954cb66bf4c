/*
 * Builds a device signature message that can carry a license key. The parameterless constructor
 * initializes the message as GetDeviceSignatureDHMessage, and ApplyLicenseKey strips the key's
 * dashes and writes it into that buffer.
 */
using DeviceMessages2;
using PRIBEVIO;
using PRIBEVIO.Messaging;
using Localization;
using System;

#nullable disable
namespace DeviceMessages;

internal class LicenseKeyExchange : GetDeviceSignatureDHMessage2
{

  public LicenseKeyExchange()
    : this((byte[]) null)
  {
    this.Initialize(Messages.GetDeviceSignatureDHMessage, 32U);
  }

  public LicenseKeyExchange(byte[] data)
    : base(data)
  {
  }

  public void ApplyLicenseKey(string licenseKey)
  {
    string s = string.Empty;
    foreach (char ch in licenseKey)
    {
      if (ch != '-')
        s += ch.ToString();
    }
    DeviceAPI.WriteLog(string.Format(StringTable.jg(), s.Length), false, false, false, false, false);
    // Only a key that is exactly 32 characters long after stripping is written. Any other length
    // is logged and leaves the buffer unchanged.
    if (s.Length != 32)
    {
      DeviceAPI.WriteLog(string.Format(StringTable.jH(), s.Length), false, false, false, false, false);
    }
    else
    {
      int offset = 22;
      // The 16 converted bytes land in buffer bytes 22 through 37.
      Buffer.BlockCopy(LicenseAPI.hexToBinary(s), 0, this.buffer, offset, 16);
    }
  }
}
