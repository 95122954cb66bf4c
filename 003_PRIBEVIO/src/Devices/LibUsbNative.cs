/*
 * Declares P/Invoke bindings to the libusb 1.0 shared library, along with the structs and enums
 * those calls exchange. Callers start a context with Init, list devices, open a handle, claim
 * interfaces and move data through control, bulk or interrupt transfers. They then release, close
 * and call Exit on the same context. The only managed logic is descriptor reading, which wraps a
 * standard GET_DESCRIPTOR control transfer. Most calls report status as ErrorCode, where zero is
 * success and negative values are libusb errors.
 */
using System;
using System.Runtime.InteropServices;

#nullable disable
namespace Devices;

internal static class LibUsbNative
{
    private const string LibraryName = "libusb-1.0.so.0";

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_init")]
    public static extern LibUsbNative.ErrorCode Init(out IntPtr context);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_set_debug")]
    public static extern void SetDebug(IntPtr context, int level);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_exit")]
    public static extern void Exit(IntPtr context);

    /// <summary>
    /// Returns the device count, or a negative error, as an IntPtr. It fills list with a native
    /// array that must be passed back through FreeDeviceList.
    /// </summary>
    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_get_device_list")]
    public static extern IntPtr GetDeviceList(IntPtr context, out IntPtr list);

    /// <summary>
    /// A nonzero unrefDevices also drops one reference from each listed device, so any device kept
    /// after freeing needs RefDevice first.
    /// </summary>
    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_free_device_list")]
    public static extern void FreeDeviceList(IntPtr list, IntPtr unrefDevices);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_ref_device")]
    public static extern IntPtr RefDevice(IntPtr device);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_unref_device")]
    public static extern void UnrefDevice(IntPtr device);

    /// <summary>
    /// Returns the packet size for the given endpoint address, or a negative libusb error.
    /// </summary>
    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_get_max_packet_size")]
    public static extern int GetMaxPacketSize(IntPtr device, byte endpoint);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_open")]
    public static extern LibUsbNative.ErrorCode Open(IntPtr device, out IntPtr handle);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_close")]
    public static extern void Close(IntPtr handle);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_get_configuration")]
    public static extern LibUsbNative.ErrorCode GetConfiguration(IntPtr handle, out int configuration);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_set_configuration")]
    public static extern LibUsbNative.ErrorCode SetConfiguration(IntPtr handle, int configuration);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_claim_interface")]
    public static extern LibUsbNative.ErrorCode ClaimInterface(IntPtr handle, int interfaceNumber);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_release_interface")]
    public static extern LibUsbNative.ErrorCode ReleaseInterface(IntPtr handle, int interfaceNumber);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_set_interface_alt_setting")]
    public static extern LibUsbNative.ErrorCode SetInterfaceAltSetting(IntPtr handle, int interfaceNumber, int alternateSetting);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_clear_halt")]
    public static extern LibUsbNative.ErrorCode ClearHalt(IntPtr handle, byte endpoint);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_reset_device")]
    public static extern LibUsbNative.ErrorCode ResetDevice(IntPtr handle);

    /// <summary>
    /// libusb returns 1 when a kernel driver is bound and 0 when none is, so 1 arrives here as an
    /// ErrorCode value with no named member.
    /// </summary>
    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_kernel_driver_active")]
    public static extern LibUsbNative.ErrorCode IsKernelDriverActive(IntPtr handle, int interfaceNumber);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_detach_kernel_driver")]
    public static extern LibUsbNative.ErrorCode DetachKernelDriver(IntPtr handle, int interfaceNumber);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_attach_kernel_driver")]
    public static extern LibUsbNative.ErrorCode AttachKernelDriver(IntPtr handle, int interfaceNumber);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_get_version")]
    public static extern IntPtr GetVersion();

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_get_device_descriptor")]
    public static extern LibUsbNative.ErrorCode GetDeviceDescriptor(IntPtr device, out LibUsbNative.DeviceDescriptor descriptor);

    /// <summary>
    /// The returned config pointer is native memory and must be released with FreeConfigDescriptor.
    /// </summary>
    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_get_active_config_descriptor")]
    public static extern LibUsbNative.ErrorCode GetActiveConfigDescriptor(IntPtr device, out IntPtr config);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_get_config_descriptor_by_value")]
    public static extern LibUsbNative.ErrorCode GetConfigDescriptorByValue(IntPtr device, byte configurationValue, out IntPtr config);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_free_config_descriptor")]
    public static extern void FreeConfigDescriptor(IntPtr config);

    /// <summary>
    /// On success the result is the number of bytes transferred, which is a positive value outside
    /// the named ErrorCode members. The timeout is in milliseconds.
    /// </summary>
    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_control_transfer")]
    public static extern LibUsbNative.ErrorCode ControlTransfer(
      IntPtr handle,
      byte requestType,
      byte request,
      ushort value,
      ushort index,
      byte[] data,
      ushort length,
      uint timeout);

    /// <summary>
    /// Success is reported as zero, with the byte count in transferred. That count can be below
    /// length when the device sends a short packet or the timeout ends the transfer.
    /// </summary>
    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_bulk_transfer")]
    public static extern LibUsbNative.ErrorCode BulkTransfer(
      IntPtr handle,
      byte endpoint,
      byte[] data,
      int length,
      out int transferred,
      uint timeout);

