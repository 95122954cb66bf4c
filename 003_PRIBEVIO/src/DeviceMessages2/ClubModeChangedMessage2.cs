using System;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Notifies a host device that the club mode changed status.
    ///
    /// Packet transfer direction:
    /// 
    ///     Promote --> HOST      (OUT)
    ///
    /// Input Format:
    ///     uint8_t enabled // 1 Byte: 0 = club mode disabled 1 = club mode enabled
    /// </summary>
    class ClubModeChangedMessage2 : PRIBEVIO.Messaging.Message
    {
        #region Constants
        /// <summary>
        /// Message Type. Never Modify Me.
        /// </summary>
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.ClubModeChangedMessage;
        #endregion Constants

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public ClubModeChangedMessage2()
            : this(null)
        {
            // Payload is one byte at offset 6, right after the message header.
            Initialize(PRIBEVIO.Messaging.Messages.ClubModeChangedMessage, 1);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public ClubModeChangedMessage2(byte[] byteData)
            : base(byteData)
        {
        }

        /// <summary>
        /// Writes only 0 or 1, the two values GetClubMode accepts without logging.
        /// </summary>
        public void SetClubMode(bool clubModeActive)
        {
            buffer[6] = (byte)(clubModeActive ? 1 : 0);
        }

        public bool GetClubMode()
        {
            byte data = buffer[6];
            // Any byte other than 1 reads as inactive, so an unexpected value such as 2 turns club
            // mode off.
            bool clubModeActive = data == 1;
            // Values other than 0 and 1 are logged but never thrown on.
            if (data != 0 && data != 1)
            {
                PRIBEVIO.DeviceAPI.WriteLog($"Breaking us out of club mode: club mode was not expected to be {data}, calling it {(clubModeActive ? "ACTIVE" : "INACTIVE")}", false, false, false, false, false);
            }
            return clubModeActive;
        }

        /// <summary>
        /// Return a pretty formatted string of this object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            bool clubModeActive = GetClubMode();
            return "Club Mode changed to " + (clubModeActive ? "ACTIVE" : "INACTIVE");
        }
    }
}
