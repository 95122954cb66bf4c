/*
 * Three UniRx Unit streams, for the license menu closing, being cancelled and being shown.
 */
using System;
using UniRx;

namespace Zenlanix.Components.Popups
{
    public interface IEnterLicenseActionHandler
    {
        IObservable<Unit> OnCloseMenuObservable { get; }
        IObservable<Unit> OnCancelMenuObservable { get; }
        IObservable<Unit> OnShowMenuObservable { get; }
    }
}
