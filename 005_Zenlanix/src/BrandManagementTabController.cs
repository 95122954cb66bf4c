/*
 * Marks the tab locked or unlocked by setting a serialized lock object active or inactive, after a
 * null check in Awake.
 */
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class BrandManagementTabController : MonoBehaviour
{
    [SerializeField] private GameObject _lock;

    [SerializeField]
    private Image _brandManagementButtonImage;
    
    private void Awake()
    {
        this.CheckForSerializeFieldNulls();
    }

    public void SetTabLocked(bool isLocked)
    {
        _lock.SetActive(isLocked);
    }
}
