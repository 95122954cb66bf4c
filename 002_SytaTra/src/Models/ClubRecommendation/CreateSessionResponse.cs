/*
 * Internal wrapper whose only content is a single session GUID.
 */
using System;

namespace SytaTra.Models.ClubRecommendation;

internal sealed class CreateSessionResponse
{
    public Guid SessionGuid { get; set; }
}
