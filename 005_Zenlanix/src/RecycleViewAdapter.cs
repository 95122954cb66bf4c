/*
 * Bridges the untyped Adapter calls made by the list to a typed view holder: subclasses implement
 * the protected overloads for their holder type T, and the public overrides cast or pass through
 * to them. RecycleViewHolder keeps only the row's GameObject, and the UnityEvent subclasses are
 * serializable so they can be set in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class RecycleViewAdapter<T> : Adapter where T : RecycleViewHolder
{
    private DeviceList listView;

    protected abstract void OnBindItem(int index, T viewHolder);

    protected abstract T OnCreateViewHolder(GameObject obj);

    public override void OnBindItem(int index, RecycleViewHolder viewHolder)
    {
        // The cast throws if a holder of another type reaches this adapter.
        OnBindItem(index, (T)viewHolder);
    }

    public override RecycleViewHolder OnCreateViewHolder1(GameObject obj)
    {
        return OnCreateViewHolder(obj);
    }
}

public class RecycleViewHolder
{
    public GameObject GameObject;
    public RecycleViewHolder(GameObject gameObject)
    {
        GameObject = gameObject;
    }
}

[Serializable]
public class OnListItemClickedEvent : UnityEvent<int, GameObject> { }

[Serializable]
public class OnListAcceptClickedEvent : UnityEvent<int, GameObject> { }

[Serializable]
public class OnListCancelClickedEvent : UnityEvent<int, GameObject> { }

[Serializable]
public class OnListToggleEvent : UnityEvent<bool, int> { }

[Serializable]
public class OnListClickedEvent : UnityEvent<int> { }

[Serializable]
public class OnItemEditClickedEvent : UnityEvent<int, GameObject> { }
