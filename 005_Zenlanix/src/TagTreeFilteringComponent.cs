/*
 * Filters the tag library tree by keyword. Each time the component is enabled, a coroutine waits
 * for the tree and caches the root's tag-group nodes and their tag nodes. Filter then shows or
 * hides only those cached nodes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenlanix.Extensions;
using Zenlanix.PathTree.ViewModel;
using TMPro;
using UnityEngine;

public class TagTreeFilteringComponent : MonoBehaviour
{
    [SerializeField]
    private TagLibraryPathTreeController tagTreeController;
    
    [SerializeField]
    private TMP_InputField tagSearchField;

    private List<TagGroupNodeViewModel> tagGroupNodes = new List<TagGroupNodeViewModel>();
    private List<TagNodeViewModel> tagNodes = new List<TagNodeViewModel>();

    private void OnEnable()
    {
        StartCoroutine(GetTagGroups()); 
    }
    
    private IEnumerator GetTagGroups()
    {
        // Waits for two frame ends and then until the tree exists. The lists are cleared first, so
        // a Filter call made before this finishes acts on empty lists and changes nothing.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
        tagGroupNodes.Clear();
        tagNodes.Clear();


        yield return new WaitUntil(() => tagTreeController.Tree != null);
        
        // Only two levels are cached: tag groups directly under the root and tags directly under
        // those groups. Other node types are skipped.
        if (tagTreeController.Tree != null)
        {
            //Get all root node children as viewmodels and store a reference/list.
            foreach (var child in tagTreeController.Tree.Root.Children)
            {
                var childViewModel = child as TagGroupNodeViewModel;
                if (childViewModel != null)
                {
                    tagGroupNodes.Add(childViewModel);

                    foreach (var grandchild in childViewModel.Children)
                    {
                        var tagNodeViewModel = grandchild as TagNodeViewModel;
                        if (tagNodeViewModel != null)
                        {
                            tagNodes.Add(tagNodeViewModel);
                        }
                    }
                }
            }             
        }
    }
    
    private void ResetAll(bool show)
    { 
        foreach (var groupNode in tagGroupNodes)
        {
            if (show)
            {
                groupNode.Show();
                // Showing everything also expands each group, so clearing the search leaves every
                // group open.
                groupNode.Expand();
            }
            else
            {
                groupNode.Hide();
            }
        }

        foreach (var tagNode in tagNodes)
        {
            if (show)
            {
                tagNode.Show();
            }
            else
            {
                tagNode.Hide();
            }
        }
    }

    /// <summary>
    /// Filter tags by keyword
    /// </summary>
    /// <param name="keyword"></param>
    public void Filter(string keyword)
    {
        // An empty keyword restores the full tree; a null keyword throws here.
        if (keyword.Equals(string.Empty))
        {
            ResetAll(true);
            return;
        }

        ResetAll(false);
            
        // Matches use CompareOptions.IgnoreCase under the current culture. A matching group is
        // shown without its tags, so those tags stay hidden unless they match too.
        foreach (var groupNode in tagGroupNodes.FindAll(groupNode => groupNode.TagGroup.GetName().Contains(keyword, CompareOptions.IgnoreCase, CultureInfo.CurrentCulture)))
        {
            groupNode.Show();
        }
            
        // A matching tag also shows its parent group. For example, keyword "dr" matching a tag
        // named "Driver" shows that tag and its group, even when the group name does not contain
        // "dr".
        foreach (var tagNode in tagNodes.FindAll(tagNode => tagNode.Tag.name.Contains(keyword, CompareOptions.IgnoreCase, CultureInfo.CurrentCulture)))
        {
            (tagNode.Parent as TagGroupNodeViewModel).Show();
            tagNode.Show();
        }
    }
}
