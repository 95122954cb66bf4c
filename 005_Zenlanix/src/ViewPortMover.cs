/*
 * Lets the user shift a line image sideways by changing the x offset of its RawImage uvRect, with
 * a slider, with drag gestures or by tweening to a saved value. Each change is mirrored onto a
 * drag panel's anchored position through UpdateDragPanelPosition. Slider value and uv x convert as
 * x = (value − 0.5) × 0.3, so the slider range 0..1 maps to −0.15..0.15. The saved offset lives in
 * IsoConfig.linePosition and is written through the save library. Line moving is only offered in
 * the back isometric view, and event-bus messages drive resets, repositioning and view changes.
 */
using DG.Tweening;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ViewPortMover : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
  public GameObject enableLineMoveButton;

  [SerializeField] private GameObject activationImageObject;
  [SerializeField] private GameObject _lineCenterPanel;
  [FormerlySerializedAs("objectForMoving")]
  [SerializeField] private RawImage _objectForMoving;
  [SerializeField] private Texture2D cursoreTexture;
  [SerializeField] private Slider _slider;
  [SerializeField] private Button _openButton;
  [SerializeField] private Button _closeButton;
  [SerializeField] private Button _saveButton;
  
  private RectTransform _movingPanelRectTransform;
  /// <summary>
  /// Save model and the config it returns; loaded in Start, so SetPosition and the save paths
  /// depend on Start having run.
  /// </summary>
  private IsoConfigDataModel _isoConfigDataModel;
  private IsoConfig _isoConfig;
  /// <summary>
  /// Tween target written on each DOTween step and read in the OnUpdate callback.
  /// </summary>
  private float _value;
  /// <summary>
  /// Slider value captured when the panel opens or on save; the close button restores it.
  /// </summary>
  private float _currentSliderValue;
  private float _parentWidth;
  private const float _moveXModifier = 0.3f;
  private const float _moveTargetModifier = 0.5f;

  public bool IsClicked { get; set; } = false;
  public bool IsAbleToDrag { get; set; } = false;
  public bool IsLineMoveButtonClicked { get; set; }
  public int CurrentViewType { get; set; }

  private void Awake()
  {
    // CurrentViewType is still its default here, so the back view is rechecked in Start and on each
    // view change.
    enableLineMoveButton.SetActive(CurrentViewType == (int)IsometricViewType.Back);
    _movingPanelRectTransform = activationImageObject.GetComponent<RectTransform>();
    _openButton.onClick.AddListener(OpenLineCenterPanel);
    _closeButton.onClick.AddListener(RevertToPreviouslySaved);
    _saveButton.onClick.AddListener(SavePosition);
    _slider.onValueChanged.AddListener(MoveTarget);
    _lineCenterPanel.SetActive(false);
  }

  private void OnValidate()
  {
    ExtensionMethods.HandleNullChecks(new Object[] { _openButton, _closeButton, _saveButton, _slider, cursoreTexture, _objectForMoving, activationImageObject,
      _lineCenterPanel });
  }
  
  private void Start()
  {
    // Stores the parent rect's x, which UpdateDragPanelPosition uses for its offset scale.
    _parentWidth = _movingPanelRectTransform.parent.GetComponent<RectTransform>().rect.x;
    // The enter/exit trigger is added in code; entering swaps the cursor and allows dragging only
    // while line moving is on.
    EventTrigger trigger = activationImageObject.AddComponent(typeof(EventTrigger)) as EventTrigger;
    EventTrigger.Entry enterEntry = new EventTrigger.Entry();
    enterEntry.eventID = EventTriggerType.PointerEnter;
    enterEntry.callback.AddListener((eventData) => { EnterTheViewArea(eventData); });
    trigger.triggers.Add(enterEntry);

    EventTrigger.Entry exitEntry = new EventTrigger.Entry();
    exitEntry.eventID = EventTriggerType.PointerExit;
    exitEntry.callback.AddListener((eventData) => { ExitTheViewArea(eventData); });
    trigger.triggers.Add(exitEntry);

    EventManager.Instance.GetEvent<OnResetViewportPositionEvent>().boolEvent += ResetViewPortPosition;
    EventManager.Instance.GetEvent<OnSetViewportPositionEvent>().simpleEvent += SetPosition;
    EventManager.Instance.GetEvent<OnChangeViewFromBackView>().intEvent += SetViewType;
    EventManager.Instance.GetEvent<OnEnableLineMovingEvent>().boolEvent += ChangeEnableState;
    
    enableLineMoveButton.SetActive(CurrentViewType == (int)IsometricViewType.Back);
    // The config must be loaded before SetPosition, which reads linePosition.
    _isoConfigDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.IsoConfigGuid) as IsoConfigDataModel;
    _isoConfig = _isoConfigDataModel.GetIsoConfig();
    SetPosition();
  }

  private void OnDestroy()
  {
    EventManager.Instance.GetEvent<OnResetViewportPositionEvent>().boolEvent -= ResetViewPortPosition;
    EventManager.Instance.GetEvent<OnSetViewportPositionEvent>().simpleEvent -= SetPosition;
    EventManager.Instance.GetEvent<OnChangeViewFromBackView>().intEvent -= SetViewType;
    EventManager.Instance.GetEvent<OnEnableLineMovingEvent>().boolEvent -= ChangeEnableState;
    
    EventTrigger.Entry exitEntry = new EventTrigger.Entry();
    exitEntry.eventID = EventTriggerType.PointerExit;
    exitEntry.callback.RemoveListener((eventData) => { ExitTheViewArea(eventData); });

    _openButton.onClick.RemoveListener(OpenLineCenterPanel);
    _closeButton.onClick.RemoveListener(RevertToPreviouslySaved);
    _saveButton.onClick.RemoveListener(SavePosition);
    _slider.onValueChanged.RemoveListener(MoveTarget);
  }

  /// <summary>
  /// Remembers the slider value so closing the panel without saving can put it back.
  /// </summary>
  private void OpenLineCenterPanel()
  {
    _lineCenterPanel.SetActive(true);
    _currentSliderValue = _slider.value;
  }

  private void EnterTheViewArea(BaseEventData eventData)
  {
    if (!IsLineMoveButtonClicked)
    {
      return;
    }

    Cursor.SetCursor(cursoreTexture, Vector2.zero, CursorMode.Auto);
    IsAbleToDrag = true;
  }

  private void ExitTheViewArea(BaseEventData eventData)
  {
    Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    IsAbleToDrag = false;
  }

  /// <summary>
  /// With resetWithSave the stored offset becomes 0 and is saved; in either case line moving is
  /// turned off and the image tweens from its current x to 0 over one second.
  /// </summary>
  private void ResetViewPortPosition(bool resetWithSave)
  {
    if (resetWithSave)
    {
      _isoConfig.linePosition = 0;
      ServiceLocator.Instance.SaveLibrary.WriteJson(_isoConfigDataModel);
    }

    ChangeEnableState(false);
    var currentPosition = _objectForMoving.uvRect.x;

    DG.Tweening.DOTween.To(x => _value = x, currentPosition, 0,  1f).OnUpdate(() =>
    {
      SetTweenPosition(_value);
    }).SetAutoKill();
  }

  /// <summary>
  /// Setting the slider fires MoveTarget, which turns the value back into the same x (x / 0.3 +
  /// 0.5, then −0.5 and × 0.3), so the listener does not move the image elsewhere.
  /// </summary>
  private void SetTweenPosition(float newValue)
  {
    var temp = _objectForMoving.uvRect;
    temp.x = newValue;
    _objectForMoving.uvRect = temp;
    UpdateDragPanelPosition(_objectForMoving.uvRect.x);
    _slider.value = (temp.x / _moveXModifier) + _moveTargetModifier;
  }

  /// <summary>
  /// Tweens from the current uv x to the saved offset over one second, updating image, panel and
  /// slider on each step.
  /// </summary>
  private void SetPosition()
  {
    float savedPosition = _isoConfig.linePosition;
    float currentPosition = _objectForMoving.uvRect.x;
    Rect temp = _objectForMoving.uvRect;
    _slider.value = (temp.x / _moveXModifier) + _moveTargetModifier;

    DG.Tweening.DOTween.To(x => _value = x, currentPosition, savedPosition, 1f).OnUpdate(() =>
    {
      SetTweenPosition(_value);
    }).SetAutoKill();
  }

  /// <summary>
  /// A view change cancels any drag in progress and turns line moving off; the line panel only
  /// stays open in the back view.
  /// </summary>
  private void SetViewType(int viewType)
  {
    IsClicked = false;
    IsAbleToDrag = false;
    CurrentViewType = viewType;
    ChangeEnableState(false);
    
    if (viewType == (int)IsometricViewType.Back)
    {
      enableLineMoveButton.SetActive(true);
    }
    else
    {
      _lineCenterPanel.SetActive(false);
      enableLineMoveButton.SetActive(false);
    }
  }

  /// <summary>
  /// Sets x absolutely, not by adding: a deltaX of 0.5 gives x = 0.15.
  /// </summary>
  private void MoveX(float deltaX)
  {
    var temp = _objectForMoving.uvRect;
    temp.x = deltaX * _moveXModifier;
    _objectForMoving.uvRect = temp;
    UpdateDragPanelPosition(_objectForMoving.uvRect.x);
  }

  private void MoveTarget(float delta)
  {
    float deltaX = delta - _moveTargetModifier;
    MoveX(deltaX);
  }

  /// <summary>
  /// Setting the slider fires MoveTarget when the value changes, which moves the image back as
  /// well.
  /// </summary>
  private void RevertToPreviouslySaved()
  {
    UpdateDragPanelPosition(_currentSliderValue);
    _slider.value = _currentSliderValue;
    _lineCenterPanel.SetActive(false);
  }

  /// <summary>
  /// Scales the uv offset into panel units: offset is half the stored parent x divided by the
  /// image's x scale, and x = 0.15 places the panel at exactly that offset.
  /// </summary>
  private void UpdateDragPanelPosition(float position)
  {
    float offset = _parentWidth / 2 / _objectForMoving.transform.localScale.x;
    float newPosition = position * offset / 0.15f;

    if (_movingPanelRectTransform != null)
    {
      _movingPanelRectTransform.anchoredPosition = new Vector2(newPosition, _movingPanelRectTransform.anchoredPosition.y);
    }
  }

  private void SavePosition()
  {
    _isoConfig.linePosition = _objectForMoving.uvRect.x;
    ServiceLocator.Instance.SaveLibrary.WriteJson(_isoConfigDataModel);
    _currentSliderValue = _slider.value;
    _lineCenterPanel.SetActive(false);
  }

  /// <summary>
  /// A true request while line moving is already on turns it off instead, so repeated true calls
  /// toggle. When it is switched on, the activation image shows only in the back view; when it is
  /// off, the image is always shown.
  /// </summary>
  public void ChangeEnableState(bool state)
  {
    if (state && IsLineMoveButtonClicked)
    {
      state = false;
    }
    
    IsLineMoveButtonClicked = state;
    
    if (state)
    {
      activationImageObject.SetActive(CurrentViewType == (int)IsometricViewType.Back);
    }
    else
    {
      activationImageObject.SetActive(true);
    }
  }

  /// <summary>
  /// Acts only while line moving is on and the drag began inside the view area. Each event moves x
  /// by 0.005 against the drag direction: at x = 0.1 a rightward drag gives 0.095. A step is taken
  /// only while x is above −0.2 going down or below 0.2 going up, and only while |x| &lt; 0.4.
  /// </summary>
  public void OnDrag(PointerEventData eventData)
  {
    if (IsLineMoveButtonClicked)
    {
      if (!IsClicked)
      {
        return;
      }
      
      float deltaX = eventData.delta.x;
      if (Mathf.Abs(_objectForMoving.uvRect.x) < 0.4)
      {
        Rect temp = _objectForMoving.uvRect;
        if (deltaX > 0)
        {
          if (temp.x > -0.2)
          {
            temp.x -= .005f;
          }
        }
        else if (deltaX < 0)
        {
          if (temp.x < .2)
          {
            temp.x += .005f;
          }
        }

        _objectForMoving.uvRect = temp;
        UpdateDragPanelPosition(_objectForMoving.uvRect.x);
      }
    }
  }

  /// <summary>
  /// IsAbleToDrag is set on pointer enter, so a drag counts only if it starts while the pointer is
  /// over the activation image.
  /// </summary>
  public void OnBeginDrag(PointerEventData eventData)
  {
    if (IsLineMoveButtonClicked && IsAbleToDrag)
    {
      IsClicked = true;
    }
  }

  public void OnEndDrag(PointerEventData eventData)
  {
    IsClicked = false;
  }
}
