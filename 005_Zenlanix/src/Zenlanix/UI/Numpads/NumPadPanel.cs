/*
 * Places a numeric keypad panel beside a text input and edits that input from the keypad's
 * buttons. Show binds the target input and turns the panel on. It then converts the input's
 * position to screen space if needed and picks a pivot and arrow direction from where the input
 * sits on the display. The button listeners are wired once in Awake and read the Input property
 * when clicked, so they act on whichever field the latest Show bound.
 */
using Zenlanix.UiManagment.PageComponents;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UI.Numpads
{
    public class NumPadPanel : MonoBehaviour
    {
        [SerializeField] private RectTransform arrowRect;
        [SerializeField] private RectTransform numpadRect;
        [SerializeField] private NumPadType _numPadType;
        [SerializeField] private List<Button> closeButtons;
        private Camera _camera;
        private const string DisplayCameraTag = "Display1Cam";
        /// <summary>
        /// These are pivot presets in normalized rect units, and values below 0 or above 1 put the
        /// pivot outside the panel rect. The handicap set is used when the data's type is Handicap.
        /// </summary>
        Vector2 floatLeft = new Vector2(-0.05f, 0.432f);
        Vector2 floatRight = new Vector2(1.05f, 0.432f);
        Vector2 floatBottom = new Vector2(0.5f, -0.035f);
        Vector2 floatTop = new Vector2(0.5f, 1f);

        Vector2 handicapLeft = new Vector2(-0.04f, 0.502f);
        Vector2 handicapRight = new Vector2(1.04f, 0.502f);
        Vector2 handicapBottom = new Vector2(0.5f, -0.038f);
        Vector2 handicapTop = new Vector2(0.5f, 1.038f);

        public TMP_InputField Input { get; set; }

        private void Awake()
        {
            var buttons = GetComponentsInChildren<Button>();

            for (int i = 0; i < buttons.Length; i++)
            {
                var button = buttons[i];
                // Every child Button except the close buttons gets a listener. A button with no
                // TMP_Text child acts as backspace, and the others append their label.
                if (!closeButtons.Contains(button))
                {
                    button.onClick.AddListener(() =>
                    {
                        var text = button.GetComponentInChildren<TMP_Text>();
                        if (text == null)
                        {
                            if (!string.IsNullOrEmpty(Input.text))
                            {
                                Input.text = Input.text.Remove(Input.text.Length - 1);
                            }
                        }
                        else
                        {
                            // Appends only while below a positive character limit, then reverts if
                            // the result no longer parses as a float. For example, "12" plus "-"
                            // gives "12-", which fails to parse and restores "12".
                            if (Input.characterLimit <= 0 || Input.text.Length < Input.characterLimit)
                            {
                                var prevText = Input.text;
                                Input.text += text.text;
                                if (!string.IsNullOrEmpty(Input.text) && !float.TryParse(Input.text, out _))
                                {
                                    Input.text = prevText;
                                }
                            }
                            // For the Handicap type, the whole text is then replaced by the
                            // pressed label, whatever the limit or the parse check decided.
                            if (_numPadType == NumPadType.Handicap)
                            {
                                Input.text = text.text;
                            }
                        }
                    });
                }
            }
        }

        private void OnEnable()
        {
            if (_camera == null)
            {
                GameObject.FindGameObjectWithTag(DisplayCameraTag).TryGetComponent(out _camera);
            }
        }

        public void Show(NumPadData data)
        {
            // Also looked up here because Show can run while the panel is still inactive, before
            // OnEnable has fired.
            if (_camera == null)
            {
                GameObject.FindGameObjectWithTag(DisplayCameraTag).TryGetComponent(out _camera);
            }

            Input = data.InputField;
            gameObject.SetActive(true);
            var numpadRt = gameObject.GetComponent<RectTransform>();
            var inputRt = Input.GetComponent<RectTransform>();
            numpadRt.anchoredPosition = inputRt.anchoredPosition;
            var inputPosition = Input.transform.position;
            // Otherwise the transform position is compared directly with display pixels; a
            // world-space input is first projected through the display camera.
            if (data.UiSpace == UiSpace.WorldSpace)
            {
                inputPosition = _camera.WorldToScreenPoint(data.InputField.transform.position);
            }
            Vector3 offset = new Vector3();
            Display display = Display.displays[GetComponentInParent<Canvas>().targetDisplay];
            // An input in about the right 27% of the display gets the panel on its left. At 1920
            // wide the threshold is 1920/1.37 ≈ 1401, and the offset of minus half the input width
            // moves the anchor point to the input's left edge.
            if (inputPosition.x >= display.systemWidth / 1.37f)
            {
                Vector2 pivot = data.NumPadType == NumPadType.Handicap ? handicapRight : floatRight;
                numpadRt.pivot = pivot;
                offset.x = -inputRt.rect.width / 2;
                offset.y = 0;
                arrowRect.localRotation = Quaternion.Euler(0, 0, -90);
                arrowRect.localPosition = new Vector3((numpadRt.rect.width / 2) - 10, 0, 0);
            }
            else
            {
                Vector2 pivot = data.NumPadType == NumPadType.Handicap ? handicapLeft : floatLeft;
                numpadRt.pivot = pivot;
                offset.x = inputRt.rect.width / 2;
                offset.y = 0;
                arrowRect.rotation = Quaternion.Euler(0, 0, 90);
                arrowRect.localPosition = new Vector3(-(numpadRt.rect.width / 2) + 10, 0, 0);
            }

            // The vertical checks run after the side choice, replace its pivot and zero the x
            // offset. At 1080 high the top limit is 1080/1.26 ≈ 857 and the bottom limit is
            // 1080/7.2 = 150.
            if (inputPosition.y >= display.systemHeight / 1.26f)
            {
                Vector2 pivot = data.NumPadType == NumPadType.Handicap ? handicapTop : floatTop;
                numpadRt.pivot = pivot;
                offset.x = 0;
                offset.y = -inputRt.rect.height / 2;
                arrowRect.localRotation = Quaternion.Euler(0, 0, 0);
                arrowRect.localPosition = new Vector3(0, (numpadRt.rect.height / 2) - 40, 0);
            }

            if (inputPosition.y <= display.systemHeight / 7.2f)
            {
                Vector2 pivot = data.NumPadType == NumPadType.Handicap ? handicapBottom : floatBottom;
                numpadRt.pivot = pivot;
                offset.x = 0;
                offset.y = inputRt.rect.height / 2;
                arrowRect.localRotation = Quaternion.Euler(0, 0, -180);
                arrowRect.localPosition = new Vector3(0, -(numpadRt.rect.height / 2) + 40, 0);
            }

            // The chosen pivot lands on the offset point, so the panel attaches at the matching
            // edge of the input.
            inputPosition += offset;
            gameObject.transform.position = inputPosition;
        }
    }
}
