// The kind of round a shot group is played as; putting is the putter's club type.
using Zenlanix.DataStructures.Club;

namespace Zenlanix.RoundsManagementSubsettings
{
    public enum RoundType
    {
        Putting = (int)Club.ClubTypes.Putter
    }
}
