/*
 * Plain UI data: user, version and SDK strings, a help link and an optional callback action.
 */
using System;
using Zenlanix.UiManagment.UiData;
using UnityEngine;

public class OpenAboutPanel: IUiData
{
    public string User { get; set; }
    public string Version { get; set; }
    public string SDK { get; set; }

    public string HelpLink { get; set; }
    public Action Callback { get; set; }
}
