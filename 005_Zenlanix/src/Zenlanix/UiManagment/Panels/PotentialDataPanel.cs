/*
 * A serializable plain class, so Unity stores it inline in the owning component's inspector; it
 * holds two texts and an indicator image, and its setters write text and color straight to them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Zenlanix.UiManagment.Panels
{
    [Serializable]
    public class PotentialDataPanel
    {
        [SerializeField] private TMP_Text _playerValue;
        [SerializeField] private TMP_Text _optimalValue;
        [SerializeField] private Image _indicator;


        public void SetIndicator(Color color)
        {
            _indicator.color = color;
        }

        public void SetPlayerCurrentData(string value)
        {
            _playerValue.text = value;
        }

        public void SetOptimalData(string value)
        {
            _optimalValue.text = value;
        }
    }
}
