/*
 * Streams a bool for camera-type changes in the right menu.
 */
using System;

namespace Zenlanix.Components.SessionRightMenu
{
    public interface ISessionRightMenuCamreraTypeDataSource
    {
        IObservable<bool> OnCameraTypeChangeObservable { get; }
    }
}
