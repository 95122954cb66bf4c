/*
 * Maps a ball position from the sensor's capture area onto a UI hit zone diagram bounded by two
 * corner transforms, and toggles the diagram's place-here hint. Positions are treated as offsets
 * from the capture area's center. They are scaled to half the UI zone size and then added to the
 * UI zone's midpoint.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HitZoneComponent : MonoBehaviour {
    [SerializeField]
    private RectTransform topLeftPointTransform;
    [SerializeField]
    private RectTransform botRightPointTransform;
    [SerializeField]
    private GameObject placeHere;


    /// <summary>
    /// After the first frame, the diagram hides its hint and deactivates itself, so it stays hidden
    /// until something activates it.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        WarningUIPlaceHere(false);
        this.gameObject.SetActive(false);
        yield return null;
    }

    public void SetBallPositionOnHitZone(RectTransform uiBallTransform, Vector2 modelBallPosition, Vector2 modelDimensions)
    {
        // Reset first, so both error paths leave the marker at the origin.
        uiBallTransform.position = Vector2.zero;

        if (modelDimensions.x == 0f || modelDimensions.y == 0f)
        {
            Zenlanix.Tools.Logger.LogError(string.Format("Invalid hitzone model dimensions: {0}", modelDimensions));
            return;
        }

        // For example, dimensions (200, 100) and ball (50, -25) give (0.5, -0.5). On a 400 by 200
        // UI zone that becomes an offset of (100, -50) from the center.
        var modelBallXZero1 = modelBallPosition.x / (modelDimensions.x * 0.5f);
        var modelBallYZero1 = modelBallPosition.y / (modelDimensions.y * 0.5f);

        // This is all UI
        var hitZoneDimensions = GetHitZoneDimensionsFromUI();

        var uiPositionX = (modelBallXZero1) * (hitZoneDimensions.x * 0.5f);
        var uiPositionY = (modelBallYZero1) * (hitZoneDimensions.y * 0.5f);
        var hitZoneCenterPoint = Vector2.Lerp(topLeftPointTransform.position, botRightPointTransform.position, 0.5f);

        if (!float.IsInfinity(uiPositionX) && !float.IsInfinity(uiPositionY))
        {
            uiBallTransform.position =  hitZoneCenterPoint + new Vector2(uiPositionX, uiPositionY);
        }
        else
        {
            // Log error
            Zenlanix.Tools.Logger.LogError("Some infinite position in ball placement");
        }
    }

    Vector2 GetHitZoneDimensionsFromUI()
    {
        Vector2 topLeftPoint = topLeftPointTransform.position;
        Vector2 botRightPoint = botRightPointTransform.position;

        var hitZoneDimensionsX = botRightPoint.x - topLeftPoint.x;
        // Height is top minus bottom, which is positive when the corners sit as named with y
        // pointing up.
        var hitZoneDimensionsY = topLeftPoint.y - botRightPoint.y;

        return new Vector2(hitZoneDimensionsX, hitZoneDimensionsY);
    }

    public void WarningUIPlaceHere(bool act)
    {
        if (placeHere != null)
        {
            placeHere.SetActive(act);
        }
    }
    
}
