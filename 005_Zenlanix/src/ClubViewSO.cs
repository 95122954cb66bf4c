/*
 * Editor-creatable asset holding an array of club entries for category views.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ClubCategoryData", menuName = "ScriptableObjects/ClubCategoryData", order = 1)]
public class ClubViewSO : ScriptableObject
{
    public ClubViewData[] clubCategoryData;
}
