/*
 * IUiData payload bundling one FsxLivePlayer with an IUiManager reference for the page that
 * receives it.
 */
using SelmeDex;

namespace Zenlanix.UiManagment.UiData
{
    public class DeletePlayerMessageUiData : IUiData
    {
        /// <summary>
        /// Удаляемый игрок
        /// </summary>
        public FsxLivePlayer<PerformanceSession, PerformanceShot> Player { get; set; }

        /// <summary>
        /// UIManager
        /// </summary>
        public IUiManager UiManager { get; set; }
    }
}
