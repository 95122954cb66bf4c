/*
 * Subscriber forwards every CollectionChanged event of an observable collection to the action
 * given at construction and keeps the group it belongs to; EventSubscription only holds a data
 * object and two actions.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Zenlanix;
using UnityEngine;
using Zenlanix.ShotTree;

public class Subscriber<Group, Child> : ISubscriber
{
    public Group Session;
    private System.Action<object, NotifyCollectionChangedEventArgs> action;
    private ObservableCollection<Child> _shots;
    internal Subscriber(Group session, System.Action<object, NotifyCollectionChangedEventArgs> action)
    {
        Session = session;
        this.action = action;
    }

    public void Shots_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        action.Invoke(sender, e);
    }

    internal void Subscribe(ObservableCollection<Child> shots)
    {
        _shots = shots;
        _shots.CollectionChanged += Shots_CollectionChanged;
    }

    /// <summary>
    /// Needs an earlier Subscribe, since _shots is set only there; it detaches from that stored
    /// collection.
    /// </summary>
    public void Unsubscribe()
    {
        _shots.CollectionChanged -= Shots_CollectionChanged;
    }
}


public class EventSubscription : ISubscriber
{
    public System.ComponentModel.INotifyPropertyChanged Data;
    public System.Action subscription;
    public System.Action callback;

    public void Unsubscribe()
    {
    }
}
