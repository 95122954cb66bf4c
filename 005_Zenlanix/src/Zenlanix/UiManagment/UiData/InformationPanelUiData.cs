using System;

namespace Zenlanix.UiManagment.UiData
{
    /// <summary>
    /// Информация информационного окна о распознавании или об НИ
    /// </summary>
    public class InformationPanelUiData : IUiData
    {
        /// <summary>
        /// Фон изображения в панели
        /// </summary>
        public enum BGType
        {
            /// <summary>
            /// Бурунки
            /// </summary>
            Waves,
            /// <summary>
            /// Сетка
            /// </summary>
            Grid,
            /// <summary>
            /// Пустое
            /// </summary>
            Empty
        }
        
        /// <summary>
        /// Заголовок окна
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Описание во всплывающем окне
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Id изображения в панели
        /// </summary>
        public BGType BackgroundType { get; set; }

        /// <summary>
        /// Callback, который вызывается по закрытии панели информации
        /// </summary>
        public Action Callback { get; set; }
    }
}
