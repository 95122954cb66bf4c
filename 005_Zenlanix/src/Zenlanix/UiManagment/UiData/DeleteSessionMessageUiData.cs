using DataSystem;

namespace Zenlanix.UiManagment.UiData
{
    /// <summary>
    /// Информация popup-сообщения, которое открывается при нажании на кнопку удаления сессии в карточке сессии
    /// </summary>
    public class DeleteSessionMessageUiData : IUiData
    {
        /// <summary>
        /// Удаляемая сессия
        /// </summary>
        public HistorySession Session { get; set; }

        /// <summary>
        /// UIManager
        /// </summary>
        public IUiManager UiManager { get; set; }

        /// <summary>
        /// Строка с датой создания сесии
        /// </summary>
        public string CreatedDateString { get; set; }

        /// <summary>
        /// Строка со списком клубов, используемых в сессии
        /// </summary>
        public string ClubStringList { get; set; }

        /// <summary>
        /// Строка с тэгом из сессии
        /// </summary>
        public string TagStringList { get; set; }
    }
}
