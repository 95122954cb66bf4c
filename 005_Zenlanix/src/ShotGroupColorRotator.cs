/*
 * Hands out shot-group colors from a library list in three ways: by a wrapping cursor, by a
 * clamped and wrapped index that also moves the cursor, or as the first library color not yet in
 * use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShotGroupColorRotator
{
    List<UnityEngine.Color> colors = new List<UnityEngine.Color>();
    int _internalIndex = 0;

    public void InitializeColors(List<UnityEngine.Color> colorsFromLibrary)
    {
        colors = colorsFromLibrary;
    }

    public UnityEngine.Color NewShotGroupColor()
    {
        var c = colors[_internalIndex];
        _internalIndex++;
        _internalIndex %= colors.Count;
        return c;
    }

    public UnityEngine.Color NewShotGroupColor(int i)
    {
        // Negative indices become 0. With 5 colors, 7 gives index 2, and the next parameterless
        // call returns that same color.
        var index = Mathf.Max(0,i) % colors.Count;
        _internalIndex = index;
        return colors[index];
    }

    public UnityEngine.Color GetColorsUsingTheListOfExistingColors(List<UnityEngine.Color> colorsList, int groupsCount)
    {
        var c = colors.Except(colorsList).FirstOrDefault();
        // A first unused color equal to the default (0,0,0,0) is treated as none found, so the
        // index fallback is used.
        if (c != default(UnityEngine.Color))
        {
            return c;
        }

        return NewShotGroupColor(groupsCount);
    }

    public UnityEngine.Color GetFirstUnusedColor(List<UnityEngine.Color32> used, int groupCount)
    {
        List<UnityEngine.Color> unused = new List<UnityEngine.Color>(colors);
        
        foreach(var u in used)
        {
            UnityEngine.Color c = u;
            unused.Remove(c);
        }

        if(unused.Count < 1)
        {
            return NewShotGroupColor(groupCount);
        }
        
        return unused[0];
    }
}
