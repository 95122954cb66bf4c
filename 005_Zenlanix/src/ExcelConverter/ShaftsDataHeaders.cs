/*
 * Gives shaft data headers fixed numbers that skip 1, 5 and 6, so the members cannot be treated as
 * a dense sequence starting at 0.
 */
namespace ExcelConverter
{
    public enum ShaftsDataHeaders
    {
        Id = 0,
        Club = 2,
        Brand = 3,
        Model = 4,
        Flex = 7,
    }
}
