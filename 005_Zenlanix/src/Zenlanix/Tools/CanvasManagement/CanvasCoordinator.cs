/*
 * Keeps one BehaviorSubject per canvas id, so a consumer gets the current canvas whether it asks
 * before or after registration. GetCanvas creates a subject holding null for an unknown id.
 * AddCanvas pushes the canvas into that subject, or creates one holding it. RemoveCanvas pushes
 * null but keeps the entry, so existing subscribers stay attached and receive the next AddCanvas.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Zenlanix.Tools.CanvasManagement
{
    public class CanvasCoordinator
    {
        Dictionary<string, BehaviorSubject<Canvas>> _canvasList = new Dictionary<string, BehaviorSubject<Canvas>>(); 
        
        public IObservable<Canvas> GetCanvas(string id)
        {
            if (_canvasList.ContainsKey(id))
            {
                return _canvasList[id].AsObservable();
            }

            var canvasSubject = new BehaviorSubject<Canvas>(default);
            _canvasList.Add(id,canvasSubject);
            return canvasSubject.AsObservable();
        }

        public void AddCanvas(string id, Canvas canvas)
        {
            if (_canvasList == null)
            {
                _canvasList = new Dictionary<string, BehaviorSubject<Canvas>>();
            }
            if (_canvasList.ContainsKey(id))
            {
                _canvasList[id].OnNext(canvas);
            }
            else
            {
                _canvasList.Add(id, new BehaviorSubject<Canvas>(canvas));
            }
        }

        public void RemoveCanvas(string id)
        {
            if (_canvasList.ContainsKey(id))
            {
                // Subscribers see null here and must treat it as no canvas.
                _canvasList[id]?.OnNext(null);
            }
        }
    }
}
