using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using UnityEngine;
using Assets.Scripts.Zenlanix.PathTree.Nodes;
using Zenject;
using UnityEngine.UI;

public class TableResizerCorrector : MonoBehaviour
{
    public RectTransform tableScroll = null;
    private IUiManager _uiManager;
    [Inject]
    private void Constructor(IUiManager uiManager)
    {
        _uiManager = uiManager;
    }
    void OnValidate()
    {
        // Editor-time check that tableScroll is assigned.
        this.HandleNullChecks(tableScroll);
    }
    private void Awake()
    {
        if (FeatureFlagController.UseTableColumnFeatureFlag)
            SetTableWidth();
    }
    void Start()
    {
        EventManager.Instance.GetEvent<OnSideBarExpand>().simpleEvent += RespondToSplitterMovement;
    }
    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnSideBarExpand>().simpleEvent -= RespondToSplitterMovement;
    }
    /// <summary>
    /// When the splitter moves, so does the width of the whole component, so we need to zero out it's x position to allow for the headings to stay aligned.
    /// </summary>
    private void RespondToSplitterMovement()
    {
        // Only x is reset, so the vertical scroll position is kept.
        tableScroll.anchoredPosition = new Vector2(0, tableScroll.anchoredPosition.y);
    }
    /// <summary>
    /// This grabs the layout group component, sends it with the grid layout group off to logic that resizes columns up to 2~ inches if wider
    /// than 2 inches, else make all columns the same size
    /// </summary>
    private void SetTableWidth()
    {
        if (FeatureFlagController.UseTableColumnFeatureFlag)
        {
            // Column widths are computed against the views layout container's RectTransform and
            // applied to the GridLayoutGroup on tableScroll.
            new TableResizeLogic(_uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().GetViewsLayoutContainer().GetComponent<RectTransform>(), tableScroll.GetComponent<GridLayoutGroup>()).SetTableWidth();
        }
    }
}
