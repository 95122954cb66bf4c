// The vertical recycling scroll view of the Mosframe folder that DeviceList extends; it shows totalItemCount rows with only as many row objects as fit in the viewport, and asks the subclass to create and bind them (DeviceList, Adapter).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Mosframe
{
    /// <summary>
    /// Rows are copies of itemPrototype laid out top to bottom inside the scroll rect's content.
    /// When the view scrolls or the count changes, the row objects are moved to the indices now in
    /// sight and bound again through OnBindItem; a row component implementing
    /// IDynamicScrollViewItem is told its new index as well.
    /// </summary>
    public class DynamicVScrollView : UIBehaviour
    {
        [SerializeField] protected ScrollRect scrollRect;
        [SerializeField] protected RectTransform viewport;
        [SerializeField] public RectTransform itemPrototype;

        private readonly List<GameObject> _rows = new List<GameObject>();
        private readonly Dictionary<GameObject, RecycleViewHolder> _holders = new Dictionary<GameObject, RecycleViewHolder>();
        private int _totalItemCount;
        private bool _isStarted;

        public int totalItemCount
        {
            get => _totalItemCount;
            set
            {
                _totalItemCount = Mathf.Max(0, value);
                Refresh();
            }
        }

        protected override void Start()
        {
            base.Start();
            _isStarted = true;

            if (itemPrototype != null)
            {
                itemPrototype.gameObject.SetActive(false);
            }

            if (scrollRect != null)
            {
                scrollRect.onValueChanged.AddListener(OnScrolled);
            }

            Refresh();
        }

        protected override void OnDestroy()
        {
            if (scrollRect != null)
            {
                scrollRect.onValueChanged.RemoveListener(OnScrolled);
            }

            base.OnDestroy();
        }

        internal virtual RecycleViewHolder OnCreateViewHolder(GameObject obj)
        {
            return null;
        }

        public virtual void OnBindItem(int index, RecycleViewHolder itemObj)
        {
        }

        private void OnScrolled(Vector2 position)
        {
            Refresh();
        }

        /// <summary>
        /// Lays out the rows for the current scroll position; nothing happens before Start or
        /// without a prototype and a scroll rect.
        /// </summary>
        public void Refresh()
        {
            if (!_isStarted || itemPrototype == null || scrollRect == null || scrollRect.content == null)
            {
                return;
            }

            var content = scrollRect.content;
            var itemHeight = Mathf.Max(1f, itemPrototype.rect.height);
            var viewHeight = viewport != null ? viewport.rect.height : ((RectTransform)scrollRect.transform).rect.height;

            content.sizeDelta = new Vector2(content.sizeDelta.x, itemHeight * _totalItemCount);

            // One extra row covers a row that is only partly in sight at each edge.
            var visibleCount = Mathf.Min(_totalItemCount, Mathf.CeilToInt(viewHeight / itemHeight) + 1);
            var firstIndex = Mathf.Clamp(Mathf.FloorToInt(content.anchoredPosition.y / itemHeight), 0,
                Mathf.Max(0, _totalItemCount - visibleCount));

            while (_rows.Count < visibleCount)
            {
                var row = Instantiate(itemPrototype.gameObject, content);
                _rows.Add(row);
                _holders[row] = OnCreateViewHolder(row);
            }

            for (var i = 0; i < _rows.Count; i++)
            {
                var row = _rows[i];
                var index = firstIndex + i;
                var isShown = i < visibleCount && index < _totalItemCount;
                row.SetActive(isShown);
                if (!isShown)
                {
                    continue;
                }

                var rowTransform = row.GetComponent<RectTransform>();
                rowTransform.anchoredPosition = new Vector2(rowTransform.anchoredPosition.x, -index * itemHeight);

                OnBindItem(index, _holders[row]);
                row.GetComponent<IDynamicScrollViewItem>()?.onUpdateItem(index);
            }
        }
    }
}
