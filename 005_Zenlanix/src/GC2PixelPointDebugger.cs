/*
 * Records the range of the first detected ball's raw X and Y from status data, kept in public
 * fields for inspection.
 */
using static Zenlanix.SDK.HitZoneDataProcessor;
using Zenlanix.Tools;
using UnityEngine;

public class GC2PixelPointDebugger : MonoBehaviour {
    /// <summary>
    /// Starting min at MaxValue and max at MinValue makes the first sample set all four bounds.
    /// </summary>
    public float max_X = float.MinValue, max_Y = float.MinValue, min_X = float.MaxValue, min_Y = float.MaxValue;

    private void OnEnable(){
        CoreServiceLocator.Instance.HitZoneDataProcessor.SubscribeStatusDataProcess(true, HandleStatusDataReceived);
    }
    private void OnDisable(){
        CoreServiceLocator.Instance.HitZoneDataProcessor.SubscribeStatusDataProcess(false, HandleStatusDataReceived);
    }

    private void HandleStatusDataReceived(object device, PRIBEVIO.StatusData statusData)
    {
        // Empty ball lists are skipped, and only the first ball counts.
        if (statusData.Balls.Count > 0)
        {
            var ball = statusData.Balls[0];
            float x = ball.X;
            float y = ball.Y;
            if (x > max_X) max_X = x;
            if (y > max_Y) max_Y = y;
            if (x < min_X) min_X = x;
            if (y < min_Y) min_Y = y;
        }
    }
}
