/*
 * Builds and edits a docking layout of panels. On Start it clears every region and builds a
 * default layout of a sessions view, an isometric view and a devices view. The add and delete
 * handlers act on the selected region, picking an empty one first when needed. A running counter
 * numbers each panel's header text. It keeps counting across the default layout and later
 * additions.
 */
using System.Linq;
using Battlehub.UIControls.DockPanels;
using UnityEngine;

public class DynamicPanelController : MonoBehaviour
{
    [SerializeField]
    private DockPanel m_dockPanels;

    [SerializeField]
    private Sprite m_sprite;

    [SerializeField]
    private string m_headerText;

    [SerializeField]
    Transform sessionsView;

    [SerializeField]
    Transform dataTilesView;

    [SerializeField]
    Transform devicesView;

    [SerializeField]
    Transform IsometricView;
    [SerializeField]
    private RegionSplitType m_splitType;

    /// <summary>
    /// After the default layout it holds 3, because headers 0, 1 and 2 were used. The first added
    /// panel then gets header number 4.
    /// </summary>
    private int m_counter;

    void Start() {
        OnDefaultLayout();
    }

    /// <summary>
    /// Keeps the current selection if it can still take a tab. Otherwise it selects the first
    /// Region with no child panels. First throws if every region already has children.
    /// </summary>
    void SelectRegionIfRequired() {
        if (m_dockPanels.SelectedRegion == null || !m_dockPanels.SelectedRegion.CanAdd()) {
            Region freeRegion = m_dockPanels.GetComponentsInChildren<Region>().Where(r => r.ChildrenPanel.childCount == 0).First();
            freeRegion.IsSelected = true;
        }
    }

    void OnAddClick()
    {
        SelectRegionIfRequired();

        if (m_dockPanels.SelectedRegion != null)
        {
            m_counter++;
            // New panels are always copies of the devices view, whatever is being shown.
            Transform content = Instantiate(devicesView);
            m_dockPanels.SelectedRegion.Add(m_sprite, m_headerText + " " + m_counter, content, false, m_splitType);
        }
    }

    void OnDeleteClick()
    {
        SelectRegionIfRequired();

        if (m_dockPanels.SelectedRegion != null)
        {
            Region region = m_dockPanels.SelectedRegion;
            // Removes only the active tab of the selected region, not the whole region.
            region.RemoveAt(region.ActiveTabIndex);
        }
    }

    void OnDefaultLayout()
    {
        // Clears the root region and every free region before building, so the default layout
        // replaces any panels already open.
        m_dockPanels.RootRegion.Clear(true);
        
        foreach (Transform t in m_dockPanels.Free)
        {
            t.GetComponent<Region>().Clear(true);
        }

        // Post-increment gives these three headers the numbers 0, 1 and 2, in this order.
        var sessionspanel = new LayoutInfo(
                    Instantiate(sessionsView).transform,
                    m_headerText + " " + m_counter++,
                    m_sprite
        );
        var isometric = new LayoutInfo(
            Instantiate(IsometricView).transform,
            m_headerText + " " + m_counter++,
            m_sprite
        );

        var devicesPanel = new LayoutInfo(
                Instantiate(devicesView).transform,
                m_headerText + " " + m_counter++,
                m_sprite);
        // The sessions panel takes one side of the outer split at ratio 0.75. The isometric and
        // devices views share the other side in a nested split at 0.5, and the two splits get
        // opposite orientation flags.
        var layout = new LayoutInfo(false,
            sessionspanel,
            new LayoutInfo(true,
                    isometric,
                    devicesPanel, 
                0.5f),
            0.75f);

        m_dockPanels.RootRegion.Build(layout);
    }
}
