/*
 * Shows the active player's name in a text field. It listens for active-args changes through the
 * facade while enabled, and Start asks the facade for the current args. Each callback is queued
 * onto Unity's main thread by the dispatcher before the text is set.
 */
using DataSystem;
using Zenlanix.Tools;
using SelmeDex;
using SelmeDex.Models;
using TMPro;
using UnityEngine;

public class PlayerPanelComponent : MonoBehaviour
{
    [SerializeField] 
    private TMP_Text playerNameText;
    
    private DataSystemFacade _dataSystemFacade;
    
    [Zenject.Inject]
    private void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }
    
    private void OnEnable() => _dataSystemFacade.SubscribeToActiveChanges(HandleOnActiveArgsChanged);
    private void OnDisable() => _dataSystemFacade.UnsubscribeToActiveChanges(HandleOnActiveArgsChanged);

    private void Start()
    {
        _dataSystemFacade.CallActiveArgs();
    }

    private void HandleOnActiveArgsChanged(PerformanceAppActiveArgs args)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            FsxLivePlayer<PerformanceSession, PerformanceShot> player = args.ActivePlayer;
            
            SetText(player);
        });
    }

    /// <summary>
    /// Shows the first and last name from Info when present, otherwise playerName, and "(no name)"
    /// when there is no player.
    /// </summary>
    private void SetText(FsxLivePlayer<PerformanceSession, PerformanceShot> player)
    {
        if(player != null)
        {
            if (player.Info != null)
            {
                playerNameText.SetText($"{player.Info.FirstName} {player.Info.LastName}");
            }
            else
            {
                // A null playerName shows as empty text.
                playerNameText.SetText($"{player.playerName ?? ""}");
            }
        }
        else
        {
            playerNameText.SetText("(no name)");
        }
    }
}
