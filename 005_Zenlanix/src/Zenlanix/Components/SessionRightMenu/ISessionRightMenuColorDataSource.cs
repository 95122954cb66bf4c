/*
 * Streams UI color settings to the session right menu when they change.
 */
using System;
using Zenlanix.Global.Settings;

namespace Zenlanix.Components.SessionRightMenu
{  
    public interface ISessionRightMenuColorDataSource
    {
        IObservable<UIColorSettings> OnColorSettingsChangeObservable { get; }      
    }
}
