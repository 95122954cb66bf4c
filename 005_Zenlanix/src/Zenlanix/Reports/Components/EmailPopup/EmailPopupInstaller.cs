/*
 * Zenject bindings for the email popup: the coordinator, one eagerly created data aggregator bound
 * to its interfaces and type, and the controller taken from the serialized field.
 */
using Zenject;

namespace Zenlanix.Reports.Components.EmailPopup
{
   public class EmailPopupInstaller : PrefabInstallerBase
   {
      [UnityEngine.SerializeField]
      private EmailPopupController _emailPopupController;
      
      public override void InstallBindings()
      {
         BindCoordinator<EmailPopupCoordinator>();
         Container.BindInterfacesAndSelfTo<EmailPopupDataAggregator>().AsSingle().NonLazy();
         Container.BindInterfacesAndSelfTo<EmailPopupController>().FromInstance(_emailPopupController);
      }
   }
}
