/*
 * Keeps a UI Toolkit document's style sheet in step with the colour theme. Awake loads light and
 * dark sheets from Resources, applies light and publishes the pair. Once FSXProInitializer is
 * injected, each theme published by the colour theme controller becomes Dark only for an exact
 * DarkColorTheme and Light otherwise. It swaps the sheets on the document root and publishes a
 * change event five frames later. GetColor reads resolved custom style properties from that root.
 */
using System;
using System.Collections.Generic;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.Tools;
using FSXPro;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;
using Zenject;

namespace Zenlanix.Global.Settings
{
    /// <summary>
    /// Both sheets are sent so listeners can tell what was replaced.
    /// </summary>
    public class ThemeChangeEventModel
    {
        public StyleSheet CurrentStyleSheet;
        public StyleSheet PreviousStyleSheet;
    }
    
    public class ThemeCoordinator: InjectableMonoBehaviour
    {
        /// <summary>
        /// Seeded with null; the first real event is the one sent in Awake.
        /// </summary>
        private BehaviorSubject<ThemeChangeEventModel> _onThemeChangeSubject = new BehaviorSubject<ThemeChangeEventModel>(default(ThemeChangeEventModel));
        public IObservable<ThemeChangeEventModel> OnThemeChangeObservable => _onThemeChangeSubject.AsObservable();
        
        public ColorMode ColorMode { get; private set; }

        private StyleSheet _currentStyleSheet;
        private StyleSheet _previousStyleSheet;

        /// <summary>
        /// Filled once in Awake with the Light and Dark sheets.
        /// </summary>
        private Dictionary<ColorMode, StyleSheet> _styleSheets = new Dictionary<ColorMode, StyleSheet>();
        
        private const string LightStylePath = "Prefabs/Themes/LightStyles";
        private const string DarkStylePath = "Prefabs/Themes/DarkStyles";

        private ICustomStyle _customStyle;

        [SerializeField]
        private UIDocument _uiDocument;
        
        /// <summary>
        /// Hands the private Inject(FSXProInitializer) overload to the coordinator as a callback
        /// rather than subscribing here directly.
        /// </summary>
        [Inject]
        private void Inject(InjectionCoordinator injectionCoordinator)
        {
            injectionCoordinator.Inject<FSXProInitializer>(Inject);
        }
        
        private void Awake()
        {
            // Runs OnValidate at runtime too, filling _uiDocument from this GameObject. If none is
            // found, the serialized reference is overwritten with null.
            OnValidate();

            var lightTheme = Resources.Load<StyleSheet>(LightStylePath);
            var darkTheme = Resources.Load<StyleSheet>(DarkStylePath);

            _styleSheets.Add(ColorMode.Light, lightTheme);
            _styleSheets.Add(ColorMode.Dark, darkTheme);
            
            // Dark is recorded as previous although it was never applied, so the first event
            // reports Light replacing Dark.
            _currentStyleSheet = _styleSheets[ColorMode.Light];
            _previousStyleSheet = _styleSheets[ColorMode.Dark];
            _uiDocument.rootVisualElement.styleSheets.Add(_currentStyleSheet);
            
            _onThemeChangeSubject.OnNext(new ThemeChangeEventModel()
            {
                CurrentStyleSheet = _currentStyleSheet,
                PreviousStyleSheet = _previousStyleSheet
            });
        }

        private void OnValidate()
        {
            TryGetComponent(out _uiDocument);
        }

        public Color GetColor(string value)
        {
            // The name must follow UI Toolkit's custom property form, e.g. "--some-colour". A
            // property missing from the active sheets gives white.
            var dynamicColor = new CustomStyleProperty<Color>(value);
            if (_uiDocument.rootVisualElement.customStyle.TryGetValue(dynamicColor, out Color color))
            {
                return color;
            }
            
            return Color.white;
        }

        private void Inject(FSXProInitializer initializer)
        {
            // Moves handling to the main thread before the style sheets change, and AddTo ties the
            // subscription's lifetime to this component.
            ServiceLocator.Instance.ColorChangeController.OnColorThemeChangeObservable
                .ObserveOnMainThread()
                .Subscribe(SetColorMode)
                .AddTo(this);
        }

        private void SetTheme(ColorMode mode)
        {
            // Remove before add keeps one theme sheet on the root. For Light to Light, previous
            // and current are the same sheet, which is removed and added back.
            _previousStyleSheet = _currentStyleSheet;
            _currentStyleSheet = _styleSheets[mode];
            _uiDocument.rootVisualElement.styleSheets.Remove(_previousStyleSheet);
            
            _uiDocument.rootVisualElement.styleSheets.Add(_currentStyleSheet);
            
            // The callback reads the fields when it fires, not when it is scheduled. If the theme
            // switches twice within five frames, both events carry the latest pair.
            Observable.TimerFrame(5).Subscribe(_ =>
            {
                _onThemeChangeSubject.OnNext(new ThemeChangeEventModel()
                {
                    CurrentStyleSheet = _currentStyleSheet,
                    PreviousStyleSheet = _previousStyleSheet
                });
            });
        }
        
        private void SetColorMode(IColorTheme colorTheme)
        {
            ColorMode = colorTheme.GetType() == typeof(DarkColorTheme) ? ColorMode.Dark : ColorMode.Light;

            SetTheme(ColorMode);
        }
    }
}
