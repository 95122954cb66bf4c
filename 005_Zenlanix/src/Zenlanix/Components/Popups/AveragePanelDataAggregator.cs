/*
 * Builds the four named category groups of shot parameters for the average panel and tracks the
 * chosen average parameter, publishing both through behavior subjects. Nothing happens until the
 * injection coordinator supplies the initializer. At that point the shot tree config save model is
 * read, its saved AvgParameter replaces the Carry default, and the categories are built.
 * Categories are rebuilt and republished on every language change, so their titles follow the
 * current language. SetChosenAverage stores the choice in the save model, writes it as JSON,
 * republishes it, and raises an event carrying the parameter as an int.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Zenlanix.Base;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.UnitDisplay;
using FSXPro;

namespace Zenlanix.Components.Popups
{
    public class AveragePanelDataAggregator : DataAggregatorBase, ILeftMenuDAAverageDataSource
    {
        private IServiceLocator _serviceLocator;
        /// <summary>
        /// Starts at null, so a subscriber that arrives before UpdateCategories first receives
        /// null; the coordinator skips that value.
        /// </summary>
        private BehaviorSubject<Dictionary<string, AveragePanelDataModel>> _onCategoriesReceivedSubject = new BehaviorSubject<Dictionary<string, AveragePanelDataModel>>(null);
        private ViewDataFactory _factory;
        public IObservable<Dictionary<string, AveragePanelDataModel>> OnCategoriesReceivedObservable => _onCategoriesReceivedSubject.AsObservable();
        /// <summary>
        /// Starts at Carry, and is loaded from the saved AvgParameter once the save model is
        /// available during injection.
        /// </summary>
        private BehaviorSubject<ShotParameter> _onParameterSelectedObservable = new BehaviorSubject<ShotParameter>(ShotParameter.Carry);
        /// <summary>
        /// Explicit interface implementation, reachable only through ILeftMenuDAAverageDataSource.
        /// </summary>
        IObservable<ShotParameter> ILeftMenuDAAverageDataSource.OnParameterSelectedObservable => _onParameterSelectedObservable.AsObservable();
        private ShotTreeConfigDataModel shotTreeConfigDataModel;
        protected SaveDataModel saveDataModel;
        /// <summary>
        /// The constructor only registers the Injection callback. The fields stay unset until that
        /// callback runs, so UpdateCategories and SetChosenAverage depend on it having run first.
        /// </summary>
        public AveragePanelDataAggregator(InjectionCoordinator injectionCoordinator)
        {
            injectionCoordinator.Inject<FSXProInitializer>(Injection);
        }

        private void Injection(FSXProInitializer initializer)
        {
            _serviceLocator = ServiceLocator.Instance;
            _factory = _serviceLocator.ViewDataFactory;
            // This handler is removed again in Cleanup.
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += OnLanguageChange;
            
            var dataModelId = SystemGuids.ShotTreeConfig;
            saveDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(dataModelId);
            
            // If the save model is not a ShotTreeConfigDataModel, the cast yields null and Carry
            // stays selected.
            shotTreeConfigDataModel = saveDataModel as ShotTreeConfigDataModel;
            if (shotTreeConfigDataModel != null)
                _onParameterSelectedObservable.OnNext(shotTreeConfigDataModel.AvgParameter);

            UpdateCategories();
        }
        
        /// <summary>
        /// Maps each factory category, by its name, to a localized title and its parameter list.
        /// The raw names become the dictionary keys that the popup controller switches on, so both
        /// switches must list the same four names. For example, a category named "Ball Data" is
        /// stored under "Ball Data" with the title looked up from "BALL LAUNCH DATA".
        /// </summary>
        public void UpdateCategories()
        {
            var dict = new Dictionary<string, AveragePanelDataModel>();
            foreach (var kvp in _factory.CategoryToParameter)
            {
                switch (kvp.Key.name)
                {
                    case "Club Data":
                        var clubData = new AveragePanelDataModel
                        {
                            Title = LanguageProcessor.GetString("CLUB DATA"),
                            ShotParameters = kvp.Value
                        };
                        // Dictionary.Add throws ArgumentException if two categories share a name.
                        dict.Add(kvp.Key.name, clubData);
                        break;
                    case "Ball Data":
                        var ballData = new AveragePanelDataModel
                        {
                            Title = LanguageProcessor.GetString("BALL LAUNCH DATA"),
                            ShotParameters = kvp.Value
                        };
                        dict.Add(kvp.Key.name, ballData);
                        break;
                    case "Flight Data":
                        var flightData = new AveragePanelDataModel
                        {
                            Title = LanguageProcessor.GetString("BALL FLIGHT DATA"),
                            ShotParameters = kvp.Value
                        };
                        dict.Add(kvp.Key.name, flightData);
                        break;
                    case "Group Data":
                        var groupData = new AveragePanelDataModel
                        {
                            Title = LanguageProcessor.GetString("GROUP DATA"),
                            ShotParameters = kvp.Value
                        };
                        dict.Add(kvp.Key.name, groupData);
                        break;
                    default:
                        // switch statement for categories because they are custom not based on enum
                        string category = string.IsNullOrEmpty(kvp.Key.name) ? "EmptyString" : kvp.Key.name;
                        this.Log($"[Warning] AveragePanelDataAggregator doesn't have a definition for {category} in it's switch statement, key: {kvp.Key}".AsWarning());
                        continue;
                }
            }
            
            // A new dictionary is published on each call, so subscribers get a full replacement
            // rather than a merge.
            _onCategoriesReceivedSubject.OnNext(dict);
        }
        
        /// <summary>
        /// Returns the latest value: Carry until a saved value or a selection replaces it.
        /// </summary>
        ShotParameter ILeftMenuDAAverageDataSource.GetCurrentShotParameter()
        {
            return _onParameterSelectedObservable.Value;
        }

        /// <summary>
        /// Persists first, then publishes to subscribers, then raises the event with the parameter
        /// cast to int.
        /// </summary>
        public void SetChosenAverage(ShotParameter parameter)
        {    
            shotTreeConfigDataModel.AvgParameter = parameter;
            ServiceLocator.Instance.SaveLibrary.WriteJson(shotTreeConfigDataModel);
            
            _onParameterSelectedObservable.OnNext(parameter);

            EventManager.Instance.InvokeInt<OnSetShotTreeParameterEvent>((int)parameter);
        }

        /// <summary>
        /// Detaches the language handler before base cleanup so no rebuild follows disposal.
        /// </summary>
        public override void Cleanup()
        {
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= OnLanguageChange;
            base.Cleanup();
        }

        private void OnLanguageChange(string language)
        {
            UpdateCategories();
        }
    }
    
    /// <summary>
    /// One category entry: the localized header and the parameters listed under it.
    /// </summary>
    public class AveragePanelDataModel
    {
        public string Title;
        public List<ShotParameter> ShotParameters;
    }
}
