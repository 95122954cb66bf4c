/*
 * Mirrors the per-section display flags (top, side, face, spin) of the active club configuration
 * onto UI toggles, and writes each toggle change back into that configuration. SetUpClubDataModel
 * loads the saved model, caches its ClubConfig and pushes every flag into the toggles; it runs
 * from Awake and on each read of the ClubConfig property. OnEnable subscribes one handler per
 * toggle and OnDisable removes them. Each handler sets one flag, refreshes the parent's club
 * views, then writes the model as JSON. The two spin label texts follow the spin display setting:
 * they are set once from saved settings, then again on each change notification.
 */
using System;
using Zenlanix.Saving;
using Zenlanix.Saving.Components;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Zenlanix.UnitDisplay;
using TMPro;

/// <summary>
/// Data model component for making club changes to account for all clubs, or just the current club
/// </summary>
public class ClubAllConfigDataModelComponent : SaveDataModelComponent
{
    [Header("Top Toggles")]
    [SerializeField] private Toggle _topPathToggle;
    [SerializeField] private Toggle _topSpinAxisToggle;
    [SerializeField] private Toggle _topFaceToTargetToggle;
    [SerializeField] private Toggle _topPushPullToggle;

    [Header("Side Toggles")]
    [SerializeField] private Toggle _sideAngleOfAttackToggle;
    [SerializeField] private Toggle _sideLoftToggle;
    [SerializeField] private Toggle _sideLaunchAngleToggle;
    [SerializeField] private Toggle _sideTotalSpinToggle;

    [Header("Face Toggles")]
    [SerializeField] private Toggle _faceVImpactToggle;
    [SerializeField] private Toggle _faceHImpactToggle;
    [SerializeField] private Toggle _faceLieToggle;
    
    [Header("Spin Toggles")]
    [SerializeField] private Toggle _spinSpinAxisToggle;
    [SerializeField] private Toggle _spinTotalSpinToggle;

    [Header("Texts")]
    [SerializeField] private TMP_Text textAxisTilt;
    [SerializeField] private TMP_Text textTotalSpin;

    /// <summary>
    /// Saved model cast from the base saveDataModel; every toggle handler passes it to WriteJson.
    /// </summary>
    private ClubConfigDataModel clubConfigDataModel;
    /// <summary>
    /// Parent component whose UpdateClubViews runs after each flag change; it is looked up in
    /// OnEnable and again on every SetUpClubDataModel call.
    /// </summary>
    private ClubConfigDataModelComponent clubConfigComponent;
    /// <summary>
    /// Cached result of clubConfigDataModel.GetClubConfig(); every handler writes its flag into
    /// this object's sections.
    /// </summary>
    private ClubConfig clubConfig;

    /// <summary>
    /// Lookup keys passed to LanguageProcessor.GetString to get the two spin label texts.
    /// </summary>
    private const string SideSpinKey = "Side Spin";
    private const string BackSpinKey = "Back Spin";
    private const string SpinAxisKey = "Spin Axis";
    private const string TotalSpinKey = "Total Spin";

    /// <summary>
    /// The active ClubConfig from ClubConfigDataModel
    /// </summary>
    public ClubConfig ClubConfig 
    { 
        get 
        {
            // Each read reloads the model and re-applies every flag to the toggles. With listeners
            // attached, any isOn that actually changes fires its handler, which refreshes views
            // and writes JSON again.
            SetUpClubDataModel();
            return clubConfig; 
        }
    }

    /// <summary>
    /// Initialize on Monobehavior Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Awake runs before OnEnable subscribes the toggle listeners, so applying the saved flags
        // here triggers no handlers.
        SetUpClubDataModel();
        var settings = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(
        SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
        // Casts the stored settings value to SpinDisplay; a value outside the two handled cases
        // makes HandleOnSpinDisplayChanged throw from Awake.
        HandleOnSpinDisplayChanged((SpinDisplay)settings.spinDisplay);
        // Subscribed after the initial call so later setting changes update the labels; OnDestroy
        // removes the same handler.
        ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange += HandleOnSpinDisplayChanged;
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange -= HandleOnSpinDisplayChanged;
    }

