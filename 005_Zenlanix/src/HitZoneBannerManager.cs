/*
 * Sets the hit zone banner's text, symbol, background and ready icon from the ball count and the
 * in-zone flag, and toggles the place-here hint on the current hit zone diagram. SetStateFromZone
 * maps its inputs to one state, and EnterState applies that state only when it differs from the
 * current one. currentHitZoneComponent must be assigned before any state change, because
 * EnterState calls into it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.Sprites;

public class HitZoneBannerManager : MonoBehaviour
{
   
    [SerializeField]
    Sprite UIConfirmed;
    [SerializeField]
    Sprite UIWarning;
    [SerializeField]
    Sprite UIDanger;

    [SerializeField]
    Image BackGround;
    [SerializeField]
    Sprite BgReady;
    [SerializeField]
    Sprite BgNotReady;

    [SerializeField]
    TMP_Text mainText;
    [SerializeField]
    Image symbol;
    [SerializeField]
    GameObject readySymbol;


    HitZoneComponent chzs;
    public HitZoneComponent currentHitZoneComponent { get {
            return chzs;
    } set { 
            chzs = value;
    } }

    private enum HZBannerState
    {
        uninitialized,
        oneBall,    
        tooManyBalls,
        noBalls,
        misplacedBall
    }
    /// <summary>
    /// Starts as uninitialized, a value SetStateFromZone never produces, so the first call always
    /// applies.
    /// </summary>
    HZBannerState currentState = HZBannerState.uninitialized;

    /// <summary>
    /// Zero balls takes priority over the zone flag. For example, (true, 1) gives oneBall, (false,
    /// 1) gives misplacedBall, and (true, 3) or (false, 3) gives tooManyBalls.
    /// </summary>
    public void SetStateFromZone(bool inZone, int numBalls)
    {
        if(numBalls == 0)   EnterState(HZBannerState.noBalls);
        else if (inZone && numBalls == 1) EnterState(HZBannerState.oneBall);
        else if (inZone && numBalls != 1) EnterState(HZBannerState.tooManyBalls);
        else if (!inZone && numBalls == 1) EnterState(HZBannerState.misplacedBall);
        else if (!inZone && numBalls != 1) EnterState(HZBannerState.tooManyBalls);
    }

    private void EnterState(HZBannerState state)
    {
        if (state == currentState)
        {
            return; //already in that state
        }
        // Do logic for updating based on new state        
        UpdateReadyIcon(false);
        currentHitZoneComponent.WarningUIPlaceHere(false);
        switch (state)
        {
            case HZBannerState.oneBall:
                UpdateBannerText("Ready for Shot");
                UpdateSymbol(UIConfirmed);
                UpdateReadyIcon(true);
                UpdateBackground(BgReady);
                break;
            case HZBannerState.noBalls:
                UpdateBannerText("Move Ball into Hitting Zone");
                UpdateSymbol(UIDanger);
                currentHitZoneComponent.WarningUIPlaceHere(true);
                UpdateBackground(BgNotReady);
                break;
            case HZBannerState.tooManyBalls:
                UpdateBannerText("Move Ball into Hitting Zone");
                UpdateSymbol(UIWarning);
                UpdateBackground(BgNotReady);
                break;
            case HZBannerState.misplacedBall:
                UpdateBannerText("Move Ball into Hitting Zone");
                UpdateSymbol(UIWarning);
                UpdateBackground(BgNotReady);
                break;
            default:break;
        }
        currentState = state;
    }

    /// <summary>
    /// Each Update helper skips its change when its serialized reference is unassigned; banner
    /// strings go through LanguageProcessor.GetString as keys.
    /// </summary>
    private void UpdateBannerText(string txt)
    {
        if (mainText != null) { 
            mainText.text = LanguageProcessor.GetString(txt); 
        }
    }

    private void UpdateBackground(Sprite spr)
    {
        if (BackGround != null)
        {
            BackGround.sprite = spr;
        }
    }

    private void UpdateSymbol(Sprite spr)
    {
        if(symbol != null)
        {
            symbol.sprite = spr;
        }
    }

    /// <summary>
    /// Public so that a launch can clear the icon; the change is queued through the dispatcher and
    /// skipped when readySymbol is unset.
    /// </summary>
    public void UpdateReadyIcon(bool act)
    { Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() => {

        if (readySymbol != null)
        { 
            readySymbol.gameObject.SetActive(act); 
        } 
    }); }
}
