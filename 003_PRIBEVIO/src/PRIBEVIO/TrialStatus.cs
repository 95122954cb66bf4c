namespace PRIBEVIO
{
    public class TrialStatus
    {
        public TrackingMode TrackingMode;

        /// <summary>
        /// number of days into the trial for the given tracking mode. 
        /// </summary>
        public int TrialDays;

        /// <summary>
        /// GetTrackModeResponse2 fills this from a 16-bit field, so values read from a device are 0
        /// to 65535.
        /// </summary>
        public TrialStatus(TrackingMode trackingMode, int trialDays)
        {
            this.TrackingMode = trackingMode;
            this.TrialDays = trialDays;
        }

        public override string ToString()
        {
            return Strings.trialStatus_ + this.TrackingMode.ToString() + Strings.ListBracketAndSpace + this.TrialDays + Strings.TimeSpanDays;
        }
    }
}
