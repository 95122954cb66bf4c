/*
 * Shows a localized tooltip by scaling its panel open and shut with DOTween. ShowToolTip squashes
 * the panel to a thin sliver, fills in the text and starts AnimatePopup. AnimatePopup grows the
 * height first and the width 0.05 seconds later. HideToolTip runs the same steps in reverse order,
 * toward zero.
 */
using System.Collections;
using DG.Tweening;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;

namespace Settings.Components
{
    public class SettingInfoToolTip : MonoBehaviour
    {
        [SerializeField] private string tooltipText;
        [SerializeField] private TMP_Text textComponent;
        [SerializeField] private RectTransform parentPanel;

        private const float AnimationDelay = 0.05f;
        private const float AnimationStartTime = 0.15f;
        private const float AnimationEndTime = 0.25f;

        private void Awake() => ExtensionMethods.HandleNullChecks(textComponent, parentPanel);

        public void ShowToolTip()
        {
            // With zero height and a tenth of full width, the panel opens as a thin line that
            // stretches vertically and then widens to full size.
            parentPanel.localScale = new Vector3(0.1f, 0, 1);

            textComponent.text = LanguageProcessor.GetString(tooltipText);

            StartCoroutine(AnimatePopup(1, 1, true));
        }

        public void HideToolTip() => StartCoroutine(AnimatePopup(0, 0, false));

        /// <summary>
        /// The stored text is already localized here, and ShowToolTip passes it through
        /// LanguageProcessor.GetString a second time.
        /// </summary>
        public void SetTooltip(string text) => tooltipText = LanguageProcessor.GetString(text);

        public IEnumerator AnimatePopup(float scaleX, float scaleY, bool open)
        {
            if (open)
            {
                parentPanel.DOScaleY(scaleY, AnimationStartTime).SetEase(Ease.Linear);
                yield return new WaitForSeconds(AnimationDelay);
                parentPanel.DOScaleX(scaleX, AnimationEndTime).SetEase(Ease.Linear);
            }
            else
            {
                parentPanel.DOScaleX(scaleX, AnimationEndTime).SetEase(Ease.Linear);
                yield return new WaitForSeconds(AnimationDelay);
                parentPanel.DOScaleY(scaleY, AnimationStartTime).SetEase(Ease.Linear);
            }
        }
    }
}
