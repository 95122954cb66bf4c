/*
 * A published file's GUID, its publication time and its URL.
 */
using System;

namespace SytaTra.Models.ClubRecommendation;

public class PublicationResponse
{
    public Guid FileGuid { get; set; }
    public DateTime Published { get; set; }
    public string Url { get; set; }
}
