/*
 * Resolves canvas prefabs by name. Initialize indexes the serialized list, and GetCanvas looks
 * there first, then under a Resources folder, throwing if neither has the prefab. Zenject
 * injection replaces the serialized container with the injected container's transform.
 */
using System;
using System.Collections.Generic;
using Zenlanix.UiManagment;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;
using Object = UnityEngine.Object;
using WorkflowPages = Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenject;

public class UIScreenCollector : MonoBehaviour
{
    [SerializeField] private List< GameObject > canvasPrefabsList;
    [SerializeField] private Transform _dynamicPageContainer;

    Dictionary<string , GameObject> canvasPrefabsDictionary ;

    private const string ResourcesPath = "Prefabs/OldUiSystem/";

    [Inject]
    private void Constructor(DynamicContainer dynamicContainer)
    {
        this._dynamicPageContainer = dynamicContainer.transform;
    }

    public void Initialize()
    {
        // Must run before GetCanvas, which reads this dictionary. Null and inactive prefabs are
        // skipped, so they are reachable only through the Resources fallback.
        canvasPrefabsDictionary = new Dictionary<string, GameObject>();
        foreach (GameObject prefab in canvasPrefabsList)
        {
            if(prefab != null )
            {
                if(prefab.activeSelf)
                {
                    // Add throws on a second prefab with the same name.
                    canvasPrefabsDictionary.Add(prefab.name,prefab);
                }
            }
        }
    }

    public GameObject GetCanvas(string nameOfCanvas)
    {
        canvasPrefabsDictionary.TryGetValue(nameOfCanvas , out GameObject returnObject);

        if( returnObject == null  )
        {
            returnObject = Resources.Load( ResourcesPath + nameOfCanvas, typeof(GameObject) ) as GameObject;
        }

        return returnObject ?? throw new ArgumentNullException( nameOfCanvas + " does not exist in canvas dictionary!" );
    }

    /// <summary>
    /// Returns a copy of the whole serialized list, including the null and inactive entries that
    /// Initialize skips.
    /// </summary>
    public List< GameObject > GetAllCanvases() => new List<GameObject>(canvasPrefabsList);

    public Transform GetDynamicContainer() => this._dynamicPageContainer;
}
