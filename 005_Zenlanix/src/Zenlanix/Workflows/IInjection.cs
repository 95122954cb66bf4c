/*
 * Small capability interfaces for workflow pieces. They cover configuration as an IEnumerator, a
 * name and description, requirement checks, and syncing with another ISynchronizable through an
 * unsync callback. The rest cover step navigation and closing, a mirror flag, and transitions that
 * expose the previous Step. A class implements only the ones it needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Workflows
{
	public interface IConfigurable
	{
		IEnumerator ApplyConfiguration();
	}

	public interface IDescription
	{
		string GetName();
		string GetDescription();
	}

	public interface IRequisite
	{
		void CheckRequirements();
	}

	public interface ISynchronizable
	{
		GameObject GetGameObject { get; }
		Action<ISynchronizable> OnUnsynchronized { get; set; }
		void Synchronize(ISynchronizable synchronizable);
	}

	public interface IControllable
	{
		void NextStep();
		void PreviousStep();
		void Close();
	}

	public interface IMirroring
	{
		bool IsMirror { get; set; }
	}

	public interface ITransition
	{
		Step PreviousStep { get; }
		void OnActivate();
		void OnDeactivate();
	}
}
