/*
 * Internal wrapper holding a sequence of session models.
 */
using System.Collections.Generic;

namespace SytaTra.Models.ClubRecommendation;

internal sealed class ListSessionsResponse
{
    public IEnumerable<SessionModel> Sessions { get; set; }
}
