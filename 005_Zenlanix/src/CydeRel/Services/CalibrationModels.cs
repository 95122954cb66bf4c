/*
 * Request and response shapes for the calibration service, which HawkService serializes to JSON
 * and deserializes from JSON through BaseApiService.
 */
using System.Linq;
using UnityEngine;
using CameraCalibrationNet;
using CameraCalibrationNet.Calibration;

namespace CydeRel.Services
{
    /// <summary>
    /// Sent as the JSON body of both POST calls in HawkService, so its property names are the field
    /// names the service receives.
    /// </summary>
    class CalibrationInfo
    {
        public string Token { get; set; }
        public WandSampleFile CalibrationWand { get; set; }
    }

    public class CalibrationRequestResult
    {
        public string CalibrationId { get; set; }
        public CalibrationResult CalibrationResult { get; set; }
    }
    
    /// <summary>
    /// HeightMM is nullable, so a reply with no height still deserializes; Error and HeightFriendly
    /// travel alongside it as plain strings.
    /// </summary>
    public class CalibrationHeightResult
    {
        /// <summary>
        /// Height in millimeters measured from the ground to this device's uImager sensor plane.
        /// </summary>
        public double? HeightMM { get; set; }
        
        public string Error { get; set; }
        public string HeightFriendly { get; set; }
    }
    
    public class CalibrationResult
    {
        public string Status { get; set; }
        public string File { get; set; }
    }
}
