/*
 * Exposes the yes and no buttons of the session-send prompt as UniRx click streams; each property
 * read wraps the button's onClick in a new observable, and the subscriber is responsible for
 * disposing it.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.PageComponents
{
    public class SendSessionToFSXLivePageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private Button _yesButton;
        [SerializeField] private Button _noButton;

        public IObservable<Unit> OnYesSelectedObservable => _yesButton.OnClickAsObservable();
        public IObservable<Unit> OnNoSelectedObservable => _noButton.OnClickAsObservable();

     
        public GameObject GetPage()
        {
            return gameObject;
        }
    }
}
