/*
 * Holds the fixed handicap range labels that the selection screen turns into buttons, one per
 * entry.
 */
namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFittingValues
    {
        public readonly string[] HandicapValues =
        {
            "+6 - 0",
            "1 - 8",
            "9 - 16",
            "17 - 24",
            "25 - 32",
            "33 - 36",
        };
    }
}
