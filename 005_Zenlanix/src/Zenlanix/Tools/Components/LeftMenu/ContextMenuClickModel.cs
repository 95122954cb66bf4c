/*
 * Carries one context-menu request (screen position, the buttons to offer and a mobile flag) and a
 * channel that passes the picked choice on to subscribers.
 */
using System;
using Zenlanix.Tools.Components.LeftMenu;
using UniRx;
using UnityEngine;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public class ContextMenuClickModel
    {
        public Vector2 Position;
        /// <summary>
        /// The default offers these four buttons in this order; a caller can replace the array for
        /// each request.
        /// </summary>
        public ContextMenuButtons[] Buttons = new ContextMenuButtons[]
        {
            ContextMenuButtons.Club,
            ContextMenuButtons.Tags,
            ContextMenuButtons.Normalize,
            ContextMenuButtons.Delete
        };
        public bool IsMobileContext;


        Subject<ContextMenuChoices> _onChoiceMadeSubject
            = new Subject<ContextMenuChoices>();
        public IObservable<ContextMenuChoices> OnChoiceMadeObservable =>
            _onChoiceMadeSubject.AsObservable();
        /// <summary>
        /// A plain Subject keeps no value, so a choice made before anyone subscribes is lost.
        /// </summary>
        public void SetChoice(ContextMenuChoices choice)
        {
            _onChoiceMadeSubject.OnNext(choice);
        }
    }
}
