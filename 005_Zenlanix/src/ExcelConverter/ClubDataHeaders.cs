/*
 * Numbers the club data header columns from 0 to 6 in order, with Id first.
 */
namespace ExcelConverter
{
    public enum ClubDataHeaders
    {
        Id = 0,
        YearManufactured = 1,
        Brand = 2,
        Class = 3,
        ClubheadId = 4,
        ShaftId = 5,
        GripId = 6
    }
}
