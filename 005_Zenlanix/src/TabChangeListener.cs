/*
 * Base listener that subscribes in Awake to a TabGroup's tab change event; subclasses override
 * RespondToTabChange.
 */
using UnityEngine;

public class TabChangeListener : MonoBehaviour
{
    [SerializeField] private TabGroup group;
    
    private void Awake()
    {
        group.ChangeTabSelection += RespondToTabChange;
    }

    public virtual void RespondToTabChange(string name)
    {
    }
}
