/*
 * Streams each selected shot parameter and also returns the current one on demand.
 */
using System;
using Zenlanix.UnitDisplay;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public interface ILeftMenuDAAverageDataSource
    {
        IObservable<ShotParameter> OnParameterSelectedObservable { get; }
        ShotParameter GetCurrentShotParameter();
    }
}