    private void OnEnable()
    {
        // Looked up here only when still null; SetUpClubDataModel overwrites it on each call
        // anyway.
        if (clubConfigComponent == null)
        {
            clubConfigComponent = GetComponentInParent<ClubConfigDataModelComponent>();
        }
        // Listeners are added on each enable and removed on each disable, so repeated enable
        // cycles do not stack duplicate handlers.
        _topPathToggle.onValueChanged.AddListener(HandleOnToggleTopPath);
        _topSpinAxisToggle.onValueChanged.AddListener(HandleOnToggleTopSpinAxis);
        _topFaceToTargetToggle.onValueChanged.AddListener(HandleOnToggleTopFaceToTarget);
        _topPushPullToggle.onValueChanged.AddListener(HandleOnToggleTopPushPull);
        _sideAngleOfAttackToggle.onValueChanged.AddListener(HandleOnToggleSideAngleOfAttack);
        _sideLaunchAngleToggle.onValueChanged.AddListener(HandleOnToggleSideLaunchAngle);
        _sideLoftToggle.onValueChanged.AddListener(HandleOnToggleSideLoft);
        _sideTotalSpinToggle.onValueChanged.AddListener(HandleOnToggleSideTotalSpin);
        _faceHImpactToggle.onValueChanged.AddListener(HandleOnToggleFaceHImpact);
        _faceVImpactToggle.onValueChanged.AddListener(HandleOnToggleFaceVImpact);
        _faceLieToggle.onValueChanged.AddListener(HandleOnToggleFaceLie);
        _spinSpinAxisToggle.onValueChanged.AddListener(HandleOnToggleSpinSpinAxis);
        _spinTotalSpinToggle.onValueChanged.AddListener(HandleOnToggleSpinTotalSpin);
    }

    private void OnDisable()
    {
        _topPathToggle.onValueChanged.RemoveListener(HandleOnToggleTopPath);
        _topSpinAxisToggle.onValueChanged.RemoveListener(HandleOnToggleTopSpinAxis);
        _topFaceToTargetToggle.onValueChanged.RemoveListener(HandleOnToggleTopFaceToTarget);
        _topPushPullToggle.onValueChanged.RemoveListener(HandleOnToggleTopPushPull);
        _sideAngleOfAttackToggle.onValueChanged.RemoveListener(HandleOnToggleSideAngleOfAttack);
        _sideLaunchAngleToggle.onValueChanged.RemoveListener(HandleOnToggleSideLaunchAngle);
        _sideLoftToggle.onValueChanged.RemoveListener(HandleOnToggleSideLoft);
        _sideTotalSpinToggle.onValueChanged.RemoveListener(HandleOnToggleSideTotalSpin);
        _faceHImpactToggle.onValueChanged.RemoveListener(HandleOnToggleFaceHImpact);
        _faceVImpactToggle.onValueChanged.RemoveListener(HandleOnToggleFaceVImpact);
        _faceLieToggle.onValueChanged.RemoveListener(HandleOnToggleFaceLie);
        _spinSpinAxisToggle.onValueChanged.RemoveListener(HandleOnToggleSpinSpinAxis);
        _spinTotalSpinToggle.onValueChanged.RemoveListener(HandleOnToggleSpinTotalSpin);
    }

