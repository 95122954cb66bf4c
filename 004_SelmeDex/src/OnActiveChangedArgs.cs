/*
 * Carries a snapshot of the active player, session and shot to OnActive handlers, plus the type
 * whose setter raised the change. Any field a constructor leaves out stays null, so handlers must
 * check which fields are set.
 */
using System;

namespace SelmeDex
{
    public class OnActiveChangedArgs<TSessionModel, TShotModel> where TSessionModel : Session<TSessionModel, TShotModel>, new()
                                                                where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()
    {
        public TShotModel ActiveShot;
        public TSessionModel ActiveSession;
        public FsxLivePlayer<TSessionModel, TShotModel> ActivePlayer;
        public Type TriggeredBy;

        /// <summary>
        /// Copies all four fields from another args object.
        /// </summary>
        public OnActiveChangedArgs(OnActiveChangedArgs<TSessionModel, TShotModel> args)
        {
            ActiveShot = args.ActiveShot;
            ActiveSession = args.ActiveSession;
            ActivePlayer = args.ActivePlayer;
            TriggeredBy = args.TriggeredBy;
        }

        public OnActiveChangedArgs(TShotModel shot)
        {
            ActiveShot = shot;
        }
        public OnActiveChangedArgs(TSessionModel session)
        {
            ActiveSession = session;
        }
        /// <summary>
        /// TriggeredBy is the session or shot model type, depending on which setter raised the
        /// change.
        /// </summary>
        public OnActiveChangedArgs(TSessionModel session, TShotModel shot, Type triggeredBy)
        {
            ActiveSession = session;
            ActiveShot = shot;
            TriggeredBy = triggeredBy;
        }
        public OnActiveChangedArgs(FsxLivePlayer<TSessionModel, TShotModel> activePlayer, TSessionModel activeSession, TShotModel activeShot, Type triggeredBy)
        {
            ActivePlayer = activePlayer;
            ActiveSession = activeSession;
            ActiveShot = activeShot;
            TriggeredBy = triggeredBy;
        }
    }
}
