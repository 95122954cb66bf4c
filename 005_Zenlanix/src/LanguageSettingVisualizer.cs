/*
 * Keeps the highlights of the listed language buttons in step with the language model. The button
 * whose language matches the selected language is highlighted and the rest are not, both on
 * Initialize and on each change event.
 */
using Zenlanix.Extensions;
using UnityEngine;
using System.Collections.Generic;

public class LanguageSettingVisualizer : MonoBehaviour
{
    [SerializeField]
    private List<LanguageSetter> _enabledOutlines;

    private LanguageDataModel _model;
    
    private bool _isInitialized;


    private void Awake()
    {
        Object[] nullCheckArray = _enabledOutlines.ToArray();
        nullCheckArray.HandleNullChecks();

        Initalize();
    }

    public void Initalize()
    {
        if (_isInitialized)
            return;

        _model = ServiceLocator.Instance.LangugageDataModel;
        _model.NotifyLanguageChange += OnLanguageChange;
        OnLanguageChange(_model.SelectedLanguage);
        _isInitialized = true;
    }


    private void OnDestroy()
    {
        _model.NotifyLanguageChange -= OnLanguageChange;
    }
    
    private void OnLanguageChange(string language)
    {
        for (int i = 0; i < _enabledOutlines.Count; i++)
        {
            var setter = _enabledOutlines[i];
            // All listed setters are updated, so two entries for the same language both light up.
            setter.SetHighlight(setter.LanguageSet == language);
        }
    }
}
