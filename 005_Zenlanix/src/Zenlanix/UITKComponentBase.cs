/*
 * Base for UI Toolkit components that wrap one container element. The constructor stores the
 * container and binds query results onto the instance. Dispose removes the container from its
 * hierarchy and disposes bec. SetupSwipe turns pointer events on an element into left or right
 * swipe events on OnSwipeDirectionObservable.
 */
using System;
using System.Linq;
using QuickEye.UIToolkit;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.UIElements;
using UniRx;

namespace Zenlanix
{
	public class UITKComponentBase : IDisposable
	{
		#region Swiping

		private readonly Subject<SwipeDirection> _onSwipeDirectionSubject = new Subject<SwipeDirection>();
		protected bool _isSwiping = false;
		protected float _swipeThreshold = 10f;

		#endregion

		public VisualElement Container { get; protected set; }
		protected UniRx.CompositeDisposable bec = new UniRx.CompositeDisposable();
		public UniRx.CompositeDisposable Disposables
		{
			get { return bec; }
		}

		/// <summary>
		/// Observable for swipe direction.
		/// </summary>
		public IObservable<SwipeDirection> OnSwipeDirectionObservable => _onSwipeDirectionSubject.AsObservable();

		public UITKComponentBase(VisualElement container)
		{
			Container = container;

			// Binds matching elements from the container onto the fields of this instance,
			// including those declared in derived classes.
			container.AssignQueryResults(this);
		}

		public virtual void Dispose()
		{
			Container?.RemoveFromHierarchy();
			bec.Dispose();
		}

		public virtual VisualElement CreateElement(string pathToDoc, VisualElement parent = null)
		{
			var visualAsset = Resources.Load<VisualTreeAsset>(pathToDoc);

			// Only the first child of the cloned tree is returned and optionally attached to
			// parent; First throws if the asset has no top-level element.
			var result = visualAsset.CloneTree().contentContainer;
			var firstElement = result.Children().First();

			parent?.Add(firstElement);

			return firstElement;
		}

		/// <param name="element">
		/// Component/element used for implementing swipe logic.
		/// </param>
		protected void SetupSwipe(VisualElement element)
		{
			element.OnPointerDownAsObservable().Subscribe(evt =>
			{
				_isSwiping = true;
			});

			// Pointer up or the mouse leaving the element ends the swipe, so later moves are
			// ignored until the next pointer down.
			element.OnPointerUpAsObservable().Subscribe(evt =>
			{
				_isSwiping = false;
			});

			element.OnMouseOutAsObservable().Subscribe(evt =>
			{
				_isSwiping = false;
			});

			element.OnPointerMoveAsObservable().Subscribe(evt =>
			{
				if (!_isSwiping)
				{
					return;
				}

				var delta = evt.deltaPosition.x;

				// Every move event whose horizontal delta reaches the threshold emits one event,
				// so one long drag can emit several. With the default 10, a delta of -12 emits
				// Left, 15 emits Right, and 6 emits nothing.
				if (Mathf.Abs(delta) >= _swipeThreshold)
				{
					if (delta < 0)
					{
						_onSwipeDirectionSubject.OnNext(SwipeDirection.Left);
					}

					else
					{
						_onSwipeDirectionSubject.OnNext(SwipeDirection.Right);
					}
				}
			});
		}
	}
}
