
/// <summary>
/// At Awake, fills the attached dropdown with one option per entry of the serialized skill-level
/// list, each passed through LanguageProcessor.GetString, replacing the options set in the editor.
/// </summary>
[UnityEngine.RequireComponent(typeof(TMPro.TMP_Dropdown))]
public class SkillLevelComponent : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField] SkillLevel skillLevel;

    TMPro.TMP_Dropdown dropdown;

    private void Awake()
    {
        dropdown = GetComponent<TMPro.TMP_Dropdown>();

        var options = new System.Collections.Generic.List<TMPro.TMP_Dropdown.OptionData>();

        for (int i = 0; i < skillLevel.GetSkillLevels.Count; i++)
        {
            var option = new TMPro.TMP_Dropdown.OptionData();
            option.text = LanguageProcessor.GetString(skillLevel.GetSkillLevels[i]);
            options.Add(option);
        }
        
        dropdown.options.Clear();

        dropdown.options = options;
    }
}
