namespace PRIBEVIO
{
    /// <summary>
    /// Members take implicit values 0 to 5 in declaration order. Inserting or reordering members
    /// changes the numbers behind any stored or exchanged value, and Unknown is 5.
    /// </summary>
    public enum BallType
    {
        ConsumerGradeGolfball,
        RangeShortFlightGolfball,
        SoccerBall3,
        SoccerBall4,
        SoccerBall5,
        Unknown,
        // Named by FlightEquation.CreateModel; added after Unknown so the numbers above stay.
        AmateurGradeGolfball,
        CollegeGradeGolfball,
        ProGradeGolfball,
        TennisBall,
        Baseball,
        PingPongBall,
        Football
    }
}
