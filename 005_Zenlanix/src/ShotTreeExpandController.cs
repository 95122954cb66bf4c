/*
 * Drives the shot tree panel from expand and minimize buttons instead of dragging, and keeps the
 * choice in a saved layout config model. Start loads the model by its guid and restores the saved
 * state, then briefly hides and reshows the next-shot panel and right panel header. Expand and
 * Minimize set the base class's offset and padding, snap the panel, store and write the new state,
 * and swap which button is visible.
 */
using Zenlanix.Saving;
using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShotTreeExpandController : LayoutDragComponent
{
    private const float RefreshTimer = .2f;
    private const float RefreshDelay = .1f;
    [SerializeField] private string layoutConfigDataModelDataModelGuid;

    [SerializeReference] private Button expandButton;

    [SerializeReference] private Button minimizeButton;

    [SerializeField] private GameObject nextShotPanel;
    [SerializeField] private GameObject rightPanelHeader;
    [SerializeField] private GameObject borders;
    private LayoutConfigDataModel layoutConfigDataModel;

    private const float PositionOffset = 50;

    /// <summary>
    /// Marks the component initialized without running the base setup.
    /// </summary>
    protected override void Initialize()
    {
        _initialized = true;
    }

    /// <summary>
    /// Marks the start position as set without storing one, leaving placement to the snap Start
    /// triggers.
    /// </summary>
    public override void InitializePosition(Vector2 position, bool expandedTree = true)
    {
        _startPosSet = true;
    }

    private void Start()
    {
        layoutConfigDataModel =
            ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(layoutConfigDataModelDataModelGuid) as
                LayoutConfigDataModel;

        if (layoutConfigDataModel.shotTreeExpanded)
        {
            Expand();
        }

        else
        {
            Minimize();
        }

        StartCoroutine(RefreshUiElements());
    }

    private void OnEnable()
    {
        // Dragging is switched off, so only the buttons change the panel.
        Draggable = false;

        expandButton?.onClick.AddListener(Expand);
        minimizeButton?.onClick.AddListener(Minimize);
    }

    private void OnDisable()
    {
        // RemoveAllListeners clears every listener on the buttons, not only the two added in
        // OnEnable.
        expandButton?.onClick.RemoveAllListeners();
        minimizeButton?.onClick.RemoveAllListeners();
    }

    private void Expand()
    {
        // Loads the model if Start hasn't yet.
        if (layoutConfigDataModel == null)
        {
            layoutConfigDataModel =
                ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(layoutConfigDataModelDataModelGuid) as
                    LayoutConfigDataModel;
        }

        // An x offset of +50 and padding of -50 go with the expanded snap; Minimize uses -50 and
        // 0.
        positionOffset = new Vector3(PositionOffset, 0, 0);
        padding = -50f;

        SnapMaximizeLeft();

        layoutConfigDataModel.shotTreeExpanded = true;
        borders.SetActive(true);
        ServiceLocator.Instance.SaveLibrary.WriteJson(layoutConfigDataModel);
        Draggable = false;

        expandButton.gameObject.SetActive(false);
        minimizeButton.gameObject.SetActive(true);
    }

    private void Minimize()
    {
        if (layoutConfigDataModel == null)
        {
            layoutConfigDataModel =
                ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(layoutConfigDataModelDataModelGuid) as
                    LayoutConfigDataModel;
        }

        positionOffset = new Vector3(-PositionOffset, 0, 0);
        padding = 0f;

        SnapMinimizeLeft();

        layoutConfigDataModel.shotTreeExpanded = false;
        borders.SetActive(false);
        ServiceLocator.Instance.SaveLibrary.WriteJson(layoutConfigDataModel);
        Draggable = false;

        expandButton.gameObject.SetActive(true);
        minimizeButton.gameObject.SetActive(false);
    }

    private System.Collections.IEnumerator RefreshUiElements()
    {
        // Waits 0.1 s, hides both objects for 0.2 s, then shows them again.
        yield return new WaitForSeconds(RefreshDelay);
        rightPanelHeader.SetActive(false);
        nextShotPanel.SetActive(false);
        yield return new WaitForSeconds(RefreshTimer);
        nextShotPanel.SetActive(true);
        rightPanelHeader.SetActive(true);
    }
}
