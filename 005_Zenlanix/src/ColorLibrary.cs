// The asset that lists the colours offered for shot groups (ClubsAndTagsSelectionMenuInstaller and FSXInstaller seed their colour rotators with them, ColorLibraryVisualizer shows one swatch each).
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ColorLibrary", menuName = "Zenlanix/ColorLibrary")]
public class ColorLibrary : ScriptableObject
{
    [SerializeField] private List<Color> _colors = new List<Color>();

    public List<Color> GetColors()
    {
        return _colors;
    }
}
