/*
 * Binds the confirmation popup coordinator and this GameObject's view controller in Zenject, so
 * the coordinator receives the controller through its constructor.
 */
using Zenject;

namespace Zenlanix.Components.Popups
{
	/// <summary>
	/// Confirmation Popup Installer
	/// </summary>
	public class ConfirmationPopupInstaller : PrefabInstallerBase
	{
		#region Variables assigned via inspector
		[UnityEngine.SerializeField] private ConfirmationPopupController _viewController = default;
		#endregion

		#region Unity Lifecycle Functions
		protected void OnValidate()
		{
			// In the editor, refills the field from this GameObject; it becomes null if no
			// controller is attached.
			_ = TryGetComponent<ConfirmationPopupController>(out _viewController);
		}
		#endregion

		#region Installer Methods
		/// <inheritdoc />
		public override void InstallBindings()
		{
			BindCoordinator<ConfirmationPopupCoordinator>();
			Container.Bind<ConfirmationPopupController>().FromInstance(_viewController);
		}

		#endregion
	}
}
