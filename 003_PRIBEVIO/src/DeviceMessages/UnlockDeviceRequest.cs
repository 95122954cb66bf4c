/*
 * Carries a 16-byte unlock key that is copied into the payload at offset 6.
 */
using System;
using PRIBEVIO;

namespace DeviceMessages
{
    class UnlockDeviceRequest : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.UnlockDeviceMessage;

        public UnlockDeviceRequest() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.UnlockDeviceMessage, 16);
        }
        
        public UnlockDeviceRequest(byte[] b) : base(b)
        { }

        public void SetUnlockKey(byte[] key)
        {
                // Exactly 16 bytes are copied; Buffer.BlockCopy throws if key is null or shorter
                // than 16 bytes, and any extra bytes are ignored.
                Buffer.BlockCopy(key, 0, this.buffer, 6, 16);
        }
    }
}
