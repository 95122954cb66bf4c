/*
 * Places impact markers on a club face image. A millimetre position is converted to polygon units
 * and clamped onto the collider outline if it falls outside. The result is then scaled to the
 * rect's current width and optionally fed to the heatmap as a hit. Initialize lazily caches the
 * collider and rect, so public methods work even if called before Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace MiveZa.UI.Reports.ClubScreen
{
	[RequireComponent(typeof(PolygonCollider2D))]
	public class ClubFace : MonoBehaviour
	{
		private PolygonCollider2D m_MyPolygonCollider;

		private RectTransform m_MyRectTransform;

		public float m_RealLifeWidthOfClubFaceInMM = 100f;

		/// <summary>
		/// Polygon units per millimetre are this width divided by the real width; with both at 100,
		/// one unit is one millimetre.
		/// </summary>
		public float m_WidthOfRectWhenPolygonWasDefined = 100f;

		[SerializeField]
		private Transform heatmapTextureTransform;

		private bool m_bInit;

		private const float PositionDelay = 0.1f;

		private const float PositionLastDelay = 0.01f;

		private HeatmapController _heatmapController;

		[Inject]
		private void Constructor(HeatmapController heatmapController)
		{
			_heatmapController = heatmapController;
		}

		private void Awake()
		{
			Initialize();
		}

		public bool IsPointInsideClubFace(Vector2 xPoint, out Vector2 xClosest)
		{
			// May be called before Awake, so the components are fetched here too.
			Initialize();
			xClosest = xPoint;
			// Without a RectTransform the point counts as inside and is returned unchanged.
			if (null == m_MyRectTransform)
			{
				return true;
			}
			Vector2[] points = m_MyPolygonCollider.points;
			bool isInside = Vector2DUtils.IsPointInsideClosedPolyline(xPoint, points);
			if (!isInside)
			{
				xClosest = Vector2DUtils.GetClosestPointOnClosedPolyline(xPoint, points);
			}
			return isInside;
		}

		public void PositionImpactPoint(Image xMarker, float fHorizMM, float fVertMM, bool isUsedForHeatmap)
		{
			Initialize();
			// Coroutines need an active, enabled object, so otherwise the marker is not moved.
			if (!(null == m_MyRectTransform) && isActiveAndEnabled)
			{
				StartCoroutine(PositionImpactPointCoroutine(xMarker, fHorizMM, fVertMM, isUsedForHeatmap));
			}
		}

		public float GetScaleDifference()
		{
			// Ratio of current width to design width. For example, a rect 200 wide over a design
			// width of 100 gives 2, so 10 polygon units map to 20 local units.
			return m_MyRectTransform.rect.width / m_WidthOfRectWhenPolygonWasDefined;
		}

		private void Initialize()
		{
			if (!m_bInit)
			{
				m_MyPolygonCollider = GetComponent<PolygonCollider2D>();
				m_MyRectTransform = GetComponent<RectTransform>();
				m_bInit = true;
			}
		}

		private IEnumerator PositionImpactPointCoroutine(Image xMarker, float fHorizMM, float fVertMM, bool isUsedForHeatmap)
		{
			// Example: design width 100 and real width 120 mm turn 12 mm into 10 units.
			Vector2 xRealWorldPos = new Vector2(fHorizMM, fVertMM) * (m_WidthOfRectWhenPolygonWasDefined / m_RealLifeWidthOfClubFaceInMM);
			yield return new WaitForSeconds(PositionDelay);
			Vector2 xPoint = xRealWorldPos;
			if (!IsPointInsideClubFace(xPoint, out var xClosest))
			{
				xPoint = xClosest;
			}
			float scaleDifference = GetScaleDifference();
			// Scaling uses the rect width read after the delay, not at call time.
			xMarker.rectTransform.localPosition = scaleDifference * xPoint;
			if (isUsedForHeatmap)
			{
				// Maps the centred marker position to a 0..4 range across the parent: with width
				// 200, x = 50 gives (100 + 50) * 4 / 200 = 3, and the centre gives 2.
				float heatmapX = (xMarker.transform.parent.GetComponent<RectTransform>().sizeDelta.x * 0.5f + xMarker.rectTransform.localPosition.x) * 4f / xMarker.transform.parent.GetComponent<RectTransform>().sizeDelta.x;
				float heatmapY = (xMarker.transform.parent.GetComponent<RectTransform>().sizeDelta.y * 0.5f + xMarker.rectTransform.localPosition.y) * 4f / xMarker.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
				Vector2 pointSimple = new Vector2(heatmapX, heatmapY);
				Vector2 offset = _heatmapController.GetOffset();
				_heatmapController.AddHitPoint(pointSimple + offset);
			}
			yield return new WaitForSeconds(PositionLastDelay);
		}

		public Transform GetHeatmap()
		{
			return heatmapTextureTransform;
		}
	}
}
