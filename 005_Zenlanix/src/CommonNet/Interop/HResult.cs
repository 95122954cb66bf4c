namespace CommonNet.Interop
{
    internal enum HResult
    {
        /// <summary>
        /// Values follow the Windows HRESULT layout; codes with the high bit set need unchecked
        /// casts to fit in int.
        /// </summary>
        S_OK = 0x00000000, // Operation Successful
        S_FALSE = 0x00000001, // FALSE (not an error, but equal to false)

        /// <summary>
        /// The HRESULT for &quot;Not Implemented&quot;
        /// </summary>
        E_NOTIMPL = unchecked((int)0x80004001),

        /// <summary>
        /// The HRESULT for &quot;No Interface&quot;
        /// </summary>
        E_NOINTERFACE = unchecked((int)0x80004002),

        E_POINTER = unchecked((int)0x80004003),

        /// <summary>
        /// The HRESULT for &quot;Operation Aborted&quot;
        /// </summary>
        E_ABORT = unchecked((int)0x80004004),

        E_FAIL = unchecked((int)0x80004005),

        E_UNEXPECTED = unchecked((int)0x8000FFFF),

        E_ACCESSDENIED = unchecked((int)0x80070005),

        E_HANDLE = unchecked((int)0x80070006),

        E_OUTOFMEMORY = unchecked((int)0x8007000E),

        E_INVALIDARG = unchecked((int)0x80070057),

        /// <summary>
        /// This is the the same as WPD_E_DEVICE_UNREACHABLE or 0x8007001E.
        /// </summary>
        ERROR_READ_FAULT = unchecked((int)0x8007001E),

        /// <summary>
        /// This is the same as ERROR_READ_FAULT
        /// </summary>
        ERROR_READ_FAULT2 = 30,

        /// <summary>
        /// This could generated from an unexpected removal as well?
        /// 
        /// This is suppose to indicate an unknown hardware error.
        /// </summary>
        ERROR_GEN_FAILURE = unchecked((int)0x8007001F),

        ERROR_WRITE_FAULT = unchecked((int)0x8007001D),

        /// <summary>
        /// This could generated from an unexpected removal as well?
        /// </summary>
        ERROR_DEVICE_UNREACHABLE = unchecked((int)0x80070141),

        E_WPD_DEVICE_ALREADY_OPENED = unchecked((int)0x802A0001),
        E_WPD_DEVICE_NOT_OPEN = unchecked((int)0x802A0002),

        /// <summary>
        /// This can be returned when we unexpectedly lose connection with the device.
        /// </summary>
        E_WPD_DEVICE_IS_HUNG = unchecked((int)0x802A0006),

        /// <summary>
        /// 0x8007xxxx values wrap Win32 error codes in the low 16 bits.
        /// </summary>
        ERROR_OBJECT_NOT_FOUND = unchecked((int)0x800710D8)
    }
}
