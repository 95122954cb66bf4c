/*
 * Carries a single handedness byte at offset 6 in a 1-byte payload, where 0 means right-handed and
 * 1 means left-handed, as SetHandedness writes them.
 */
using PRIBEVIO;

namespace DeviceMessages
{
    class HandednessChangedNotice : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.HandednessChangedMessage;

        public HandednessChangedNotice() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.HandednessChangedMessage, 1);
        }

        public HandednessChangedNotice(byte[] b)
            : base(b)
        { }

        public void SetHandedness(bool right)
        {
            buffer[6] = (byte)(right ? 0 : 1);
        }

        public bool GetHandedness()
        {
            byte d = buffer[6];
            // Only 0 reads as right-handed; any value other than 0 or 1 is logged and then treated
            // like 1, so the method returns false.
            bool ret = d == 0;
            if (d != 0 && d != 1)
            {
                PRIBEVIO.DeviceAPI.WriteLog(Localization.StringTable.jB() + d.ToString(Localization.StringTable.gI()) + Localization.StringTable.Jz() + (ret ? Localization.StringTable.dt() : Localization.StringTable.dT()) + Localization.StringTable.Jy(), false, false, false, false, false);
            }
            return ret;
        }

        public override string ToString()
        {
            // Formats through GetHandedness, so an out-of-range byte is logged here as well.
            bool dir = this.GetHandedness();
            return Localization.StringTable.jb() + (dir ? Localization.StringTable.dt() : Localization.StringTable.dT()) + Localization.StringTable.Jy();
        }
    }
}
