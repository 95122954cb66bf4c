/*
 * Shows the display name of the shot parameter held in the saved shot-tree configuration,
 * refreshing on enable and whenever the shot-tree parameter event fires while enabled.
 */
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.Saving.Components;
using Zenlanix.UnitDisplay;
using System;
using UnityEngine;

public class ShotParameterTextComponent: MonoBehaviour
{
    private ShotParameter shotParameter = ShotParameter.None;
    [SerializeField] private TextSwapComponent parameterText;
    private ShotTreeConfigDataModel shotTreeConfigDataModel;
    private void Awake()
    {
        // Replaces any inspector-assigned text component with the one on this object.
        parameterText = GetComponent<TextSwapComponent>();
        // The as cast leaves the model null if the save entry is another type, and the
        // parameterless refresh then does nothing.
        shotTreeConfigDataModel = (ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.ShotTreeConfig) as ShotTreeConfigDataModel); ;
    }
    private void OnEnable()
    {
        EventManager.Instance.GetEvent<OnSetShotTreeParameterEvent>().intEvent += SetTextToShotParameter;
        SetTextToShotParameter();
    }

    private void OnDisable()
    {
        EventManager.Instance.GetEvent<OnSetShotTreeParameterEvent>().intEvent -= SetTextToShotParameter;
    }

    public void SetTextToShotParameter()
    {
        if (shotTreeConfigDataModel != null) {
            shotParameter = shotTreeConfigDataModel.AvgParameter;
            SetTextToShotParameter((int)shotParameter);
        }
    }

    public void SetTextToShotParameter(int parameter)
    {
        // Only 0 to count−1 pass, e.g. 0–4 for a five-member enum, so the members must be numbered
        // from 0 without gaps.
        if (parameter < 0 || parameter >= Enum.GetValues(typeof(ShotParameter)).Length)
        {
            throw new IndexOutOfRangeException($"{nameof(parameter)} (={parameter}) is not within the range of {nameof(ShotParameter)}");
        }

        string name = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo((ShotParameter)parameter).Name;
        parameterText.SetDefaultText(name);
    }
}
