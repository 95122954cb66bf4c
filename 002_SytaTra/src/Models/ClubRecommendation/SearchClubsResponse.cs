/*
 * Internal wrapper holding a sequence of club models.
 */
using System.Collections.Generic;

namespace SytaTra.Models.ClubRecommendation;

internal sealed class SearchClubsResponse
{
    public IEnumerable<ClubModel> Clubs { get; set; }
}
