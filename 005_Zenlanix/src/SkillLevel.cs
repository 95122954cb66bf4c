/*
 * ScriptableObject asset holding a list of skill level names set in the editor, returned as the
 * stored list itself.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "_SkillLevel", menuName = "Zenlanix/DataStructures/SkillLevel")]
public class SkillLevel : ScriptableObject {
    [SerializeField] private List<string> levels;

    public List<string> GetSkillLevels => levels;
}
