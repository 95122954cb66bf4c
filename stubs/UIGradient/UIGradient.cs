// Stand-in for the community UIGradient script (a UI mesh effect that tints a graphic with a
// two-colour gradient), written from 005_Zenlanix's calls: the two colours, which the theme code
// sets and then re-applies by turning the effect off and on. The vertex colours are blended left
// to right from m_color1 to m_color2.
using UnityEngine;
using UnityEngine.UI;

public class UIGradient : BaseMeshEffect
{
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (vh == null || vh.currentVertCount == 0)
        {
            return;
        }

        float min = float.MaxValue;
        float max = float.MinValue;
        var vertex = new UIVertex();
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref vertex, i);
            min = Mathf.Min(min, vertex.position.x);
            max = Mathf.Max(max, vertex.position.x);
        }

        float width = max - min;
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref vertex, i);
            float t = width > 0 ? (vertex.position.x - min) / width : 0f;
            Color tint = Color.Lerp(m_color1, m_color2, t);
            vertex.color = (Color)vertex.color * tint;
            vh.SetUIVertex(vertex, i);
        }
    }
}
