namespace PRIBEVIO
{
    /// <summary>
    /// Ball data object. Formatted for console output by default, but may be formatted for MFC intended (csv-style) output as well.
    /// </summary>
    public class PuttBallData
    {
        private uint _iTimeSinceContact_ms, _iShotNumber;
        private float _fBallSpeedMPH, _fLaunchAngle, _fSpin, _carry, _idealSpin, _skid, _rollSpin, _totalDistance, _realAzimuth, _decel, _stimp, _timeToFullRoll;

        /// <summary>
        /// Default constructor, initializes all variables to 0.
        /// </summary>
        public PuttBallData()
        {
            // The explicit assignment only repeats the default; every other field also starts at 0
            // because numeric fields default to zero.
            TimeSinceContact_ms = ShotNumber = 0;
        }

        //!< Milliseconds elapsed between ball contact and when this snapshot was taken.
        public uint TimeSinceContact_ms
        {
            get { return _iTimeSinceContact_ms; }
            set { _iTimeSinceContact_ms = value; }
        }

        //!< The sequence number of the ball launch event.
        public uint ShotNumber
        {
            get { return _iShotNumber; }
            set { _iShotNumber = value; }
        }

        //!< The estimated ball's velocity in miles per hour at the time of putter impact.
        public float BallSpeedMPH
        {
            get { return _fBallSpeedMPH; }
            set { _fBallSpeedMPH = value; }
        }


        //!< The estimated angle of the ball's trajectory in degrees at the time of putter impact.
        public float LaunchAngleDeg
        {
            get { return _fLaunchAngle; }
            set { _fLaunchAngle = value; }
        }


        //!< The total spin of the ball in RPM at the time of putter impact.
        private float _fLaunchSpinTotalRPM;
        public float LaunchSpinTotalRPM
        {
            get { return _fLaunchSpinTotalRPM; }
            set { _fLaunchSpinTotalRPM = value; }
        }


        //!< The spin axis of the ball in degrees at the time of putter impact.
        public float LaunchSpinAxisDeg
        {
            get { return _fSpin; }
            set { _fSpin = value; }
        }


        //!< Estimated distance the ball will travel while in flight.
        public float CarryDistance_mm
        {
            get { return _carry; }
            set { _carry = value; }
        }


        //!< Ideal amount of back spin in RPM required for the ball to roll the entire distance.
        public float IdealBallSpinRPM
        {
            get { return _idealSpin; }
            set { _idealSpin = value; }
        }


        //!< Estimated distance the ball will skid along the green.
        public float SkidDistance_mm
        {
            get { return _skid; }
            set { _skid = value; }
        }


        //!< The estimated spin on the ball in RPM when it begins rolling along the putting surface.
        public float FullRollSpinRPM
        {
            get { return _rollSpin; }
            set { _rollSpin = value; }
        }


        //!< The total distance the ball will travel, carry + skid + roll.
        public float TotalEstimatedDistance_mm
        {
            get { return _totalDistance; }
            set { _totalDistance = value; }
        }


        //!< The degree that the stroke will deflect the ball from its initial line of travel.
        public float AzimuthDeflectionDeg
        {
            get { return _realAzimuth; }
            set { _realAzimuth = value; }
        }


        //!< Estimated deceleration (rate of speed change) the ball will experience while it is rolling and before it slows to a stop.
        public float DecelerationAfterRoll_mpss
        {
            get { return _decel; }
            set { _decel = value; }
        }


        //!< Converts estimated deceleration to a stimp value.  (Stimp rating = average distance (feet) rolled before coming to a stop.)
        public float StimpFt
        {
            get { return _stimp; }
            set { _stimp = value; }
        }


        //!< Estimated time in seconds required for the ball to begin full roll.
        public float TimeToFullRollSec
        {
            get { return _timeToFullRoll; }
            set { _timeToFullRoll = value; }
        }


        public override string ToString()
        {
            // The leading "#shot:time" part always appears, e.g. "#3:120ms".
            string retval = string.Format("#{0}:{1}ms", ShotNumber, TimeSinceContact_ms);

            // Measured values are appended only in debug mode; otherwise only the shot number and
            // time are logged.
            if (DeviceAPI.debugMode)
            {
                // Comma-separated in a fixed order with no header, so reordering the arguments
                // changes the meaning of each column for any log reader; items without F2 are
                // printed with default formatting.
                retval += string.Format(",{0:F2},{1:F2},{2},{3},{4:F2},{5},{6:F2},{7},{8:F2},{9:F2},{10:F2},{11:F2},{12:F2}",
                BallSpeedMPH,
                LaunchAngleDeg,
                LaunchSpinTotalRPM,
                LaunchSpinAxisDeg,
                CarryDistance_mm,
                IdealBallSpinRPM,
                SkidDistance_mm,
                FullRollSpinRPM,
                TotalEstimatedDistance_mm,
                AzimuthDeflectionDeg,
                DecelerationAfterRoll_mpss,
                StimpFt,
                TimeToFullRollSec);
            }


            return retval;
        }
    }
}
