/*
 * A session with a numeric id and a GUID, its status, its owning user id, a creation time, an
 * optional modification time, and its data kept as a string.
 */
using System;

namespace SytaTra.Models.ClubRecommendation;

public class SessionModel
{
    public long SessionId { get; set; }
    public Guid SessionGuid { get; set; }
    public ClubRecommendationSessionStatus Status { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset? Modified { get; set; }
    public long UserId { get; set; }
    public string SessionData { get; set; }
}
