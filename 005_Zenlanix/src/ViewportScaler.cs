using UnityEngine;
using UnityEngine.UI;
public class ViewportScaler : MonoBehaviour
{
  public RectTransform Background;
  public RectTransform Viewport;

  public float SizeAdjuster;
  // Start is called before the first frame update
  void Start()
  {
    SetViewportSize();
  }

  // Update is called once per frame
  void Update()
  {
  }


  /// <summary>
  /// Matches the viewport width to the background plus SizeAdjuster and keeps its current height.
  /// </summary>
  public void SetViewportSize()
  {
    Viewport.sizeDelta = new Vector2(Background.rect.width + SizeAdjuster, Viewport.rect.height);
  }
}
