/*
 * Holds one shot's ball-flight measurements as floats. Only the three flight-distance properties
 * with explicit setters raise PropertyChanged, and they raise it on every set, even when the value
 * is unchanged. Every other property is a plain auto-property, so listeners are never told when
 * those change.
 */
using System.ComponentModel;

namespace SelmeDex.Models
{
    public class BallData : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for FlightCarryDistance_M; writing it directly skips the change
        /// notification.
        /// </summary>
        private float _flightCarryDistance_M;

        public float Azimuth_DEG { get; set; }
        public float FlightOfflineDistance_M { get; set; }
        public float BallSpeed_MS { get; set; }
        public float Elevation_DEG { get; set; }
        public float BackSpin_RPM { get; set; }
        public float SideSpin_RPM { get; set; }
        public float TotalSpin_RPM { get; set; }

        public float FlightCarryDistance_M
        {
            get
            {
                return this._flightCarryDistance_M;
            }
            set
            {
                this._flightCarryDistance_M = value;
                OnPropertyChanged(nameof(FlightCarryDistance_M));
            }
        }

        /// <summary>
        /// This backing store is itself a private auto-property; assigning it directly raises no
        /// PropertyChanged.
        /// </summary>
        private float _flightTotalDistance_M { get; set; }

        public float FlightTotalDistance_M
        {
            get
            {
                return this._flightTotalDistance_M;
            }
            set
            {
                this._flightTotalDistance_M = value;
                OnPropertyChanged(nameof(FlightTotalDistance_M));
            }
        }

        private float _flightTotalOfflineDistance_M { get; set; }


        public float FlightTotalOfflineDistance_M
        {
            get
            {
                return this._flightTotalOfflineDistance_M;
            }
            set
            {
                this._flightTotalOfflineDistance_M = value;
                OnPropertyChanged(nameof(FlightTotalOfflineDistance_M));
            }
        }
        public float FlightMaxHeight_M { get; set; }
        public float FlightDescentAngle_DEG { get; set; }

        // this is what is between the direction the ball starts and the azimuth
        public float ShotDirecton_DEG { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Reading the event once into a local means a concurrent unsubscribe cannot null it
            // between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(name));

        }
    }
}
