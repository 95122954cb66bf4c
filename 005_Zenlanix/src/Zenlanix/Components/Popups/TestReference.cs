/*
 * Nine test slots; each member's value is its number minus one.
 */
namespace Zenlanix.Components.Popups
{
    public enum TestReference
    {
        Test1 = 0,
        Test2 = 1,
        Test3 = 2,
        Test4 = 3,
        Test5 = 4,
        Test6 = 5,
        Test7 = 6,
        Test8 = 7,
        Test9 = 8
    }
}
