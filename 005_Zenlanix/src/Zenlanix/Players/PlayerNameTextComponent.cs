/*
 * Keeps a name label in step with the active player of the DataSystemFacade, which Zenject
 * injects. While enabled, it listens both to the facade's active-change callback and to
 * OnUpdatePlayerNameEvent, and both paths end in UpdatePlayerName, which writes through the
 * TextSwapComponent. Errors from the facade subscription are logged, not thrown, so the event
 * hookup still happens.
 */
using System;
using SelmeDex;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using TMPro;
using UnityEngine;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Players
{
    [RequireComponent(typeof(TMP_Text))]
    public class PlayerNameTextComponent : MonoBehaviour
    {
        [SerializeField]
        private bool addLineBreak;
        
        /// <summary>
        /// The last player read by UpdatePlayerName. It is compared by reference to skip refreshes
        /// when the player has not changed.
        /// </summary>
        private FsxLivePlayer<PerformanceSession, PerformanceShot> _lastActivePlayer;

        [SerializeField]
        private TextSwapComponent _textSwapComponent;
        
        private const string SessionTitle = "HISTORICAL SESSION";

        private DataSystem.DataSystemFacade _dataSystemFacade;

        /// <summary>
        /// Zenject calls this on injection. If injection has not happened by OnEnable, the
        /// subscribe call fails and the error is only logged.
        /// </summary>
        [Inject]
        private void Constructor(DataSystem.DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }
        
        private void Awake()
        {
            new UnityEngine.Object[] {_textSwapComponent}.HandleNullChecks();
        }

        private void OnEnable()
        {
            try
            {
                _dataSystemFacade.SubscribeToActiveChanges(OnActiveArgsChanged);
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
            EventManager.Instance.GetEvent<OnUpdatePlayerNameEvent>().simpleEvent += UpdatePlayerName;
        }

        private void OnDisable()
        {
            try
            {
                _dataSystemFacade.UnsubscribeToActiveChanges(OnActiveArgsChanged);
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
            EventManager.Instance.GetEvent<OnUpdatePlayerNameEvent>().simpleEvent -= UpdatePlayerName;
       
        }

        private void OnActiveArgsChanged(PerformanceAppActiveArgs args)
        {
            // The update is queued onto Unity's main thread, where Unity objects may be changed.
            // If no dispatcher exists, the change is ignored.
            if (UnityMainThreadDispatcher.Exists())
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    try
                    {
                        // The same player instance means the label is already right, so nothing is
                        // rewritten.
                        if (!ReferenceEquals(args.ActivePlayer, _lastActivePlayer))
                        {
                            UpdatePlayerName();    
                        }

                    }
                    catch (Exception e)
                    {
                        Logger.LogError(e);
                    }
                });
            }
        }
        
        public void UpdateName()
        {
            UpdatePlayerName();
        }
        
        private void UpdatePlayerName()
        {
            // This is stored before the null check, so a player with no Info still counts as seen
            // and later changes for that same instance are skipped.
            _lastActivePlayer = _dataSystemFacade.GetActivePlayer();
            
            if (_lastActivePlayer?.Info == null)
            {
                return;
            }
    
            try
            {
                if (_textSwapComponent != null)
                {
                    //Check if the player is not "Browse Session"
                    if (ServiceLocator.Instance.AppWorkflowManager.CheckStateLoadingType())
                    {
                        _textSwapComponent.SetDefaultText("");
                        // addLineBreak puts the first and last names on separate lines instead of
                        // joining them with a space.
                        if (addLineBreak)
                        {
                            _textSwapComponent.SetDefaultText($"{_lastActivePlayer.Info.FirstName}\n{_lastActivePlayer.Info.LastName}");
                        }
                        else
                        {
                            _textSwapComponent.SetDefaultText($"{_lastActivePlayer.Info.FirstName} {_lastActivePlayer.Info.LastName}");    
                        }
                       

                    }
                    else
                    {
                        // Otherwise the label shows the fixed SessionTitle text instead of a name.
                        _textSwapComponent.SetDefaultText(SessionTitle);
                    }
                    
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }
    }
}
