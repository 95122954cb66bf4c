/*
 * The view for the improvement-opportunity popup: it exposes the button that leads on to the
 * potentials page and moves the popup sideways to sit over either the launch-angle tile or the
 * spin tile, keeping its vertical position.
 */
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.PageComponents
{
    public class ImprovementOpportunityPopupComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private Button _moveToPotentialButton;
        [SerializeField] private RectTransform _popup;

        private const float TilePositionMultiplier = 160f;
        private const float LeftOffset = 95f;
        private const float LaunchTileIndex = 2.5f;
        private const float SpinTileIndex = 3.6f;
        public Button MoveToPotentialButton => _moveToPotentialButton;
        private void Awake()
        {
            this.CheckForSerializeFieldNulls();
        }

        public void SetPanelPosition(bool isLaunchAngle)
        {
            // The x position is the tile index × 160 + 95, so launch angle gives 2.5×160+95 = 495
            // and spin gives 3.6×160+95 = 671.
            float tilePosition = (isLaunchAngle ? LaunchTileIndex : SpinTileIndex) * TilePositionMultiplier + LeftOffset;
            _popup.anchoredPosition = new Vector2(tilePosition, _popup.anchoredPosition.y);
        }

        public GameObject GetPage()
        {
            // The page factory passes this GameObject to the page through InitData.
            return gameObject;
        }
    }
}