    [DllImport("libusb-1.0.so.0", EntryPoint = "libusb_interrupt_transfer")]
    public static extern LibUsbNative.ErrorCode InterruptTransfer(
      IntPtr handle,
      byte endpoint,
      byte[] data,
      int length,
      out int transferred,
      uint timeout);

    /// <summary>
    /// Sends a standard device-to-host GET_DESCRIPTOR request with a one-second timeout. wValue
    /// packs the descriptor type into the high byte and the index into the low byte, so String (3)
    /// at index 2 gives 0x0302. wIndex carries the language ID.
    /// </summary>
    private static LibUsbNative.ErrorCode RequestDescriptor(
      IntPtr handle,
      LibUsbNative.DescriptorType type,
      byte index,
      byte[] data,
      ushort length,
      ushort languageId)
    {
      return LibUsbNative.ControlTransfer(handle, (byte) LibUsbNative.EndpointDirection.In, (byte) LibUsbNative.StandardRequest.GetDescriptor, (ushort) ((int) type << 8 | (int) index), languageId, data, length, 1000U);
    }

    /// <summary>
    /// Passes language ID 0, which descriptors other than strings expect. For string index 0 this
    /// fetches the device's list of supported languages.
    /// </summary>
    public static LibUsbNative.ErrorCode ReadDescriptor(IntPtr handle, LibUsbNative.DescriptorType type, byte index, byte[] data, ushort length) => LibUsbNative.RequestDescriptor(handle, type, index, data, length, (ushort) 0);

    /// <summary>
    /// The type argument is ignored: the request always asks for a String descriptor in the given
    /// language.
    /// </summary>
    public static LibUsbNative.ErrorCode ReadStringDescriptorLang(IntPtr handle, LibUsbNative.DescriptorType type, byte index, ushort languageId, byte[] data, ushort length) => LibUsbNative.RequestDescriptor(handle, LibUsbNative.DescriptorType.String, index, data, length, languageId);

    /// <summary>
    /// Field order and sizes follow the 18-byte USB device descriptor, so libusb can fill the
    /// struct directly; reordering fields breaks the marshaled layout.
    /// </summary>
    public struct DeviceDescriptor
    {
      public byte Length;
      public byte DescriptorType;
      public ushort BcdUsb;
      public byte DeviceClass;
      public byte DeviceSubClass;
      public byte DeviceProtocol;
      public byte MaxPacketSize0;
      public ushort VendorId;
      public ushort ProductId;
      public ushort BcdDevice;
      public byte ManufacturerIndex;
      public byte ProductIndex;
      public byte SerialNumberIndex;
      public byte ConfigurationCount;
    }

    /// <summary>
    /// Values match the USB descriptor type codes that RequestDescriptor places in the high byte of
    /// wValue.
    /// </summary>
    public enum DescriptorType : byte
    {
      Device = 1,
      Configuration = 2,
      String = 3,
      Interface = 4,
      Endpoint = 5,
      Hid = 33, // 0x21
      HidReport = 34, // 0x22
      HidPhysical = 35, // 0x23
      Hub = 41, // 0x29
    }

    public enum StandardRequest : byte
    {
      GetDescriptor = 6,
    }

    /// <summary>
    /// These are the type bits 5 and 6 of bmRequestType, to be combined with a direction value when
    /// building a request.
    /// </summary>
    public enum RequestType2 : byte
    {
      Standard = 0,
      Class = 32, // 0x20
      Vendor = 64, // 0x40
    }

    public struct Quad
    {
      public ushort First;
      public ushort Second;
      public ushort Third;
      public ushort Fourth;
    }

    public enum ClassCode : byte
    {
      HumanInterface = 3,
      MassStorage = 8,
      VendorSpecific = byte.MaxValue, // 0xFF
    }

    /// <summary>
    /// Sets bit 7 of an endpoint address, so In combined with endpoint number 1 gives 0x81.
    /// </summary>
    public enum EndpointDirection : byte
    {
      In = 128, // 0x80
      Out = 0,
    }

    public enum TransferType : byte
    {
      Control = 0,
      Isochronous = 1,
      Bulk = 2,
      Interrupt = 3,
    }

    public enum IsoSyncType : byte
    {
      None = 0,
      Asynchronous = 1,
      Adaptive = 2,
      Synchronous = 3,
    }

    /// <summary>
    /// Mirrors libusb status codes. Transfer calls can also return positive byte counts through
    /// this type.
    /// </summary>
    public enum ErrorCode
    {
      Success = 0,
      IoError = -1, // 0xFFFFFFFF
      InvalidParameter = -2, // 0xFFFFFFFE
      AccessDenied = -3, // 0xFFFFFFFD
      NoDevice = -4, // 0xFFFFFFFC
      NotFound = -5, // 0xFFFFFFFB
      Busy = -6, // 0xFFFFFFFA
      Timeout = -7, // 0xFFFFFFF9
      Overflow = -8, // 0xFFFFFFF8
      Pipe = -9, // 0xFFFFFFF7
      Interrupted = -10, // 0xFFFFFFF6
      OutOfMemory = -11, // 0xFFFFFFF5
      NotSupported = -12, // 0xFFFFFFF4
    }
}