    private void SetUpClubDataModel()
    {
        // Re-resolved on every call, replacing whatever OnEnable stored.
        clubConfigComponent = GetComponentInParent<ClubConfigDataModelComponent>();
        try
        {
            // TryGetSaveDataModel is attempted only when no model is cached yet. If it still
            // yields null, the else branch throws and the catch only logs, so clubConfig keeps its
            // previous value.
            if (saveDataModel == null)
            {
                TryGetSaveDataModel();
            }

            if (saveDataModel != null)
            {
                // An as-cast: a model of another type yields null, and the NullReferenceException
                // on the next line is caught and logged below.
                clubConfigDataModel = saveDataModel as ClubConfigDataModel;
                clubConfig = clubConfigDataModel.GetClubConfig();
                Top top = clubConfig.top;
                // Assigning isOn raises onValueChanged only when the value changes, so with
                // listeners attached this can run the matching handler.
                _topPathToggle.isOn = top.path;
                _topSpinAxisToggle.isOn = top.spinAxis;
                _topFaceToTargetToggle.isOn = top.faceToTarget;
                _topPushPullToggle.isOn = top.pushPull;

                Side side = clubConfig.side;
                _sideAngleOfAttackToggle.isOn = side.angleOfAttack;
                _sideLaunchAngleToggle.isOn = side.launchAngle;
                _sideLoftToggle.isOn = side.loft;
                _sideTotalSpinToggle.isOn = side.totalSpin;

                Face face = clubConfig.face;
                _faceHImpactToggle.isOn = face.hImpact;
                _faceVImpactToggle.isOn = face.vImpact;
                _faceLieToggle.isOn = face.lie;

                Spin spin = clubConfig.spin;
                _spinSpinAxisToggle.isOn = spin.spinAxis;
                _spinTotalSpinToggle.isOn = spin.totalSpin;
            }
            else
            {
                // Thrown only to reach the catch below, which logs the message; callers never see
                // the exception.
                throw new Exception($"saveDataModel in {nameof(ClubAllConfigDataModelComponent)} failed to initialize");
            }
        }
        catch (Exception e)
        {
            Zenlanix.Tools.Logger.LogError(e.Message);
        }
    }

    private void HandleOnToggleTopPath(bool value)
    {
        // All thirteen handlers follow this order: set one flag on the cached config, refresh the
        // parent's club views, then persist the whole model.
        clubConfig.top.path = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleTopSpinAxis(bool value)
    {
        clubConfig.top.spinAxis = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleTopFaceToTarget(bool value)
    {
        clubConfig.top.faceToTarget = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleTopPushPull(bool value)
    {
        clubConfig.top.pushPull = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleSideAngleOfAttack(bool value)
    {
        clubConfig.side.angleOfAttack = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleSideLaunchAngle(bool value)
    {
        clubConfig.side.launchAngle = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleSideLoft(bool value)
    {
        clubConfig.side.loft = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleSideTotalSpin(bool value)
    {
        clubConfig.side.totalSpin = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleFaceHImpact(bool value)
    {
        clubConfig.face.hImpact = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleFaceVImpact(bool value)
    {
        clubConfig.face.vImpact = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleFaceLie(bool value)
    {
        clubConfig.face.lie = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleSpinSpinAxis(bool value)
    {
        clubConfig.spin.spinAxis = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }

    private void HandleOnToggleSpinTotalSpin(bool value)
    {
        clubConfig.spin.totalSpin = value;
        clubConfigComponent.UpdateClubViews();
        ServiceLocator.Instance.SaveLibrary.WriteJson(clubConfigDataModel);
    }  

    /// <summary>
    /// Picks two localized label texts by mode. SideBack gives the Side Spin and Back Spin strings,
    /// and Total gives Spin Axis and Total Spin. The first string goes to textAxisTilt and the
    /// second to textTotalSpin.
    /// </summary>
    private void HandleOnSpinDisplayChanged(SpinDisplay spinDisplay)
    {
        string axisText = "";
        string spinText = "";
        switch (spinDisplay)
        {
            case SpinDisplay.SideBack:
                axisText = LanguageProcessor.GetString(SideSpinKey);
                spinText = LanguageProcessor.GetString(BackSpinKey);
                break;
            case SpinDisplay.Total:
                axisText = LanguageProcessor.GetString(SpinAxisKey);
                spinText = LanguageProcessor.GetString(TotalSpinKey);
                break;
            default:
                // Any other enum value throws before either label is touched.
                throw new System.ArgumentOutOfRangeException($"{nameof(spinDisplay)} is out of acceptable ranges");
        }
        // Each text object needs a TextSwapComponent; its SetDefaultText receives the localized
        // string.
        textAxisTilt.GetComponent<TextSwapComponent>().SetDefaultText(axisText);
        textTotalSpin.GetComponent<TextSwapComponent>().SetDefaultText(spinText);
    }
}
