/*
 * Builds one visible color swatch for each color in the serialized ColorLibrary, using pooled
 * objects. On Awake it initializes the pool, requests one poolable per library color, and then
 * sets up each swatch. Element i of the returned list is paired with color i.
 */
using Zenlanix.Extensions;
using Zenlanix.Pooling;
using Zenlanix.Tools;
using System.Collections.Generic;
using UnityEngine;

public class ColorLibraryVisualizer : MonoBehaviour
{
    [SerializeField]
    ColorLibrary colorLibrary;

    [SerializeField]
    ObjectPoolingController colorLibraryPool;

    [SerializeField]
    Transform colorNodesParent;

    List<IPoolable> colorNodes = new List<IPoolable>();

    void Awake()
    {
        colorLibraryPool.InitializePool();

        // The request size equals the color count, so list indices line up with library indices.
        colorNodes = colorLibraryPool.GetPoolables(colorLibrary.GetColors().Count);

        for (int i = 0; i < colorNodes.Count; i++)
        {
            // Null entries are skipped, which leaves that color without a swatch instead of
            // throwing.
            if (colorNodes[i] != null)
            {
                // Must run before SetColor, because it caches the Image that SetColor writes to.
                colorNodes[i].InitializePooledObject(true);
                colorNodes[i].GetTransform().SetParent(colorNodesParent);
                // Assumes the pooled prefab carries a ColorLibraryItem component.
                colorNodes[i].GetTransform().GetComponent<ColorLibraryItem>().SetColor(colorLibrary.GetColors()[i]);
                colorNodes[i].GetTransform().SetDefaultScale();
            }
        }
    }
}
