// Shared names of the app; the warm-up states write the flight view settings of the right-hand (player's) group under GroupAndPlayerNames.RightGroup.
namespace Zenlanix.Tools
{
    public static class Constants
    {
        public static class GroupAndPlayerNames
        {
            // The flight view reads its settings from the main container, whose id is empty
            // (FlightViewRender.GetConfig), so the warm-up's view settings are written there.
            public const string RightGroup = "";
        }
    }
}
