/*
 * Plain state shared with EditShotGroupUIController: the edit mode that decides whether a new
 * group takes the edited shot, target-mode flags that default to true, and the configuration whose
 * OnEdit callback fires.
 */
using System;
using Zenlanix.Tags;
using Zenlanix.DataStructures.Shot;
using UnityEngine;

[Serializable]
public class EditShotGroupUIViewModel
{
    public enum EditMode
    {
        EditingGroup,
        EditingShot
    }

    public enum Step
    {
        CreationOrCopy,
        Editing,
        TargetMode
    }

    public TagGroup targetModeTagGroup;
    public SerializableTagGroup newTagGroup;
    
    public bool useCarryTargetMode = true;
    public bool useStaticTargetMode = true;

    public IShotGroupConfiguration currentConfiguration;
    
    public EditMode editMode = EditMode.EditingGroup;
    
}
