/*
 * Streams view-type changes, identified by a string rather than an enum.
 */
using System;

namespace Zenlanix.Components.SessionRightMenu
{
    public interface ISessionRightMenuViewTypeDataSource
    {
        IObservable<string> OnViewTypeChangeObservable { get; }
    }
}
