/*
 * Serves as a recycling vertical scroll list that hands row creation and binding to a pluggable
 * Adapter. SetAdapter links the adapter back to this list and copies its item count into
 * totalItemCount. The base view then calls OnCreateViewHolder and OnBindItem, which forward to the
 * adapter, or return null and do nothing while none is set.
 */
using Mosframe;
using UnityEngine;
using UnityEngine.UI;

public class DeviceList : DynamicVScrollView
{
    [SerializeField] private OnListItemClickedEvent OnListItemClicked;
    [SerializeField] private OnListAcceptClickedEvent OnListAcceptClicked;
    [SerializeField] private OnListCancelClickedEvent OnListCancelClicked;
    [SerializeField] private OnItemEditClickedEvent OnItemEditClicked;
    [SerializeField] public OnListToggleEvent OnListToggled;
    [SerializeField] public OnListClickedEvent OnListClicked;
    public Toggle selectedToggle;
    public Adapter adapter;
    [SerializeField] public Transform list;

    protected override void Start()
    {
        base.Start();
    }

    public void SetAdapter(Adapter adapter)
    {
        this.adapter = adapter;
        adapter?.SetList(this);
        adapter?.NotifyItemsChanged();
    }

    internal override RecycleViewHolder OnCreateViewHolder(GameObject obj)
    {
        return adapter?.OnCreateViewHolder1(obj);
    }

    public override void OnBindItem(int index, RecycleViewHolder itemObj)
    {
        adapter?.OnBindItem(index, itemObj);
    }
}
