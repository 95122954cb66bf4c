/*
 * Turns shot groups published by the reports coordinator into a PDF report and shows it in a PDF
 * viewer, from which the user can print it, save it to a file, export an Excel sheet or email it.
 * On each generation request it drops empty shot groups, orders the rest by club, enforces the
 * club-compare limit, adds the brand image and awaits the report renderer. Finished bytes, email
 * start and email responses travel through static delegates that every enabled instance joins in
 * OnEnable and leaves in OnDisable, and the last rendered PDF lives in a static field that all
 * instances share. The report type arrives as an integer through an event and must be set before
 * generation, because it selects the report template. Mirror instances hide the left panel but
 * neither render nor send email.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataSystem;
using Zenject;
using RestSharp;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Coordinators;
using Zenlanix.DataStructures.Club;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.Extensions;
using Zenlanix.EventSystem;
using Zenlanix.Networking;
using Zenlanix.Reports.Components.EmailPopup;
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Reports.Printing;
using Zenlanix.Repositories;
using Settings.Excel;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.Workflows;
using Sirenix.Utilities;
using Paroxe.PdfRenderer;
using SFB;
using UniRx.Triggers;
using UnityEngine.Events;

namespace Zenlanix.Reports.Components
{
    public class ReportController : InjectableMonoBehaviour, IMirroring, IEmailPopupControllerActionHandler
    {
        /// <summary>
        /// These are static, so one invocation reaches every enabled instance that added its
        /// handler in OnEnable, not only the instance that raised it.
        /// </summary>
        static Action OnEmailStart;
        static Action<IRestResponse> OnEmailResponse;
        static Action<byte[]> OnReportGeneration;

        [SerializeField] private Button _emailButton;
        [SerializeField] private EmailLoadingComponent _emailLoadingComponent;
        [SerializeField] private GameObject _leftPanelGameObject;
        [SerializeField] private List<ClubTypeGroup> _clubGroups;
        [SerializeField] private List<Report> _reports;
        [SerializeField] private List<Report> _iosReports;
        [SerializeField] private PDFViewer _pdfViewer;
        [SerializeField] private RectTransform _viewportRectTransform;
        [SerializeField] private RectTransform _horizontalScrollRectTransform;
        [SerializeField] private ReportRenderer _reportRenderer;
        [SerializeField] private EmailPopupController _emailPopupController;
        [SerializeField] private Button _refreshButton;
        [SerializeField] private Button _printButton;
        [SerializeField] private Button _pdfExportButton;
        [SerializeField] private Button _excelExportButton;
        [SerializeField] private Button _emailReportButton;
        [SerializeField] private Button _zoomInButton;
        [SerializeField] private Button _zoomOutButton;
        [SerializeField] private Button _nextPageButton;
        [SerializeField] private Button _prevPageButton;
        /// <summary>
        /// Set by the email popup through SetEmailToReport; if it is null or whitespace when
        /// sending starts, nothing is sent.
        /// </summary>
        private string _emailToSend;

        private ReportEmailer _reportEmailer;
        /// <summary>
        /// Kept so that OnDisable removes the same delegate instance OnEnable added; a new lambda
        /// there would not match and would stay subscribed.
        /// </summary>
        private Action _emailStartHandler;
        /// <summary>
        /// Maps each club name to its running position across all club groups in inspector order;
        /// filled in Start and used as the sort key for shot groups.
        /// </summary>
        private Dictionary<string, int> _clubsDict = new();
        /// <summary>
        /// Static and so shared by all instances: emptied when generation starts, filled with the
        /// rendered PDF, then read by export and email.
        /// </summary>
        static byte[] _lastGeneratedReportBytes;
        /// <summary>
        /// Passed to LanguageProcessor.GetString as the lookup key for the popup text.
        /// </summary>
        const string MessageKey = "Warning: The Club Comparison report is limited to 5 groups per club type. Please review your selections and regenerate the report.";
        const string OkKey = "OK";
        const string ReporName = "Session Report";
        /// <summary>
        /// Its integer value indexes _reports, so the enum order has to match the order of that
        /// list.
        /// </summary>
        private ReportType _reportType;
        public bool IsMirror { get; set; }

        private IUiManager _uiManager;
        private LicensingController _licensingController;
        private DataSystemFacade _dataSystemFacade;
        private ReportsCoordinator _reportsCoordinator;
        private IGenericSessionDataSource _sessionDataSource;
        private SessionDataAggregator _sessionDataAggregator;

        /// <summary>
        /// The subscription is tied to this component's lifetime by AddTo, so generation requests
        /// stop when it is destroyed.
        /// </summary>
        [Inject]
        private void Constructor(IUiManager uiManager, LicensingController licensingController, DataSystemFacade dataSystemFacade, IGenericSessionDataSource sessionDataSource, ReportsCoordinator reportsCoordinator, SessionDataAggregator sessionDataAggregator)
        {
            _sessionDataAggregator = sessionDataAggregator;
            _uiManager = uiManager;
            _licensingController = licensingController;
            _dataSystemFacade = dataSystemFacade;
            _reportsCoordinator = reportsCoordinator;
            _sessionDataSource = sessionDataSource;
            _reportsCoordinator.OnGenerateReportObservable.Subscribe(OnGenerateReport).AddTo(this);
        }

        private void Awake()
        {
            new ISerializablePropertyNotNullChecker().Check(this);

            _zoomInButton.OnClickAsObservable().Subscribe(_pdfViewer.ZoomIn).AddTo(this);
            _zoomOutButton.OnClickAsObservable().Subscribe(_pdfViewer.ZoomOut).AddTo(this);

            _nextPageButton.OnClickAsObservable().Subscribe(_pdfViewer.GoToNextPage).AddTo(this);
            _prevPageButton.OnClickAsObservable().Subscribe(_pdfViewer.GoToPreviousPage).AddTo(this);

            _refreshButton.OnClickAsObservable().Subscribe(OnRefreshReport).AddTo(this);
            // Two subscriptions on one button: each click both prints and raises the
            // open-virtual-keyboard event; the same pattern applies to the PDF export button.
            _printButton.OnClickAsObservable().Subscribe(PrintReport).AddTo(this);
            _printButton.OnClickAsObservable().Subscribe(PrintButtonHandler).AddTo(this);

            _pdfExportButton.OnClickAsObservable().Subscribe(ExportReport).AddTo(this);
            _pdfExportButton.OnClickAsObservable().Subscribe(ExportButtonHandler).AddTo(this);

            _excelExportButton.OnClickAsObservable().Subscribe(GenerateExcelReport).AddTo(this);
            _emailReportButton.OnClickAsObservable().Subscribe(_ => _emailPopupController.Show()).AddTo(this);
            
            // The report type arrives as a plain int and is cast in UpdateReportType.
            EventManager.Instance.GetEvent<UpdateReportTypeEvent>().intEvent += UpdateReportType;
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        private void Start()
        {
            // Requests every font weight before any report is rendered; the returned fonts are not
            // kept here.
            FontLoader.GetFont(FontLoader.FontType.AcuminProBlack);
            FontLoader.GetFont(FontLoader.FontType.AcuminProBold);
            FontLoader.GetFont(FontLoader.FontType.AcuminProMedium);
            FontLoader.GetFont(FontLoader.FontType.AcuminProRegular);
            FontLoader.GetFont(FontLoader.FontType.AcuminProSemiBold);

            _reportEmailer = new ReportEmailer();
            
            // Wrapping the emailer's event as an observable lets AddTo remove the handler when
            // this component is destroyed; the factory ignores its argument and always wires
            // HandleOnReportEmailerResponse.
            Observable.FromEvent<EventHandler<ReportEmailer.EmailResponseArgs>>(handler => new EventHandler<ReportEmailer.EmailResponseArgs>(HandleOnReportEmailerResponse),
                    h => _reportEmailer.OnEmailResponse += h, h => _reportEmailer.OnEmailResponse -= h).ObserveOnMainThread()
                .Subscribe().AddTo(this);

            // The index keeps running across groups: groups of 3 and 2 clubs give indices 0 to 4,
            // the second group starting at 3. Dictionary.Add throws if the same club name appears
            // twice.
            int index = 0;
            foreach (var clubsType in _clubGroups)
            {
                foreach (Club club in clubsType.Clubs)
                {
                    _clubsDict.Add(club.ClubName, index);
                    index++;
                }
            }
        }

        /// <summary>
        /// Handlers are added on every enable and removed on disable, so only enabled instances
        /// react to the static delegates.
        /// </summary>
        private void OnEnable()
        {
            OnReportGeneration += HandleReportGeneration;
            _emailStartHandler = async () => await HandleSendEmailStartAsync();
            OnEmailStart += _emailStartHandler;
            OnEmailResponse += HandleSendEmailResponse;

            _emailButton.interactable = true;
            // SFE reports hide the refresh and Excel buttons; the check uses the report type
            // current at enable time.
            _refreshButton.gameObject.SetActive(_reportType != ReportType.SFE);
            _excelExportButton.gameObject.SetActive(_reportType != ReportType.SFE);

            HideMailData();
        }

        private void OnDisable()
        {
            OnReportGeneration -= HandleReportGeneration;
            OnEmailStart -= _emailStartHandler;
            OnEmailResponse -= HandleSendEmailResponse;
        }

        private void OnRefreshReport()
        {
            _reportsCoordinator.RunReport(true);
        }

        /// <summary>
        /// Each subscription starts a new generation; the observer gets one Unit and completion
        /// when rendering ends. Disposable.Empty means disposing the subscription does not stop the
        /// running task.
        /// </summary>
        IObservable<Unit> GenerateReportObservable(ShotGroupsForComparison shotGroupsForComparison)
        {
            return Observable.Create<Unit>(observer =>
            {
                GenerateReportAsync(shotGroupsForComparison, observer);
                return Disposable.Empty;
            });
        }

        private async Task GenerateReportAsync(ShotGroupsForComparison shotGroupsForComparison, IObserver<Unit> observer)
        {
            this.LogInc($"Starting Report type: {_reportType}", LogColors.PINK);
        
            _reportsCoordinator.OnReportStarted();
            EventManager.Instance.InvokeBool<OnReportGenerationEvent>(false);
            _emailLoadingComponent.ChangeStateToGeneratingReport();
            _uiManager.GetElement<ReportsPage>().RefreshButtonActivity(false);
            
            // Dropping the reference to the previous PDF before GC.Collect lets that buffer be
            // reclaimed before the next one is rendered.
            _lastGeneratedReportBytes = new byte[0];
            GC.Collect();
        
            List<ShotGroup> shotGroups = shotGroupsForComparison.ShotGroups;
            this.LogInc($"ShotGroups count: {shotGroups.Count}".Bold().Size(15).AsMethod(), LogColors.LAWN_GREEN);
            // Runs backwards so RemoveAt does not shift items still to be visited; groups without
            // shots are removed from the list held by shotGroupsForComparison, so the caller's
            // object changes too.
            for (int i = shotGroups.Count - 1; i >= 0; i--)
            {
                if (shotGroups[i].Shots.Count <= 0)
                {
                    shotGroups.RemoveAt(i);
                }
            }
            // Orders groups by club position: the part of the name before the first colon is
            // looked up, so "Driver:2" is sorted as "Driver". Names not in _clubsDict get 0, the
            // same as the first club, and List.Sort does not keep the order of equal keys.
            shotGroups.Sort((x, y) =>
            {
                var shotGroupX = x.Name;
                if (shotGroupX.Contains(":"))
                {
                    shotGroupX = shotGroupX.Split(':')[0];
                }
                
                var shotGroupY = y.Name;
                if (shotGroupY.Contains(":"))
                {
                    shotGroupY = shotGroupY.Split(':')[0];
                }
                
                var indexX = 0;
                var indexY = 0;
                if (_clubsDict.ContainsKey(shotGroupX))
                {
                    indexX = _clubsDict[shotGroupX];
                }
                if (_clubsDict.ContainsKey(shotGroupY))
                {
                    indexY = _clubsDict[shotGroupY];
                }

                if (indexX > indexY)
                    return 1;
            
                if (indexX < indexY)
                    return -1;
            
                return 0;
            });

            // Counts groups for club types 1 to 6; six groups with ClubType 2 give a count of 6,
            // which exceeds 5, so a popup appears and the list is emptied, and the report is still
            // rendered, with no groups. Club types outside 1 to 6 are not counted.
            if (_reportType == ReportType.ClubCompareReport)
            {
                if (Enumerable.ToList(Enumerable.Range(1, 6))
                    .Select(value => new
                    {
                        Value = value,
                        Count = shotGroups.Count(item => item.ClubType == value)
                    }).Any(item => item.Count > 5))
                {
                    _uiManager.CreatePage<InformationPopup>()
                        .SetActive(true, new ErrorMessageUiData { Message = LanguageProcessor.GetString(MessageKey), Callback = () => _uiManager.DestroyPage<InformationPopup>() });
                    shotGroups.Clear();
                }
            }

            // Without brand image bytes the sprite stays null and size stays one. With them,
            // LoadImage replaces the texture's 1×1 size with the image's own, and the sprite is
            // pivoted at its centre; because the constant is true, size is always Vector2.one.
            var image = EventManager.Instance.GetEvent<OnBrandImageImport>().imageBrandSquare;
            var size = Vector2.one;
            Sprite mySprite = null;
            if (image != null && image.Length > 0)
            {
                const bool nonComparisonReport = true;
                size = nonComparisonReport ? Vector2.one : new Vector2(16, 9F);
                Texture2D texture2D = new Texture2D((int)size.x, (int)size.y, TextureFormat.ARGB32, false);
                texture2D.LoadImage(image);
                mySprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.one / 2);
            }

            var activePlayer = _dataSystemFacade.GetActivePlayer();
            
            var dataSource = new DataSource(shotGroupsForComparison, activePlayer, mySprite, size, _sessionDataAggregator);
            // The template is picked by casting the report type to an index into _reports.
            _lastGeneratedReportBytes = await _reportRenderer.Render(_reports[(int)_reportType], dataSource);
            
            ServiceLocator.Instance.ComparisonSystem.Recalculate();

            // Every enabled instance receives these bytes and loads them into its own viewer.
            OnReportGeneration?.Invoke(_lastGeneratedReportBytes);
            
            Resources.UnloadUnusedAssets();
            _emailLoadingComponent.Hide();
            EventManager.Instance.InvokeBool<OnReportGenerationEvent>(true);
            _reportsCoordinator.OnReportComplete();
            this.LogInc(LogColors.LAWN_GREEN);

            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        /// <summary>
        /// The left panel is hidden even on a mirror; only a non-mirror instance renders.
        /// </summary>
        private void OnGenerateReport(ShotGroupsForComparison shotGroupsForComparison)
        {
            HideLeftPanel();
            if (!IsMirror)
            {
                GenerateReport(shotGroupsForComparison);
            }
        }

        private void GenerateReport(ShotGroupsForComparison shotGroupsForComparison)
        {
            this.LogInc(LogColors.BURNT_ORANGE);

            // ObserveOnMainThread moves the completion log onto Unity's main thread.
            GenerateReportObservable(shotGroupsForComparison).ObserveOnMainThread().Subscribe(_ =>
            {
                this.LogInc("Report done".AsBool().Bold().Size(16), LogColors.LAWN_GREEN);
            });
        }

        /// <summary>
        /// Runs through OnEmailStart. The button stays disabled while a send is underway;
        /// GetAuthTokenAsync is awaited before the try block, so its exceptions are not caught by
        /// the catch below.
        /// </summary>
        private async Task HandleSendEmailStartAsync()
        {
            _emailButton.interactable = false;
            _emailLoadingComponent.ChangeStateToSending();
            
            var authToken = await _licensingController.GetAuthTokenAsync("", "");
            
            try
            {
                if (!IsMirror)
                {
                    // With no address the button is enabled again and no request is made.
                    if (_emailToSend.IsNullOrWhitespace() == false)
                    {
                        // The data source is built without a brand image and with zero size, while
                        // the attached bytes are the last rendered PDF, not a new render of the
                        // data read here.
                        var shotGroupsForComparison = _sessionDataSource.GetShotGroupsForComparison();
                        var activePlayer = _dataSystemFacade.GetActivePlayer();
                        var dataSource = new DataSource(shotGroupsForComparison, activePlayer, null, Vector2.zero, _sessionDataAggregator);
                        // The outcome arrives later through the emailer's OnEmailResponse event,
                        // handled in HandleOnReportEmailerResponse.
                        _reportEmailer?.SendEmail(Routing.baseUrl, _lastGeneratedReportBytes, dataSource, authToken.ToString(), _emailToSend, ReporName);
                    }
                    else
                    {
                        _emailButton.interactable = true;
                    }
                }
            }
            catch (Exception e)
            {
                Tools.Logger.LogError(e);
                _emailLoadingComponent.ChangeStateToFailure(e.Message);
                _emailButton.interactable = true;
            }
        }

        /// <summary>
        /// Queues the call onto Unity's main thread before raising the static OnEmailResponse,
        /// which reaches every enabled instance.
        /// </summary>
        private void HandleOnReportEmailerResponse(object sender, ReportEmailer.EmailResponseArgs args)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() => OnEmailResponse?.Invoke(args.response));
        }

        /// <summary>
        /// Any status other than 200 OK is shown as a failure with RestSharp's ErrorMessage; the
        /// button is enabled again in both cases.
        /// </summary>
        private void HandleSendEmailResponse(IRestResponse response)
        {
            _emailButton.interactable = true;
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                _emailLoadingComponent.ChangeStateToFailure(response.ErrorMessage);
                return;
            }
            _emailLoadingComponent.ChangeStateToSuccess();
        }

        private void HandleReportGeneration(byte[] bytes)
        {
            _uiManager.GetElement<ReportsPage>().RefreshButtonActivity(true);
            // Loads the new PDF starting at page index 0.
            _pdfViewer.LoadDocumentFromBuffer(bytes, 0);
            HideLeftPanel();
        }

        /// <summary>
        /// Collapses the left panel by moving the left edge of the viewport and horizontal scroll
        /// area to 6 units, keeping each one's bottom offset.
        /// </summary>
        private void HideLeftPanel()
        {
            _leftPanelGameObject.SetActive(false);
            var offsetY = _viewportRectTransform.offsetMin.y;
            _viewportRectTransform.offsetMin = new Vector2(6f, offsetY);
            offsetY = _horizontalScrollRectTransform.offsetMin.y;
            _horizontalScrollRectTransform.offsetMin = new Vector2(6f, offsetY);
        }

        private void HideMailData()
        {
            _emailLoadingComponent.Hide();
        }

        void UpdateReportType(int reportType)
        {
            // The cast has no range check; the value must be a ReportType member that also indexes
            // _reports.
            _reportType = (ReportType) reportType;
        }

        void GenerateExcelReport()
        {
            // Builds the Excel output from the data system and session data, not from the rendered
            // PDF.
            var excelGenerator = new ExcelGenerator();
            excelGenerator.GenerateExcel(_dataSystemFacade, _sessionDataSource, _sessionDataAggregator);
        }

        #region IMirroring

        public void InitializeAsync()
        {

        }
        #endregion

        public void ExportReport()
        {
            // If the dialog is cancelled the path is empty, nothing is written and an error is
            // logged.
            var path = StandaloneFileBrowser.SaveFilePanel("Save Report", "", ReporName, "pdf");
            
            if (string.IsNullOrEmpty(path) == false)
            {
                _reportRenderer.ExportReport(_lastGeneratedReportBytes, path);
            }
            else
            {
                Tools.Logger.LogError("Could not save report!");
            }
        }

        /// <summary>
        /// Renders each page currently loaded in the viewer at three times its scale-1 size with
        /// print settings, so a 612×792 page becomes a 1836×2376 texture. If the factory returns
        /// null, no dialog is shown.
        /// </summary>
        public void PrintReport()
        {
            var textures = new List<Texture2D>();

            for (int i = 0; i < _pdfViewer.Document.GetPageCount(); i++)
            {
                var page = _pdfViewer.Document.GetPage(i);
                var width = (int)page.GetPageSize(1.0f).x;
                var height = (int)page.GetPageSize(1.0f).y;
                var renderSettings = PDFRenderer.RenderSettings.defaultRenderSettings;
                renderSettings.renderForPrinting = true;
                var texture = _pdfViewer.Document.Renderer.RenderPageToTexture(page, width * 3, height * 3, null, renderSettings);
                textures.Add(texture);
            }

            var printer = PrinterFactory.ConstructPrinter(textures);

            if (printer != null)
            {
                printer.ShowPrintDialog();
            }
        }

        /// <summary>
        /// Both handlers only raise the open-virtual-keyboard event; they run alongside the print
        /// and export subscriptions made in Awake.
        /// </summary>
        public void PrintButtonHandler()
        {
            OpenVirtualKeyboard();
        }

        public void ExportButtonHandler()
        {
            OpenVirtualKeyboard();
        }
        
        public void OpenVirtualKeyboard()
        {          
            EventManager.Instance.Invoke<OnOpenVirtualKeyboardEvent>();
        }

        public void CloseVirtualKeyboard()
        {
            EventManager.Instance.Invoke<OnCloseVirtualKeyboardEvent>();
        }

        /// <summary>
        /// Raises the static OnEmailStart, so every enabled instance runs
        /// HandleSendEmailStartAsync; mirrors send nothing there.
        /// </summary>
        void IEmailPopupControllerActionHandler.EmailReport()
        {
            OnEmailStart?.Invoke();
        }

        /// <summary>
        /// Stored here and read when sending starts.
        /// </summary>
        void IEmailPopupControllerActionHandler.SetEmailToReport(string email)
        {
            _emailToSend = email;
        }
    }
}
