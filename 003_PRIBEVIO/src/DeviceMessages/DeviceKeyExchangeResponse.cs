/*
 * Decodes a key-exchange reply from the device into read-only properties: a 16-bit value, a
 * 32-byte public key, two 64-byte text fields, and a trailing JSON block from which one string
 * value is extracted. All parsing happens in the byte-array constructor, so the properties are
 * filled only when a received buffer is passed in. The parameterless constructor passes null,
 * which returns before any parsing, and then sizes an empty message with a 1024-byte payload. The
 * 16-bit value also serves as the expected length of the JSON block and is checked against the
 * bytes actually present.
 */
using System;
using PRIBEVIO;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace DeviceMessages
{
    class DeviceKeyExchangeResponse : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetDeviceKeyExchangeResponse;

        ushort _KeyId;
        /// <summary>
        /// External Property KeyId
        /// </summary>
        public ushort KeyId
        {
            get
            {
                return _KeyId;
            }

            private set
            {
                _KeyId = value;
            }
        }

        byte[] _PublicKey;
        /// <summary>
        /// External Property PublicKey
        /// </summary>
        public byte[] PublicKey
        {
            get
            {
                return _PublicKey;
            }

            private set
            {
                _PublicKey = value;
            }
        }

        byte[] _Nonce;
        /// <summary>
        /// External Property Nonce
        /// </summary>
        public byte[] Nonce
        {
            get
            {
                return _Nonce;
            }

            private set
            {
                _Nonce = value;
            }
        }

        string _NonceText;
        /// <summary>
        /// External Property NonceText
        /// </summary>
        public string NonceText
        {
            get
            {
                return _NonceText;
            }

            private set
            {
                _NonceText = value;
            }
        }

        byte[] _Certificate;
        /// <summary>
        /// External Property Certificate
        /// </summary>
        public byte[] Certificate
        {
            get
            {
                return _Certificate;
            }

            private set
            {
                _Certificate = value;
            }
        }

        string _CertificateText;
        /// <summary>
        /// External Property CertificateText
        /// </summary>
        public string CertificateText
        {
            get
            {
                return _CertificateText;
            }

            private set
            {
                _CertificateText = value;
            }
        }

        byte[] _Signature;
        /// <summary>
        /// External Property Signature
        /// </summary>
        public byte[] Signature
        {
            get
            {
                return _Signature;
            }

            private set
            {
                _Signature = value;
            }
        }

        string _JsonText;
        /// <summary>
        /// External Property JsonText
        /// </summary>
        public string JsonText
        {
            get
            {
                return _JsonText;
            }

            private set
            {
                _JsonText = value;
            }
        }

        string _JsonValue;
        /// <summary>
        /// External Property JsonValue
        /// </summary>
        public string JsonValue
        {
            get
            {
                return _JsonValue;
            }

            private set
            {
                _JsonValue = value;
            }
        }

        public DeviceKeyExchangeResponse() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.GetDeviceKeyExchangeResponse, 1024);
        }

        public DeviceKeyExchangeResponse(byte[] b)
            : base(b)
        {
            // With no buffer, every property keeps its default of zero or null.
            if (null == b)
            {
                return;
            }

            // Fixed layout: KeyId at 6–7, PublicKey at 8–39, NonceText at 40–103, CertificateText
            // at 104–167, and JSON from byte 168 onward.
            int offset = 6;

            int len = 2;
            this.KeyId = ToUInt16(offset);
            offset += len;
            len = 32;
            this.PublicKey = new byte[len];
            // Array.Copy throws if the buffer is shorter than 40 bytes, so a truncated reply fails
            // here instead of producing a partial key.
            Array.Copy(b, offset, this.PublicKey, 0, len);
            offset += len;
            len = 64;
            this.NonceText = PRIBEVIO.Messaging.Message.ByteArrayToString(b, offset, len, true, false);
            offset += len;
            len = 64;
            this.CertificateText = PRIBEVIO.Messaging.Message.ByteArrayToString(b, offset, len, true, false);
            offset += len;
            // The JSON length is everything after byte 167 except the final byte; for a 300-byte
            // buffer, offset is 168 and len = 300 - 169 = 131.
            len = b.Length - (offset + 1);
            // A mismatch with KeyId is logged, and the smaller of the two lengths is used: with
            // 131 bytes available, a KeyId of 120 gives len 120, while a KeyId of 140 keeps 131.
            if (this.KeyId != len)
            {
                PRIBEVIO.DeviceAPI.WriteLog(string.Format(Localization.StringTable.jC(), this.KeyId, len), false, false, false, false, false);
                if (this.KeyId < len)
                    len = this.KeyId;
            }
            this.JsonText = PRIBEVIO.Messaging.Message.ByteArrayToString(b, offset, len, true, false);
            // Every occurrence of a string-table substring is removed from the text before it is
            // parsed.
            this.JsonText = this.JsonText.Replace(Localization.StringTable.jc(), string.Empty);

            // Invalid JSON, or a missing key (the indexer then yields null and ToObject throws),
            // ends in the catch; the catch logs the exception and substitutes a string-table
            // fallback, so construction does not fail at this step.
            try
            {
                JObject j = JObject.Parse(this.JsonText);
                this.JsonValue = j[Localization.StringTable.GetString205()].ToObject<string>();
            }
            catch (Exception ex)
            {
                PRIBEVIO.DeviceAPI.WriteLog(string.Concat(Localization.StringTable.jD(), ex), false, false, false, false, false);
                this.JsonValue = Localization.StringTable.GetString57();
            }
        }
    }
}
