/*
 * Supplies the data and per-row binding for DeviceList and keeps one row selected across recycled
 * rows. Adapter stores its list and pushes GetItemCount into the list's totalItemCount.
 * DeviceListAdapter holds DeviceItem rows in Data and remembers the chosen row by index in
 * _selectedId, so the selection follows the index rather than the reused view holder. Each bind
 * rewires the row's toggle, so a click updates the selection and raises the list's OnListClicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class Adapter
{
    public DeviceList listView;
    public abstract int GetItemCount();
    public abstract void OnBindItem(int index, RecycleViewHolder viewHolder);
    public abstract RecycleViewHolder OnCreateViewHolder1(GameObject obj);

    internal void SetList(DeviceList deviceList)
    {
        listView = deviceList;
    }

    /// <summary>
    /// SetList must run first, since listView is dereferenced here; call this after Data changes so
    /// the list's count matches.
    /// </summary>
    public void NotifyItemsChanged()
    {
        listView.totalItemCount = GetItemCount();
    }
}

public class DeviceListAdapter : RecycleViewAdapter<DeviceListAdapter.DeviceItemViewHolder>
{
    public Toggle selectedToggle;
    public DeviceListItemComponent selectedRow;
    private Sprite bTLEImage;
    private Sprite wifiImage;
    private Sprite ethernetImage;

    public DeviceListAdapter(Sprite bTLEImage, Sprite wifiImage, Sprite ethernetImage)
    {
        this.bTLEImage = bTLEImage;
        this.wifiImage = wifiImage;
        this.ethernetImage = ethernetImage;
    }

    public List<DeviceItem> Data= new List<DeviceItem>();
    /// <summary>
    /// -1 means no row is selected; otherwise it is an index into Data.
    /// </summary>
    private int _selectedId = -1;

    public override int GetItemCount()
    {
        return Data.Count;
    }

    protected override void OnBindItem(int index, DeviceItemViewHolder viewHolder)
    {
        viewHolder.ItemComponent.Bind(Data[index]);
        // A recycled row still carries the listener from its previous index, so it is cleared
        // before SetIsOnWithoutNotify restores the state without firing any handler.
        viewHolder.ItemComponent.Toggle.onValueChanged.RemoveAllListeners();
        viewHolder.ItemComponent.Toggle.SetIsOnWithoutNotify(index == _selectedId);
        if (index == _selectedId)
        {
            selectedToggle = viewHolder.ItemComponent.Toggle;
            selectedRow = viewHolder.ItemComponent;
        }
        viewHolder.ItemComponent.Toggle.onValueChanged.AddListener((value) =>
        {
            // Clicking the row that is already selected cannot turn it off: its toggle is forced
            // back on.
            if (index == _selectedId)
            {
                if (value)
                {
                    listView.OnListClicked.Invoke(index);
                }
                selectedToggle.isOn = true;
                return;
            }
            
            // Example: with row 2 selected, clicking row 5 sets _selectedId to 5, turns row 2's
            // tracked toggle off, and only then makes row 5's toggle the tracked one, which is why
            // selectedToggle is reassigned last.
            bool toggleOff = (selectedRow != null && (_selectedId != index));
            if (value)
            {
                _selectedId = index;
                selectedRow = viewHolder.ItemComponent;
                if (toggleOff)
                {
                    selectedToggle.isOn = false;
                }
                selectedToggle = viewHolder.ItemComponent.Toggle;
            }
            listView.OnListClicked.Invoke(index);
        });
    }

    protected override DeviceItemViewHolder OnCreateViewHolder(GameObject obj)
    {
        return new DeviceItemViewHolder(obj);
    }
    public class DeviceItemViewHolder : RecycleViewHolder
    {
        public DeviceListItemComponent ItemComponent;
        public DeviceItemViewHolder(GameObject gameObject) : base(gameObject)
        {
            this.ItemComponent = gameObject.GetComponent<DeviceListItemComponent>();
        }
    }
}

/// <summary>
/// One row's data: Name, Serial and Type fill the list row, while DeviceType, ConnectionType,
/// DeviceInfo and HmtConnected drive the grid tile.
/// </summary>
public class DeviceItem
{
    public string Name;
    public string Serial;
    public string Type;
    public Zenlanix.SDK.SDKDataModel.DeviceType DeviceType;
    public Zenlanix.SDK.SDKDataModel.PRIBEVIODeviceInfo DeviceInfo;
    public PRIBEVIO.ConnectionType ConnectionType;
    internal bool HmtConnected;
}
