/*
 * General application settings saved as Settings JSON: display and secondary display, language,
 * units, tags, devices and branding. DefaultFilling switches on a preset of secondary display
 * options. ResetData copies a snapshot taken by TempSettingsDataModel.SaveSettingsState back into
 * the display-related fields. SaveLibrary.HandleSubscriptionChange sets enablePlayerManagement on
 * the instance the library holds.
 */
using System.IO;
using Zenlanix.UnitDisplay;
using Newtonsoft.Json;
using UnityEngine;

namespace Zenlanix.Saving
{
    [CreateAssetMenu(fileName = "SettingsDataModel-", menuName = "Zenlanix/Saving/SettingsDataModel")]
    public class SettingsDataModel : SaveDataModel
    {
        const string FileName = "Settings";
        override public string PersistentJsonFileName
        {
            get { return FileName; }
        }

        [Header("General")]
        public bool virtualKeyboard;
        [SerializeField] public bool helpSystem = true;
        public bool enablePlayerManagement;

        [SerializeField] bool isStudioModeEnabledMobile;
        [SerializeField] public bool isStudioModeEnabledPC = true;
        [Header("Zaldabex")]
        public bool ZaldabexBuild = true;
        /// <summary>
        /// Backed by isStudioModeEnabledPC alone, so reading or setting it changes only the PC
        /// flag.
        /// </summary>
        public bool IsStudioModeEnabled
        {
            get { return isStudioModeEnabledPC;}
            set { isStudioModeEnabledPC = value; }
        }
        
        [Header("Secondary Display")]
        public bool multiMonitor = false;
        public bool chaseCamSecondaryDisplay = false;
        public bool chaseCameraForMainScreen = false;

        /// <summary>
        /// These flags all start off, and DefaultFilling turns on distance, offline and curve.
        /// </summary>
        public bool secondDisplayDistance = false;
        public bool secondDisplayDistanceCarryOrTotal = false;
        public bool secondDisplayOffline = false;
        public bool secondDisplayOfflineCarryOrTotal = false;
        public bool secondDisplayCurve = false;
        public bool secondDisplayEnableMultimonitorTiles = false;
        public bool secondDisplayClubView;

        /// <summary>
        /// Plain ints with 0 as the default. No range is checked in this class.
        /// </summary>
        public int secondDisplayFirstTileSelected = 0;
        public int secondDisplaySecondTileSelected = 0;
        public int secondDisplayClubViewTypeSelected;


        public bool displaySet = false;
        public int mainDisplay;
        public int secondaryDisplay;
        /// <summary>
        /// The frame cap defaults to 60, and ResetData overwrites it from the snapshot's FpsCap.
        /// </summary>
        public int fpsLimit = 60;

        [Header("Language")]
        public string language;

        [Header("Units")]
        public UnitSystem distanceUnitsOfMeasurement;
        public UnitSystem speedUnitsOfMeasurement;
        public SpinDisplay spinDisplay;
        public FaceAngleDisplay faceAngleDisplay;
        public Polarity directionPolarity;

        [Header("Tags")]
        public bool allowCreationOfNewTagsDuringSelection;
        public bool deletedEmptySessions = false;
        public bool filterByRecent = false;
        public bool filterByStarred = false;

        [Header("Devices")]
        public bool autoConnectWithSoloDevice;
        public bool enableDualDevices;

        [Header("Branding")]
        public byte[] imageBranding;
        public byte[] imageBrandingBanner;
        public bool brandIsSquare = false;
        public string uiPagesStates;

        public SaveLibrary SaveLibrary;

        [Header("Handedness")]
        public bool UsePlayerHandedness;

        public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file)
        {
            return jsonSerializer.Deserialize(file, typeof(SettingsDataModel)) as SettingsDataModel;
        }

        /// <summary>
        /// Also turns on the secondary display chase camera and club view. It leaves both
        /// CarryOrTotal flags false and sets the club view type to 1, while multiMonitor, the tile
        /// settings and the display indices stay untouched.
        /// </summary>
        public void DefaultFilling()
        {
            secondDisplayDistance = true;
            secondDisplayDistanceCarryOrTotal = false;
            secondDisplayOffline = true;
            secondDisplayOfflineCarryOrTotal = false;
            secondDisplayCurve = true;
            chaseCamSecondaryDisplay = true;
            secondDisplayClubView = true;
            secondDisplayClubViewTypeSelected = 1;
        }

        /// <summary>
        /// Restores exactly the 18 fields that SaveSettingsState captured, while language, units,
        /// tags, devices and branding keep their current values. A field added to one of the two
        /// methods needs the matching line in the other.
        /// </summary>
        public void ResetData(TempSettingsDataModel tempSettingsDataModel)
        {
            multiMonitor = tempSettingsDataModel.Monitor;
            chaseCamSecondaryDisplay = tempSettingsDataModel.ChaseCam;
            chaseCameraForMainScreen = tempSettingsDataModel.ChaseCameraForMainScreen;
            secondDisplayDistance = tempSettingsDataModel.SecondDisplayDistance;
            secondDisplayDistanceCarryOrTotal = tempSettingsDataModel.SecondDisplayDistanceCarryOrTotal;
            secondDisplayOffline = tempSettingsDataModel.SecondDisplayOffline;
            secondDisplayOfflineCarryOrTotal = tempSettingsDataModel.SecondDisplayOfflineCarryOrTotal;
            secondDisplayCurve = tempSettingsDataModel.SecondDisplayCurve;
            secondDisplayEnableMultimonitorTiles = tempSettingsDataModel.SecondDisplayEnableMultimonitorTiles;
            secondDisplayClubView = tempSettingsDataModel.SecondDisplayClubView;
            secondDisplayFirstTileSelected = tempSettingsDataModel.SecondDisplayFirstTileSelected;
            secondDisplaySecondTileSelected = tempSettingsDataModel.SecondDisplaySecondTileSelected;
            secondDisplayClubViewTypeSelected = tempSettingsDataModel.SecondDisplayClubViewTypeSelected;
            displaySet = tempSettingsDataModel.DisplaySet;
            mainDisplay = tempSettingsDataModel.MainDisplay;
            secondaryDisplay = tempSettingsDataModel.SecondaryDisplay;
            fpsLimit = tempSettingsDataModel.FpsCap;
            deletedEmptySessions = tempSettingsDataModel.DeletedEmptySessions;
        }
    }
}
