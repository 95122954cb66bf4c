/*
 * Keeps sessions in a local SQLite store and mirrors them on a REST server. Sessions runs local
 * queries and writes on a shared async connection, and relationship-aware extension calls save and
 * load a session's Shots along with it. SessionsApi sends the matching start, list, fetch, update
 * and delete requests, with the caller's token in an Authorization header. Session is the generic
 * base row type, and the small DTO classes shape the JSON request and response bodies. Local rows
 * are keyed by the SQLite Id, while the server calls identify a session by its GUID string.
 */
using SQLite;
using SQLiteNetExtensionsAsync.Extensions;
using SQLiteNetExtensions.Attributes;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SelmeDex
{
    /// <summary>
    /// Generic over the concrete session and shot types, so subclasses with extra columns reuse
    /// these queries; the new() constraints let the ORM build rows when reading.
    /// </summary>
    public class Sessions<TSessionModel, TShotModel>
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()

    {
        /// <summary>
        /// Passed in by the caller, so this class neither opens nor closes it.
        /// </summary>
        SQLiteAsyncConn _database;
     


        public Sessions(SQLiteAsyncConn db)
        {
            _database = db;
           
        }

        /// <summary>
        /// Must run before any query here; it creates only the session table, and the shot table
        /// comes from Shots.Initialize.
        /// </summary>
        public async Task InitializeAsync()
        {
            await _database.CreateTableAsync<TSessionModel>(CreateFlags.None).ConfigureAwait(false);

        }


        /// <summary>
        /// A plain table query, so each returned session has only its default empty Shots
        /// collection; GetSessionByPrimaryKey loads the shots.
        /// </summary>
        public Task<List<TSessionModel>> GetSessions(string playerID)
        {
            return _database.Table<TSessionModel>()
                            .Where(s => s.PlayerID == playerID)
                            .ToListAsync();
        }


        /// <summary>
        /// FirstAsync throws when no row has that GUID, so callers that expect no match must catch
        /// the exception; shots are not loaded.
        /// </summary>
        public Task<TSessionModel> GetSession(string sessionGuid)
        {
            return _database.Table<TSessionModel>().Where(s => s.SessionGUID == sessionGuid).FirstAsync();
        }


        public async Task<TSessionModel> CreateOrUpdateSession(TSessionModel session)
        {
            // recursive: true writes the Shots collection together with the session. The write
            // uses the transaction's own connection synchronously because the callback is not async.
            await _database.RunInTransactionAsync((SQLiteConnection connection) =>
            {
                connection.InsertOrReplaceWithChildren(session, recursive: true);
            });

            // Returns the same instance that was passed in; nothing is reloaded from the database.
            return session;
        }

        /// <summary>
        /// Unlike CreateOrUpdateSession, this runs outside a transaction and without the recursive
        /// flag.
        /// </summary>
        public async Task<TSessionModel> UpdateSession(TSessionModel session)
        {
            await _database.UpdateWithChildrenAsync(session).ConfigureAwait(false);
            return session;
        }

        public Task DeleteSession(TSessionModel session)
        {

            // The second argument asks for a recursive delete, so shots marked for cascade are
            // removed along with the session.
            return _database.DeleteAsync(session, true);
        }

        public async Task DeleteSessionByIdAsync(int id)
        {
            // FirstAsync throws when no row has this Id, so in that case nothing is deleted.
            var query = _database.Table<TSessionModel>().Where(s => s.Id == id);

            TSessionModel session = await query.FirstAsync();
            await _database.DeleteAsync(session, true);

        }

        public async Task DeleteSessionByGuidAsync(string sessionGuid)
        {

            // Same lookup-then-delete steps as DeleteSessionByIdAsync, keyed by GUID; an unknown
            // GUID throws before the delete runs.
            var query = _database.Table<TSessionModel>().Where(s => s.SessionGUID == sessionGuid);

            TSessionModel session = await query.FirstAsync();
            await _database.DeleteAsync(session, true);

        }

        /// <summary>
        /// Loads the session and, recursively, its Shots; the lookup uses the local Id, not the
        /// server's SessionId.
        /// </summary>
        public async Task<TSessionModel> GetSessionByPrimaryKey(int id)
        {
            return await _database.GetWithChildrenAsync<TSessionModel>(id, true).ConfigureAwait(false);
        }

        internal async Task<int> UpdateSessionGuid(TSessionModel session)
        {
            // Raw SQL changes only the SessionGUID column, leaving other fields and the shots as
            // stored. The table name is taken from the model's type name, and the two placeholders
            // bind the GUID and then the Id, in that order.
            string statement = $"UPDATE {typeof(TSessionModel).Name} SET SessionGUID = ? WHERE Id = ?";
            // Returns the number of rows changed, which is 0 when no row has that Id.
            return await _database.ExecuteAsync(statement, session.SessionGUID, session.Id).ConfigureAwait(false);


        }
    }

    /// <summary>
    /// Self-referencing generic base: TSessionModel is the subclass itself, which lets
    /// relationships and queries hand back the concrete type.
    /// </summary>
    public class Session<TSessionModel, TShotModel> : INotifyPropertyChanged
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()
    {
        /// <summary>
        /// primary key for sqlite.player has many sessions. needs to have the
        /// player ID for joins
        /// </summary>
        [Preserve]
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        ///  ID field of the server api. This is created by the 
        /// server
        /// </summary>
        [Preserve]
        public int SessionId { get; set; }

        /// <summary>
        /// The key shared between local rows and server requests; the local GUID lookups and
        /// deletes match on it exactly.
        /// </summary>
        [Preserve]
        public string SessionGUID { get; set; }


        /// <summary>
        /// Kept out of the table.
        /// </summary>
        [Ignore]
        public virtual int PlayerForeignKey { get; set; }

        [Preserve]
        public string PlayerID { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null, so a new session shows a blank name.
        /// </summary>
        private string _name = "";
        /// <summary>
        /// Name is the only property that raises PropertyChanged; changes to the others are not
        /// announced to listeners.
        /// </summary>
        [Preserve]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName)


        {


            // The null-conditional call skips raising the event when nothing has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        [Preserve]
        public string Notes { get; set; } = "";

        /// <summary>
        /// Stored as text; the format is whatever the code that assigns it writes.
        /// </summary>
        [Preserve]
        public string Created { get; set; }

        [Preserve]
        public string Ended { get; set; }


        [Preserve]
        public string AppModuleID { get; set; }

        /// <summary>
        /// Shots is a list of shot objects
        /// </summary>
        [Preserve]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public ObservableCollection<TShotModel> Shots { get; set; } = new ObservableCollection<TShotModel>();

        [Preserve]
        public bool NeedToUpload { get; set; }

        /// <summary>
        /// Shots taken in the session, counted by the app as it adds them.
        /// </summary>
        [Preserve]
        public int ShotCount { get; set; }

        [Preserve]
        public bool Starred { get; set; }

        /// <summary>
        /// Needed by the new() constraint and by the ORM when it reads rows.
        /// </summary>
        public Session()
        {

        }
        /// <summary>
        /// Assigning Name here raises PropertyChanged, but no listener can be attached yet.
        /// </summary>
        public Session(string name, string notes,string appModuleId)
        {
            this.Name = name;
            this.Notes = notes;
            this.AppModuleID = appModuleId;
        }

    }

    /// <summary>
    /// Remote counterpart of Sessions. Each call is authenticated by the token header, and most
    /// failures invoke onError directly before throwing, so onError must not be null.
    /// </summary>
    public class SessionsApi<TSessionModel, TShotModel> : ISessionsApi<TSessionModel, TShotModel>
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()

    {
        RestSharp.RestClient client;
        /// <summary>
        /// Private, so every instance is created with a client.
        /// </summary>
        private SessionsApi()
        {
        }

        public SessionsApi(RestSharp.RestClient client)
        {
            this.client = client;
        }

        public async Task<string> StartSessionAsync(TSessionModel session, string authToken, string location, CancellationToken cancellationToken, Action<RestSharp.IRestResponse> onError)
        {
            var request = new RestSharp.RestRequest("api/session/start", RestSharp.Method.POST);
            // Checked before any network call; Name and Notes may be null, in which case the
            // serializer leaves them out of the body.
            if (session == null)
            {
                throw new Exception("session cannot be null");
            }

            if (session.AppModuleID == null)
            {
                throw new Exception("session's app module id cannot be null");
            }
            if (location == null)
            {
                throw new Exception("location cannot be null");
            }
            request.AddHeader("Content-Type", "application/json");

            request.AddHeader("Authorization", "FS-Authorization-Token " + authToken);
            request.JsonSerializer = NewtonsoftJsonSerializer.Default;

            // The module id is sent as ApplicationGuid and the notes as Comment, so the server's
            // field names differ from the local ones.
            var start = new SessionStartRequest(session.AppModuleID, location, session.Name, session.Notes);

            request.AddJsonBody(start);

            // The cancellation token lets the caller abandon the wait for this request.
            var response = await client.ExecuteTaskAsync<string>(request, cancellationToken);



            if (response.IsSuccessful())
            {
                // The new session's id comes back in a response header, and First throws if that
                // header is missing even when the request succeeded.
                return response.Headers.Where(x => x.Name == "FS-SessionID")
                                       .Select(x => (string)x.Value).First();
            }
            else
            {
                onError(response);
                throw new Exception(response.Content);
            }
        }

        public async Task<List<SessionResultItem>> GetSessions(string authToken, DateTime startDate, Action<RestSharp.IRestResponse> onError)
        {
            var request = new RestSharp.RestRequest("api/session/user", RestSharp.Method.GET);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "FS-Authorization-Token " + authToken);
            request.JsonSerializer = NewtonsoftJsonSerializer.Default;

            // The date is written with DateTime.ToString(), so its text follows the current
            // culture's default format.
            request.AddQueryParameter("startDate", startDate.ToString());
            var response = await client.ExecuteTaskAsync<SessionsGetUsersResponse>(request).ConfigureAwait(false);

            if (response.IsSuccessful())
            {
                // Only the Sessions list is returned; the server's Count is dropped.
                return response.Data.Sessions;
            }
            else
            {

                onError(response);
                throw new Exception(response.ErrorMessage.ToString());

            }

        }

        public async Task<GetSessionByGuidResponse> GetSessionByGuid(string authToken, string guid, Action<RestSharp.IRestResponse> onError)
        {
            if (guid == null)
            {
                throw new ArgumentNullException(" session guid cannot be null");
            }
            if (authToken == null)
            {
                throw new ArgumentNullException(" auth token cannot be null");
            }

            // A GET request, so the guid goes in the query string and no JSON body or serializer
            // is set.
            var request = new RestSharp.RestRequest("api/session", RestSharp.Method.GET);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "FS-Authorization-Token " + authToken);
            request.AddQueryParameter("sessionGuid", guid);

            var response = await client.ExecuteTaskAsync<GetSessionByGuidResponse>(request).ConfigureAwait(false);

            if (response.IsSuccessful())
            {
                return response.Data;
            }
            else
            {
                onError(response);
                throw new Exception(response.ErrorMessage.ToString());
            }
        }

        public async Task<string> DeleteSession(string guid, string authToken, CancellationToken cancellationToken, Action<RestSharp.IRestResponse> onError)
        {
            if (guid == null)
            {
                throw new ArgumentNullException(" session guid cannot be null");
            }
            if (authToken == null)
            {
                throw new ArgumentNullException(" auth token cannot be null");
            }

            var request = new RestSharp.RestRequest("api/session", RestSharp.Method.DELETE);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "FS-Authorization-Token " + authToken);
            request.JsonSerializer = NewtonsoftJsonSerializer.Default;

            var jsonBody = new DeleteSessionByGuidRequest(guid);
            request.AddJsonBody(jsonBody);

            var response = await this.client.ExecuteTaskAsync<string>(request, cancellationToken).ConfigureAwait(false);

            if (response.IsSuccessful())
            {
                return "Success";
            }
            else
            {
                // On failure a non-empty body is returned as the result instead of throwing, so
                // callers must compare the result with "Success" to tell the outcomes apart;
                // onError and the exception follow only when the body is empty.
                if (!string.IsNullOrEmpty(response.Content))
                {
                    return response.Content;
                }

                onError(response);
                throw new Exception(response.ErrorMessage.ToString());
            }
        }

        public async Task UpdateSession(string sessionGuid, string name, string notes, string authToken, CancellationToken cancellationToken, Action<RestSharp.IRestResponse> onError)
        {
            if (sessionGuid == null)
            {
                throw new ArgumentNullException(" session guid cannot be null");
            }
            if (authToken == null)
            {
                throw new ArgumentNullException(" auth token cannot be null");
            }

            var request = new RestSharp.RestRequest("api/session/update", RestSharp.Method.POST);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "FS-Authorization-Token " + authToken);
            request.JsonSerializer = NewtonsoftJsonSerializer.Default;

            // The notes are sent under the Comment key.
            var jsonBody = new UpdateSessionRequest(sessionGuid, name, notes);
            request.AddJsonBody(jsonBody);

            var response = await this.client.ExecuteTaskAsync<string>(request, cancellationToken).ConfigureAwait(false);

            if (response.IsSuccessful())
            {
                // A success carries no data; the response body is not read.
                return;
            }
            else
            {
                onError(response);
                throw new Exception(response.ErrorMessage.ToString());
            }
        }






    }

    public class DeleteSessionByGuidResponse
    {
        public string Content { get; set; }
    }

    /// <summary>
    /// The lowercase property name becomes the JSON key sessionGuid in the delete body.
    /// </summary>
    public class DeleteSessionByGuidRequest
    {
        public string sessionGuid { get; set; }
        public DeleteSessionByGuidRequest(string guid)
        {
            this.sessionGuid = guid;
        }
    }

    /// <summary>
    /// Body of the update call; the serializer omits Name or Comment when it is null.
    /// </summary>
    public class UpdateSessionRequest
    {
        public string SessionGuid { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }

        public UpdateSessionRequest(string guid, string name, string comment)
        {
            this.SessionGuid = guid;
            this.Name = name;
            this.Comment = comment;
        }
    }




    public class GetSessionRequest
    {
        public string SessionGuid { get; set; }
        public GetSessionRequest(string guid)
        {
            this.SessionGuid = guid;
        }
    }

    public class GetSessionByGuidRequest
    {
        public string SessionGuid { get; set; }
        public GetSessionByGuidRequest(string guid)
        {
            this.SessionGuid = guid;
        }
    }

    /// <summary>
    /// The server's view of one session together with its shots; Created and Ended are non-nullable
    /// here, whereas SessionResultItem allows Ended to be missing.
    /// </summary>
    public class GetSessionByGuidResponse
    {

        public string Guid { get; set; }

        public string Name { get; set; }

        public string Comment { get; set; }

        public DateTime Created { get; set; }

        public DateTime Ended { get; set; }

        public int AppModuleID { get; set; }

        public string AppModuleName { get; set; }

        public List<FSXShotDetails> Shots { get; set; } = new List<FSXShotDetails>();

    }





    /// <summary>
    /// One entry in GetSessionByGuidResponse.Shots, with the ball, club and putt readings held as
    /// nested model objects.
    /// </summary>
    public class FSXShotDetails
    {
        public int ShotID { get; set; }
        public int UserID { get; set; }
        public string Username { get; set; }
        public string ClubType { get; set; }
        public string ClubName { get; set; }
        public string BallType { get; set; }
        public string BallName { get; set; }
        public string ShotType { get; set; }
        public DateTime Created { set; get; }
        public Models.BallData ShotData { get; set; }
        public Models.ClubData ClubData { get; set; }
        public Models.PuttBallData PuttData { get; set; }

    }


    public class SessionResultItem
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public int ShotsPlayedCount { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// Nullable, because a listed session may have no end time.
        /// </summary>
        public DateTime? Ended { get; set; }
        public int AppModuleID { get; set; }
        public string AppModuleName { get; set; }
    }

    /// <summary>
    /// Envelope for the user's session list; Count arrives from the server alongside the list.
    /// </summary>
    public class SessionsGetUsersResponse
    {
        public int Count { get; set; }
        public List<SessionResultItem> Sessions { get; set; }

    }

    class SessionGetUsersRequest
    {
        public string startDate { get; set; }


        public SessionGetUsersRequest(string startDate)
        {
            this.startDate = startDate;
        }

    }

    /// <summary>
    /// Body of the start call; the property names become the JSON keys, so ApplicationGuid carries
    /// the session's AppModuleID.
    /// </summary>
    class SessionStartRequest
    {
        public string ApplicationGuid { get; set; }
        public string Location { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }

        public SessionStartRequest(string applicationGuid, string Location, string name, string comment)
        {
            this.ApplicationGuid = applicationGuid;
            this.Location = Location;
            this.Name = name;
            this.Comment = comment;

        }
    }
}
