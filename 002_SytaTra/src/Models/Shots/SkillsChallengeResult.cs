/*
 * Holds a single string ShotId, null until it is assigned.
 */
namespace SytaTra.Models.Shots
{
    public class SkillsChallengeResult
    {
        public string ShotId { get; set; }
    }

}
