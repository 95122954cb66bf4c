/*
 * Carries a one-byte sleep-mode setting at offset 6, with 1 for
 * SleepModeOffAndPeripheralsPoweredOn and 2 for SleepModeOnAndTrackerPoweredDown.
 */
using System;
using PRIBEVIO;
using PRIBEVIO.Messaging;

namespace DeviceMessages
{
    class SleepModeRequest : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.SetSleepModeMessage;
        public SleepModeRequest() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.SetSleepModeMessage, 1);
        }

        public SleepModeRequest(byte[] b) : base(b)
        { }


        /// <summary>
        /// External Property Mode
        /// </summary>
        public SleepMode Mode
        {
            get
            {
                // Any byte other than 1 or 2 makes the getter throw a plain Exception.
                if (buffer[6] == 1)
                    return SleepMode.SleepModeOffAndPeripheralsPoweredOn;
                else if (buffer[6] == 2)
                    return SleepMode.SleepModeOnAndTrackerPoweredDown;
                else
                    throw new Exception();
            }

            set
            {
                // Every value other than SleepModeOffAndPeripheralsPoweredOn is written as 2.
                if (value == SleepMode.SleepModeOffAndPeripheralsPoweredOn)
                    buffer[6] = 1;
                else
                    buffer[6] = 2;
            }
        }
    }
}
