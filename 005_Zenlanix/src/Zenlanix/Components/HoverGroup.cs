/*
 * Tints a set of Image and TMP_Text elements toward a modified color and back as the pointer
 * enters and leaves, animating over modifyDuration through an AnimationCurve. Awake records each
 * element's start color, plus that color times colorModifierForElements as its end color. Update
 * lerps between the two while animating, and the pointer handlers only set the direction.
 * SetSelected freezes the group at its starting colors until it is cleared.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace Zenlanix.Components {
	public class HoverGroup : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] private UIBehaviour[] elementsToAddHoverTo;
		[SerializeField] private Color colorModifierForElements;
		[SerializeField] private AnimationCurve modifyCurve;
		[SerializeField] private float modifyDuration;
		[SerializeField] [Range(0f, 1f)] private float selectedHoverThreshold;
		[SerializeField] private bool startSelected;

		private Color[] startingColors;
		private Color[] endColors;
		private bool animating;
		private bool selected;
		private bool hoverIn = true;
		/// <summary>
		/// Runs between 0 and modifyDuration; pointer enter drives it toward 0 and pointer exit
		/// toward modifyDuration.
		/// </summary>
		private float t;

		public void SetSelected(bool value) {
			hoverIn = true;
			animating = !value;
			// With t at the full duration and hoverIn true, unselecting lets Update run one frame
			// that applies the resting tint and then stops.
			t = modifyDuration;
			selected = value;
			if(value) {
				for(var i = 0; i < elementsToAddHoverTo.Length; i++) {
					SetElementCOlor(elementsToAddHoverTo[i], startingColors[i]);
				}
			}
		}

		private void Awake() {
			startingColors = new Color[elementsToAddHoverTo.Length];
			endColors = new Color[elementsToAddHoverTo.Length];

			for(var i = 0; i < elementsToAddHoverTo.Length; i++) {
				startingColors[i] = GetElementColor(elementsToAddHoverTo[i]);
				endColors[i] = GetElementColor(elementsToAddHoverTo[i]) * colorModifierForElements;
			}

			SetSelected(startSelected);
		}

		private Color GetElementColor(UIBehaviour uiBehaviour) {
			if(uiBehaviour is Image image) {
				return image.color;
			}

			if(uiBehaviour is TMP_Text text) {
				return text.color;
			}

			// Only Image and TMP_Text are handled; any other element in the array makes Awake
			// throw here.
			throw new NotImplementedException("Trying to return color of unknown UIBehaviour. To fix, within this function implement case for type: " + uiBehaviour.GetType().Name);
		}

		private void SetElementCOlor(UIBehaviour uiBehaviour, Color color) {
			if(uiBehaviour is Image image) {
				image.color = color;
				return;
			}

			if(uiBehaviour is TMP_Text text) {
				text.color = color;
				return;
			}

			throw new NotImplementedException("Trying to set color of unknown UIBehaviour. To fix, within this function implement case for type: " + uiBehaviour.GetType().Name);
		}

		private void Update() {
			if(animating && !selected) {
				t += hoverIn ? Time.deltaTime : -Time.deltaTime;
				t = Mathf.Clamp(t, 0f, modifyDuration);
				for(var i = 0; i < elementsToAddHoverTo.Length; i++) {
					// Curve time spans 0 to 1 - selectedHoverThreshold. With threshold 0.2,
					// duration 0.5 and t 0.25, curveTime is 0.8 * 0.25 / 0.5 = 0.4. At rest (t =
					// duration) the colors sit at the curve value for 0.8.
					var curveTime = (1 - selectedHoverThreshold) * t / modifyDuration;
					SetElementCOlor(elementsToAddHoverTo[i], Color.Lerp(startingColors[i], endColors[i], modifyCurve.Evaluate(curveTime)));
				}

				// Exact comparison works because Clamp returns the bound itself once t passes it.
				if(hoverIn && t == modifyDuration) {
					animating = false;
				} else if(!hoverIn && t == 0f) {
					animating = false;
				}
			}
		}

		public void OnPointerEnter(PointerEventData eventData) {
			if(!animating) {
				animating = true;
			}
			hoverIn = false;
		}
		
		public void OnPointerExit(PointerEventData eventData) {
			if (!animating) {
				animating = true;
			}

			hoverIn = true;
		}
	}
}
