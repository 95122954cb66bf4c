namespace ClubRecommendationAlgorithm.Models
{
    /// <summary>
    /// A candidate head with its launch-angle and spin scores, total score and distances.
    /// </summary>
    internal sealed class ScoredClubHeadModel
    {
        public ScoredClubHeadModel(ClubHeadModel clubHead)
        {
            ClubHead = clubHead;
        }

        public ClubHeadModel ClubHead { get; }

        public ScoreModel LaunchAngleScore { get; } = new ScoreModel();

        public ScoreModel SpinRatesScore { get; } = new ScoreModel();

        public double TotalScore { get; set; }

        public double TotalDistance { get; set; }

        public double CarryDistance { get; set; }
    }

    /// <summary>
    /// One variable's tested average, its gain over the player's club, the measured value moved by
    /// that gain, and the score of the result.
    /// </summary>
    internal sealed class ScoreModel
    {
        public double AverageFromTesting { get; set; }

        public double PotentialGain { get; set; }

        public double GainDelta { get; set; }

        public double CalculatedScore { get; set; }
    }
}
