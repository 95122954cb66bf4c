/*
 * Player record stored by sqlite-net and also bound to the UI through INotifyPropertyChanged. Its
 * sessions form a one-to-many child collection that SQLiteNetExtensions cascades through on
 * recursive insert, read and delete. Info and Licenses are serialized as text into the InfoBlobbed
 * and LicensesBlobbed columns. Only playerName and Licenses raise change notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Linq;

namespace SelmeDex
{
    [Preserve]
    public class FsxLivePlayer<TSessionModel, TShotModel> : INotifyPropertyChanged
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()
    {
        [Preserve]
        public bool RightHanded { get; set; } = true;
        [Preserve]
        public bool RememberMe { get; set; } = true;

        private string _playerName { get; set; }
        /// <summary>
        /// Setting the name always raises PropertyChanged, even when the value is unchanged.
        /// </summary>
        public string playerName
        {
            get
            {
                return _playerName;
            }
            set
            {
                _playerName = value; 
                OnPropertyChanged("playerName"); 
            }
        }

        [Preserve]
        public byte[] Password { get; set; }

        [Preserve]
        public bool IsOnlineAccount { get; set; }
         
        [Preserve]
        public string authToken { get; set; }

        [Preserve]
        public string FSXLiveUsername { get; set; }

        /// <summary>
        /// Not stored: the app fills it from GetAllPlayersSessionCountAsync for lists that load
        /// players without their sessions.
        /// </summary>
        [Ignore]
        public int SessionsCount { get; set; }

        [PrimaryKey, AutoIncrement, Preserve]
        public int ID { get; set; }

        /// <summary>
        /// Starts as an empty collection, so a player loaded without relationships still has a
        /// non-null, empty list.
        /// </summary>
        [OneToMany(CascadeOperations = SQLiteNetExtensions.Attributes.CascadeOperation.All), Preserve]
        public ObservableCollection<TSessionModel> sessions { get; set; } = new ObservableCollection<TSessionModel>();


        /// <summary>
        /// Stored as text in InfoBlobbed, which must remain a property alongside it.
        /// </summary>
        [TextBlob(nameof(InfoBlobbed)), Preserve]
        public GetInfoResponse Info { get; set; }

        [Preserve]
        public string InfoBlobbed { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) 
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        List<string> _licenses { get; set; } = new List<string>();
        /// <summary>
        /// Assigning a new list raises a notification; adding items to the existing list does not.
        /// </summary>
        [TextBlob(nameof(LicensesBlobbed))]
        public List<string> Licenses
        {
            get
            {
                return _licenses;
            }
            set
            {
                _licenses = value;
                OnPropertyChanged("Licenses");
            }
        }

        [Preserve]
        public string LicensesBlobbed { get; set; }
    }
}
