/*
 * Turns a button's interactable state on or off. When a text child is assigned, it sets the text
 * alpha to 1 when enabled, or to the alpha of the button's disabled color when disabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiveZa.UI
{
    public class ButtonEnableDisable : MonoBehaviour
    {
        [SerializeField] private Button m_MyButton;
        [SerializeField] private TMP_Text m_ChildText;

        void EnableButton(bool bEnable = true)
        {
            if (null != m_MyButton)
            {
                m_MyButton.interactable = bEnable;
                if (null != m_ChildText)
                {
                    Color xTextColor = m_ChildText.color;
                    xTextColor.a = (bEnable) ? 1.0f : m_MyButton.colors.disabledColor.a;
                    m_ChildText.color = xTextColor;
                }
            }
        }

        public void DisableButton()
        {
            EnableButton(false);
        }
    }
}
