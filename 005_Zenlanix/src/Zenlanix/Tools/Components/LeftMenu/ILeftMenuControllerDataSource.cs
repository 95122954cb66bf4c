/*
 * Supplies the left menu a logo sprite stream and a read-only IsZaldabex flag.
 */
using System;
using UnityEngine;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public interface ILeftMenuControllerDataSource
    {
        IObservable<Sprite> OnLogoToUseObservable { get; }

        bool IsZaldabex
        {
	        get;
        }
	}
}
