/*
 * Base for page-bound behaviours; subclasses store their page through SetPage.
 */
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using UnityEngine;

public abstract class PageComponent : MonoBehaviour
{
    protected IPage page;

    protected abstract void SetPage(IPage page);
}
