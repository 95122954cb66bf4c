/*
 * Numbers the clubhead data header columns from 0 to 11 in sequence, from Id through the push-pull
 * bias list.
 */
namespace ExcelConverter
{
    public enum HeadDataHeaders
    {
        Id = 0,
        Sku = 1,
        YearManufactured = 2,
        Brand = 3,
        Model = 4,
        Family = 5,
        Type = 6,
        IsAvailableLeftHanded = 7,
        IsAvailableRightHanded = 8,
        StatedLoft = 9,
        TargetHandicapRange_list = 10,
        PushPullBias_list = 11
    }
}
