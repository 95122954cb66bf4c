using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Response to an UnlockDevice command.
    ///
    /// KeyAgreementOk - true/false if the key agreement was ok.
    /// UnlockOk - true/false if the device was unlocked successfully.
    /// RxTimeout - The amount of time  used at the receiver as a timeout.
    /// 
    /// Packet transfer direction:
    /// 
    ///     Promote --> Host      (OUT)
    ///
    /// Input Format:
    ///     bool   Key Agreement Ok 1byte
    ///     bool   Unlock Ok        1byte
    ///     float  RxTimeout        4byte
    /// </summary>
    class UnlockDeviceDHResponse2 : PRIBEVIO.Messaging.Message
    {
#region Constants
        /// <summary>
        /// Message Type. Never Modify Me.
        /// </summary>
        public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.UnlockDeviceDHResponse;
#endregion Constants

        /// <summary>
        /// These are cached at construction. SetStatus does not update them, so the getters keep
        /// returning the values parsed then.
        /// </summary>
        private bool keyAgreementOk;
        private bool unlockOk;
        private float rxTimeout;

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public UnlockDeviceDHResponse2()
            : this(null)
        {
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
		public UnlockDeviceDHResponse2(byte[] byteData)
			: base(byteData)
		{
            if (byteData == null)
            {
                // Null input gets a 6-byte payload (1 + 1 + 4) before the fields are read from it.
                Initialize(PRIBEVIO.Messaging.Messages.UnlockDeviceDHResponse, 6);
            }
            int offset = 6;
            byte b = ToByte(offset);
            // Only 1 counts as true; 2 or 0xFF read as false.
            keyAgreementOk = b == 1;
            string debug = $"Unlock Device DH Response: keyAgreementOk@{offset} = {keyAgreementOk} - 0x{b:00}";
            offset++;
            b = ToByte(offset);
            unlockOk = b == 1;
            debug += $" unlockOk@{offset} = {unlockOk} - 0x{b:00}";
            offset++;
            rxTimeout = ToFloat(offset);
            debug += $" rxTimout@{offset} = {rxTimeout}";
            offset +=4;
            // Logs only on a failed flag or a timeout outside (0, 45]. A timeout of 0 or 60 is
            // logged, 30 is not.
            if (!keyAgreementOk || !unlockOk || rxTimeout <= 0 || rxTimeout > 45)
            {
                PRIBEVIO.DeviceAPI.WriteLog(debug, false, false, false, false, false);
            }
        }

        public void SetStatus(bool keyAgreementOk, bool unlockOk, float rxTimeout)
        {
            int offset = 6;
			buffer[offset] = keyAgreementOk ? (byte)0x01 : (byte)0x00;
            offset++;
			buffer[offset] = unlockOk ? (byte)0x01 : (byte)0x00;
            offset++;
            // The float sits at bytes 8 to 11, the same offset the constructor reads with ToFloat.
            this.SetField(rxTimeout, offset);
            offset += 4;
        }

        public bool GetFirstFlag()
        {
            return keyAgreementOk;
        }

        public bool GetSecondFlag()
        {
            return unlockOk;
        }
        
        public float GetMeasuredValue()
        {
            return rxTimeout;
        }
    }
}
