// The container ids under which IsoConfigDataModel keeps a game mode's isometric view settings.
namespace Zenlanix.Saving
{
    public static class GameModeName
    {
        public const string DRIVING_RANGE = "DrivingRange";
    }
}
