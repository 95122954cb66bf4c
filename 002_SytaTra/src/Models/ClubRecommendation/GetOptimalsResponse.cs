/*
 * Internal wrapper holding a sequence of optimal launch and spin models.
 */
using System.Collections.Generic;

namespace SytaTra.Models.ClubRecommendation;

internal sealed class GetOptimalsResponse
{
    public IEnumerable<OptimalModel> Optimals { get; set; }
}
