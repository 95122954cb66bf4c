/*
 * Holds one ColorDataComponent for each of the application's pages, dialogs and panels as a single
 * ScriptableObject asset, so that every screen's theme colour data can be edited together in the
 * Unity inspector.
 */
namespace Zenlanix.ColorChangeSystem.Data;

using UnityEngine;

/// <summary>
/// Adds a ColorSystem entry to the editor's Create Asset menu, and new assets get the
/// ColorDataStructure- file name prefix by default.
/// </summary>
[CreateAssetMenu(
    fileName = "ColorDataStructure-",
    menuName = "ColorSystem"
)]
public class ColorDataStructure : ScriptableObject
{
    public ColorDataComponent SettingsPanel;
    public ColorDataComponent MainMenuPage;
    public ColorDataComponent SearchDialogPage;
    public ColorDataComponent LandingPage;
    public ColorDataComponent PlayerSelectionPage;
    public ColorDataComponent ExitApplicationPage;
    public ColorDataComponent AvgParameterSelectionPage;
    public ColorDataComponent DataTileOptionsPage;
    public ColorDataComponent LoadingPage;
    public ColorDataComponent DefaultLayoutPage;
    public ColorDataComponent CreateEditPlayer;
    public ColorDataComponent ReportsPage;
    public ColorDataComponent EndSessionDialog;
    public ColorDataComponent BallStatusPage;
    public ColorDataComponent NewShotGroupPage;
    public ColorDataComponent AnalysisConfigurationPage;
    public ColorDataComponent SessionRecoveryPage;
    public ColorDataComponent SessionRecoveryProgressPage;
    public ColorDataComponent AdditionalInformationDisplay2;
    public ColorDataComponent SecondScreenOptionsPage;
    public ColorDataComponent SessionBrowserPage;
    public ColorDataComponent LoginCreatePlayerPage;
    public ColorDataComponent CreateFsxLivePlayerPage;
    public ColorDataComponent InformationPopup;
    public ColorDataComponent CanvasLoadingPage;
}
