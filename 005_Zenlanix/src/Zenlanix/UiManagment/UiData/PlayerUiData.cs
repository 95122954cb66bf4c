/*
 * IUiData payload exposing an FsxLivePlayer and a success action as public fields.
 */
using System;
using SelmeDex;

namespace Zenlanix.UiManagment.UiData
{
    public class PlayerUiData: IUiData
    {
        public FsxLivePlayer<PerformanceSession, PerformanceShot> player;
        public Action successAction;
    }
}
