namespace Zenlanix.CameraManagment.Locator
{
    using System;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;

    /// <summary>
    /// Keeps one BehaviorSubject per id, so registration and lookup can happen in either order.
    /// Entries are never removed.
    /// </summary>
    public class CameraLocationCoordinator
    {
        private Dictionary<string, BehaviorSubject<Camera>> _cameraList = new();

        /// <summary>
        /// Provides a camera compoment based on the camera id. Once the camera is found it receives the camera.
        /// If the camera is not found it will return null once and have the observable waiting for when the camera is created.
        /// </summary>
        public IObservable<Camera> GetCamera(string id)
        {
            // Every caller for the same id shares one subject and sees the latest value it holds.
            if (_cameraList.ContainsKey(id))
            {
                return _cameraList[id].AsObservable();
            }

            // Creates a placeholder that emits null first; a later AddCamera with this id pushes
            // the real camera into it.
            var subject = new BehaviorSubject<Camera>(null);
            _cameraList.Add(id, subject);

            return subject.AsObservable();
        }

        /// <summary>
        /// Adds a camera to the camera list that can be called upon with a camera id
        /// </summary>
        public void AddCamera(string id, Camera camera)
        {
            // Restores the dictionary if it has been set to null. GetCamera and RemoveCamera have
            // no such check.
            if (_cameraList == null)
            {
                _cameraList = new Dictionary<string, BehaviorSubject<Camera>>();
            }

            // Reuses an existing subject so subscribers that arrived before the camera, or after a
            // RemoveCamera, get the new instance.
            if (_cameraList.ContainsKey(id))
            {
                _cameraList[id].OnNext(camera);
                return;
            }

            _cameraList.Add(id, new BehaviorSubject<Camera>(camera));
        }

        public void RemoveCamera(string id)
        {
            // Let subscribers know we are being destroyed
            if (_cameraList.ContainsKey(id))
            {
                // RemoveCamera does nothing for an id that was never requested or added.
                _cameraList[id].OnNext(null);
            }
        }
    }
}
