/*
 * Loads one save data model by its serialized GUID on Awake and can write it back to disk later. A
 * failed load is logged rather than thrown, so saveDataModel may stay null. WriteDataModelToDisk
 * retries the load when the model is missing, then writes it and logs any error.
 */
using Zenlanix.Saving;
using Zenlanix.Tools;
using UnityEngine;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

public class SaveDataModelComponent : MonoBehaviour
{
    [SerializeField] private string saveDataModelGuid;
    
    protected SaveDataModel saveDataModel;
    protected SaveLibrary _saveLibrary;

    [Inject]
    private void Constructor(SaveLibrary saveLibrary)
    {
        _saveLibrary = saveLibrary;
    }
    
    protected virtual void Awake()
    {
        // An unset GUID stops Awake with an exception before any lookup is tried.
        if (saveDataModelGuid == null || saveDataModelGuid == "")
        {
            throw new System.NullReferenceException("saveDataModelGuid was null on Awake!");
        }
        
        // fetch model from Save Library
        TryGetSaveDataModel();
    }

    protected void TryGetSaveDataModel()
    {
        try
        {
            saveDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(saveDataModelGuid);
            if (saveDataModel == null)
            {
                // Throwing here sends a missing model to the same error log as a failed lookup.
                throw new System.NullReferenceException("saveDataModel was null from SaveLibrary");
            }
        }
        catch (System.Exception e)
        {
            Logger.LogError(e);
        }
    }

    public void WriteDataModelToDisk()
    {
        try
        {
            if (saveDataModel == null) 
            {
                TryGetSaveDataModel();
            }
            
            ServiceLocator.Instance.SaveLibrary.WriteJson(saveDataModel);
        }
        catch (System.Exception e)
        {
            Logger.LogError("SaveLibrary was unable to write the SaveDataModel to disk!");
            Logger.LogError(e);
        }
    }

    public virtual void Initialize() {
    }

}
