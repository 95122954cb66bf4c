/*
 * A stream that emits a FiltrationModel whenever the tags tree changes.
 */
using Zenlanix.UI;
using System;
using UnityEngine;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface ITagsListUpdateActionHandler
    {
        IObservable<FiltrationModel> OnUpdateTagsTreeChangedObservable { get; }
    }
}
