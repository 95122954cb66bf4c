/*
 * Keeps one BehaviorSubject per string id, so a consumer can subscribe to a layout drag component
 * before or after it is registered. GetLayout creates a subject holding null on first request.
 * AddLayout either pushes the component into an existing subject or creates one seeded with it.
 * RemoveLayout pushes null but keeps the subject, so existing subscribers stay attached and see
 * the next AddLayout for that id.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Components.Layout.Coordinators
{
    public class LayoutDragComponentCoordinator
    {
        private Dictionary<string, BehaviorSubject<LayoutDragComponent>> _layoutList = new Dictionary<string, BehaviorSubject<LayoutDragComponent>>();

        public IObservable<LayoutDragComponent> GetLayout(string id)
        {
            if (_layoutList.ContainsKey(id))
            {
                return _layoutList[id].AsObservable();
            }

            // Seeded with null, so a new subscriber gets null at once and then the component when
            // AddLayout is called with this id.
            BehaviorSubject<LayoutDragComponent> newBehaviourSubject = new BehaviorSubject<LayoutDragComponent>(null);
            _layoutList.Add(id, newBehaviourSubject);

            return newBehaviourSubject.AsObservable();
        }

        public void AddLayout(string id, LayoutDragComponent layoutDragComponent)
        {
            if (_layoutList == null)
            {
                _layoutList = new Dictionary<string, BehaviorSubject<LayoutDragComponent>>();
            }

            if (_layoutList.ContainsKey(id))
            {
                _layoutList[id].OnNext(layoutDragComponent);
                return;
            }

            _layoutList.Add(id, new BehaviorSubject<LayoutDragComponent>(layoutDragComponent));
        }

        public void RemoveLayout(string id)
        {
            if (_layoutList.ContainsKey(id))
            {
                _layoutList[id].OnNext(null);
            }
        }
    }
}
