/*
 * Holds one hole's score, number and putt count as nullable values, plus skipped and greens flags
 * that default to false.
 */
using System;

namespace SytaTra.Models.Shots
{
    public class HoleScoreParams
    {
        public Guid SessionID { get; set; }
        public Guid AuthorizationToken { get; set; }
        public float? HoleScore { get; set; }
        public int? HoleNumber { get; set; }
        public bool HoleSkipped { get; set; }
        public int? PuttStrokes { get; set; }
        public bool GreensInRegulation { get; set; }
    }
}
