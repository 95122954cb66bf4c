using SytaTra.Models.ClubRecommendation;
using System;
using System.Collections.Generic;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// ExcelFileLocalClubDbReaderService's public surface.
    /// </summary>
    public interface ILocalClubDbReaderService
    {
        /// <summary>
        /// Every collection is read-only, and errors come back as texts through this member.
        /// </summary>
        IReadOnlyCollection<string> GetAllErrors();

        IReadOnlyCollection<OptimalData> GetOptimalData();

        IReadOnlyCollection<TestShot> GetTestShots();

        IReadOnlyCollection<Club> GetClubs();

        IReadOnlyCollection<Shaft> GetShafts();

        IReadOnlyCollection<Clubhead> GetClubheads();
    }
}
