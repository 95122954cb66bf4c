// Stand-in for the product's cloud web API: the state it keeps and one handler per route that
// 002's services and 004's APIs call (read off their code). See CloudApiServer.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CloudApi
{
    public sealed partial class CloudApiServer
    {
        private sealed class Account
        {
            public int Id;
            public Guid UserGuid;
            public JsonObject Info;
            public int Logins;
            public DateTime? LastLogin;
            public string Avatar;

            public string Username => Text(Info["Username"]);
            public string Email => Text(Info["Email"]);
        }

        private sealed class Session
        {
            public Guid Guid;
            public Account Owner;
            public JsonObject Data;
            public DateTime Created;
            public DateTime? Ended;
            public List<Shot> Shots = new List<Shot>();
            public List<JsonObject> Holes = new List<JsonObject>();
        }

        private sealed class Shot
        {
            public int Id;
            public Session Session;
            public string Kind;
            public JsonObject Ball;
            public JsonObject Club;
            public DateTime Created;
        }

        private sealed class Competition
        {
            public Guid Guid;
            public string Kind;
            public string JoinCode;
            public Account Owner;
            public JsonObject Data;
            public DateTime Created;
        }

        private sealed class Entry
        {
            public Account User;
            public Session Session;
            public Competition Competition;
            public DateTime? Completed;
        }

        private sealed class Owned
        {
            public Account Owner;
            public JsonObject Data;
        }

        private readonly List<Account> _accounts = new List<Account>();
        private readonly Dictionary<Guid, Account> _tokens = new Dictionary<Guid, Account>();
        private readonly Dictionary<Guid, Session> _sessions = new Dictionary<Guid, Session>();
        private readonly Dictionary<int, Shot> _shots = new Dictionary<int, Shot>();
        private readonly Dictionary<Guid, Competition> _competitions = new Dictionary<Guid, Competition>();
        private readonly List<Entry> _entries = new List<Entry>();
        private readonly Dictionary<Guid, byte[]> _keys = new Dictionary<Guid, byte[]>();
        private readonly Dictionary<Guid, Owned> _proSessions = new Dictionary<Guid, Owned>();
        private readonly Dictionary<Guid, Owned> _proShots = new Dictionary<Guid, Owned>();
        private readonly Dictionary<Guid, Owned> _recommendationSessions = new Dictionary<Guid, Owned>();
        private int _nextShotId;
        private int _nextId;

        private Account UserOf(Guid token) => _tokens.TryGetValue(token, out Account user) ? user : null;

        private void MapRoutes()
        {
            // Account
            Map("POST", "api/account/register", Auth.None, Register);
            Map("POST", "api/account/login", Auth.None, Login);
            Map("POST", "api/account/forgotpassword", Auth.None, ForgotPassword);
            Map("POST", "api/account/getuserinfo", Auth.Classic, GetUserInfo);
            Map("POST", "api/account/updateuser", Auth.Classic, UpdateUser);
            Map("POST", "api/account/keepalive/usertoken", Auth.Classic, c => Json(ClassicToken(c.Header("Authorization"))));
            Map("GET", "api/account/getUserRoles", Auth.Classic, c => Json(new string[0]));
            Map("GET", "api/account/getUserAvatar", Auth.Classic, c => c.User.Avatar == null ? Error("AvatarNotFound", 404) : Json(c.User.Avatar));
            Map("POST", "api/account/updateuseravatar", Auth.Classic, UpdateAvatar);
            Map("POST", "api/account/logout", Auth.Classic, Logout);

            // Classic sessions
            Map("POST", "api/session/start", Auth.Classic, c => StartSession(c, "Practice"));
            Map("POST", "api/session/play/start", Auth.Classic, c => StartSession(c, "Play"));
            Map("POST", "api/session/compete/start", Auth.Classic, c => StartSession(c, "Compete"));
            Map("GET", "api/session/end", Auth.Classic, EndSession);
            Map("POST", "api/session/play/end", Auth.Classic, EndPlaySession);
            Map("POST", "api/session/update", Auth.Classic, UpdateSession);
            Map("DELETE", "api/session", Auth.Classic, DeleteSession);
            Map("GET", "api/session", Auth.Classic, GetSession);
            Map("GET", "api/session/user", Auth.Classic, GetUserSessions);
            Map("POST", "api/session/count", Auth.Classic, CountSessions);

            // Shots
            Map("POST", "api/shot/balldata", Auth.Classic, c => AddShot(c, "Ball"));
            Map("POST", "api/shot/play", Auth.Classic, c => AddShot(c, "Play"));
            Map("POST", "api/shot/fpc/closesttothepin", Auth.Classic, c => AddShot(c, "ClosestToThePin"));
            Map("POST", "api/shot/fpc/longestdrive", Auth.Classic, c => AddShot(c, "LongestDrive"));
            Map("POST", "api/shot/fpc/skillchallenge", Auth.Classic, c => AddShot(c, "SkillsChallenge"));
            Map("POST", "api/shot/clubdata", Auth.Classic, ClubData);
            Map("POST", "api/shot/delete", Auth.Classic, DeleteShot);
            Map("POST", "api/shot/play/scorehole", Auth.Classic, ScoreHole);

            // Competitions
            foreach (string kind in new[] { "Tournament", "SkillsChallenge", "ClosestToThePin", "LongestDrive" })
            {
                Map("POST", $"api/competition/{kind}/create", Auth.Classic, c => CreateCompetition(c, kind));
                Map("POST", $"api/competition/{kind}/update", Auth.Classic, UpdateCompetition);
            }
            Map("POST", "api/competition/delete", Auth.Classic, DeleteCompetition);
            Map("GET", "api/competition", Auth.Classic, c => FindCompetition(_competitions.Values.FirstOrDefault(x => x.Guid.ToString() == c.Query("competitionGuid"))));
            Map("GET", "api/competition/private", Auth.Classic, c => FindCompetition(_competitions.Values.FirstOrDefault(x => x.JoinCode == c.Query("competitionCode"))));
            Map("GET", "api/competition/public", Auth.Classic, PublicCompetitions);
            Map("POST", "api/competition/enroll", Auth.Classic, Enroll);
            Map("POST", "api/competition/complete", Auth.Classic, Complete);
            Map("GET", "api/competition/leaderboard", Auth.None, CompetitionLeaderboard);

            // Leagues: the clients never create one; they come from the stand-in's data file (CloudApiServer.Data.cs).
            Map("GET", "api/league", Auth.None, Leagues);
            Map("GET", "api/league/user", Auth.Classic, UserLeagues);
            Map("POST", "api/league/join", Auth.Classic, JoinLeague);
            Map("POST", "api/league/leave", Auth.Classic, LeaveLeague);
            Map("GET", "api/league/season", Auth.None, FullSeason);
            Map("GET", "api/league/leaderboard", Auth.None, LeagueLeaderboard);

            // Courses: none is licensed here; activation and redemption refuse.
            Map("POST", "api/course/get", Auth.None, c => Json(new object[0]));
            Map("POST", "api/course/activate", Auth.None, c => Refusal(new { Message = "LicenseUnavailable" }));
            Map("POST", "api/course/deactivate", Auth.None, c => Refusal(new { Message = "CourseAlreadyDeActivated" }));
            Map("POST", "api/licensing/redeem", Auth.None, c => Error("InvalidActivationCode"));
            Map("GET", "api/course/licenses", Auth.Core, CourseLicenses);

            // Licensing: no licence exists, every activation, validation and redemption refuses.
            Map("GET", "api/user/licenses", Auth.Core, c => Json(new object[0]));
            Map("POST", "api/license/activate", Auth.Core, c => LicenseRefusal(c, "LicenseNotFound"));
            Map("POST", "api/license/validate", Auth.Core, c => LicenseRefusal(c, "LicenseNotActivated"));
            Map("POST", "api/license/deactivate", Auth.Core, c => Refusal(new { Id = Guid.NewGuid(), Description = "No licence with this key.", Message = "LicenseNotFound" }));
            Map("POST", "api/license/redeem", Auth.Core, c => Refusal(new { Id = Guid.NewGuid(), Description = "No licence with this key.", Message = "LicenseNotFound" }));
            Map("POST", "api/licensing/activate/dongle", Auth.Classic, c => new Reply { Status = 400, Body = JsonSerializer.Serialize("LicenseNotFound") });
            Map("POST", "api/licensing/checklicenses", Auth.Classic, c => Error("LicenseNotFound"));

            // Device subscription: none.
            Map("GET", "api/device/subscription/nonsecure", Auth.Classic, c => Json(new { Registration = new object[0], SubscriptionDetails = new { Expiration = true, SubscriptionLevel = "NONE" } }));
            Map("POST", "api/device/subscription/secure", Auth.None, c => Json(new { SessionID = Guid.NewGuid() }));
            Map("POST", "api/device/subscription/courses", Auth.None, c => Json(new { SessionID = Guid.NewGuid() }));

            // Key exchange (ECDH P-521, SHA-256 of the shared secret as the AES-256 key).
            Map("POST", "api/security/keyexchange", Auth.None, KeyExchange);

            // Pro sessions (core interface)
            Map("POST", "api/session/pro", Auth.Core, CreateProSession);
            Map("POST", "api/session/pro/shot", Auth.Core, CreateProShot);
            Map("GET", "api/session/pro", Auth.Core, ListProSessions);
            Map("GET", "api/session/pro/{}", Auth.Core, c => FindOwned(_proSessions, c, ProSession));
            Map("GET", "api/session/pro/shot/{}", Auth.Core, c => FindOwned(_proShots, c, shot => shot.Data));

            // Club recommendation: the sessions are kept; optimals, the club catalogue and the
            // publication come from the shipped workbooks (CloudApiServer.Data.cs).
            Map("POST", "api/recommendation/session", Auth.Core, CreateRecommendationSession);
            Map("GET", "api/recommendation/session", Auth.Core, ListRecommendationSessions);
            Map("GET", "api/recommendation/session/{}", Auth.Core, c => FindOwned(_recommendationSessions, c, session => session.Data));
            Map("POST", "api/recommendation/session/{}/clubs", Auth.Core, RecommendClubs);
            Map("GET", "api/recommendation/optimal", Auth.Core, Optimals);
            Map("GET", "api/recommendation/clubs", Auth.Core, SearchClubs);
            Map("GET", "api/recommendation/clubs/brands", Auth.Core, Brands);
            Map("GET", "api/recommendation/clubs/brands/{}/images", Auth.Core, BrandImages);
            Map("GET", "api/recommendation/clubs/{}/images", Auth.Core, ClubImagesOf);
            Map("GET", "api/recommendation/publication", Auth.Core, LatestPublication);

            // The ping, the log upload, the report e-mail, images and the published database.
            MapDataRoutes();
        }

        #region Account

        private Reply Register(Call c)
        {
            string username = c.Str("Username"), email = c.Str("Email");
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(c.Str("Password")))
            {
                return Error("InvalidInputParameter");
            }
            bool usernameTaken = _accounts.Any(a => string.Equals(a.Username, username, StringComparison.OrdinalIgnoreCase));
            bool emailTaken = _accounts.Any(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
            if (usernameTaken || emailTaken)
            {
                return Error(usernameTaken && emailTaken ? "BothUsernameAndEmailAlreadyExists" : usernameTaken ? "UsernameAlreadyExists" : "EmailAlreadyExists");
            }
            _accounts.Add(new Account { Id = ++_nextId, UserGuid = Guid.NewGuid(), Info = Copy(c.Body) });
            return Json("UserRegistered");
        }

        private Reply Login(Call c)
        {
            string login = c.Str("Login");
            Account user = _accounts.FirstOrDefault(a => string.Equals(a.Username, login, StringComparison.OrdinalIgnoreCase) || string.Equals(a.Email, login, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                return Error("UserNotFound", 404);
            }
            if (Text(user.Info["Password"]) != c.Str("Password"))
            {
                return Error("PasswordNotMatching");
            }
            Guid token = Guid.NewGuid();
            _tokens[token] = user;
            user.Logins++;
            user.LastLogin = DateTime.UtcNow;
            Reply reply = Json(user.Username);
            reply.Headers["FS-Authorization-Token"] = token.ToString();
            return reply;
        }

        private Reply ForgotPassword(Call c)
        {
            string email = c.Str("EmailAddress");
            if (!_accounts.Any(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
            {
                return Error("UserNotFound", 404);
            }
            return new Reply { Body = "A password reset was requested for " + email + ".", ContentType = "text/plain" };
        }

        private Reply GetUserInfo(Call c)
        {
            string username = c.Str("Username");
            Account user = string.IsNullOrEmpty(username) ? c.User : _accounts.FirstOrDefault(a => string.Equals(a.Username, username, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                return Error("UserNotFound", 404);
            }
            return Json(new
            {
                UserID = user.Id,
                UserGuid = user.UserGuid.ToString(),
                Username = user.Username,
                Email = user.Email,
                FirstName = Text(user.Info["FirstName"]),
                LastName = Text(user.Info["LastName"]),
                FullName = (Text(user.Info["FirstName"]) + " " + Text(user.Info["LastName"])).Trim(),
                Activated = true,
                RegisteredFrom = Text(user.Info["CallerApplication"]),
                LoginsCount = user.Logins,
                LastLogin = user.LastLogin,
                PhoneNumber = Text(user.Info["PhoneNumber"]),
                Handedness = Text(user.Info["Handedness"]),
            });
        }

        private Reply UpdateUser(Call c)
        {
            foreach (string field in new[] { "FirstName", "LastName", "Email", "Username", "PhoneNumber", "Handedness" })
            {
                string value = c.Str(field);
                if (value != null)
                {
                    c.User.Info[field] = value;
                }
            }
            return Json("UserUpdated");
        }

        private Reply UpdateAvatar(Call c)
        {
            try
            {
                byte[] image = Convert.FromBase64String(c.Str("AvatarContent") ?? "");
                if (image.Length == 0)
                {
                    return Error("BadImage");
                }
            }
            catch (FormatException)
            {
                return Error("BadImage");
            }
            c.User.Avatar = "data:application/octet-stream;base64," + c.Str("AvatarContent");
            return Json(c.User.Avatar);
        }

        private Reply Logout(Call c)
        {
            _tokens.Remove(Guid.Parse(ClassicToken(c.Header("Authorization"))));
            return Json("UserLoggedOut");
        }

        #endregion

        #region Classic sessions and shots

        /// <summary>"SessionValueNull", "SessionNotFound" or null when the session is found.</summary>
        private string FindSession(Call c, Guid? guid, out Session session)
        {
            session = null;
            if (guid == null || guid == Guid.Empty)
            {
                return "SessionValueNull";
            }
            if (!_sessions.TryGetValue(guid.Value, out session) || session.Owner != c.User)
            {
                session = null;
                return "SessionNotFound";
            }
            return null;
        }

        private Reply StartSession(Call c, string kind)
        {
            var session = new Session { Guid = Guid.NewGuid(), Owner = c.User, Data = Copy(c.Body), Created = DateTime.UtcNow };
            session.Data["Kind"] = kind;
            session.Data.Remove("AuthorizationToken");
            _sessions[session.Guid] = session;
            Reply reply = Json(session.Guid);
            reply.Headers["FS-SessionID"] = session.Guid.ToString();
            return reply;
        }

        private Reply EndSession(Call c)
        {
            string error = FindSession(c, Guid.TryParse(c.Query("SessionID"), out Guid guid) ? guid : null, out Session session);
            if (error == null && session.Ended != null)
            {
                error = "SessionAlreadyEnded";
            }
            if (error != null)
            {
                return Error(error, 404);
            }
            session.Ended = DateTime.UtcNow;
            return Json("SessionEnded");
        }

        private Reply EndPlaySession(Call c)
        {
            string error = FindSession(c, c.GuidOf("SessionID"), out Session session);
            if (error == null && session.Ended != null)
            {
                error = "SessionAlreadyEnded";
            }
            if (error != null)
            {
                return Error(error, 404);
            }
            session.Ended = DateTime.UtcNow;
            session.Data["Result"] = Copy(c.Body);
            return Json("SessionEnded");
        }

        private Reply UpdateSession(Call c)
        {
            string error = FindSession(c, c.GuidOf("SessionGuid"), out Session session);
            if (error != null)
            {
                return Error(error, 404);
            }
            session.Data["Name"] = c.Str("Name");
            session.Data["Comment"] = c.Str("Comment");
            return Json("SessionUpdated");
        }

        private Reply DeleteSession(Call c)
        {
            string error = FindSession(c, c.GuidOf("SessionGuid"), out Session session);
            if (error != null)
            {
                return Error(error, 404);
            }
            _sessions.Remove(session.Guid);
            session.Shots.ForEach(shot => _shots.Remove(shot.Id));
            return Json("SessionDeleted");
        }

        private Reply GetSession(Call c)
        {
            string error = FindSession(c, Guid.TryParse(c.Query("sessionGuid"), out Guid guid) ? guid : null, out Session session);
            if (error != null)
            {
                return Error(error, 404);
            }
            return Json(new
            {
                Guid = session.Guid.ToString(),
                Name = Text(session.Data["Name"]),
                Comment = Text(session.Data["Comment"]),
                Created = session.Created,
                Ended = session.Ended,
                Shots = session.Shots.Select(shot => new
                {
                    ShotID = shot.Id,
                    UserID = session.Owner.Id,
                    Username = session.Owner.Username,
                    ClubType = Text(shot.Ball["ClubTypeID"]),
                    ClubName = Text(shot.Ball["ClubName"]),
                    BallType = Text(shot.Ball["BallTypeID"]),
                    BallName = Text(shot.Ball["BallName"]),
                    ShotType = Text(shot.Ball["ShotType"]),
                    Created = shot.Created,
                    ShotData = shot.Ball,
                    ClubData = shot.Club,
                    PuttData = shot.Ball["LaunchSpinTotal_RPM"] != null ? shot.Ball : null,
                }).ToList(),
            });
        }

        private Reply GetUserSessions(Call c)
        {
            var sessions = _sessions.Values.Where(s => s.Owner == c.User).OrderBy(s => s.Created).Select(s => new
            {
                Guid = s.Guid.ToString(),
                Name = Text(s.Data["Name"]),
                Comment = Text(s.Data["Comment"]),
                ShotsPlayedCount = s.Shots.Count,
                Created = s.Created,
                Ended = s.Ended,
            }).ToList();
            return Json(new { Count = sessions.Count, Sessions = sessions });
        }

        private Reply CountSessions(Call c)
        {
            DateTime since = DateTime.TryParse(c.Str("SearchDate"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime date) ? date : DateTime.MinValue;
            Guid? application = c.GuidOf("ApplicationGuid");
            int count = _sessions.Values.Count(s => s.Owner == c.User && s.Created >= since
                && (application == null || application == Guid.Empty || Text(s.Data["ApplicationGuid"]) == application.ToString()));
            return Json(new { SessionCount = count });
        }

        private Reply AddShot(Call c, string kind)
        {
            string error = FindSession(c, c.GuidOf("SessionID"), out Session session);
            if (error == null && session.Ended != null)
            {
                error = "SessionAlreadyEnded";
            }
            if (error != null)
            {
                return Error(error, 404);
            }
            var shot = new Shot { Id = ++_nextShotId, Session = session, Kind = kind, Ball = Copy(c.Body), Created = DateTime.UtcNow };
            shot.Ball.Remove("AuthorizationToken");
            session.Shots.Add(shot);
            _shots[shot.Id] = shot;
            return Json(shot.Id.ToString(CultureInfo.InvariantCulture));
        }

        private Shot FindShot(Call c)
        {
            return int.TryParse(c.Str("ShotID"), out int id) && _shots.TryGetValue(id, out Shot shot) && shot.Session.Owner == c.User ? shot : null;
        }

        private Reply ClubData(Call c)
        {
            Shot shot = FindShot(c);
            if (shot == null || shot.Session.Guid.ToString() != c.GuidOf("SessionID")?.ToString())
            {
                return Error("InvalidInputParameter");
            }
            shot.Club = Copy(c.Body);
            shot.Club.Remove("AuthorizationToken");
            return Json(shot.Id.ToString(CultureInfo.InvariantCulture));
        }

        private Reply DeleteShot(Call c)
        {
            Shot shot = FindShot(c);
            if (shot == null)
            {
                return Error("InvalidInputParameter");
            }
            shot.Session.Shots.Remove(shot);
            _shots.Remove(shot.Id);
            return Json("ShotDeleted");
        }

        private Reply ScoreHole(Call c)
        {
            string error = FindSession(c, c.GuidOf("SessionID"), out Session session);
            if (error != null)
            {
                return Error(error, 404);
            }
            JsonObject hole = Copy(c.Body);
            hole.Remove("AuthorizationToken");
            session.Holes.RemoveAll(h => Text(h["HoleNumber"]) == Text(hole["HoleNumber"]));
            session.Holes.Add(hole);
            return Json("HoleScored");
        }

        #endregion

        #region Competitions

        private Reply CreateCompetition(Call c, string kind)
        {
            var competition = new Competition
            {
                Guid = Guid.NewGuid(),
                Kind = kind,
                JoinCode = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpperInvariant(),
                Owner = c.User,
                Data = Copy(c.Body),
                Created = DateTime.UtcNow,
            };
            competition.Data.Remove("AuthorizationToken");
            _competitions[competition.Guid] = competition;
            return Json(competition.Guid);
        }

        private Reply UpdateCompetition(Call c)
        {
            Guid? guid = c.GuidOf("CompetitionGuid");
            if (guid == null || !_competitions.TryGetValue(guid.Value, out Competition competition) || competition.Owner != c.User)
            {
                return Error("InvalidInputParameter");
            }
            competition.Data = Copy(c.Body);
            competition.Data.Remove("AuthorizationToken");
            return Json("CompetitionUpdated");
        }

        private Reply DeleteCompetition(Call c)
        {
            Guid? guid = Guid.TryParse(c.Query("CompetitionGuid"), out Guid value) ? value : c.GuidOf("CompetitionGuid");
            if (guid == null || !_competitions.TryGetValue(guid.Value, out Competition competition) || competition.Owner != c.User)
            {
                return Error("InvalidInputParameter");
            }
            _competitions.Remove(competition.Guid);
            _entries.RemoveAll(e => e.Competition == competition);
            return Json("CompetitionDeleted");
        }

        private object CompetitionResult(Competition competition)
        {
            return new
            {
                Guid = competition.Guid,
                Title = Text(competition.Data["Title"]),
                Description = Text(competition.Data["Description"]),
                ApplicationCode = Text(competition.Data["CorporateApplicationCode"]),
                JoinCode = competition.JoinCode,
                GameType = competition.Kind,
                StartDate = DateTime.TryParse(Text(competition.Data["StartDate"]), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime start) ? start : (DateTime?)null,
                EndDate = DateTime.TryParse(Text(competition.Data["EndDate"]), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime end) ? end : (DateTime?)null,
                AttemptLimit = Number(competition.Data["AttemptLimit"]),
                Participants = _entries.Count(e => e.Competition == competition),
                IsPublic = IsPublic(competition),
                CreatedDate = competition.Created.ToString("o", CultureInfo.InvariantCulture),
                CreatedBy = competition.Owner?.Username,
            };
        }

        private static bool IsPublic(Competition competition) => !string.Equals(Text(competition.Data["ContestType"]), "Private", StringComparison.OrdinalIgnoreCase);

        private Reply FindCompetition(Competition competition)
        {
            return competition == null ? Error("InvalidInputParameter", 404) : Json(CompetitionResult(competition));
        }

        private Reply PublicCompetitions(Call c)
        {
            string gameType = c.Query("gameType");
            return Json(_competitions.Values
                .Where(x => IsPublic(x) && (string.IsNullOrEmpty(gameType) || string.Equals(gameType, x.Kind, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(x => x.Created).Select(CompetitionResult).ToList());
        }

        /// <summary>"InvalidInputParameter", "SessionNotFound" or null when both are found.</summary>
        private string FindEntryParts(Call c, out Competition competition, out Session session)
        {
            session = null;
            Guid? guid = c.GuidOf("CompetitionGuid");
            if (guid == null || !_competitions.TryGetValue(guid.Value, out competition))
            {
                competition = null;
                return "InvalidInputParameter";
            }
            return FindSession(c, c.GuidOf("SessionGuid"), out session);
        }

        private Reply Enroll(Call c)
        {
            string error = FindEntryParts(c, out Competition competition, out Session session);
            if (error != null)
            {
                return Error(error, 404);
            }
            if (!_entries.Any(e => e.Session == session && e.Competition == competition))
            {
                _entries.Add(new Entry { User = c.User, Session = session, Competition = competition });
            }
            return Json("Enrolled");
        }

        private Reply Complete(Call c)
        {
            string error = FindEntryParts(c, out Competition competition, out Session session);
            Entry entry = _entries.FirstOrDefault(e => e.Session == session && e.Competition == competition);
            if (error != null || entry == null)
            {
                return Error(error ?? "InvalidInputParameter", 404);
            }
            entry.Completed = DateTime.UtcNow;
            return Json("Completed");
        }

        /// <summary>Scores from the shots and holes sent to each completed entry's session: lowest
        /// distance to the pin, longest drive, summed challenge points or summed hole scores.</summary>
        private Reply CompetitionLeaderboard(Call c)
        {
            if (!Guid.TryParse(c.Query("competitionGuid"), out Guid guid) || !_competitions.TryGetValue(guid, out Competition competition))
            {
                return Error("InvalidInputParameter", 404);
            }
            bool lowerIsBetter = competition.Kind == "ClosestToThePin" || competition.Kind == "Tournament";
            var scored = Scores(competition);
            int.TryParse(c.Query("resultSize"), out int size);
            long.TryParse(c.Query("userID"), out long userId);
            var entries = scored.Select((x, index) => new
            {
                Rank = index + 1,
                UserID = x.Entry.User.Id,
                Score = x.Score,
                Username = x.Entry.User.Username,
                Completed = x.Entry.Completed,
                IsCurrentUser = x.Entry.User.Id == userId,
                Shots = x.Shots.Select(s => new { ShotNumber = (int)(Number(s["ShotNumber"]) ?? 0), DistanceToPin_M = Number(s["DistanceToPin_M"]) ?? 0 }).ToList(),
            }).Take(size > 0 ? size : int.MaxValue).ToList();
            return Json(new { TotalPar = 0, ScoreUnits = lowerIsBetter ? (competition.Kind == "Tournament" ? "Strokes" : "Meters") : (competition.Kind == "LongestDrive" ? "Meters" : "Points"), Entries = entries });
        }

        /// <summary>The completed entries of a competition, best first.</summary>
        private List<(Entry Entry, double Score, List<JsonObject> Shots)> Scores(Competition competition)
        {
            bool lowerIsBetter = competition.Kind == "ClosestToThePin" || competition.Kind == "Tournament";
            var scored = _entries.Where(e => e.Competition == competition && e.Completed != null).Select(e =>
            {
                List<JsonObject> shots = e.Session.Shots.Select(s => s.Ball).ToList();
                double score = competition.Kind switch
                {
                    "ClosestToThePin" => shots.Select(s => Number(s["DistanceToPin_M"]) ?? double.MaxValue).DefaultIfEmpty(0).Min(),
                    "LongestDrive" => shots.Select(s => Number(s["Distance_M"]) ?? 0).DefaultIfEmpty(0).Max(),
                    "SkillsChallenge" => shots.Sum(s => Number(s["ShotScore"]) ?? 0),
                    _ => e.Session.Holes.Sum(h => Number(h["HoleScore"]) ?? 0),
                };
                return (Entry: e, Score: score, Shots: shots);
            });
            return (lowerIsBetter ? scored.OrderBy(x => x.Score) : scored.OrderByDescending(x => x.Score)).ThenBy(x => x.Entry.Completed).ToList();
        }

        #endregion

        #region Key exchange, licences

        /// <summary>The public keys travel as hex of an 8-byte header ("ECK5", key size 66) and
        /// the P-521 point's X and Y; the AES-256 key is SHA-256 of the shared secret.</summary>
        private Reply KeyExchange(Call c)
        {
            Guid? requestId = c.GuidOf("RequestId");
            Guid? token = c.GuidOf("AuthorizationToken");
            if (token == null || UserOf(token.Value) == null)
            {
                return Error(token == null ? "AuthorizationTokenNotFound" : "AuthorizationTokenUnknown", 401);
            }
            byte[] clientKey;
            try
            {
                clientKey = Convert.FromHexString(c.Str("ClientPublicKey") ?? "");
            }
            catch (FormatException)
            {
                return Error("InvalidInputParameter");
            }
            if (requestId == null || clientKey.Length != 8 + 2 * 66)
            {
                return Error("InvalidInputParameter");
            }

            using ECDiffieHellman server = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP521);
            using ECDiffieHellman client = ECDiffieHellman.Create(new ECParameters
            {
                Curve = ECCurve.NamedCurves.nistP521,
                Q = new ECPoint { X = clientKey[8..74], Y = clientKey[74..140] },
            });
            _keys[requestId.Value] = server.DeriveKeyFromHash(client.PublicKey, HashAlgorithmName.SHA256);

            ECPoint q = server.ExportParameters(false).Q;
            byte[] serverKey = Encoding.ASCII.GetBytes("ECK5").Concat(BitConverter.GetBytes(q.X.Length)).Concat(q.X).Concat(q.Y).ToArray();
            return Json(Convert.ToHexString(serverKey));
        }

        private static Aes AesFor(byte[] key, Guid requestId)
        {
            Aes aes = Aes.Create();
            aes.Key = key;
            aes.IV = requestId.ToByteArray();
            return aes;
        }

        /// <summary>Decrypts the licence sent with the key of its exchange, then refuses it.</summary>
        private Reply LicenseRefusal(Call c, string code)
        {
            Guid? requestId = c.GuidOf("RequestID");
            if (requestId == null || !_keys.TryGetValue(requestId.Value, out byte[] key))
            {
                return Error("InvalidInputParameter");
            }
            JsonObject licence;
            try
            {
                using Aes aes = AesFor(key, requestId.Value);
                licence = ParseObject(Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(c.Str("License") ?? ""), aes.IV)));
            }
            catch (Exception e) when (e is CryptographicException || e is FormatException)
            {
                return Error("InvalidInputParameter");
            }
            string description = $"Licence key '{Text(licence?["LicenseKey"])}' for {Text(licence?["SoftwareType"])} is refused by this stand-in.";
            return Refusal(new { Id = Guid.NewGuid(), Description = description, Message = code });
        }

        /// <summary>No course is licensed: the empty list, encrypted with the key of the exchange
        /// named in the RequestId header.</summary>
        private Reply CourseLicenses(Call c)
        {
            if (!Guid.TryParse(c.Header("RequestId"), out Guid requestId) || !_keys.TryGetValue(requestId, out byte[] key))
            {
                return Refusal(new { Id = Guid.NewGuid(), Description = "No key exchange for this request.", Message = "InvalidInputParameter" });
            }
            using Aes aes = AesFor(key, requestId);
            return Json(Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes("[]"), aes.IV)));
        }

        #endregion

        #region Pro sessions, club recommendation

        private Reply FindOwned(Dictionary<Guid, Owned> store, Call c, Func<Owned, JsonObject> answer)
        {
            return Guid.TryParse(c.Args[0], out Guid guid) && store.TryGetValue(guid, out Owned owned) && owned.Owner == c.User
                ? new Reply { Body = answer(owned).ToJsonString(JsonOptions) }
                : Error("NotFound", 404);
        }

        private JsonObject ProSession(Owned session)
        {
            JsonObject answer = Copy(session.Data);
            answer["ShotCount"] = _proShots.Values.Count(shot => Text(shot.Data["SessionGuid"]) == Text(session.Data["SessionGuid"]));
            return answer;
        }

        private Reply CreateProSession(Call c)
        {
            var session = new Owned { Owner = c.User, Data = Copy(c.Body) };
            Guid guid = Guid.NewGuid();
            session.Data["SessionGuid"] = guid.ToString();
            session.Data["Id"] = ++_nextId;
            session.Data["Created"] ??= DateTime.UtcNow;
            _proSessions[guid] = session;
            return Json(guid);
        }

        private Reply CreateProShot(Call c)
        {
            Guid? sessionGuid = c.GuidOf("SessionGuid");
            if (sessionGuid == null || !_proSessions.TryGetValue(sessionGuid.Value, out Owned session) || session.Owner != c.User)
            {
                return Error("SessionNotFound", 404);
            }
            var shot = new Owned { Owner = c.User, Data = Copy(c.Body) };
            Guid guid = Guid.NewGuid();
            shot.Data["ShotGuid"] = guid.ToString();
            shot.Data["Id"] = ++_nextId;
            _proShots[guid] = shot;
            return Json(guid);
        }

        private Reply ListProSessions(Call c)
        {
            int.TryParse(c.Query("pageIndex"), out int pageIndex);
            int pageSize = int.TryParse(c.Query("pageSize"), out int size) ? size : 25;
            string appGuid = c.Query("appGuid");
            List<Owned> sessions = _proSessions.Values
                .Where(s => s.Owner == c.User && (string.IsNullOrEmpty(appGuid) || string.Equals(Text(s.Data["AppModuleId"]), appGuid, StringComparison.OrdinalIgnoreCase)))
                .ToList();
            var page = new JsonArray(sessions.Skip(pageIndex * pageSize).Take(pageSize).Select(s => (JsonNode)ProSession(s)).ToArray());
            return new Reply { Body = new JsonObject { ["Count"] = sessions.Count, ["Sessions"] = page }.ToJsonString(JsonOptions) };
        }

        private Reply CreateRecommendationSession(Call c)
        {
            Guid guid = Guid.NewGuid();
            _recommendationSessions[guid] = new Owned
            {
                Owner = c.User,
                Data = new JsonObject { ["SessionId"] = ++_nextId, ["SessionGuid"] = guid.ToString(), ["Status"] = 1, ["Created"] = DateTimeOffset.UtcNow, ["UserId"] = c.User.Id },
            };
            return Json(new { SessionGuid = guid });
        }

        private Reply ListRecommendationSessions(Call c)
        {
            int limit = int.TryParse(c.Query("limit"), out int value) ? value : 10;
            int.TryParse(c.Query("offset"), out int offset);
            var page = _recommendationSessions.Values.Where(s => s.Owner == c.User).Skip(offset).Take(limit).Select(s => (JsonNode)s.Data.DeepClone()).ToArray();
            return new Reply { Body = new JsonObject { ["Sessions"] = new JsonArray(page) }.ToJsonString(JsonOptions) };
        }

        /// <summary>Keeps the gamer input on the session and recommends from the club catalogue
        /// (CloudApiServer.Data.cs).</summary>
        private Reply RecommendClubs(Call c)
        {
            if (!Guid.TryParse(c.Args[0], out Guid guid) || !_recommendationSessions.TryGetValue(guid, out Owned session) || session.Owner != c.User)
            {
                return Error("SessionNotFound", 404);
            }
            session.Data["SessionData"] = c.Body?.ToJsonString(JsonOptions);
            session.Data["Modified"] = DateTimeOffset.UtcNow;
            return Json(new { ClubRecommendations = Recommend(c.Body), RecommendedShaftFlex = FlexFor(c.Num("ClubSpeed_mps") ?? 0) });
        }

        #endregion
    }
}
