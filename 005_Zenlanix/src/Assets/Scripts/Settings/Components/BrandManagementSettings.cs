/*
 * Holds a single global, mutable switch for the brand management system, which is on by default.
 */
namespace Assets.Scripts.Settings.Components
{
    public static class BrandManagementSettings
    {
        public static bool useNewBrandManagementSystem = true;
    }
}
