/*
 * Streams that fire when the clubs-and-tags menu is closed or cancelled. Unit carries no data,
 * only the occurrence.
 */
using Zenlanix.UI;
using System;
using UniRx;
using UnityEngine;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface IClubsAndTagsSelectionMenuDataSource
    {
        IObservable<Unit> OnCloseMenuObservable { get; }
        IObservable<Unit> OnCancelMenuObservable { get; }
    }
}
