/*
 * One leaderboard entry: rank, user id, names and avatar URL, score, completion time, a flag for
 * the requesting user, and the entry's shots as ShotCompetitionModel items.
 */
using System;
using System.Collections.Generic;
using SytaTra.Models.Competition.Public;

namespace SytaTra.Models.Competition.Leaderboard;

public class EntryCompetitionModel
{
    public int Rank { get; set; }
    public int UserID { get; set; }
    public double Score { get; set; }
    public string Username { get; set; }
    public DateTime Completed { get; set; }
    public bool IsCurrentUser { get; set; }
    public string UserFullName { get; set; }
    public string UserAvatarUrl { get; set; }
    public List<ShotCompetitionModel> Shots { get; set; }
}
