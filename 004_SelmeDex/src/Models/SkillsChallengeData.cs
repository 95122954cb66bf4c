/*
 * Per-shot skills-challenge fields; all four ints start at zero, three by explicit initializer.
 */
namespace SelmeDex.Models
{
    public class SkillsChallengeData
    {
        public int StationID { get; set; }
        public int SessionTotalShots { get; set; } = 0;
        public int ShotScore { get; set; } = 0;
        public int ShotNumber { get; set; } = 0;
    }
}
