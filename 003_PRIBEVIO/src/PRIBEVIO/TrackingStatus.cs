using System.Collections.Generic;

namespace PRIBEVIO
{
    /// <summary>
    /// GetTrackModeResponse2.GetTrackingStatus fills this from a device reply.
    /// </summary>
    public class TrackingStatus
    {
        /// <summary>The tracking state flags a device reports with its track mode.</summary>
        public class MessageData
        {
            public TrackingMode trackModeFromApi;
            public TrackingMode trackModeFromHw;
            public bool ftpActive;
            public bool deviceReboot;
            public bool mspTamper;
            public bool cutTamper;
            public bool podTamper;
        }

        /// <summary>
        /// Not set in this class and starts null. GetTrackModeResponse2 does not fill it either.
        /// </summary>
        public MessageData Data { get; set; }

        #region Public Instance Properties
        /// <summary>
        /// Starts empty. GetTrackModeResponse2 appends one entry for each trial mode it can read.
        /// </summary>
        public List<TrialStatus> TrialStatuses
        {
            get
            {
                return this.trialStatuses;
            }

            set
            {
                this.trialStatuses = value;
            }
        }

        /// <summary>
        /// Get or set the currently active tracking mode of the device.
        /// </summary>
        public TrackingMode CurrentTrackingMode
        {
            get
            {
                return this.currentTrackingMode;
            }

            set
            {
                this.currentTrackingMode = value;
            }
        }

        /// <summary>
        /// Get or set a list of tracking modes that the device supports as determined by firmware version.
        /// </summary>
        public List<TrackingMode> SupportedTrackingModes
        {
            get
            {
                return this.supportedTrackingModes;
            }

            set
            {
                this.supportedTrackingModes = value;
            }
        }

        /// <summary>
        /// Get or set a list of tracking modes that the device currently allows but not necessarily has active subscriptions for.
        /// </summary>
        public List<TrackingMode> EnabledTrackingModes
        {
            get
            {
                return this.enabledTrackingModes;
            }

            set
            {
                this.enabledTrackingModes = value;
            }
        }

        /// <summary>
        /// Throws if any of the three lists has been set to null.
        /// </summary>
        public override string ToString()
        {
            List<string> sl = new List<string>();
            for (int i = 0; i < this.SupportedTrackingModes.Count; i++)
            {
                sl.Add(this.SupportedTrackingModes[i].ToString());
            }

            List<string> el = new List<string>();
            for (int i = 0; i < this.EnabledTrackingModes.Count; i++)
            {
                el.Add(this.EnabledTrackingModes[i].ToString());
            }

            List<string> ts = new List<string>();
            for (int i = 0; i < this.TrialStatuses.Count; i++)
            {
                ts.Add(this.TrialStatuses[i].ToString());
            }
            return Strings.TrackingStatus_ + this.CurrentTrackingMode.ToString()
                + Strings.supportedModesAre + string.Join(Strings.ListBracketAndSpace, sl)
                + Strings.enabledModesAre + string.Join(Strings.ListBracketAndSpace, el)
                + Strings.trialStatusesAre + string.Join(Strings.ListBracketAndSpace, ts);
        }
        #endregion Public Instance Properties
        #region Private Members
        /// <summary>
        /// Explorer is in the supported and enabled lists by default. GetTrackModeResponse2
        /// replaces both lists, so after decoding Explorer is present only if its bit was set.
        /// </summary>
        private List<TrialStatus> trialStatuses = new List<TrialStatus>();
        /// <summary>
        /// A list of tracking modes that the device is capable of operating in
        /// based on the device firmware.
        /// </summary>
        private List<TrackingMode> supportedTrackingModes = new List<TrackingMode>() { { TrackingMode.Explorer } };

        /// <summary>
        /// A list of tracking modes that are currently available to the device, based on
        /// subscription. Includes Explorer since it is always available.
        /// </summary>
        private List<TrackingMode> enabledTrackingModes = new List<TrackingMode>() { { TrackingMode.Explorer } };

        /// <summary>
        /// The tracking mode that the device is currently in
        /// </summary>
        private TrackingMode currentTrackingMode;
        #endregion Private Members
    }
}
