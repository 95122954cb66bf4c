/*
 * A selectable row in the activated-licenses list that shows a computer name and a license key. A
 * click does not change the row's own state. It reports to the owning panel, which deselects every
 * row and then calls SetSelected(true) on each row whose key text matches. SetSelected shows one
 * object group and hides the other, so the two arrays serve as the selected and unselected looks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Extensions;

public class LicenseRow : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField] private Button _selectButton;
    [SerializeField] private GameObject[] _selectedGameObjects;
    [SerializeField] private GameObject[] _deselectedGameObjects;
    /// <summary>
    /// The panel assigns this after it instantiates the row, and the row reads it only when
    /// clicked.
    /// </summary>
    private LicensingActivatedLicensesPanel _licensingActivatedLicensesPanel;
    #endregion

    #region Serialized Components
    [SerializeField] private TMP_Text _computerNameTMP;
    public LicensingActivatedLicensesPanel LicensingActivatedLicensesPanel { private get { return _licensingActivatedLicensesPanel; } set { _licensingActivatedLicensesPanel = value; }  }
    public TMP_Text ComputerNameTMP { get => _computerNameTMP; private set => _computerNameTMP = value; }
    [SerializeField] private TMP_Text _licenseKeyTMP;
    /// <summary>
    /// Key to activate the license 
    /// </summary>
    
    public TMP_Text LicenseKeyTMP { get => _licenseKeyTMP; private set => _licenseKeyTMP = value; }
    #endregion

    #region Private Variables

    /// <summary>
    /// Mirrors the last SetSelected call and decides whether a click asks for deselection or
    /// selection.
    /// </summary>
    private bool _isSelected;

    #endregion

    #region MonoBehavior Methods

    private void Awake()
    {
        this.HandleNullChecks(_selectButton, _computerNameTMP, _licenseKeyTMP);
        _selectButton.onClick.AddListener(OnSelectClick);
        // Starts unselected, so the deselected objects show until the panel selects this row.
        SetSelected(false);
    }

    private void OnDestroy()
    {
        _selectButton.onClick.RemoveAllListeners();
    }

    #endregion

    #region Private Methods
    private void OnSelectClick()
    {
        if (_isSelected)
        {
            _licensingActivatedLicensesPanel.DeselectAllLicenseRows();

        }
        else
        {
            // Selection goes by key text, so every row with the same key text becomes selected
            // together.
            _licensingActivatedLicensesPanel.SelectLicenseRow(_licenseKeyTMP.text);
        }
    }

    public void SetSelected(bool b)
    {
        for (int i = 0; i < _selectedGameObjects.Length; i++)
        {
            _selectedGameObjects[i].SetActive(b);
        }

        for (int i = 0; i < _deselectedGameObjects.Length; i++)
        {
            _deselectedGameObjects[i].SetActive(!b);
        }
        _isSelected = b;
    }
    #endregion
}
