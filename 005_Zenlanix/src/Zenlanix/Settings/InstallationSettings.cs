/*
 * Fixed install folder, calibration tool folder and executable names. Being const, they are
 * compiled into every caller.
 */
namespace Zenlanix.Settings
{
    public static class InstallationSettings
    {
        public const string InstallFolderName = "FSX Pro";
        public const string CalibrationToolFolderName = "ZenlanixOverheadCalibration";
        public const string ExeName = "ZenlanixOverheadCalibration.exe";
    }
}
