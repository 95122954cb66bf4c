/*
 * Exposes the shared ShotGroupConfiguration held by ServiceLocator, not one built from the
 * injected facade. On Awake it waits each frame until the facade reports an active shot group,
 * then raises OnFillShotDataFieldsEvent once with that group.
 */
using System.Collections;
using Zenlanix;
using Zenlanix.DataStructures.Ball;
using Zenlanix.DataStructures.Club;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Tags;
using UnityEngine;
using Zenject;
using DataSystem;

public class ShotGroupConfigurator : MonoBehaviour, IShotGroupConfigurator
{
    [Inject]
    void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

	public ShotGroupConfiguration.Configuration GetConfiguration()
	{
		return ServiceLocator.Instance.ShotGroupConfiguration.Current;
	}

	public void SetConfiguration(ShotGroupConfiguration.Configuration configuration)
	{
		ServiceLocator.Instance.ShotGroupConfiguration.SetConfiguration(configuration);
	}

	public void SetConfiguration(ShotGroup shotGroup)
	{
		ServiceLocator.Instance.ShotGroupConfiguration.SetConfiguration(shotGroup);
	}

	public void Awake()
	{
		base.StartCoroutine(this.Initialize());
	}

	private IEnumerator Initialize()
	{
		// The predicate reads _dataSystemFacade, so Zenject must have run Constructor before the
		// first check.
		yield return new WaitUntil(() => this._dataSystemFacade.GetActiveShotGroup() != null);
		EventManager.Instance.GetEvent<OnFillShotDataFieldsEvent>().InvokeObject(this._dataSystemFacade.GetActiveShotGroup());
		yield break;
	}

    private DataSystemFacade _dataSystemFacade;
}
