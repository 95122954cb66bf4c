/*
 * Sets the dash look of the line: an open line gets a texture scale tied to its length, a closed
 * one (first and last points equal) gets one of three dash materials chosen by estimated ellipse
 * perimeter.
 */
using UnityEngine;

public class DashedLineRenderer : MonoBehaviour
{
    [SerializeField] private LineRenderer line;
    [SerializeField] private Material[] dashes;
    private const string MainTexture = "_MainTex";
    
    private const float PerimeterFirstStep = 200;
    private const float PerimeterSecondStep = 400;

    private const float Multiplier = 6.28f;

    void Start()
    {
        line = GetComponent<LineRenderer>();
    }

    public void ScaleMaterial()
    {
        
        float distance = Vector3.Distance(line.GetPosition(0), line.GetPosition(line.positionCount - 1));
        if (distance == 0)
        {
            var EllipseData = line.GetComponent<EllipseComponent>().Radius;
            // 2π times the root-mean-square radius estimates the perimeter; radii (30,40) give
            // about 222, which selects dashes[1].
            float currentDistance = Mathf.Sqrt((EllipseData.x * EllipseData.x + EllipseData.y * EllipseData.y) / 2) * Multiplier;
            if (currentDistance < PerimeterFirstStep)
            {
                this.line.material = dashes[0];
            }
            else if(currentDistance < PerimeterSecondStep)
            {
                this.line.material = dashes[1];
            }
            else
            {
                this.line.material = dashes[2];
            }

        }
        else
        {
            // One texture repeat per 10 units of length, so a 50-unit line repeats 5 times.
            line.material.SetTextureScale(MainTexture, new Vector2(distance / 10, 1));
        }
    }
}
