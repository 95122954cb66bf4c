/*
 * Holds the currently selected player, session and shot, and keeps them consistent when any one of
 * them is set. Each setter ignores an assignment of the instance it already holds. Otherwise it
 * writes the related backing fields directly, raises OnActive with the full new state and the type
 * that triggered the change, and then raises PropertyChanged for the property that was set.
 * Because the related fields are written directly, a cascaded change (such as a new shot after a
 * session switch) is reported only through OnActive, never through its own PropertyChanged.
 */
using System.Linq;
using System.ComponentModel;

namespace SelmeDex
{
    /// <summary>
    /// This class manages a reference to the current active Player / Session / Shot
    /// </summary>
    public class ActiveDataTargetManager<TSessionModel, TShotModel> : INotifyPropertyChanged 
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()
    {
        /// <summary>
        /// Handlers receive ActiveSession and ActiveShot as they are after the change. ActivePlayer
        /// in the args is filled only when the player setter raised the event.
        /// </summary>
        public delegate void OnActiveChanged(OnActiveChangedArgs<TSessionModel, TShotModel> args);
        public event OnActiveChanged OnActive;


        protected TSessionModel _activeSession;
        protected TShotModel _activeShot;
        protected FsxLivePlayer<TSessionModel, TShotModel> _activePlayer;

        public ActiveDataTargetManager()
        {}

        public virtual TSessionModel ActiveSession
        {
            get
            {
                return _activeSession;
            }

            set
            {
                if (_activeSession != value)
                {
                    _activeSession = value;
                    // Choosing a session selects its most recent shot. For example, a session with
                    // 3 shots makes the third one active, and an empty or null session clears the
                    // shot. ActivePlayer is left as it was.
                    if (_activeSession != null && _activeSession.Shots.Count > 0)
                        _activeShot = ActiveSession.Shots.Last<TShotModel>();
                    else
                        _activeShot = null;
                    OnActiveChangedArgs<TSessionModel, TShotModel> newArgs = new OnActiveChangedArgs<TSessionModel, TShotModel>(_activeSession, _activeShot, typeof(TSessionModel));
                    OnActive?.Invoke(newArgs);
                    OnPropertyChanged("ActiveSession");
                }
            }
        }

        public virtual TShotModel ActiveShot
        {
            get
            {
                return _activeShot;
            }

            set
            {
                if (_activeShot != value)
                {
                    _activeShot = value;
                    if (value != null)
                    {
                        // Picking a shot from a different session, compared by Id, moves the
                        // active session to that shot's session. Setting the shot to null keeps
                        // the current session.
                        if (_activeSession == null || _activeSession.Id != value.session.Id)
                            _activeSession = value.session;
                    }
                    OnActiveChangedArgs<TSessionModel, TShotModel> newArgs = new OnActiveChangedArgs<TSessionModel, TShotModel>(_activeSession, _activeShot, typeof(TShotModel));
                    OnActive?.Invoke(newArgs);
                    OnPropertyChanged("ActiveShot");
                }
            }
        }
        
        public virtual FsxLivePlayer<TSessionModel, TShotModel> ActivePlayer
        {
            get
            {
                return _activePlayer;
            }

            set
            {
                if (_activePlayer != value)
                {
                    _activePlayer = value;
                    // A null player leaves the session and shot unchanged.
                    if (value != null)
                    {
                        // Selecting a player jumps to its last session and that session's last
                        // shot. For example, 2 sessions where the second has no shots gives the
                        // second session and a null shot.
                        if (_activePlayer.sessions.Count > 0)
                        {
                            _activeSession = _activePlayer.sessions.Last<TSessionModel>();            // get last session        
                            if (_activeSession.Shots.Count > 0)
                                _activeShot = _activeSession.Shots.Last<TShotModel>();
                            else
                                _activeShot = null;
                        }
                        else
                        {
                            _activeSession = null;
                            _activeShot = null;
                        }
                    }
                    // This is the only event whose args carry the player.
                    OnActiveChangedArgs<TSessionModel, TShotModel> newArgs = new OnActiveChangedArgs<TSessionModel, TShotModel>(_activePlayer, _activeSession, _activeShot, typeof(FsxLivePlayer<TSessionModel, TShotModel>));
                    OnActive?.Invoke(newArgs);
                    OnPropertyChanged("ActivePlayer");
                }

            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The event is read into a local once, so a handler removed on another thread between
            // the check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
