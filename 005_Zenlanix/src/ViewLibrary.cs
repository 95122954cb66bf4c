/*
 * Holds configured views in an asset and looks them up by GUID string, after Initialize has filled
 * a dictionary from the serialized array.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Workflows;
using UnityEngine;

[CreateAssetMenu(fileName = "ViewLibrary-", menuName = "Zenlanix/Views/ViewLibrary")]
public class ViewLibrary : ScriptableObject
{
  [SerializeField]
  private ConfiguredView[] views;

  Dictionary<Guid, ConfiguredView> viewsDictionary = new Dictionary<Guid, ConfiguredView>();

  /// <summary>
  /// A key that fails to parse leaves result at its default value, which is then looked up like any
  /// other key; a key with no entry returns the default, null.
  /// </summary>
  public ConfiguredView GetView(string key)
  {
    Guid result;
    Guid.TryParse(key, out result);
    viewsDictionary.TryGetValue(result, out var view);
    return view;
  }

  /// <summary>
  /// Dictionary.Add throws on a duplicate GUID, so two views with the same key, or a second call on
  /// a non-empty library, throw.
  /// </summary>
  public void Initialize()
  {
    for (int i = 0; i < views.Length; i++)
    {
      views[i].Initialize();
      viewsDictionary.Add(views[i].GetGuidKey(), views[i]);
    }
  }
}
