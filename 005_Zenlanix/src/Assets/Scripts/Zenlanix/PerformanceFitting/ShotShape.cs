/*
 * Lists the possible shot shape answers, including one for when the shape is not known.
 */
namespace Assets.Scripts.Zenlanix.PerformanceFitting
{
    public enum ShotShape
    {
        /// <summary>
        /// This is the first member, so it is the enum's default value.
        /// </summary>
        DontKnow,
        Left,
        Middle,
        Right
    }
}
