/*
 * Holds one session row's text and whether its edit and delete controls show.
 */
using UnityEngine;

public class SessionRowData
{
    public string Title {get; set;}
    public string Date {get; set;}
    public string Count {get; set;}
    public bool Editable {get; set;}
    public bool Deletable {get; set;}
}
