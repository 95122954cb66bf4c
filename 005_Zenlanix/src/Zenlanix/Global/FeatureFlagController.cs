/*
 * Feature switches exposed as static getters that each return a fixed literal. Nothing can set
 * them at runtime; changing a feature means editing the value here and rebuilding.
 */
namespace Zenlanix.Global
{
   public static class FeatureFlagController
   {
      /// <summary>
      /// Set true to use Cinemachine
      /// </summary>
      public static bool UseCinemachineFeatureFlag => true;
      public static bool RemoveShotGroupFlag => true;
      public static bool UseTableColumnFeatureFlag => true;
      public static bool UseWorldSpaceToScreenSpaceFeatureFlag => false;

      public static bool UseUnityAnalytics => true;
      
      public static bool UseViewScreenSplit => false;
      public static bool EnableRandomTargetMode => false ;

      public static bool UseNewClubSelection => true;
      public static bool UseFirstTimeUserWorkflow => true;
      
      public static bool UseFlightViewRestructure => true;

      public static bool UseUploadLogger => false;
      public static bool DisableUniversalHeaderExitButtonForiOS => false;

      public static bool DevelopmentToolsPanel => true;

      /// <summary>
      /// Separate from UseUnityAnalytics and currently off.
      /// </summary>
      public static bool SegmentEnabledInEditorFeatureFlag => false;

   }
}
