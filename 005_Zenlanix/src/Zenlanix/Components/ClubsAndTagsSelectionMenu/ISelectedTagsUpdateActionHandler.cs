/*
 * A stream that emits the complete list of selected tags each time the selection updates.
 */
using Zenlanix.Tags;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface ISelectedTagsUpdateActionHandler
    {
        IObservable<List<Tag>> OnUpdateSelectedTagsObservable { get; }
    }
}
