/*
 * Shows a brand logo in `_imageSwap`, choosing the square or banner image from the saved settings;
 * it falls back to `_defaultSprite` or hides the whole object when there is no image. The settings
 * are read once in `Awake`, and the image is applied again whenever `OnBrandImageImport` fires or
 * a device connects. View and flight-config events show or hide `_body`, but only for instances
 * flagged `_top` or `_bot` that are not locked. A connected device whose model variant is
 * "launchpro" sets `ZaldabexBuild` in the shared settings. With `_isZaldabexOverride` also set,
 * that flag swaps in a fixed logo and disables the delete and settings buttons.
 */
using System;
using System.Collections;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Flight;
using Zenlanix.Saving;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using Zenlanix.UiManagment.PageComponents;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class BrandImageComponent : MonoBehaviour
{
	#region Variables

	[SerializeField] private Button _settingsButton = default;
	[SerializeField] private GameObject _deleteButton = default;
	[SerializeField] private GameObject _body = default;
	[SerializeField] private Image _imageSwap = default;
	[SerializeField] private Image _poweredByZenlanix = default;
	[SerializeField] private Sprite _defaultSprite = default;
	[SerializeField] private Texture2D _zaldabexLogoTexture = default;
	/// <summary>
	/// Last device seen by `HandleOnDeviceConnected`; while it is null, `CheckForLaunchPro` writes
	/// `ZaldabexBuild = false`.
	/// </summary>
	private PRIBEVIO.Device _deviceObj = default;

	/// <summary>
	/// These sizes only seed the `Texture2D`; Unity's `LoadImage` resizes the texture to the
	/// decoded image, so a 16x9 banner texture ends up at the image's real size.
	/// </summary>
	private readonly Vector2 _dimensionSquare = Vector2.one;
	private readonly Vector2 _dimensionBanner = new Vector2(16f, 9f);
	private SettingsDataModel _settingsDataModel = default;

	[SerializeField] private bool _isSquare = false;
	private bool _isInitialized = false;

	[SerializeField] private bool _top = false;
	[SerializeField] private bool _bot = false;

	[SerializeField] private bool _isZaldabexOverride = false;

	private const float UpdateViewDelay = 0.2f;
	private const string LaunchproDeviceName = "launchpro";
	private const string SettingsSaveKey = SystemGuids.SettingsDataModelGuid;
	private const string FlightViewGuid = SystemGuids.IsometricViewGuid;

	#endregion

	#region Zenject
	private Zenlanix.UiManagment.IUiManager _uiManager;

	[Inject]
	private void Constructor(Zenlanix.UiManagment.IUiManager uiManager)
	{
		_uiManager = uiManager;
	}
	#endregion

	#region Mono Behaviour Methods

	private void Awake()
	{
		ExtensionMethods.HandleNullChecks(_imageSwap);

		InitializeBrandImage();
		// Subscribed here and removed only in `OnDestroy`, so imports are still handled while the
		// object is inactive, and `LoadImage` can reactivate it.
		EventManager.Instance.GetEvent<OnBrandImageImport>().doubleObjectEvent += HandleBrandingImage;
	}

	private void OnEnable()
	{
		// Re-applies the button lock each time the object is enabled.
		CheckForZaldabexBuild();

		EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += CheckView;
		EventManager.Instance.GetEvent<OnFlightConfigChangedEvent>().stringEvent += CheckFlightView;
		CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected += HandleOnDeviceConnected;
	}

	private void OnDisable()
	{
		EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= CheckView;
		EventManager.Instance.GetEvent<OnFlightConfigChangedEvent>().stringEvent -= CheckFlightView;
		CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected -= HandleOnDeviceConnected;
	}

	private void OnDestroy()
	{
		EventManager.Instance.GetEvent<OnBrandImageImport>().doubleObjectEvent -= HandleBrandingImage;
	}

	#endregion

	#region Private Methods

	private void InitializeBrandImage()
	{
		if (!_isInitialized)
		{
			// `StartCoroutine` runs the body up to its first yield at once, while `_isInitialized`
			// is still false, so the delayed `CheckView` runs after 0.2 s in every case.
			StartCoroutine(UpdateViewWithDelay());
			// `as` gives null when nothing is saved under the key or the type differs; then no
			// image is applied and `_isInitialized` stays false.
			_settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SettingsSaveKey) as SettingsDataModel;

			if (_settingsDataModel != null)
			{
				// Must run before HandleBrandingImage, which reads ZaldabexBuild.
				CheckForLaunchPro();
				HandleBrandingImage(_settingsDataModel.imageBranding, _settingsDataModel.imageBrandingBanner);
				_isInitialized = true;
				EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeBool(_settingsDataModel.brandIsSquare);
			}
		}
	}

	private void CheckFlightView(string flight)
	{
		// Relies on Unity's bool conversion. With no `LockableGameObject`, or one that is
		// unlocked, the view is checked; a locked one always hides `_body`.
		if (!GetComponent<LockableGameObject>() || GetComponent<LockableGameObject>() && !GetComponent<LockableGameObject>().IsLocked)
		{
			Checking(flight);
		}
		else
		{
			_body.SetActive(false);
		}
	}

	private void Checking(string flight)
	{
		// Nothing changes for instances flagged neither `_top` nor `_bot`, or for locked ones.
		if (!_top && !_bot || GetComponent<LockableGameObject>() && GetComponent<LockableGameObject>().IsLocked)
		{
			return;
		}

		_body.SetActive(flight == FlightViewGuid);
	}

	/// <summary>
	/// Checks which view is active and updates the visibility of the brand image component accordingly.
	/// </summary>
	/// <param name="data"></param>
	private void CheckView(string data)
	{
		if (!_top && !_bot || GetComponent<LockableGameObject>() && GetComponent<LockableGameObject>().IsLocked)
		{
			return;
		}

		_body.SetActive(data == FlightViewGuid);
		// Deactivating runs `OnDisable`, which removes this handler, so later view events do not
		// reach this instance until something enables it again.
		gameObject.SetActive(data == FlightViewGuid);
	}

	private IEnumerator UpdateViewWithDelay()
	{
		if (!_isInitialized)
		{
			yield return new WaitForSeconds(UpdateViewDelay);
			// Uses the default layout page's active panel as the current view.
			CheckView(_uiManager.GetElement<Zenlanix.UiManagment.Pages.DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().GetLayoutDataModelComponent().ActivePanel);
		}
	}

	/// <summary>
	/// Handle delegate event to select an image for the brand image component. If an image is available, load and apply it.
	/// If no image and no default sprite is available, deactivate the brand image.
	/// </summary>
	/// <param name="value1">Square brand image</param>
	/// <param name="value2">Banner brand image</param>
	private void HandleBrandingImage(object value1, object value2)
	{
		bool hasDefaultSprite = _defaultSprite != null;

		// The square slot is taken when `_isSquare` is set, otherwise the banner slot.
		object logoByteArray = _isSquare ? value1 : value2;

		if (default == logoByteArray && !hasDefaultSprite)
		{
			HandleImageSwap(false);
			gameObject.SetActive(false);
			return;
		}

		// A non-null value that is not a `byte[]` becomes null here and is treated like an empty
		// image.
		var converted = logoByteArray as byte[];

		bool imageBitmapIsEmpty = converted == null || converted.Length == 0;

		//If there is no image and no default sprite to fall back on, hide the brand image
		if (imageBitmapIsEmpty && !hasDefaultSprite)
		{
			HandleImageSwap(false);
			gameObject.SetActive(false);
			return;
		}

		if (!imageBitmapIsEmpty)
		{
			// `LoadImage` also enables the image and activates the object before decoding.
			var texture = LoadImage(converted);

			// The override replaces the decoded texture with the fixed logo; the decoded texture
			// is then unused.
			if (_settingsDataModel != null && _settingsDataModel.ZaldabexBuild && _isZaldabexOverride)
			{
				_imageSwap.sprite = Sprite.Create(_zaldabexLogoTexture,
			new Rect(0, 0, _zaldabexLogoTexture.width, _zaldabexLogoTexture.height), (Vector2.one / 2f));
			}
			else
			{
				_imageSwap.sprite = Sprite.Create(texture,
					new Rect(0, 0, texture.width, texture.height), (Vector2.one / 2f));
			}

			CheckForZaldabexBuild();
		}
		else
		{
			// The returned texture is discarded; the call is made for its side effect of enabling
			// the image and activating the object.
			LoadImage(converted);

			if (_settingsDataModel != null && _settingsDataModel.ZaldabexBuild && _isZaldabexOverride)
			{
				_imageSwap.sprite = Sprite.Create(_zaldabexLogoTexture,
			new Rect(0, 0, _zaldabexLogoTexture.width, _zaldabexLogoTexture.height), (Vector2.one / 2f));
			}
			else
			{
				_imageSwap.sprite = _defaultSprite;
			}

			CheckForZaldabexBuild();
		}
	}

	/// <summary>
	/// Load the brand image into a texture and activate it.
	/// </summary>
	/// <param name="array">Brand image in byte[] format</param>
	private Texture2D LoadImage(byte[] array)
	{
		HandleImageSwap(true);
		gameObject.SetActive(true);

		var dimensions = _isSquare ? _dimensionSquare : _dimensionBanner;
		var texture = new Texture2D((int)dimensions.x, (int)dimensions.y, TextureFormat.ARGB32, false);
		texture.LoadImage(array);
		return texture;
	}

	private void CheckForZaldabexBuild()
	{
		if (_settingsDataModel != null && _settingsDataModel.ZaldabexBuild && _isZaldabexOverride)
		{
			// The buttons change only when both are assigned, and nothing here re-enables them
			// once the flag clears.
			if (_deleteButton != null && _settingsButton != null)
			{
				_deleteButton.SetActive(false);
				_settingsButton.interactable = false;
			}
		}
	}

	/// <summary>
	/// Set the brand image and its optional 'Powered by' tagline visibility.
	/// </summary>
	/// <param name="state"></param>
	private void HandleImageSwap(bool state)
	{
		_imageSwap.enabled = state;
		// The tagline image is optional and follows the logo's state.
		if (_poweredByZenlanix != null)
		{
			_poweredByZenlanix.enabled = state;
		}
	}
	private void HandleOnDeviceConnected(PRIBEVIODeviceInfo deviceInfo)
	{
		// Only `PRIBEVIO.Device` objects are stored; other connections leave the previous device
		// in place.
		if (deviceInfo.DeviceObject is PRIBEVIO.Device deviceObj)
		{
			_deviceObj = deviceObj;

			if (_settingsDataModel != null)
			{
				CheckForLaunchPro();
				HandleBrandingImage(_settingsDataModel.imageBranding, _settingsDataModel.imageBrandingBanner);
			}
		}
	}
	private void CheckForLaunchPro()
	{
		// Callers check `_settingsDataModel` for null first. Lowercasing makes "LaunchPro" match
		// too, and the flag is written onto the settings object returned by `SaveLibrary`.
		if (_deviceObj != null && _deviceObj.Info.ModelVariant.ToLower() == LaunchproDeviceName)
		{
			_settingsDataModel.ZaldabexBuild = true;
		}
		else
		{
			_settingsDataModel.ZaldabexBuild = false;
		}
	}
	#endregion
}
