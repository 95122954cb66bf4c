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
            // Children without an informer are skipped, and the selected informer is left
            // untouched.
            if (currentInformer != selectedInformer && currentInformer != null)
            {
                // This comparison is always false inside this branch, so every other tooltip gets
                // false passed in.
                currentInformer.DeactiveManualToolTipBox(currentInformer == selectedInformer);
            }
        }
    }
}
