/*
 * Holds the right-menu button state and the ISO and flight configuration models for a session. The
 * constructor builds one RightMenuEventModel per button type and indexes each model's own change
 * subject, so OnModelChange and GetObservableForButtonType use the same subject. The config
 * getters return a cached BehaviorSubject when it holds a value and otherwise load the model
 * through the DataModelServiceFacade. The save methods write straight to disk through that facade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.Base;
using Zenlanix.Components.SessionRightMenu;
using Zenlanix.Saving;
using Zenlanix.Tools.ServiceFacades;
using UniRx;

namespace Zenlanix.Tools.Repositories
{
    public class SessionRightMenuRepository : RepositoryBase
    {
        #region vars
        private readonly DataModelServiceFacade _serviceFacade;

        /// <summary>
        /// Caches for the config models; null means nothing is cached, which sends the getters to
        /// the facade.
        /// </summary>
        private readonly BehaviorSubject<IsoConfigDataModel> _isoConfigModelSubject = new BehaviorSubject<IsoConfigDataModel>(null);
        private readonly BehaviorSubject<FlightConfigDataModel> _flightConfigModelSubject = new BehaviorSubject<FlightConfigDataModel>(null);

        public Dictionary<MenuButtonType, RightMenuEventModel> ButtonModels { get; private set; }
        public Dictionary<MenuButtonType, Subject<RightMenuEventModel>> ButtonObservables { get; private set; }
        #endregion

        #region constructors
        public SessionRightMenuRepository(DataModelServiceFacade serviceFacade)
        {
            _serviceFacade = serviceFacade;
            ButtonModels = new();
            ButtonObservables = new();
            // Every MenuButtonType except None gets a model that starts inactive, so the lookups
            // below find any type other than None.
            foreach (var enumObj in Enum.GetValues(typeof(MenuButtonType)))
            {
                if (enumObj is not MenuButtonType buttonType || buttonType == MenuButtonType.None)
                    continue;

                var model = new RightMenuEventModel()
                {
                    ButtonType = buttonType,
                    IsActive = false
                };
                ButtonModels.Add(buttonType, model);
                // Stores the model's own subject rather than a new one, so values pushed through
                // OnModelChange reach whoever subscribed to OnModelChangeObservable.
                ButtonObservables.Add(buttonType, model.OnModelChangeObservable);
            }
        }
        #endregion methods

        public bool AnyActive(List<MenuButtonType> list)
        {
            // True when at least one listed type is active. Example: the list [A, B] with A
            // inactive and B active gives true. An empty list, or one holding only None, gives
            // false because None has no model.
            var activeList = ButtonModels.Values.Where(x => list.Contains(x.ButtonType)).Where(x => x.IsActive).ToList();
            return activeList.Count > 0;
        }

        public Subject<RightMenuEventModel> GetObservableForButtonType(MenuButtonType buttonType)
        {
            // Returns null for None or any type without a model, so callers must check the result
            // before subscribing.
            var isFound = ButtonObservables.TryGetValue(buttonType, out var observable);
            return isFound ? observable : null;
        }

        public void OnModelChange(RightMenuEventModel model)
        {
            // A type without a subject, such as None, is ignored. ButtonModels is not updated
            // here, so AnyActive sees the change only if the caller edited the stored instance.
            if (!ButtonObservables.TryGetValue(model.ButtonType, out var observable))
                return;
            observable.OnNext(model);
        }

        public IObservable<IsoConfigDataModel> GetIsoConfigModel()
        {
            // When a model is cached, the BehaviorSubject replays it and stays open for later
            // pushes; otherwise the facade load is returned as it is and nothing is cached here.
            return _isoConfigModelSubject.Value != null ? _isoConfigModelSubject.AsObservable() : _serviceFacade.GetSaveDataModel<IsoConfigDataModel>(SystemGuids.IsoConfigGuid);
        }

        public IObservable<FlightConfigDataModel> GetFlightConfigModel()
        {
            return _flightConfigModelSubject.Value != null ? _flightConfigModelSubject.AsObservable() : _serviceFacade.GetSaveDataModel<FlightConfigDataModel>(SystemGuids.FlightConfig);
        }

        public void SaveIsoConfigModel(SaveDataModel isoConfigModel)
        {
            // Both save methods write through the facade and leave the cached subjects as they
            // are.
            _serviceFacade.WriteDataModelToDisk(isoConfigModel);
        }

        public void SaveFlightConfigModel(SaveDataModel flightConfigModel)
        {
            _serviceFacade.WriteDataModelToDisk(flightConfigModel);
        }

        #region private methods
        private void OnIsoConfigModel(IsoConfigDataModel model) => _isoConfigModelSubject.OnNext(model);
        private void OnFlightConfigModel(FlightConfigDataModel model) => _flightConfigModelSubject.OnNext(model);
        #endregion
    }
}
