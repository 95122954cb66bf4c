using UnityEngine;
using UnityEngine.UI;

public class IListComponent : MonoBehaviour
{
    [SerializeField] public Transform list;
    /// <summary>
    /// Removes a session at a given index
    /// </summary>
    public void RemoveItemAtIndex(int index)
    {
        // The index is a child position under list; Destroy takes effect at the end of the frame,
        // so the child count does not drop at once.
        Destroy(list.GetChild(index).gameObject);
    }
}
