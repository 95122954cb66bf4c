/*
 * Mirrors a toggle's state on a caret icon. On rotates the caret to 0 degrees and off rotates it
 * to 90 degrees around z, tweened over 0.25 seconds. Optional picked and unpicked images show or
 * hide to match.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CaretAnimationComponent : MonoBehaviour
{
    [SerializeField] private Toggle toggle;
    [SerializeField] private Image caretImage;
    [SerializeField] private Image pickedImage;
    [SerializeField] private Image unPickedImage;
    

    private bool isInited;

    private const float CaretRotationValue = 0.25f;

    private const float CaretBaseValue = 90.0f;
    
    
    public void Awake()
    {
        if (toggle == null)
        {
            Zenlanix.Tools.Logger.LogError("toggle was null on Awake!");
        }
        else
        {
            OnToggleValueChange(toggle.isOn);
        }

        if (caretImage == null)
        {
            Zenlanix.Tools.Logger.LogError("caretImage was null on Awake!");
        }
    }

    void OnEnable()
    {
        OnToggleValueChange(toggle.isOn);
    }
    
    private void OnDestroy()
    {
        // Stops any running rotation tween on the caret before the object is gone.
        caretImage.transform.DOKill();
    }

    /// <summary>
    /// The first call only sets isInited and changes nothing. Awake makes that call when the toggle
    /// is set, so the OnEnable call right after it is the first to animate.
    /// </summary>
    public void OnToggleValueChange(bool value)
    {
        if (isInited)
        {
            var closedCaretRotation = Vector3.zero;
            Vector3 openedCaretRotation = new (0, 0, CaretBaseValue);
            Vector3 caretRotation = value ? closedCaretRotation : openedCaretRotation;

            caretImage.transform.DOLocalRotate(caretRotation, CaretRotationValue);

            if (pickedImage != null)
            {
                pickedImage.gameObject.SetActive(value);
            }
            
            if (unPickedImage != null)
            {
                unPickedImage.gameObject.SetActive(!value);
            }
        }
        else
        {
            isInited = true;
        }
    }
}
