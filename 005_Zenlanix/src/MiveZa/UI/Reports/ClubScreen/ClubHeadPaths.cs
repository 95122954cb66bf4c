// Indexes of the club head images, first one per club type (in ClubTypes order), then the iron sets.
namespace MiveZa.UI.Reports.ClubScreen
{
    public enum ClubHeadPaths
    {
        DR = 0,
        WOOD = 1,
        HYBRID = 2,
        IRON = 3,
        WEDGE = 4,
        PUTTER = 5,
        IRON_1_4 = 6,
        IRON_5_7 = 7,
        IRON_8_9_PW = 8
    }
}
