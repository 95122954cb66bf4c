/*
 * Calls the calibration service's Hawk endpoints through the JSON helpers of BaseApiService. Each
 * method maps to one route and one response type.
 */
using System.Threading.Tasks;
using CydeRel.Services;

namespace CydeRel.Services
{
    internal class HawkService : BaseApiService
    {
        public HawkService(IHttpServiceConfiguration configuration) : base(configuration)
        {
        }

        /// <summary>
        /// This overload POSTs the full CalibrationInfo to the base Hawk route, while the string
        /// overload below fetches by id with a GET.
        /// </summary>
        public async Task<CalibrationResult> GetCalibration(CalibrationInfo info) =>
            await Post<CalibrationResult>($"api/v1/Hawk", info);

        public async Task<CalibrationRequestResult> StartCalibration(CalibrationInfo info) => await Post<CalibrationRequestResult>(
            $"api/v1/Hawk/request-calibration", info);

        /// <summary>
        /// The id is inserted into the query string exactly as given.
        /// </summary>
        public async Task<CalibrationResult> GetCalibration(string calibrationId) => 
            await Get<CalibrationResult>($"api/v1/Hawk?calibrationId={calibrationId}");

        /// <summary>
        /// Both values are placed into the query string as given, and the reply carries the height
        /// in millimetres or an error text.
        /// </summary>
        public async Task<CalibrationHeightResult> GetMostRecentSuccessfulCalibrationHeight(string modelNumber,
            string deviceSerial) =>
                await Get<CalibrationHeightResult>($"api/v1/Hawk/request-calibration-mm?ModelNumber={modelNumber}&DeviceSerial={deviceSerial}");
    }
}
