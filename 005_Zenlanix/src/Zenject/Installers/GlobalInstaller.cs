// The app-wide installer. It keeps the application facts that other threads read (company, product, streaming assets path, main thread) and binds the app-wide services and settings assets that the scenes [Inject].
using System.Threading;
using UnityEngine;

namespace Zenject.Installers
{
    /// <summary>
    /// Binds what lives for the whole run: the settings assets, the data layer, licensing, scene
    /// loading, analytics and input. The scene's FSXInstaller binds the views on top of these.
    /// </summary>
    public class GlobalInstaller : MonoInstaller
    {
        [SerializeField] private global::Zenlanix.Saving.SaveLibrary _saveLibrary;
        [SerializeField] private global::ViewLibrary _viewLibrary;
        [SerializeField] private global::Zenlanix.DataStructures.Club.ClubLibrary _clubLibrary;
        [SerializeField] private global::Zenlanix.Global.Settings.UIColorSettings _uiColorSettings;
        [SerializeField] private global::Zenlanix.Global.Settings.ClubsAndTagsSelectionMenuColorSettings _clubsAndTagsSelectionMenuColorSettings;

        public static string ApplicationCompanyName { get; private set; }
        public static string ApplicationProductName { get; private set; }
        public static string ApplicationStreamingAssetsPath { get; private set; }
        public static Thread MainThread { get; private set; }

        public override void InstallBindings()
        {
            // Read here, on the main thread, because Unity's Application may not be read from
            // other threads.
            ApplicationCompanyName = Application.companyName;
            ApplicationProductName = Application.productName;
            ApplicationStreamingAssetsPath = Application.streamingAssetsPath;
            MainThread = Thread.CurrentThread;

            Container.Bind<global::Zenlanix.Saving.SaveLibrary>().FromInstance(_saveLibrary).AsSingle();
            Container.Bind<global::ViewLibrary>().FromInstance(_viewLibrary).AsSingle();
            Container.Bind<global::Zenlanix.DataStructures.Club.ClubLibrary>().FromInstance(_clubLibrary).AsSingle();
            Container.Bind<global::Zenlanix.Global.Settings.UIColorSettings>().FromInstance(_uiColorSettings).AsSingle();
            Container.Bind<global::Zenlanix.Global.Settings.ClubsAndTagsSelectionMenuColorSettings>().FromInstance(_clubsAndTagsSelectionMenuColorSettings).AsSingle();

            Container.BindInterfacesAndSelfTo<global::Zenlanix.Tools.InjectionCoordinator>().AsSingle();
            Container.Bind<global::Zenlanix.Tools.Models.SceneModelFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<global::Zenlanix.Tools.SceneCoordinator>().AsSingle();
            Container.BindInterfacesTo<global::Scripts.Bootstrap.BootstrapInitializer>().AsSingle();
            Container.BindInterfacesAndSelfTo<global::SegmentAnalytics.AnalyticsCoordinator>().AsSingle();
            Container.BindInterfacesAndSelfTo<global::Zenlanix.Coordinators.SentryCoordinator>().AsSingle();

            Container.BindInterfacesAndSelfTo<global::DataSystem.PerformanceActiveDataTargetManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<global::DataSystem.DataSystemFacade>().AsSingle();
            Container.BindInterfacesAndSelfTo<global::Zenlanix.Tools.ServiceFacades.DataModelServiceFacade>().AsSingle();
            Container.BindInterfacesAndSelfTo<global::Zenlanix.Repositories.PlayerRepository>().AsSingle();
            Container.BindInterfacesAndSelfTo<global::LicensingController>().AsSingle();
            Container.BindInterfacesAndSelfTo<global::SessionConfigurator>().AsSingle();
            Container.BindInterfacesAndSelfTo<global::Zenlanix.BallNormalization.BallNormalizationFactorFacade>().AsSingle();
            // The app starts in the language saved in its config.
            Container.Bind<global::LanguageDataModel>().FromMethod(_ => new global::LanguageDataModel(global::Zenlanix.Licensing.ZenlanixConfigDataModel.GetLanguage())).AsSingle();

            Container.BindInterfacesAndSelfTo<global::Tools.Screens.ScreenCoordinator>().AsSingle();
            Container.BindInterfacesAndSelfTo<global::Utils.InputCoordinator>().AsSingle();
        }
    }
}
