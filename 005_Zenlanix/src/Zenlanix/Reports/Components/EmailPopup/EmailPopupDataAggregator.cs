/*
 * Builds an ID-keyed list of players for the email popup. It blocks while players are fetched,
 * moves the active player's entry to the front, and hands callers a copy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zenlanix.Base;
using DataSystem;
using Zenject;
using LogColors = Zenlanix.Tools.LogColors;

namespace Zenlanix.Reports.Components.EmailPopup
{
   public class EmailPopupDataAggregator : DataAggregatorBase , 
      IEmailPopupControllerDataSource
   {
      private Dictionary<int, EmailDictionaryData> _emailDictionary = new Dictionary<int, EmailDictionaryData>();
      private DataSystemFacade _dataSystemFacade;

      [Inject]
      private void Constructor(DataSystemFacade dataSystemFacade)
      {
         _dataSystemFacade = dataSystemFacade;
      }

      /// <summary>
      /// Synchronous wrapper: the caller waits for the whole fetch.
      /// </summary>
      public Dictionary< int, EmailDictionaryData> UpdateEmails()
      {
         // Wait() blocks the calling thread; a failed fetch surfaces here as an
         // AggregateException.
         Task.Run(() => FetchPlayersEmailsAsync()).Wait();

         if (_dataSystemFacade.ActiveManager != null)
         {
            var player = _dataSystemFacade.ActiveManager.ActivePlayer;
            if (_emailDictionary.TryGetValue(player.ID, out var playerData))
            {
               _emailDictionary.Remove(player.ID);
               // Rebuilds the dictionary with the active player's entry inserted first. Keys and
               // values are unchanged, only their insertion order.
               _emailDictionary = _emailDictionary.Prepend(new KeyValuePair<int, EmailDictionaryData>(player.ID, playerData))
                  .ToDictionary(
                     kvp => kvp.Key,      // Keep the key
                     kvp => kvp.Value     // Keep the value
                  );
            }
         }
         
         // Returns a copy, so callers cannot change the aggregator's own dictionary.
         return new Dictionary<int, EmailDictionaryData>(_emailDictionary);
      }

      private async Task FetchPlayersEmailsAsync()
      {
         // Cleared before refilling, so the result holds only the latest fetch. A repeated player
         // ID in the fetched list makes Add throw.
         _emailDictionary.Clear();
         var players = await _dataSystemFacade.FetchFSXLivePlayersWithoutSessions();
         
         foreach (var player in players)
         {
            var data = new EmailDictionaryData
            {
               Id = player.ID,
               Name = player.playerName ?? player.Info.FirstName,
               Email = player.Info.Email
            };
            this.LogInc(("Data: " + data.ToString()).Pink().Bold(),LogColors.LAWN_GREEN);
            _emailDictionary.Add(player.ID, data);
         }
      }
   }

   /// <summary>
   /// Row data for one player's email entry.
   /// </summary>
   public struct EmailDictionaryData
   {
      public int Id;
      public string Name;
      public string Email;
      
      public override string ToString()
      {
         return $"{nameof(Id)}: {Id}, {nameof(Name)}: {Name}, {nameof(Email)}: {Email}";
      }
   }
}
