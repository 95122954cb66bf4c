using UnityEngine;

/// <summary>
/// Keeps only one tag help tooltip open among this object's direct children.
/// </summary>
public class TagManualController : MonoBehaviour
{
    public void CompareManualInformers(TagManualInformer selectedInformer)
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            TagManualInformer currentInformer = transform.GetChild(i).GetComponent<TagManualInformer>();
            // Children without an informer are skipped.
            if (currentInformer != null)
            {
                // The selected informer's tooltip is shown, and every other one is hidden.
                currentInformer.DeactiveManualToolTipBox(currentInformer == selectedInformer);
            }
        }
    }
}
