// Stand-in for Unity UI Extensions' UILineRenderer (UnityEngine.UI.Extensions), written from
// 005_Zenlanix's calls: a UI graphic that holds the points of a polyline and its thickness. The
// engine stand-in draws nothing, so the line is kept, not rendered.
namespace UnityEngine.UI.Extensions
{
    /// <summary>A polyline drawn in UI space through its points.</summary>
    public class UILineRenderer : MaskableGraphic
    {
        private Vector2[] _points = new Vector2[0];

        /// <summary>The points in local UI units; null is kept as no points.</summary>
        public Vector2[] Points
        {
            get => _points;
            set
            {
                _points = value ?? new Vector2[0];
                SetVerticesDirty();
            }
        }

        public float LineThickness { get; set; } = 2f;
    }
}
