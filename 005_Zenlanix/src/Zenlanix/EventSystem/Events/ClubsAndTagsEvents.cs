// The EventManager events of clubs, tags, balls and shot groups. The summary of each
// names the channels its callers raise and listen on, with their payload: the types passed in, or the names of
// the listeners' parameters.
using System;
using UnityEngine;

namespace Zenlanix.EventSystem
{
    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnAddTagsToTagGroupEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnBallTypeSelectedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnChangeSettingsTagTab : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnClearTagAddFieldEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnClickRemoveSettingsTags : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (ClubConfigDataModel).
    /// </summary>
    public class OnClubConfigChanged : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnClubSelectedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnClubToggleChangedEvent : BaseEvent
    {
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class OnColorPickerSelectedEvent : BaseEvent
    {
        public Action<Color> colorAction;
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnCreateShotGroupEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnEditBallEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, intEvent.
    /// </summary>
    public class OnEditClubEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnEditShotEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnEditTagGroupsEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnEditTagsEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: objectEvent (ShotGroup).
    /// </summary>
    public class OnFillShotDataFieldsEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnNewShotGroupCloseEvent : BaseEvent
    {
    }

    /// <summary>
    /// Raised and listened to through its own members below.
    /// </summary>
    public class OnOpenClubsAndTagsSettings : BaseEvent
    {
        /// <summary>(menu index, edit mode, shot group, shot)</summary>
        public Action<int, bool, object, object> openClubsAndTagsmenuEvent;

        public void InvokeOpenClubAndTagMenu(int index, bool useEditMode = false, object group = null, object shot = null)
        {
            openClubsAndTagsmenuEvent?.Invoke(index, useEditMode, group, shot);
        }

        /// <summary>
        /// The menu given as an enum value is sent as its number.
        /// </summary>
        public void InvokeOpenClubAndTagMenu(Enum menu, bool useEditMode = false, object group = null, object shot = null)
        {
            InvokeOpenClubAndTagMenu(Convert.ToInt32(menu), useEditMode, group, shot);
        }
    }

    /// <summary>
    /// Channels: objectEvent (Tag).
    /// </summary>
    public class OnRemoveTagEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, objectEvent (TagGroup), and its own below.
    /// </summary>
    public class OnRemoveTagGroupEvent : BaseEvent
    {
        /// <summary>A tag group that still holds tags, whose removal needs confirming.</summary>
        public Action<object> nonEmptyRemovalEvent;

        public void InvokeRemovalConfirmation(object group)
        {
            nonEmptyRemovalEvent?.Invoke(group);
        }
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnRenameGroupEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnSetupNewShotGroupEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnSetupNewShotGroupInActiveSessionEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnSetupShotEditingEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnTagDragEnd : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent.
    /// </summary>
    public class OnToggleAddButtonEvent : BaseEvent
    {
    }

    /// <summary>
    /// Channels: boolEvent (isOn).
    /// </summary>
    public class OnToggleAllSettingsTags : BaseEvent
    {
    }

    /// <summary>
    /// Channels: simpleEvent, objectEvent (Tag).
    /// </summary>
    public class OnToggleTagEvent : BaseEvent
    {
    }
}
