/*
 * Holds a tile's average and deviation footer text references and a visibility flag, with no
 * behavior of its own.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class DataTileFooterComponent : MonoBehaviour
{
    [Header("Footer Texts")]
    [SerializeField] 
    private TMP_Text textAverage;
    [SerializeField] 
    private TMP_Text textStandardDev;
    public bool IsVisible { get; set; }
}
