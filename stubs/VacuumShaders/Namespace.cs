// Stand-in for VacuumShaders' Terrain To Mesh asset. ShotTreeView.cs imports the namespace
// VacuumShaders.TerrainToMesh and uses no member of it, so the stand-in holds the namespace and
// nothing else.
namespace VacuumShaders.TerrainToMesh
{
    internal static class NamespaceMarker
    {
    }
}
