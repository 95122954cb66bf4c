/*
 * Holds an in-memory copy of the display-related settings so they can be put back later.
 * SaveSettingsState copies 18 fields out of a SettingsDataModel into read-only properties.
 * SettingsDataModel.ResetData copies the same properties back, so the order is snapshot first,
 * restore after. This class is not a save model and writes nothing to disk.
 */
namespace Zenlanix.Saving
{
    public class TempSettingsDataModel
    {
        /// <summary>
        /// Private setters mean only SaveSettingsState changes the snapshot. Until it runs, every
        /// bool is false and every int is 0.
        /// </summary>
        public bool Monitor { get; private set; }
        public bool ChaseCam { get; private set; }
        public bool ChaseCameraForMainScreen { get; private set; }

        public bool SecondDisplayDistance { get; private set; }
        public bool SecondDisplayDistanceCarryOrTotal { get; private set; }
        public bool SecondDisplayOffline { get; private set; }
        public bool SecondDisplayOfflineCarryOrTotal { get; private set; }
        public bool SecondDisplayCurve { get; private set; }
        public bool SecondDisplayEnableMultimonitorTiles { get; private set; }
        public bool SecondDisplayClubView { get; private set; }

        public int SecondDisplayFirstTileSelected { get; private set; }
        public int SecondDisplaySecondTileSelected { get; private set; }
        public int SecondDisplayClubViewTypeSelected { get; private set; }


        public bool DisplaySet { get; private set; }
        public int MainDisplay { get; private set; }
        public int SecondaryDisplay { get; private set; }

        /// <summary>
        /// Maps to fpsLimit. Restoring from a snapshot that was never taken would set the cap to 0.
        /// </summary>
        public int FpsCap { get; private set; }
        public bool DeletedEmptySessions { get; private set; }

        /// <summary>
        /// Overwrites the whole snapshot on each call, so only the latest captured state can be
        /// restored.
        /// </summary>
        public void SaveSettingsState(SettingsDataModel settingsDataModel)
        {
            Monitor = settingsDataModel.multiMonitor;
            ChaseCam = settingsDataModel.chaseCamSecondaryDisplay;
            ChaseCameraForMainScreen = settingsDataModel.chaseCameraForMainScreen;
            SecondDisplayDistance = settingsDataModel.secondDisplayDistance;
            SecondDisplayDistanceCarryOrTotal = settingsDataModel.secondDisplayDistanceCarryOrTotal;
            SecondDisplayOffline = settingsDataModel.secondDisplayOffline;
            SecondDisplayOfflineCarryOrTotal = settingsDataModel.secondDisplayOfflineCarryOrTotal;
            SecondDisplayCurve = settingsDataModel.secondDisplayCurve;
            SecondDisplayEnableMultimonitorTiles = settingsDataModel.secondDisplayEnableMultimonitorTiles;
            SecondDisplayClubView = settingsDataModel.secondDisplayClubView;
            SecondDisplayFirstTileSelected = settingsDataModel.secondDisplayFirstTileSelected;
            SecondDisplaySecondTileSelected = settingsDataModel.secondDisplaySecondTileSelected;
            SecondDisplayClubViewTypeSelected = settingsDataModel.secondDisplayClubViewTypeSelected;
            DisplaySet = settingsDataModel.displaySet;
            MainDisplay = settingsDataModel.mainDisplay;
            SecondaryDisplay = settingsDataModel.secondaryDisplay;
            FpsCap = settingsDataModel.fpsLimit;
            DeletedEmptySessions = settingsDataModel.deletedEmptySessions;
        }
    }
}
