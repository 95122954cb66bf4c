/*
 * Wraps the SaveLibrary reached through ServiceLocator in observables for reading and writing save
 * data models. A read looks up the model by guid each time the returned observable is subscribed.
 * A write serializes the model through WriteJson and, on success, announces it on
 * OnSaveDataModelUpdatedObservable before the caller receives true.
 */
using System;
using Zenlanix.Base;
using UniRx;
using UnityEngine;
using Zenlanix.Saving;

namespace Zenlanix.Tools.ServiceFacades
{
    public class DataModelServiceFacade : ServiceFacadeBase
    {
        public IObservable<SaveDataModel> OnSaveDataModelUpdatedObservable => _onSaveDataModelUpdatedSubject.AsObservable();
        
        private Subject<SaveDataModel> _onSaveDataModelUpdatedSubject = new Subject<SaveDataModel>();
        
        public IObservable<T> GetSaveDataModel<T>(string saveDataModelGuid) where T : SaveDataModel
        {
            return Observable.Create<T>(observer =>
            {
                var model = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(saveDataModelGuid);
                
                // A guid with no saved model surfaces as an OnError carrying a
                // NullReferenceException rather than as an empty result.
                if (model == null)
                {
                    observer.OnError(new NullReferenceException("saveDataModel was null from SaveLibrary"));
                }
                else 
                    observer.OnNext((T)Convert.ChangeType(model, typeof(T)));
                
                observer.OnCompleted();
                return Disposable.Empty;
            });
        }
        
        /// <summary>
        /// Fire-and-forget: the write starts as soon as the outer observable is subscribed here,
        /// and its result is discarded. Callers that need to know about success or failure should
        /// use WriteDataModelToDiskObservable.
        /// </summary>
        public void WriteDataModelToDisk(SaveDataModel model)
        {
            Observable.Create<Unit>(observer =>
            {
                WriteDataModelToDiskObservable(model).Subscribe();
                observer.OnCompleted();
                return Disposable.Empty;
            })
            .ObserveOnMainThread()
            .Subscribe();
        }
        
        public IObservable<bool> WriteDataModelToDiskObservable(SaveDataModel model)
        {
            return Observable.Create<bool>(observer =>
            {
                try
                {
                    ServiceLocator.Instance.SaveLibrary.WriteJson(model);
                    _onSaveDataModelUpdatedSubject.OnNext(model);
                    observer.OnNext(true);
                    return Disposable.Empty;
                }
                catch (Exception ex)
                {
                    string message = $"{nameof(SaveLibrary)} was unable to write the SaveDataModel to disk! - {ex}";
                    observer.OnError(new Exception(message));
                    observer.OnNext(false);
                    Logger.LogError(message, Logger.LogPrefixEnum.Default);
                    return Disposable.Empty;
                }
                finally
                {
                    observer.OnCompleted();
                }
            });
        }
        
        /// <summary>
        /// Builds persistentDataPath + "/&lt;guid&gt;/&lt;PersistentJsonFileName&gt;.json"; for
        /// guid key abc and file name profile, it yields persistentDataPath + "/abc/profile.json".
        /// </summary>
        private string GetFullPath(SaveDataModel saveDataModel)
        {
            string guid = saveDataModel.GetGuidKey().ToString();
            string jsonExt = saveDataModel.PersistentJsonFileName;
            return $"{SavePaths.persistentDataPath}/{guid}/{jsonExt}.json";
        }
        
        private string GetDirectoryPath(SaveDataModel saveDataModel)
        {
            string guid = saveDataModel.GetGuidKey().ToString();
            return $"{SavePaths.persistentDataPath}/{guid}";
        }
    }
}
