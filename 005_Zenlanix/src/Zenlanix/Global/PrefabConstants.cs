/*
 * String constants used to locate prefabs, canvases, pages and panels by name or path, plus one
 * analytics write key per environment.
 */
using UnityEngine;

namespace Zenlanix.Global
{
   public static class PrefabConstants
   {
      public const string PrefabBase = "Prefabs";

      /// <summary>
      /// Prefixes the Prefabs base folder, e.g. GetFullPath("Tools/SDKShotTimingPopup") returns
      /// "Prefabs/Tools/SDKShotTimingPopup".
      /// </summary>
      public static string GetFullPath(string path)
      {
         return PrefabBase + "/" + path;
      }

      /// <summary>
      /// Bare name with no folder, unlike the Sessions/ and LeftMenu/ paths below it.
      /// </summary>
      public const string PrefabLoaderCanvas = "PrefabLoaderCanvas";
      public const string PrefabSessionRightMenu = "Sessions/RightSideMenu";
      public const string ClubsAndTagsSelectionMenu = "Sessions/ClubsAndTagsSelectionMenu";
      public const string PrefabAvgPanel = "AveragePanel/AveragePanelPopup";
      public const string DataTilesGrid = "BottomDataTiles/DataTilesGrid";
      public const string UIShotGroup = "LeftMenu/ShotGroup/ShotGroupLayout";
      public const string UIShot = "LeftMenu/ShotGroup/ShotLayoutNoARP";
      public const string AddDevice = "AddDeviceSetup/DeviceLayout";
      /// <summary>
      /// Already starts with the Prefabs base, so passing this or UITagLabel to GetFullPath would
      /// give "Prefabs/Prefabs/...".
      /// </summary>
      public const string UIAvgToggleButton = "Prefabs/AveragePanel/AvgButton";
      public const string UITagLabel = "Prefabs/LeftMenu/TagLabel";
      public const string UISession = "LeftMenu/Session/SessionLayout";
      public const string UIDataTile = "BottomDataTiles/DataTileLayout";
      public const string UIMainMenu = "MainMenu/MainMenuPrefab";
      public const string UIEnterLicensePopup = "EnterLicense/EnterLicensePopupPrefab";
      public const string UIConfirmationPopup = "ConfirmationPopup/ConfirmationPopupPrefab";
      public const string UIAddDevicePopup = "AddDevicePopup/AddDevicePopupPrefab";
      public const string UIAddDeviceSetup = "AddDeviceSetup/AddDeviceSetupPrefab";
      public const string UINoLicensePopup = "NoLicense/NoLicensePopupPrefab";
      public const string SDKShotTimingPopup = "Tools/SDKShotTimingPopup";
      public const string DevelopmentToolbarPopup = "Tools/DevelopmentToolbarPopup";

      //new ui canvases
      public const string CanvasDefaultLayout = "Canvas-DefaultLayout";
      /// <summary>
      /// Canvas names use hyphen-separated words, unlike the folder paths above.
      /// </summary>
      public const string CanvasConfigurationPerformanceAnalysisDisplay1 = "Canvas-Configuration-PerformanceAnalysis-Display1";
      public const string CanvasMainMenu = "Canvas-MainMenu";
      public const string CanvasNewShotGroup = "Canvas-NewShotGroup";
      public const string CanvasMainSettings = "Canvas-MainSettings";
      

      //new ui pages
      public const string DataTileOptionsPage = "Zenlanix.UiManagment.Pages.DataTileOptionsPage";

      // new ui pop-ups
      public const string ClubsAndTagsSelectionPanel = "ClubsAndTagsSelectionPanel";
      public  const string AveragesPanel = "AveragesPanel";
      public const string ReportsPopupPanel = "ReportsPopupPanel";

       public const string ReportsPage = "ReportsPage";
       public const string TargetModePanel = "TargetModePanel";
       public const string RightHandMenu = "RightHandMenu";
       public const string ConfirmEndSessionDialog = "ConfirmEndSessionDialog";
       /// <summary>
       /// A namespace-qualified type name rather than a prefab path, in the same form as
       /// DataTileOptionsPage.
       /// </summary>
       public const string SessionBrowserPageConst = "Zenlanix.UiManagment.Pages.SessionBrowserPage";

       /// <summary>
       /// Names of the main data views.
       /// </summary>
       public const string PAView = "PAView";
       public const string FlightView = "FlightView";
       public const string TableView = "TableView";
       public const string ClubView = "ClubView";

      /// <summary>
      /// Same string as DataTileOptionsPage, so both constants refer to the same page.
      /// </summary>
      public const string AddParametersPanel = "Zenlanix.UiManagment.Pages.DataTileOptionsPage";

      /// <summary>
      /// Hyphenated name in the style of the canvas constants.
      /// </summary>
      public const string ConfiguredViewDataTileStrip = "ConfiguredView-DataTileStrip";
      
      /// <summary>
      /// Segment write keys, one each for development, test, staging and production.
      /// </summary>
      public const string DevelopmentSegmentConfigurationKey = "YOUR_SEGMENT_DEVELOPMENT_WRITE_KEY";
      public const string TestSegmentConfigurationKey = "YOUR_SEGMENT_TEST_WRITE_KEY";
      public const string StagingSegmentConfigurationKey = "YOUR_SEGMENT_STAGING_WRITE_KEY";
      public const string ProductionSegmentConfigurationKey = "YOUR_SEGMENT_PRODUCTION_WRITE_KEY";
   }
}
