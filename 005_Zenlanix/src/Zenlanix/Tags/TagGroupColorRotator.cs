/*
 * Supplies colors for new tag groups from a fixed palette of 14 entries through a single shared
 * instance. NewTagGroupColor takes TagManager.ColorIndex and wraps it by the palette size; for
 * example, index 15 gives entry 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Tags
{
  public class TagGroupColorRotator
  {
    private int internalIndex;

    private List<Color> Colors = new List<Color>();

    private static TagGroupColorRotator _instance = null;

    private TagGroupColorRotator()
    {
      InitializeColors();
    }

    /// <summary>
    /// The instance is created on first read and reused afterwards.
    /// </summary>
    public static TagGroupColorRotator Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new TagGroupColorRotator();
        }
        return _instance;
      }
    }

    public Color NewTagGroupColor()
    {
      // internalIndex is overwritten from TagManager on each call, so the next color changes only
      // when TagManager.ColorIndex changes.
      internalIndex = TagManager.ColorIndex;
      // Wrap around if we exceed the list of colors
      internalIndex %= Colors.Count;
      return Colors[internalIndex];
    }

    /// <summary>
    /// Stores idx wrapped to the palette size; for example, 20 becomes 6.
    /// </summary>
    public void ResetInternalIndex(int idx = 0)
    {
      internalIndex = idx;
      internalIndex %= Colors.Count;
    }

    /// <summary>
    /// Fills the palette in a fixed order. The color index selects by position in this list, so
    /// inserting an entry shifts the colors of every later index.
    /// </summary>
    private void InitializeColors()
    {
      Colors.Add(new Color(232f / 255f, 59f / 255f, 48f / 255f));
      Colors.Add(new Color(0f / 255f, 145f / 255f, 189f / 255f));
      Colors.Add(new Color(12f / 255f, 23f / 255f, 94f / 255f));
      Colors.Add(new Color(70f / 255f, 0.038709678f, 92f / 255f));
      Colors.Add(new Color(124f / 255f, 23f / 255f, 16f / 255f));
      Colors.Add(new Color(252f / 255f, 118f / 255f, 101f / 255f));
      Colors.Add(new Color(254f / 255f, 82f / 255f, 191f / 255f));
      Colors.Add(new Color(242f / 255f, 128f / 255f, 66f / 255f));
      Colors.Add(new Color(255f / 255f, 176f / 255f, 0f / 255f));
      Colors.Add(new Color(142f / 255f, 196f / 255f, 58f / 255f));
      Colors.Add(new Color(22f / 255f, 124f / 255f, 32f / 255f));
      Colors.Add(new Color(6f / 255f, 66f / 255f, 26f / 255f));
      Colors.Add(new Color(0f / 255f, 80f / 255f, 119f / 255f));
      Colors.Add(new Color(40f / 255f, 15f / 255f, 67f / 255f));
    }
  }

}
