/*
 * Fixed GUID strings that identify configuration assets, data models, views and the workflow by
 * name. They are const, so each value is compiled into every assembly that uses it, and changing
 * one means rebuilding those callers. Each entry must stay distinct, because two equal strings
 * would make their names interchangeable wherever a lookup is done by value.
 */
using UnityEngine;

public static class SystemGuids
{
    public const string FlightConfig = "5fae7443-2a5e-4aca-a3b6-fb39e1fabe6f";
    public const string LayoutConfigDataModelGuid = "f15e6c8d-c409-41f2-98af-1cc89d271a2b";
    public const string SettingsDataModelGuid = "4a8bebcb-535a-4e04-a8e9-33dbdee411e2";
    public const string DataTileConfig = "32d9eb4e-337d-4e0c-9ab8-b2b209ae2228";
    public const string ShotTreeConfig = "1f179441-2d0d-4cf2-935c-fc76308b49db";
    public const string IsoConfigGuid = "a9ba63bd-40c9-4bb2-892f-47002222e5e4";
    public const string TableConfig = "2b789f9d-6950-4d15-a881-98f2b152eb4e";
    public const string BrandManagement = "40a9102b-be8b-4732-a0c9-4ab29c4b4c47";
    public const string ClubConfig = "94ae6fee-db28-4598-8bd2-317aac9acd79";
    public const string TagCollection = "383837a4-15b6-4c40-a349-3cb40a1f7efc";
    public const string IsometricViewGuid = "1613cdf2-eccb-43ad-97e2-3f91f7522683";
    /// <summary>
    /// FlightViewString lacks the Guid or Config suffix of its neighbours but holds the same kind
    /// of GUID text.
    /// </summary>
    public const string FlightViewString = "bce4fe41-833b-4286-b712-3e4ffe5d3ec9";
    public const string ClubViewGuid = "c19b5f03-fa22-471f-994f-a572c3beda8b";
    public const string TableViewGuid = "73b1d555-a02f-4828-9120-b1b8d1191deb";
    public const string WorkflowGuid = "69b9253f-db26-4cf3-8408-68e308259177";
}
